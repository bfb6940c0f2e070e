/*
 * Builds the reflex-threshold part of a TympStar message. CreateMessages makes one message for
 * each reflex data group in the session. Each constructor reads probe-tone scalings from the
 * session settings, builds at most one ThresholdLine for its group, and queues the group's XY
 * graphical messages followed by an end-of-summary message. GetMessagePart then writes the stored
 * fields in fixed-width order after the base part, appends the line text and finishes with
 * AddTail.
 */
using System.Collections.Generic;
using System.Linq;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    public class ReflexThresholdMessgae : TympStarMessageCommon
    {
        private readonly bool autoSequence;

        private readonly ProbeToneFrequency probeTone;

        private readonly double timebase;

        private readonly int numberOfLines;

        private readonly int yAxisScale;

        private readonly List<ThresholdLine> lineData;

        private readonly double? cursorXValue = null;

        /// <summary>
        /// Private, so instances come only from CreateMessages. The settings lookups run before the
        /// empty-group check, so a group without items still yields a header with timebase and y
        /// scale, but no line and no graphical messages.
        /// </summary>
        private ReflexThresholdMessgae(Client client, ReflexDataGroup group) : base(client, 8, 2, group.EarSide)
        {
            autoSequence = group.AutoSequence;
            probeTone = group.ProbeToneFrequency;
            var settings = client.Session.TestDataSettings.ReflexDataSettings;
            var scaling = settings.TimeScalings.FirstOrDefault(x => x.ProbeToneFrequency == probeTone);
            // The timebase comes from the reflex time scaling that matches the probe tone, or is
            // 15000 when none matches.
            timebase = scaling?.Scaling ?? 15000;
            numberOfLines = 1;
            var admittanceScaling = client.Session.TestDataSettings.ReflexDecayDataSettings.AdmittanceScalings.FirstOrDefault(x => x.ProbeToneFrequency == probeTone);
            // With no admittance scaling for this probe tone, 0 is passed to GetScaleIndex.
            double tempScaling = 0;
            if (admittanceScaling != null)
            {
                tempScaling = admittanceScaling.Scaling;
            }
            yAxisScale = YAxisScaleReflex.GetScaleIndex(tempScaling);

            lineData = new List<ThresholdLine>();
            if (group.Items == null || !group.Items.Any())
            {
                return;
            }
            // Maps the configured admittance setting to an AdmittanceStatus; when no tuple
            // matches, FirstOrDefault yields the type's default.
            var admittance =
                AdmittanceStatusMapper.Where(
                    tuple => Equals(tuple.Item1, settings.Admittance)).Select(tuple => tuple.Item2).FirstOrDefault();
            lineData.Add(new ThresholdLine(group, 1, admittance, settings.ClickRate));
            XyGraphicalMessges.AddRange(XyGraphicalMessage.BuildXyGraphicalMessages(group.Items, TestNumber, admittance));
            XyGraphicalMessges.Add(new EndOfSummaryMessage());
        }

        public static IEnumerable<TympStarMessageCommon> CreateMessages(Client client)
        {
            var initData = client.Session.TestDataSet.ReflexDataSet;
            if (initData == null)
            {
                // Returns null rather than an empty sequence when the session has no reflex data
                // set, so callers must check for null.
                return null;
            }
            var messages = new List<TympStarMessageCommon>();
            foreach (var reflexGroup in initData)
            {
                var message = new ReflexThresholdMessgae(client, reflexGroup);
                messages.Add(message);
            }
            return messages;
        }

        public override string GetMessagePart()
        {
            var message = base.GetMessagePart();
            // The order and widths of these fields form the fixed message layout; changing either
            // shifts every later field.
            message += autoSequence ? '1' : '0';
            message += FormatToLength((int)probeTone, 2, ' ');
            message += FormatToLength(timebase, 5, ' ');
            message += FormatToLength(numberOfLines, 1, ' ');
            message += FormatToLength(yAxisScale, 1, ' ');
            message += FormatToLength(cursorXValue, 5, '-');
            if (lineData != null)
            {
                // Concatenates each line's text in order; a line that returns null adds nothing,
                // because string concatenation treats null as empty.
                message = lineData.Aggregate(message, (current, line) => current + line.GetMessagePart());
            }
            return AddTail(message);
        }
    }
}
