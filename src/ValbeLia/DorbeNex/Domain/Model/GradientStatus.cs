/*
 * Declares three GradientStatus instances, Off, TympWithDaPa and RatioMl, each with a moniker
 * equal to its field name. The static constructor creates them once and makes Off the
 * DefaultValue.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public sealed class GradientStatus : Enumeration<GradientStatus>
    {
        public static readonly GradientStatus Off;
        public static readonly GradientStatus TympWithDaPa;
        public static readonly GradientStatus RatioMl;

        static GradientStatus()
        {
            Off = new GradientStatus("Off");
            TympWithDaPa = new GradientStatus("TympWithDaPa");
            RatioMl = new GradientStatus("RatioMl");
            DefaultValue = Off;
        }

        private GradientStatus(string moniker)
            : base(moniker)
        {
        }
    }
}
