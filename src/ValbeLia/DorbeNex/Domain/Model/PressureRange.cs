/*
 * Provides two PressureRange instances, Normal and Wide, whose monikers match their field names.
 * The static constructor creates them once and makes Normal the DefaultValue.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    /// <summary>
    /// The domain enumeration of pressure range on an instrument.
    /// </summary>
    public sealed class PressureRange : Enumeration<PressureRange>
    {
        public static readonly PressureRange Normal;
        public static readonly PressureRange Wide;
        static PressureRange()
        {
            Normal = new PressureRange("Normal");
            Wide = new PressureRange("Wide");
            DefaultValue = Normal;
        }

        /// <summary>
        /// The constructor is private, so no other instances can exist.
        /// </summary>
        private PressureRange(string moniker)
            : base(moniker)
        {
        }
    }
}
