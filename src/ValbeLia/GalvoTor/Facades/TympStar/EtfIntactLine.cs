/*
 * Turns one tympanometry data set into one fixed-width line record for an ETF intact message,
 * numbered L1 to L3 by its caller. The constructor converts the data once into status characters
 * and numbers, and GetMessagePart lays them out in field order. A line built from null data, or
 * from data without peaks, keeps a null header and so yields null.
 */
using System;
using System.Linq;

using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
using ValbeLia.DorbeNex.Domain.Model;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    internal class EtfIntactLine
    {
        private readonly string lineDataHeader;
        private readonly char admittanceStatus;
        private readonly char pressureRangeStatus;
        private readonly char pressureRateStatus;
        private readonly double? cursorYValue = default(double?);
        private readonly double? peakComplianceData;
        private readonly double? peakPressureData;
        private readonly char sweepDirectionStatus;
        private readonly int lineIndex;

        public EtfIntactLine(EtfIntactData tympanometryData, int lineIndex, AdmittanceStatus admittance, double ecv,
            double? cursorY, char pressureRange, char pressureRate, bool compenstated)
        {
            // Returning here leaves every field at its default, and GetMessagePart detects this
            // through the null header.
            if (tympanometryData == null || !tympanometryData.Peaks.Any())
            {
                return;
            }

            this.lineIndex = lineIndex;
            this.lineDataHeader = string.Format("L{0}", lineIndex);

            //Convert admittance status
            admittanceStatus = TympStarMessageBase.AdmittanceMapper.Where(tuple => Equals(tuple.Item1, admittance))
                                                   .Select(tuple => tuple.Item2)
                                                   .FirstOrDefault();

            pressureRangeStatus = pressureRange;
            pressureRateStatus = pressureRate;

            //Convert peak compliance and pressure, alwasy using the first peak
            var peak = tympanometryData.Peaks[0].Value.ToPeak();
            // When compensated, the ecv value is subtracted before scaling by 1000 and rounding,
            // e.g. compliance 1.2 with ecv 0.8 gives 0.4, stored as 400.
            if (compenstated)
            {
                peak.Compliance -= ecv;
            }

            peakComplianceData = Math.Round(peak.Compliance * 1000);
            peakPressureData = peak.Pressure;

            //Convert sweep direction
            sweepDirectionStatus = tympanometryData.TestDirection == TestDirection.POSITIVE ? '0' : '1';
        }


        public string GetMessagePart()
        {
            if (lineDataHeader == null)
            {
                return null;
            }

            var messageToReturn = lineDataHeader;
            messageToReturn += TympStarMessageBase.FormatToLength(cursorYValue * 1000, 6, '-');
            messageToReturn += (lineIndex == 1) ? admittanceStatus : '-';
            messageToReturn += (lineIndex == 1) ? pressureRangeStatus : '-';
            messageToReturn += (lineIndex == 1) ? pressureRateStatus : '-';

            messageToReturn += TympStarMessageBase.FormatToLength(peakComplianceData, 6, '-');
            messageToReturn += TympStarMessageBase.FormatToLength(peakPressureData, 4, '-');
            messageToReturn += sweepDirectionStatus;
            // A fixed three-character filler closes every line.
            messageToReturn += "---";

            return messageToReturn;
        }
    }
}
