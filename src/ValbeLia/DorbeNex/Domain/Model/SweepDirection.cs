/*
 * Two sweep directions, positive to negative and the reverse, created once with a moniker only and
 * no display text. The private constructor keeps them the only instances, and PositiveToNegative
 * is the default.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public sealed class SweepDirection : Enumeration<SweepDirection>
	{
		public static readonly SweepDirection PositiveToNegative;
		public static readonly SweepDirection NegativeToPositive;

		static SweepDirection()
		{
			PositiveToNegative = new SweepDirection("PositiveToNegative");
			NegativeToPositive = new SweepDirection("NegativeToPositive");

			DefaultValue = PositiveToNegative;
		}

		private SweepDirection(string moniker)
			: base(moniker)
		{
		}
	}
}
