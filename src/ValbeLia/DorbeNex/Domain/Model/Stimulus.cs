/*
 * Closed set of fourteen stimulus kinds, each a single instance created in the static constructor
 * because the instance constructor is private. Three ranked lists expose subsets in a set order
 * for threshold, decay and screener use. Comparisons rank each stimulus only by its position in
 * the threshold list, so sorting follows that list even for members of the decay and screener
 * subsets.
 */
using System;
using System.Collections.Generic;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public sealed class Stimulus : Enumeration<Stimulus>, IComparable<Stimulus>, IComparable
	{
		public static readonly Stimulus Tone250Hz;
		public static readonly Stimulus Tone500Hz;
		public static readonly Stimulus Tone1000Hz;
		public static readonly Stimulus Tone2000Hz;
		public static readonly Stimulus Tone4000Hz;
		public static readonly Stimulus LowBandNoise;
		public static readonly Stimulus HighBandNoise;
		public static readonly Stimulus BroadBandNoise;
		public static readonly Stimulus Click;
		public static readonly Stimulus External;
		public static readonly Stimulus NonAcoustic;
		public static readonly Stimulus MultiTone;
		public static readonly Stimulus NarrowBandNoise;
		public static readonly Stimulus NotUsed;

		private static readonly List<Stimulus> thresholdValuesInRankOrder;
		private static readonly List<Stimulus> decayValuesInRankOrder;
		private static readonly List<Stimulus> screenerValuesInRankOrder;

		static Stimulus()
		{
			Tone250Hz = new Stimulus("Tone250Hz", Resources.Tone250Hz);
			Tone500Hz = new Stimulus("Tone500Hz", Resources.Tone500Hz);
			Tone1000Hz = new Stimulus("Tone1000Hz", Resources.Tone1000Hz);
			Tone2000Hz = new Stimulus("Tone2000Hz", Resources.Tone2000Hz);
			Tone4000Hz = new Stimulus("Tone4000Hz", Resources.Tone4000Hz);
			LowBandNoise = new Stimulus("LowBandNoise", Resources.LowBandNoise);
			HighBandNoise = new Stimulus("HighBandNoise", Resources.HighBandNoise);
			BroadBandNoise = new Stimulus("BroadBandNoise", Resources.BroadBandNoise);
			Click = new Stimulus("Click", Resources.Click);
			External = new Stimulus("External", Resources.External);
			NonAcoustic = new Stimulus("NonAcoustic", Resources.NonAcoustic);
			MultiTone = new Stimulus("MultiTone", Resources.MultiTonePhrase);
			NarrowBandNoise = new Stimulus("NarrowBandNoise", Resources.NarrowBandNoisePhrase);
			NotUsed = new Stimulus("NotUsed", Resources.NotUsed);

			// Holds all fourteen members, so IndexOf in Rank finds every defined Stimulus.
			// Tone250Hz sits after Tone4000Hz, not first.
			thresholdValuesInRankOrder = new List<Stimulus>
			{
				Tone500Hz, Tone1000Hz, Tone2000Hz, Tone4000Hz, Tone250Hz, LowBandNoise, HighBandNoise, BroadBandNoise, Click, External, NonAcoustic, MultiTone, NarrowBandNoise, NotUsed
			};

			// Decay order puts External right after Tone250Hz and leaves out NonAcoustic,
			// MultiTone, NarrowBandNoise and NotUsed.
			decayValuesInRankOrder = new List<Stimulus>
			{
				Tone500Hz, Tone1000Hz, Tone2000Hz, Tone4000Hz, Tone250Hz, External, LowBandNoise, HighBandNoise, BroadBandNoise, Click
			};

			// Screener order keeps only the four tones from 500 Hz up, plus BroadBandNoise.
			screenerValuesInRankOrder = new List<Stimulus>
			{
				Tone500Hz, Tone1000Hz, Tone2000Hz, Tone4000Hz, BroadBandNoise
			};

			DefaultValue = Tone500Hz;
		}

		private Stimulus(string moniker, string linguaFranca)
			: base(moniker, linguaFranca)
		{
		}

		public static IEnumerable<Stimulus> ThresholdValuesInRankOrder
		{
			get { return thresholdValuesInRankOrder; }
		}

		public static IEnumerable<Stimulus> DecayValuesInRankOrder
		{
			get { return decayValuesInRankOrder; }
		}

		public static IEnumerable<Stimulus> ScreenerValuesInRankOrder
		{
			get { return screenerValuesInRankOrder; }
		}

		/// <summary>
		/// int.MinValue marks a rank not yet looked up. IndexOf never returns that value, so the
		/// first read fills the cache and later reads reuse it.
		/// </summary>
		private int rank = int.MinValue;

		private int Rank
		{
			get
			{
				if (rank == int.MinValue)
				{
					rank = thresholdValuesInRankOrder.IndexOf(this);
				}

				return rank;
			}
		}

		public int CompareTo(Object obj)
		{
			Stimulus other = obj as Stimulus;

			if (other != null)
			{
				return CompareTo(other);
			}

			// Anything that is not a Stimulus, including null, compares as smaller, so this
			// instance sorts after it.
			return 1;
		}

		public int CompareTo(Stimulus other)
		{
			if (other != null)
			{
				// Ranks run from 0 to 13, so the difference cannot overflow. Tone250Hz (4) against
				// Tone500Hz (0) gives 4, placing 250 Hz after 500 Hz.
				return Rank - other.Rank;
			}

			return 1;
		}
	}
}
