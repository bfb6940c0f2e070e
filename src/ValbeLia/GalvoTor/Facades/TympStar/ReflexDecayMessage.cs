/*
 * Turns each group of the session's reflex decay data set into one message made of fixed-width
 * text fields. The constructor matches the group's probe tone against the session settings to get
 * the time and admittance scalings. Only when the group has items does it add one line, then the
 * graphical messages, closed by an end-of-summary marker. GetMessagePart writes the header fields,
 * then each line's own part in list order, and passes the result to AddTail.
 */
using System.Collections.Generic;
using System.Linq;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
   public class ReflexDecayMessage : TympStarMessageCommon
   {
      private readonly bool autoSequence;
      private readonly ProbeToneFrequency probeTone;
      private readonly double timebase;
      private readonly int numberOfLines;
      private readonly int yAxisScale;
      private readonly double? cursorXValue = null;
      private readonly List<ReflexDecayLine> lineData;

      private ReflexDecayMessage(
         Client client,
         ReflexDecayDataGroup group)
         : base(client, 8, 6, group.EarSide)
      {
         autoSequence = group.AutoSequence;
         probeTone = group.ProbeToneFrequency;
         var timeScaling = client.Session.TestDataSettings.ReflexDecayDataSettings.TimeScalings
                                    .FirstOrDefault(x => x.ProbeToneFrequency == probeTone);
         // When no time scaling matches the probe tone, the timebase falls back to 15000.
         timebase = timeScaling != null
                       ? timeScaling.Scaling
                       : 15000d;
         numberOfLines = 1;
         var admittanceScaling = client.Session.TestDataSettings.ReflexDecayDataSettings.AdmittanceScalings
                                    .FirstOrDefault(x => x.ProbeToneFrequency == probeTone);

         // Stays 0 when no admittance scaling matches the probe tone, and GetScaleIndex then
         // receives that 0.
         var scalingValue = 0d;

         if (admittanceScaling != null)
         {
            scalingValue = admittanceScaling.Scaling;
         }

         yAxisScale = YAxisScaleReflex.GetScaleIndex(scalingValue);

         lineData = new List<ReflexDecayLine>();

         // A null or empty item list returns here with no line and no graphical messages, but the
         // header fields set above are still written.
         if (group.Items == null || !group.Items.Any())
         {
            return;
         }

         var settings = client.Session.TestDataSettings.ReflexDecayDataSettings;

         // Takes Item2 of the first mapper tuple whose Item1 equals the configured admittance, or
         // the default value if no tuple matches.
         var admittanceStatus = AdmittanceStatusMapper
            .Where(tuple => Equals(tuple.Item1, settings.Admittance))
            .Select(tuple => tuple.Item2)
            .FirstOrDefault();

         lineData.Add(new ReflexDecayLine(group, 1, admittanceStatus, settings.ClickRate));

         XyGraphicalMessges.AddRange(
            XyGraphicalMessage.BuildXyGraphicalMessages(group.Items, TestNumber, admittanceStatus));
         XyGraphicalMessges.Add(new EndOfSummaryMessage());
      }

      public static IEnumerable<TympStarMessageCommon> CreateMessages(
         Client client)
      {
         var dataSet = client.Session.TestDataSet.ReflexDecayDataSet;

         if (dataSet == null)
         {
            // Returns null, not an empty list, when the session has no reflex decay data set.
            return null;
         }

         var testMessages = new List<TympStarMessageCommon>();

         foreach (var group in dataSet)
         {
            var message = new ReflexDecayMessage(client, group);

            testMessages.Add(message);
         }

         return testMessages;
      }

      public override string GetMessagePart()
      {
         var message = base.GetMessagePart();
         // The order of these appends fixes the field layout, with widths of 1, 2, 5, 1, 1 and 5
         // characters; cursorXValue is never assigned, so it is always passed as null with '-' as
         // the fill.
         message += ((autoSequence) ? '1' : '0');
         message += FormatToLength((int)probeTone, 2, ' ');
         message += FormatToLength(timebase, 5, ' ');
         message += FormatToLength(numberOfLines, 1, ' ');
         message += FormatToLength(yAxisScale, 1, ' ');
         message += FormatToLength(cursorXValue, 5, '-');

         if (lineData != null)
         {
            message = lineData.Aggregate(message, (current, line) => current + line.GetMessagePart());
         }

         return AddTail(message);
      }
   }
}
