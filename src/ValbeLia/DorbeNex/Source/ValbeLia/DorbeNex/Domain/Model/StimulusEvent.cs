/*
 * Three stimulus events (none, on and off), each a single instance. They are listed in
 * StimulusEvents so they can be found by moniker and ranked by their position in that list.
 */
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Source.ValbeLia.DorbeNex.Domain.Model
{
	public class StimulusEvent : Enumeration<StimulusEvent>
	{
		public static readonly StimulusEvent None;
		public static readonly StimulusEvent On;
		public static readonly StimulusEvent Off;

		public static List<StimulusEvent> StimulusEvents;

		static StimulusEvent()
		{
			None = new StimulusEvent("None", string.Empty);
			On = new StimulusEvent("On", Resources.OnPhase);
			Off = new StimulusEvent("Off", Resources.OffPhase);

			StimulusEvents = new List<StimulusEvent> { None, On, Off};

			// On, not None, is the default.
			DefaultValue = On;
		}

		private StimulusEvent(string moniker, string linguaFranca)
			: base(moniker, linguaFranca)
		{
		}

		/// <summary>
		/// Matches monikers by exact, case-sensitive string equality and returns null when nothing
		/// matches.
		/// </summary>
		public static StimulusEvent Get(string moniker)
		{
			return StimulusEvents.FirstOrDefault(item => item.Moniker == moniker);
		}

		/// <summary>
		/// Cached on first use from this instance's index in StimulusEvents at that moment. Later
		/// changes to that public list do not update it.
		/// </summary>
		private int rank = int.MinValue;

		private int Rank
		{
			get
			{
				if (rank == int.MinValue)
				{
					rank = StimulusEvents.IndexOf(this);
				}

				return rank;
			}
		}

		public int CompareTo(object obj)
		{
			StimulusEvent other = obj as StimulusEvent;

			if (other != null)
			{
				return CompareTo(other);
			}

			return 1;
		}

		public int CompareTo(StimulusEvent other)
		{
			if (other != null)
			{
				// Ranks are list positions, so None (0) against Off (2) gives -2 and None sorts
				// first. A null argument yields 1.
				return Rank - other.Rank;
			}

			return 1;
		}
	}
}
