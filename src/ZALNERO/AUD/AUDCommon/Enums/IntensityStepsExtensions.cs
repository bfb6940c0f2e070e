/*
 * Converts intensity step sizes between enum values and their dB counts, in both directions, for
 * IntensitySteps and for AmPulseLevel. Only 1, 2 and 5 are mapped, and any other value in either
 * direction throws ArgumentOutOfRangeException. Each pair of methods is therefore an exact round
 * trip.
 */
using System;
using AUDCommonCE.Enums;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class IntensityStepsExtensions
    {
        public static int GetAsInt(this IntensitySteps intensityStep)
        {
            switch (intensityStep)
            {
                case IntensitySteps.One_dB: return 1;
                case IntensitySteps.Two_dB: return 2;
                case IntensitySteps.Five_dB: return 5;
                default:
                    throw new ArgumentOutOfRangeException("IntensityStep unknown");
            }
        }

        /// <summary>
        /// This is an extension on int, so it shows on any integer: 5.GetAsEnum() gives Five_dB,
        /// while 3 or 0 throws.
        /// </summary>
        public static IntensitySteps GetAsEnum(this int intensityStep)
        {
            switch (intensityStep)
            {
                case 1: return IntensitySteps.One_dB;
                case 2: return IntensitySteps.Two_dB;
                case 5: return IntensitySteps.Five_dB;
                default:
                    throw new ArgumentOutOfRangeException("IntensityStep unknown");
            }
        }


        /// <summary>
        /// This has no this modifier, so it is called as IntensityStepsExtensions.GetAsInt(level).
        /// Overload resolution picks it for AmPulseLevel arguments.
        /// </summary>
        public static int GetAsInt(AmPulseLevel intensityStep)
        {
            switch (intensityStep)
            {
                case AmPulseLevel.One: return 1;
                case AmPulseLevel.Two: return 2;
                case AmPulseLevel.Five: return 5;
                default:
                    throw new ArgumentOutOfRangeException("IntensityStep unknown");
            }
        }

        /// <summary>
        /// This is the inverse of the AmPulseLevel GetAsInt and is also a plain static call, so 2
        /// gives Two.
        /// </summary>
        public static AmPulseLevel GetAsAmPulseLevelEnum(int intensityStep)
        {
            switch (intensityStep)
            {
                case 1: return AmPulseLevel.One;
                case 2: return AmPulseLevel.Two;
                case 5: return AmPulseLevel.Five;
                default:
                    throw new ArgumentOutOfRangeException("IntensityStep unknown");
            }
        }
    }
}
