namespace AudLogic.JumpStrategy
{
	/// <summary>
	/// Tone range mode for the device; Unknown comes first, so it is the default value of an unset
	/// field of this type.
	/// </summary>
	public enum HighFrequencyState { Unknown, Normal, HFZoom, HF, Standard, UpperLimit8kHz = Normal, UpperLimit20kHz = HF, InvalidState = Unknown }

	/// <summary>
	/// Receives the tone, in the same whole-number units the jump methods return, when stepping
	/// comes back to the centre tone.
	/// </summary>
	public delegate void ReturningToCenterFrequencyDelegate( int frequency );

	public interface IJumpStrategy
	{
		int Reset();

		HighFrequencyState HighFrequencyState { get; set; }

		/// <summary>
		/// Tones are passed in as double but always returned as int.
		/// </summary>
		int GetNextFrequency( double currentFrequency );
		int GetPreviousFrequency(double currentFrequency);
		int GetStoreFrequency( double currentFrequency );
		/// <summary>
		/// Returns a valid tone for the given value.
		/// </summary>
		int ValidateFrequncy( double freuqnecy );

		event ReturningToCenterFrequencyDelegate ReturningToCenterFrequency;

		void SetMinMaxFrequency(int min,int max);
		
		/// <summary>
		/// Lowest Frequency this Jump Stratagy can return
		/// </summary>
		int LowestFrequency { get; }


		/// <summary>
		/// Lowest Maximum Frequency this Jump Stratagy can return
		/// </summary>
		int maxFrequency { get; }

		/// <summary>
		/// Set Min/Max frequency for the individual channel
		/// this will only work in the dual frequency mode
		/// </summary>
		/// <param name="min">min frequency</param>
		/// <param name="max">max frequency</param>
		void SetMinMaxFrequencyCh2(int min, int max);

		/// <summary>
		/// Set Min/Max frequency for the individual channel
		/// this will only work in the dual frequency mode
		/// </summary>
		/// <param name="min">min frequency</param>
		/// <param name="max">max frequency</param>
		void SetMinMaxFrequencyCh1(int min, int max);
	}
}
