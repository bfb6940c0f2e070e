/*
 * Turns each tympanometry data group of a client's session into one fixed-format diagnostic
 * message. CreateMessages builds one message per group whose item list is not null. The
 * constructor copies header values and up to three per-test lines out of the group, and queues XY
 * graphical messages plus an end-of-summary message in the inherited XyGraphicalMessges list.
 * GetMessagePart then joins the base prefix, the header fields and each line's part, in that
 * order, and passes the result to AddTail.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
using PressureRange = ValbeLia.Instruments.Tympanometers.TympStarPro.Xml.PressureRange;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    public class TympDiagnosticMessage : TympStarMessageCommon
    {
        private readonly bool autoSequence = false;
        private readonly ProbeToneFrequency probeTone;
        private readonly double startPressure;
        private readonly bool baselineStatus = false;
        private readonly char gradientStatusLastTymp;
        private readonly string ecvCi;
        private readonly int numberOfLines;
        private readonly int yAxisScale;
        private readonly double? cursorXValue = null;
        private readonly List<TympDiagnosticLine> lineData;

        private TympDiagnosticMessage(Client client,
            TympanometryDataGroup group) : base(client, 8, 0, group.EarSide)
        {
            autoSequence = group.AutoSequence;

            probeTone = group.ProbeToneFrequency;

            // Stays 0 if the group has no items; CreateMessages only filters out a null item list,
            // not an empty one.
            startPressure = group.Items.Any() ? group.Items.First().StartPressure : 0;

            var currentCompStaus = group.Compensated;

            baselineStatus = group.Compensated;

            // The gradient choice comes from the session settings, not from the group, so every
            // group of one client uses the same header code and the same kind of per-line gradient
            // value.
            var gradient = client.Session.TestDataSettings.TympanometryDataSettings.Gradient;
            switch (gradient)
            {
                case Gradient.Unknown:
                    gradientStatusLastTymp = '0';
                    break;

                case Gradient.pressure:
                    gradientStatusLastTymp = '1';
                    break;

                case Gradient.volume:
                    gradientStatusLastTymp = '2';
                    break;
            }

            var firstLine = group.Items.FirstOrDefault();
            var volume = firstLine == null ? 0 : firstLine.Volume;
            // The first item's volume is scaled by 1000 and truncated by the int cast, so 0.7349
            // gives 734; with no items it is 0.
            ecvCi = FormatToLength((int)(volume * 1000), 6, ' ');

            // The count is written as one character and the loop below adds at most three lines,
            // so five items give 3.
            numberOfLines = group.Items.Count();
            if (numberOfLines > 3)
            {
                numberOfLines = 3;
            }

            var yAxis = group.DataScaling.YAxisScaling;

            yAxisScale = YAxisScale.GetScaleIndex(yAxis.Max);

            var admittance = group.Admittance;

            lineData = new List<TympDiagnosticLine>();

            // An empty group stops here with no lines and with no XY graphical or end-of-summary
            // messages.
            if (group.Items == null || !group.Items.Any())
            {
                return;
            }

            var numberOfTests = group.Items.Count();
            var pressureRangeStatus = (group.PressureRange == PressureRange.Wide) ? '0' : '1';
            // Only the first character of the invariant-culture text is kept, so a value printed
            // as "200" yields '2'.
            var sweepRate = group.SweepRate.ToString(CultureInfo.InvariantCulture)[0];

            double? gradientValue = null;
            // The first mapper entry whose first element equals the group's admittance gives the
            // status, or the default value when none matches; every line and the graphical
            // messages share it.
            var status = AdmittanceStatusMapper.Where(tuple => Equals(tuple.Item1, admittance)).Select(tuple => tuple.Item2).FirstOrDefault();
            for (int i = 0; (i < 3) && (i < group.Items.Count()); i++)
            {
                var data = group.Items[i];
                if (numberOfTests <= i)
                {
                    break;
                }

                switch (gradient)
                {
                    case Gradient.Unknown:
                        gradientValue = null;
                        break;

                    case Gradient.pressure:
                        gradientValue = data.PressureGradient;
                        break;

                    case Gradient.volume:
                        gradientValue = data.VolumeGradient;
                        break;
                }

                var peakArray = data.Peaks;
                // Only the first peak at the group's admittance counts; without one the compliance
                // stays null.
                var matchingPeak = peakArray.FirstOrDefault(x => x.Admittance == admittance);
                double? peakCompliance = null;
                if (matchingPeak != null)
                {
                    var peak = matchingPeak.Value.ToPeak();
                    peakCompliance = peak.Compliance;
                }

                // Lines are numbered from 1, and each is passed the first item's volume as its
                // volume argument rather than its own item's.
                lineData.Add(new TympDiagnosticLine(data, i + 1, status, volume, gradientValue, peakCompliance, pressureRangeStatus, sweepRate, currentCompStaus));
            }

            if (group.Items == null)
            {
                return;
            }

            // The graphical messages are built from all items, not just the first three.
            XyGraphicalMessges.AddRange(XyGraphicalMessage.BuildXyGraphicalMessages(group.Items, TestNumber, status));
            XyGraphicalMessges.Add(new EndOfSummaryMessage());
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no tympanometry data set; groups with an
        /// empty item list still produce a message.
        /// </summary>
        public new static IEnumerable<TympStarMessageCommon> CreateMessages(Client client)
        {
            var tympSet = client.Session.TestDataSet.TympanometryDataSet;
            if (tympSet == null)
            {
                return null;
            }

            var returnList = new List<TympStarMessageCommon>();

            foreach (var group in tympSet)
            {
                if (group.Items == null)
                {
                    continue;
                }

                var message = new TympDiagnosticMessage(client, group);
                returnList.Add(message);
            }

            return returnList;
        }

        /// <summary>
        /// The order and widths below define the layout: base prefix, auto-sequence flag,
        /// two-character probe tone, four-character start pressure, baseline flag, gradient code,
        /// six-character ECV, one-character line count and scale index, five-character cursor
        /// value, then each line in order.
        /// </summary>
        public override string GetMessagePart()
        {
            string returnString = base.GetMessagePart();

            returnString += autoSequence ? '1' : '0';
            returnString += FormatToLength((int)probeTone, 2, ' ');
            returnString += FormatToLength(startPressure, 4, ' ');
            returnString += baselineStatus ? '1' : '0';
            returnString += gradientStatusLastTymp;
            returnString += ecvCi;
            returnString += FormatToLength(numberOfLines, 1, ' ');
            returnString += FormatToLength(yAxisScale, 1, ' ');
            returnString += FormatToLength(cursorXValue, 5, '-');

            if (lineData != null)
            {
                returnString = lineData.Aggregate(returnString, (current, lin) => current + lin.GetMessagePart());
            }

            return AddTail(returnString);
        }
    }
}
