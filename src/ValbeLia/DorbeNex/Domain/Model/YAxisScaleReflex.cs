/*
 * Ten named reflex y-axis ranges, each with a fixed minimum and maximum, plus GetScaleIndex, which
 * snaps a measured maximum to the position of a range in Values. Scale0 to Scale4 hold a positive
 * minimum and a negative maximum, and Scale5 to Scale9 hold the same magnitudes with the signs
 * reversed.
 */
using System;
using System.Linq;
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public sealed class YAxisScaleReflex : Enumeration<YAxisScaleReflex>
    {
        public static readonly YAxisScaleReflex Scale0;
        public static readonly YAxisScaleReflex Scale1;
        public static readonly YAxisScaleReflex Scale2;
        public static readonly YAxisScaleReflex Scale3;
        public static readonly YAxisScaleReflex Scale4;
        public static readonly YAxisScaleReflex Scale5;
        public static readonly YAxisScaleReflex Scale6;
        public static readonly YAxisScaleReflex Scale7;
        public static readonly YAxisScaleReflex Scale8;
        public static readonly YAxisScaleReflex Scale9;

        static YAxisScaleReflex()
        {
            // In every entry the minimum is a quarter of the maximum in magnitude, and each step
            // adds 0.04 to it.
            Scale0 = new YAxisScaleReflex("Scale0", 0.04, -0.16);
            Scale1 = new YAxisScaleReflex("Scale1", 0.08, -0.32);
            Scale2 = new YAxisScaleReflex("Scale2", 0.12, -0.48);
            Scale3 = new YAxisScaleReflex("Scale3", 0.16, -0.64);
            Scale4 = new YAxisScaleReflex("Scale4", 0.20, -0.80);
            Scale5 = new YAxisScaleReflex("Scale5", -0.04, 0.16);
            Scale6 = new YAxisScaleReflex("Scale6", -0.08, 0.32);
            Scale7 = new YAxisScaleReflex("Scale7", -0.12, 0.48);
            Scale8 = new YAxisScaleReflex("Scale8", -0.16, 0.64);
            Scale9 = new YAxisScaleReflex("Scale9", -0.20, 0.80);

            DefaultValue = Scale0;
        }

        private YAxisScaleReflex(string moniker, double minimumValue, double maximumValue)
            : base(moniker)
        {
            this.MinimumValue = minimumValue;
            this.MaximumValue = maximumValue;
        }

        public double MinimumValue { get; private set; }

        public double MaximumValue { get; private set; }

        /// <summary>
        /// All maxima lie within 0.8 of zero, so the 0.5 window matches more
        /// than one scale and the first in declaration order wins; for example 0.3 gives -0.16 and
        /// so index 0.
        /// </summary>
        public static int GetScaleIndex(double max)
        {
            // If max is 0.5 or more away from every maximum, for example 2, the default maximum
            // -0.16 is used.
            var maxScaled = DefaultValue.MaximumValue;

            foreach (var scale in Values.Where(scale => Math.Abs(scale.MaximumValue - max) < 0.5))
            {
                maxScaled = scale.MaximumValue;
                break;
            }

            // The ten maxima are all different, so the index found is that of the matched scale
            // itself.
            return Values.ToList().FindIndex(x => Math.Abs(x.MaximumValue - maxScaled) < 0.01);
        }
    }
}
