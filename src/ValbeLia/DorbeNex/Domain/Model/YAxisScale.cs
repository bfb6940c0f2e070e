/*
 * Named y-axis ranges, each a fixed minimum and maximum, plus static lookups that map a measured
 * bound onto one of these ranges. GetMaxScaled, GetMinScaled and GetScaleIndex snap a single bound
 * within a tolerance and fall back to DefaultValue. FindAxisScale and the two
 * FindTympStarAxisScale overloads pick the smallest-maximum range that covers the inputs. All
 * ordering goes through CompareTo, which looks at the maximum only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public sealed class YAxisScale : Enumeration<YAxisScale>, IComparable<YAxisScale>
    {
        public static readonly YAxisScale Scale0;
        public static readonly YAxisScale Scale1;
        public static readonly YAxisScale Scale2;
        public static readonly YAxisScale Scale3;
        public static readonly YAxisScale Scale4;
        public static readonly YAxisScale Scale5;
        public static readonly YAxisScale Scale6;
        public static readonly YAxisScale Scale7;
        public static readonly YAxisScale Scale8;
        public static readonly YAxisScale Scale9;
        public static readonly YAxisScale Scale10;
        public static readonly YAxisScale Scale11;
        public static readonly YAxisScale Scale12;

        static YAxisScale()
        {
            Scale0 = new YAxisScale("Scale0", -0.5, 1.5);
            Scale1 = new YAxisScale("Scale1", -0.5, 3);
            Scale2 = new YAxisScale("Scale2", -0.5, 5);
            Scale3 = new YAxisScale("Scale3", -1, 7);
            Scale4 = new YAxisScale("Scale4", -1, 9);
            Scale5 = new YAxisScale("Scale5", -2.5, 15);
            Scale6 = new YAxisScale("Scale6", -5, 25);
            Scale7 = new YAxisScale("Scale7", -5, 35);

            Scale8 = new YAxisScale("Scale8", -1, 10);
            Scale9 = new YAxisScale("Scale9", -0.05, 1.5);
            Scale10 = new YAxisScale("Scale10", -0.05, 3);
            Scale11 = new YAxisScale("Scale11", -0.05, 5);
            Scale12 = new YAxisScale("Scale12", -0.05, 10);

            DefaultValue = Scale0;
        }

        private YAxisScale(string moniker, double minimumValue, double maximumValue)
            : base(moniker)
        {
            this.MinimumValue = minimumValue;
            this.MaximumValue = maximumValue;
        }

        public double MinimumValue { get; private set; }

        public double MaximumValue { get; private set; }

        public static int GetScaleIndex(double max)
        {
            // Falls back to the default maximum, 1.5, when no scale lies within 1 of max.
            var maxScaled = DefaultValue.MaximumValue;

            foreach (var scale in Values.Where(scale => Math.Abs(scale.MaximumValue - max) <= 1))
            {
                maxScaled = scale.MaximumValue;
                break;
            }

            // Several maxima repeat (1.5, 3, 5, 10), so this returns the earliest matching
            // position in Values. For example, max 4.2 matches only the two scales with maximum 5,
            // and the index of whichever comes first is returned.
            return Values.ToList().FindIndex(x => Math.Abs(x.MaximumValue - maxScaled) < 0.01);
        }

        public static double GetMaxScaled(double max)
        {
            var maxScaled = DefaultValue.MaximumValue;

            // The window is strict at 0.5. For example, 9.3 matches only the maximum 9 and returns
            // 9, while 12 matches nothing (10 and 15 are too far) and returns 1.5.
            foreach (var scale in Values.Where(scale => Math.Abs(scale.MaximumValue - max) < 0.5))
            {
                maxScaled = scale.MaximumValue;
                break;
            }

            return maxScaled;
        }

        public static double GetMinScaled(double min)
        {
            var minScaled = DefaultValue.MinimumValue;

            // Takes the first scale whose minimum is strictly below min. For example, -4 gives -5,
            // and -6 matches nothing and returns the default -0.5.
            foreach (var scale in Values.Where(scale => scale.MinimumValue < min))
            {
                minScaled = scale.MinimumValue;
                break;
            }

            return minScaled;
        }

        public static YAxisScale FindTympStarAxisScale(double max)
        {
            var scales = new List<YAxisScale>
            {
                Scale0,
                Scale1,
                Scale2,
                Scale3,
                Scale4,
                Scale5,
                Scale6,
                Scale7,
                Scale8,
            };

            // The nine maxima are distinct, so this sort gives a single order: 1.5, 3, 5, 7, 9,
            // 10, 15, 25, 35.
            scales.Sort(CompareByMaxValue);

            var result = scales.FirstOrDefault(x => x.MaximumValue >= max);
            // A max above 35 finds nothing and falls back to Scale0.
            if (result != null)
                return result;
            else
                return Scale0;
        }

        public static YAxisScale FindTympStarAxisScale(double min, double max)
        {
            var scales = new List<YAxisScale>
            {
                Scale0,
                Scale1,
                Scale2,
                Scale3,
                Scale4,
                Scale5,
                Scale6,
                Scale7,
                Scale8,
            };

            // Sorts through CompareTo, which gives the same ascending-maximum order as
            // CompareByMaxValue. For example, min -1.5 and max 6 skip the ranges with minima -0.5
            // and -1 and return Scale5 (-2.5 to 15).
            scales.Sort();

            var result = scales.FirstOrDefault(x => x.MaximumValue >= max && x.MinimumValue <= min);
            if (result != null)
                return result;
            else
                return Scale7;
        }

        public static YAxisScale FindAxisScale(double min, double max)
        {
            // Minima must match within 0.05 rather than merely cover min. For example, min -0.04
            // and max 4 select only the -0.05 group, and Scale11 (maximum 5) wins.
            var result = Values.Where(x => x.MaximumValue >= max && Math.Abs(x.MinimumValue - min) < 0.05).ToList();
            if (result.Any())
            {
                result.Sort();
                return result.First();
            }

            return DefaultValue;
        }

        public int CompareTo(YAxisScale other)
        {
            // A null is ordered before every scale.
            if (other == null)
                return 1;

            // Scales with equal maxima but different minima compare as equal.
            return this.MaximumValue.CompareTo(other.MaximumValue);
        }

        private static int CompareByMaxValue(YAxisScale a, YAxisScale b)
        {
            return a.MaximumValue.CompareTo(b.MaximumValue);
        }
    }
}
