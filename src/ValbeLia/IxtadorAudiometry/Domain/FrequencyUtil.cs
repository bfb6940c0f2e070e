using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Model;

namespace ValbeLia.IxtadorAudiometry.Domain
{
    /// <summary>
    /// The audiometric test frequencies. The conventional range runs from 125 Hz to 12000 Hz and
    /// the extended high range from 8000 Hz to 20000 Hz, so 8000 Hz belongs to both.
    /// </summary>
    public static class FrequencyUtil
    {
        public static readonly Hertz F125 = new Hertz(125);
        public static readonly Hertz F250 = new Hertz(250);
        public static readonly Hertz F500 = new Hertz(500);
        public static readonly Hertz F750 = new Hertz(750);
        public static readonly Hertz F1000 = new Hertz(1000);
        public static readonly Hertz F1500 = new Hertz(1500);
        public static readonly Hertz F2000 = new Hertz(2000);
        public static readonly Hertz F3000 = new Hertz(3000);
        public static readonly Hertz F4000 = new Hertz(4000);
        public static readonly Hertz F6000 = new Hertz(6000);
        public static readonly Hertz F8000 = new Hertz(8000);
        public static readonly Hertz F9000 = new Hertz(9000);
        public static readonly Hertz F10000 = new Hertz(10000);
        public static readonly Hertz F11200 = new Hertz(11200);
        public static readonly Hertz F12000 = new Hertz(12000);
        public static readonly Hertz F12500 = new Hertz(12500);
        public static readonly Hertz F14000 = new Hertz(14000);
        public static readonly Hertz F16000 = new Hertz(16000);
        public static readonly Hertz F18000 = new Hertz(18000);
        public static readonly Hertz F20000 = new Hertz(20000);

        private static readonly Hertz[] LowFrequencies =
            {
                F125, F250, F500, F750, F1000, F1500, F2000, F3000, F4000, F6000, F8000, F12000
            };

        /// <summary>
        /// The extended high range, 8000 Hz to 20000 Hz, in ascending order.
        /// </summary>
        public static readonly IList<Hertz> SortedHighFrequencies =
            new[] { F8000, F9000, F10000, F11200, F12500, F14000, F16000, F18000, F20000 }.ToList().AsReadOnly();

        /// <summary>
        /// Every test frequency of both ranges once, in ascending order.
        /// </summary>
        public static readonly IList<Hertz> SortedAllFrequencies =
            LowFrequencies.Union(SortedHighFrequencies).OrderBy(frequency => frequency.Value).ToList().AsReadOnly();

        /// <summary>
        /// Reads a frequency in Hz such as "1000" or "1000.0" (invariant culture). Text that is
        /// not a number gives null.
        /// </summary>
        public static Hertz Convert(string value)
        {
            double frequency;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out frequency)
                ? new Hertz(frequency)
                : null;
        }

        /// <summary>
        /// A group with any frequency above 8000 Hz is High, a group with frequencies up to
        /// 8000 Hz only is Low, and an empty group is None.
        /// </summary>
        public static FrequencyCategory GetFrequencyCategory(IEnumerable<Hertz> frequencies)
        {
            var values = (frequencies ?? Enumerable.Empty<Hertz>()).Where(frequency => frequency != null).ToList();
            if (values.Count == 0)
                return FrequencyCategory.None;
            return values.Any(frequency => frequency.Value > F8000.Value) ? FrequencyCategory.High : FrequencyCategory.Low;
        }
    }
}
