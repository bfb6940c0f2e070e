/*
 * Builds the TympStar records for ETF intact and ETF perforated tests, plus the patient name and
 * end-of-summary records. Each static CreateMessages reads the client's session test data and
 * returns the message objects for the data it accepts, or null when that data set is absent. Each
 * test constructor converts the data into fields and queues its XY graphical records in
 * XyGraphicalMessges, closed by an end-of-summary record. GetMessagePart concatenates the base
 * part, the common header and the test-specific fields in fixed order, then passes the result to
 * AddTail.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
using ValbeLia.DorbeNex.Domain.Model;
using PressureRange = ValbeLia.Instruments.Tympanometers.TympStarPro.Xml.PressureRange;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    #region Type 8 4 - ETF Intact

    public class EtfIntactMessage : TympStarMessageCommon
    {
        private readonly ProbeToneFrequency probeTone;
        private readonly double startPressure;
        private readonly bool baselineStatus; //Indicate ECV Compansated or not.
        private readonly char gradientStatusLastTymp;
        private readonly string ecvCi;

        private readonly double? cursorXValue = default(double?);

        private readonly int numberOfLines;
        private readonly int yAxisScale;

        private readonly List<EtfIntactLine> lineData; //1 - 3 tympanometry data set.

        private EtfIntactMessage(Client client, EtfIntactDataGroup etfIntactDataGroup) :
            base(client, 8, 4, etfIntactDataGroup.EarSide)
        {
            probeTone = etfIntactDataGroup.ProbeToneFrequency;
            // The start pressure comes from the first item, or is 0 when Items is empty.
            startPressure = etfIntactDataGroup.Items.Any() ? etfIntactDataGroup.Items.First().StartPressure : 0;
            bool compensated = etfIntactDataGroup.Compensated;
            baselineStatus = etfIntactDataGroup.Compensated;
            gradientStatusLastTymp = '0';

            var firstItem = etfIntactDataGroup.Items.FirstOrDefault();
            var ecv = firstItem == null ? 0 : firstItem.Volume;
            // The first item's volume is scaled by 1000 and truncated toward zero, e.g. 1.2345
            // becomes 1234; with no items it is 0.
            ecvCi = FormatToLength((int)(ecv * 1000), 6, ' '); //No decimal point, in ul.


            // The header reports at most three lines, matching the three lines built below, even
            // when Items holds more.
            numberOfLines = etfIntactDataGroup.Items.Count();
            if (numberOfLines > 3)
            {
                numberOfLines = 3;
            }

            //Convert y-axis scale 
            var axisScaling = etfIntactDataGroup.DataScaling.YAxisScaling;
            yAxisScale = YAxisScale.GetScaleIndex(axisScaling.Max);

            // Convert all line data.
            var admittance = etfIntactDataGroup.Admittance;

            lineData = new List<EtfIntactLine>();
            // With no items the message keeps an empty line list, and neither XY graphical nor
            // end-of-summary records are queued.
            if (etfIntactDataGroup.Items == null || !etfIntactDataGroup.Items.Any())
            {
                return;
            }

            var lineCount = etfIntactDataGroup.Items.Count();
            // POSITIVE maps to '0'; any other range maps to '1'.
            var pressureRangeStatus = etfIntactDataGroup.PressureRange == PressureRange.POSITIVE ? '0' : '1';
            // The enum's numeric value becomes the character code itself, so a value of 49 yields
            // '1' and a value of 1 yields a control character.
            var sweepRateCharValue = (char)etfIntactDataGroup.SweepRate;

            var admittanceStatusforXYGraphicalMessage =
                AdmittanceStatusMapper.Where(tuple => Equals(tuple.Item1, etfIntactDataGroup.Admittance))
                    .Select(tuple => tuple.Item2)
                    .FirstOrDefault();

            // Index i becomes line number i + 1, so the lines run L1 to L3; items past the third
            // are not turned into lines.
            for (var i = 0; i < 3; i++)
            {
                if (lineCount <= i)
                {
                    break;
                }

                var item = etfIntactDataGroup.Items[i];

                // Use the first peak matching the admittance.
                var peak = item.Peaks.FirstOrDefault(x => x.Admittance == admittance);
                double? cpdl = null;

                if (peak != null)
                {
                    cpdl = peak.Value.ToPeak().Compliance;
                }

                lineData.Add(new EtfIntactLine(item, i + 1, admittanceStatusforXYGraphicalMessage, ecv, cpdl,
                    pressureRangeStatus, sweepRateCharValue, compensated));
            }

            if (etfIntactDataGroup.Items == null)
            {
                return;
            }

            var windowedAdmittance =
                AdmittanceStatusMapper.Where(tuple => Equals(tuple.Item1, admittance)).Select(tuple => tuple.Item2).
                    FirstOrDefault();
            // XY graphical records are built from every item, not only the first three, and tagged
            // with this message's test number; the end-of-summary record is appended after them to
            // close the sequence.
            XyGraphicalMessges.AddRange(XyGraphicalMessage.BuildXyGraphicalMessages(etfIntactDataGroup.Items, TestNumber, windowedAdmittance));
            XyGraphicalMessges.Add(new EndOfSummaryMessage());
        }

        public static IEnumerable<TympStarMessageCommon> CreateMessages(Client client)
        {
            // Returns null, not an empty list, when the session has no ETF intact data.
            if (client.Session.TestDataSet.EtfIntactDataSet == null)
            {
                return null;
            }

            var messageList = new List<TympStarMessageCommon>();
            foreach (var etfIntactDataGroup in client.Session.TestDataSet.EtfIntactDataSet)
            {
                // Groups without items are skipped, so the returned list can be empty.
                if (etfIntactDataGroup.Items == null) continue;

                var message = new EtfIntactMessage(client, etfIntactDataGroup);
                messageList.Add(message);
            }
            return messageList;
        }

        public override string GetMessagePart()
        {
            var messageToReturn = base.GetMessagePart();
            messageToReturn += FormatToLength((int)probeTone, 2, ' '); //These are enum values
            messageToReturn += FormatToLength(startPressure, 4, ' ');
            messageToReturn += (baselineStatus ? '1' : '0');
            messageToReturn += gradientStatusLastTymp;
            messageToReturn += ecvCi;
            messageToReturn += FormatToLength(numberOfLines, 1, ' ');
            messageToReturn += FormatToLength(yAxisScale, 1, ' ');
            messageToReturn += FormatToLength(cursorXValue, 5, '-');

            if (lineData != null)
            {
                // Each line's part is appended in line order; a line that returned null adds
                // nothing, since concatenating a null string appends an empty string.
                messageToReturn = lineData
                    .Aggregate(messageToReturn, (current, lin) => current + lin.GetMessagePart());
            }

            return AddTail(messageToReturn);
        }
    }
    #endregion

    #region Type 8 5 - ETF Perforated

    public class EtfPerforatedMessge : TympStarMessageCommon
    {
        private readonly double? cursorXValue = default(double?);
        private readonly double? cursorYValue = default(double?);
        private readonly int timebase;
        private readonly int maximumPressure;
        private readonly double? openPressure1;
        private readonly double? closePressure1;
        private readonly double? openPressure2;
        private readonly double? closePressure2;
        private readonly double? openPressure3;
        private readonly double? closePressure3;
        private readonly char yAxisScale;

        private EtfPerforatedMessge(Client client, EtfPerforatedData data) :
            base(client, 8, 5, data.EarSide)
        {
            // Duration is scaled by 1000, e.g. 2 becomes 2000.
            timebase = data.Duration * 1000;
            maximumPressure = data.MaxPressure;

            //Convert vent closure status
            var openPoints = PointConverters.ConvertPoitsToList(data.OpenPoints).ToList();
            if (openPoints.Any())
            {
                var openPoint = openPoints[0].ToEtfPerforatedPoint();
                openPressure1 = openPoint.Pressure;
            }

            if (openPoints.Count > 1)
            {
                var openPoint = openPoints[1].ToEtfPerforatedPoint();
                openPressure2 = openPoint.Pressure;
            }

            if (openPoints.Count > 2)
            {
                var openPoint = openPoints[2].ToEtfPerforatedPoint();
                openPressure3 = openPoint.Pressure;
            }

            var closePoints = PointConverters.ConvertPoitsToList(data.ClosedPoints).ToList();
            if (closePoints.Any())
            {
                var closedPoint = closePoints[0].ToEtfPerforatedPoint();
                closePressure1 = closedPoint.Pressure;
            }

            if (closePoints.Count > 1)
            {
                var closedPoint = closePoints[1].ToEtfPerforatedPoint();
                closePressure2 = closedPoint.Pressure;
            }

            if (closePoints.Count > 2)
            {
                var closedPoint = closePoints[2].ToEtfPerforatedPoint();
                closePressure3 = closedPoint.Pressure;
            }

            // '1' when the maximum pressure is zero or positive, otherwise '0'.
            yAxisScale = data.MaxPressure >= 0 ? '1' : '0';

            XyGraphicalMessges.AddRange(XyGraphicalMessage.BuildXyGraphicalMessages(data.Points, TestNumber));
            XyGraphicalMessges.Add(new EndOfSummaryMessage());
        }

        public static IEnumerable<TympStarMessageCommon> CreateMessages(Client client)
        {
            if (client.Session.TestDataSet.EtfPerforatedDataSet == null)
            {
                return null;
            }

            // Only the first data set flagged Marked is reported, so at most one message is
            // returned; null is returned when none is marked.
            var defaultSet = client.Session.TestDataSet.EtfPerforatedDataSet.FirstOrDefault(x => x.Marked);

            if (defaultSet == null)
            {
                return null;
            }

            var messageList = new List<TympStarMessageCommon>();
            var message = new EtfPerforatedMessge(client, defaultSet);
            messageList.Add(message);

            return messageList;
        }

        public override string GetMessagePart()
        {
            var messageToReturn = base.GetMessagePart();

            messageToReturn += FormatToLength(timebase, 5, ' ');
            messageToReturn += FormatToLength(maximumPressure, 4, ' ');
            messageToReturn += FormatToLength(openPressure1, 4, '-');
            messageToReturn += FormatToLength(closePressure1, 4, '-');
            messageToReturn += FormatToLength(openPressure2, 4, '-');
            messageToReturn += FormatToLength(closePressure2, 4, '-');
            messageToReturn += FormatToLength(openPressure3, 4, '-');
            messageToReturn += FormatToLength(closePressure3, 4, '-');
            messageToReturn += yAxisScale;
            messageToReturn += FormatToLength(cursorXValue, 5, '-');
            messageToReturn += FormatToLength(cursorYValue, 6, '-');

            return AddTail(messageToReturn);
        }
    }
    #endregion

    #region Type 9 - ETF Patient

    public class PatientNameMessage : TympStarMessageBase
    {
        private readonly string firstName;
        private readonly string lastName;

        public PatientNameMessage(string firstName, string lastName)
            : base(9)
        {
            this.firstName = firstName;
            this.lastName = lastName;
        }

        public PatientNameMessage(Client client)
            : base(9)
        {
            firstName = client.FirstName;
            lastName = client.LastName;
        }

        public override string GetMessagePart()
        {
            // The 45-character padding covers the base part and the name together; PadRight only
            // pads, so a longer result is kept whole.
            var messageToReturn = string.Format("{0}{1} {2}", base.GetMessagePart(), firstName, lastName).PadRight(45);
            return AddTail(messageToReturn);
        }
    }

    #endregion

    #region Type 3 - End of Summary

    /// <summary>
    /// Carries nothing but the base part for record type 3; the test constructors append one after
    /// their XY graphical records.
    /// </summary>
    public class EndOfSummaryMessage : TympStarMessageBase
    {
        public EndOfSummaryMessage()
            : base(3)
        {
        }

        public override string GetMessagePart()
        {
            var messageToReturn = base.GetMessagePart();
            return AddTail(messageToReturn);
        }
    }
    #endregion
}
