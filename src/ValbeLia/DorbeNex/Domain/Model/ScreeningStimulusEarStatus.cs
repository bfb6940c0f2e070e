/*
 * Fixed set of four ear-status choices for screening stimuli (off, ipsilateral, contralateral and
 * both), each built once in the static constructor with a moniker and display text from Resources,
 * with Off as the default.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public class ScreeningStimulusEarStatus : Enumeration<ScreeningStimulusEarStatus>
	{
		public static readonly ScreeningStimulusEarStatus Off;
		public static readonly ScreeningStimulusEarStatus Ipsilateral;
		public static readonly ScreeningStimulusEarStatus Contralateral;
		public static readonly ScreeningStimulusEarStatus IpsiAndContralateral;

		static ScreeningStimulusEarStatus()
		{
			Off = new ScreeningStimulusEarStatus("Off", Resources.OffPhrase);
			Ipsilateral = new ScreeningStimulusEarStatus("Ipsilateral", Resources.Ipsilateral);
			Contralateral = new ScreeningStimulusEarStatus("Contralateral", Resources.ContralateralPhrase);
			IpsiAndContralateral = new ScreeningStimulusEarStatus("IpsilateralAndContralatera", Resources.IpsiAndContralateralPhrase);
			
			// Assigned only after every member exists, so the default refers to an instance that
			// has already been built.
			DefaultValue = Off;
		}

		private ScreeningStimulusEarStatus(string moniker, string linguaFrana)
			: base(moniker, linguaFrana)
		{
		}
	}
}
