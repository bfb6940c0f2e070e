/*
 * Four trace markers that combine a no-response or asterisk kind with an optional threshold-seek
 * form, plus two predicates that test each half.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public sealed class TraceType : Enumeration<TraceType>
	{
		public static readonly TraceType Nr;
		public static readonly TraceType Asterisk;
		public static readonly TraceType NrTs;
		public static readonly TraceType AsteriskTs;

		static TraceType()
		{
			Nr = new TraceType("Nr");
			Asterisk = new TraceType("Asterisk");
			NrTs = new TraceType("NrTs");
			AsteriskTs = new TraceType("AsteriskTs");

			DefaultValue = Nr;
		}

		private TraceType(string moniker)
			: base(moniker)
		{
		}

		/// <summary>
		/// Instances are unique, so == identifies the member. Returns true only for NrTs and
		/// AsteriskTs.
		/// </summary>
		public bool IsThresholdSeek()
		{
			return this == NrTs || this == AsteriskTs;
		}

		/// <summary>
		/// True for Nr and NrTs, and false for both asterisk kinds.
		/// </summary>
		public bool IsNoResponse()
		{
			return this == Nr || this == NrTs;
		}
	}

}
