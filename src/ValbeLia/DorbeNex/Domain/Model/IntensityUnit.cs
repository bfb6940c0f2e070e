/*
 * Declares three IntensityUnit instances, each built from a moniker equal to its field name and a
 * display phrase taken from Resources. HearingLevel is the DefaultValue.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public sealed class IntensityUnit : Enumeration<IntensityUnit>
    {
        public static readonly IntensityUnit HearingLevel;
        public static readonly IntensityUnit HearingLevelAsterisk;
        public static readonly IntensityUnit SoundPressureLevel;

        static IntensityUnit()
        {
            HearingLevel = new IntensityUnit("HearingLevel", Resources.HearingLevelPhrase);
            HearingLevelAsterisk = new IntensityUnit("HearingLevelAsterisk", Resources.HearingLevelAsteriskPhrase);
            SoundPressureLevel = new IntensityUnit("SoundPressureLevel", Resources.SoundPressureLevelPhrase);
            DefaultValue = HearingLevel;
        }

        /// <summary>
        /// The constructor is private, so the three static fields are the only instances;
        /// linguaFranca carries the Resources phrase to the base.
        /// </summary>
        private IntensityUnit(string moniker, string linguaFranca)
            : base(moniker, linguaFranca)
        {}
    }
}
