/*
 * OnOff has exactly two members, Off and On. The static constructor creates both and makes Off the
 * default.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// A switch state.
    /// </summary>
    public sealed class OnOff : Enumeration<OnOff>
    {
        public static readonly OnOff Off;
        public static readonly OnOff On;

        static OnOff()
        {
            Off = new OnOff("Off");
            On = new OnOff("On");
            // Reading DefaultValue first runs this static constructor, so it gives Off rather than
            // null.
            DefaultValue = Off;
        }

        private OnOff(string moniker)
            : base(moniker)
        {
        }
    }
}
