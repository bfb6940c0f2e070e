/*
 * Declares the audiometer measurement: its events, two virtual channels, two monitors, the free
 * field switch, support queries for each output and signal, input calibration, and wave-file
 * playback. It extends IMeasurement, so it also carries Running, Start and Stop.
 */
namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// The audiometer measurement of an instrument: two virtual channels, the monitors and the
	/// wave-file player.
	/// </summary>
	public interface IAudiometer : IMeasurement
	{
		event PlaybackEndedDelegate PlayBackEnded;

		event PatientResponseDelegate OnPatientResponse;

		event EndMeasurementDelegate EndMeasurement;

		/// <summary>
		/// Each virtual channel drives up to three hardware channels and holds its own level,
		/// frequency, signal and filter.
		/// </summary>
		IVirtualChannel VirtualChannel1 { get; }

		IVirtualChannel VirtualChannel2 { get; }

		IMonitor Monitor1 { get; }

		IMonitor Monitor2 { get; }

		bool AutomaticPlayWave { get; set; }

		FreeFieldMode FreeFieldMode { get; set; }

		IEnumerable<SignalType> SupportedSignals { get; }

		IEnumerable<OutputTransducer> SupportedOutputs { get; }

		/// <summary>
		/// The support queries below each take one output and signal pair. To answer a whole set,
		/// call them once for each pair.
		/// </summary>
		bool GetSupportsLinear(OutputTransducer outputTransducer, SignalType signalType);

		bool GetSupportsEquivalentFreeField(OutputTransducer outputTransducer, SignalType signalType);

		IEnumerable<int> GetCalibratedFrequencies(OutputTransducer output, SignalType signalType, FilterType filterType);

		void SetInputCalibration(SignalType input, double inputLevel);

		/// <summary>
		/// A single file can be marked as repeated. LoadWaveFiles takes several files with no such
		/// flag.
		/// </summary>
		void LoadWaveFile(string fileName, bool repeated);

		void LoadWaveFiles(IEnumerable<string> fileNames);

		void StopWave();

		void PlayWave();

		void PauseWave();
	}
}
