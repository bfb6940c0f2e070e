/*
 * HearingLevel is the only value of this closed set; the constructor is private and the class
 * sealed, so no other instance can be made.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// What a measured level expresses.
    /// </summary>
    public sealed class MeasurementType : Enumeration<MeasurementType>
    {
        public static readonly MeasurementType HearingLevel;

        static MeasurementType()
        {
            HearingLevel = new MeasurementType("HearingLevel");
        }

        private MeasurementType(string moniker)
            : base(moniker)
        {
        }
    }
}
