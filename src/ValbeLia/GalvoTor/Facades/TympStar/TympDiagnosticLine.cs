/*
 * Serializes one tympanometry diagnostic line from the first peak of a test. The constructor
 * converts that peak, subtracts ecv from its compliance when compensated is set, then scales and
 * rounds the result. It also records the pressure, the sweep direction, the gradient and the
 * status characters passed in. GetMessagePart writes these values in fixed-width order, or returns
 * null when there was no peak.
 */
using System;
using System.Linq;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    public class TympDiagnosticLine
    {
        private readonly string lineDataHeader;

        private readonly char admittanceStatus;

        private readonly char pressureRangeStatus;

        private readonly char pressureRateStatus;

        private readonly double? peakComplianceData;

        private readonly double? peakPressureData;

        private readonly char sweepDirectionStatus;

        private readonly double? gradientData;

        private readonly double? cursorYValue = null;

        /// <summary>
        /// Null data, or data with no peaks, leaves the header null, so GetMessagePart returns
        /// null.
        /// </summary>
        public TympDiagnosticLine(TympanometryData tympanometryData, int lineIndex,
            AdmittanceStatus admittance, double ecv, double? gradient, double? cursorY, char pressureRange, char pressureRate, bool compenstated)
        {
            if (tympanometryData == null || !tympanometryData.Peaks.Any())
            {
                return;
            }
            lineDataHeader = $"L{lineIndex}";

            admittanceStatus = TympStarMessageBase.AdmittanceMapper
                .Where(tuple => Equals(tuple.Item1, admittance))
                .Select(tuple => tuple.Item2).FirstOrDefault();
            pressureRangeStatus = pressureRange;
            pressureRateStatus = pressureRate;
            // Only the first peak is used; any later peaks are ignored.
            var peak = PointConverters.ToPeak(tympanometryData.Peaks[0].Value);
            if (compenstated)
            {
                peak.Compliance -= ecv;
            }
            // Example: a compliance of 0.85 with ecv 0.40 and compensation on gives 0.45, which
            // becomes 450; Math.Round rounds midpoints to even.
            peakComplianceData = Math.Round(peak.Compliance * 1000);
            peakPressureData = peak.Pressure;
            // '0' only for an upward sweep; every other direction writes '1'.
            sweepDirectionStatus = tympanometryData.TestDirection == TestDirection.Up ? '0' : '1';
            gradientData = gradient;

        }

        public string GetMessagePart()
        {
            if (lineDataHeader == null)
            {
                return null;
            }

            var message = lineDataHeader;
            message += TympStarMessageBase.FormatToLength(cursorYValue * 1000, 6, '-');
            message += admittanceStatus;
            message += pressureRangeStatus;
            message += pressureRateStatus;
            message += TympStarMessageBase.FormatToLength(peakComplianceData, 6, '-');
            message += TympStarMessageBase.FormatToLength(peakPressureData, 4, '-');
            message += sweepDirectionStatus;
            message += TympStarMessageBase.FormatToLength(gradientData, 3, '-');
            return message;
        }
    }
}
