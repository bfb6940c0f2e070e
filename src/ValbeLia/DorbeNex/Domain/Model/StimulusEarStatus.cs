/*
 * Closed set of five stimulus ear states: ipsilateral and contralateral variants in steady, pulsed
 * and none forms. Each is created once in the static constructor with a moniker and display text
 * from Resources. The private constructor keeps these the only instances, and Ipsilateral is the
 * default.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public sealed class StimulusEarStatus : Enumeration<StimulusEarStatus>
	{
		public static readonly StimulusEarStatus Ipsilateral;
		public static readonly StimulusEarStatus IpsilateralNone;
		public static readonly StimulusEarStatus SteadyContralateral;
		public static readonly StimulusEarStatus PulsedContralateral;
		public static readonly StimulusEarStatus ContralateralNone;

		static StimulusEarStatus()
		{
			Ipsilateral = new StimulusEarStatus("Ipsilateral", Resources.Ipsilateral);
			IpsilateralNone = new StimulusEarStatus("IpsilateralNone", Resources.IpsilateralNone);
			SteadyContralateral = new StimulusEarStatus("SteadyContralateral", Resources.SteadyContralateral);
			PulsedContralateral = new StimulusEarStatus("PulsedContralateral", Resources.PulsedContralateral);
			ContralateralNone = new StimulusEarStatus("ContralateralNone", Resources.ContralateralNone);

			DefaultValue = Ipsilateral;
		}

		private StimulusEarStatus(string moniker, string linguaFrana)
			: base(moniker, linguaFrana)
		{
		}
	}
}
