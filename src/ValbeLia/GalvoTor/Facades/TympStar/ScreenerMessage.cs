/*
 * Builds one screener message for each entry of the session's screener test data set, packing
 * tympanometry and reflex screening results into fixed-width characters. The constructor works
 * from the first group of the entry's tympanometry data. The start pressure and volume come from
 * that group's first item, up to three diagnostic lines come from its first items, and the
 * graphical messages follow, closed by an end-of-summary marker. It then reads the first group of
 * each of the first two non-empty reflex data sets to set the reflex type, stimulus frequencies
 * and results. GetMessagePart writes the header fields, each line, the six reflex characters, and
 * then calls AddTail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
using PressureRange = ValbeLia.Instruments.Tympanometers.TympStarPro.Xml.PressureRange;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
   public class ScreenerMessage : TympStarMessageCommon
   {
      private readonly ProbeToneFrequency probeTone;
      private readonly double startPressure;
      private readonly bool baselineStatus;
      private readonly char gradientStatus;
      private readonly string ecvCi;
      private readonly int numberOfLines;
      private readonly int yAxisScale;
      private readonly double? cursorXValue = null;
      private readonly List<TympDiagnosticLine> lineData;
      private readonly char reflexType;
      private readonly char reflexFrequency1;
      private readonly char reflexFrequency2;
      private readonly char autoStart;
      private readonly char reflexData1;
      private readonly char reflexData2;

      private ScreenerMessage(
         Client client,
         ScreenerData screenerData)
         : base(client, 8, 1, screenerData.EarSide)
      {
         // Throws if the tympanometry data set is empty, because First is used, not FirstOrDefault.
         // A group without items leaves the start pressure 0.
         var group = screenerData.TympanometryDataSet.First();
         var row = group.Items.FirstOrDefault();

         probeTone = screenerData.ProbeToneFrequency;
         startPressure = row == null ? 0 : row.StartPressure;
         baselineStatus = group.Compensated;

         var gradient = client.Session.TestDataSettings.TympanometryDataSettings.Gradient;

         // A gradient setting outside these three cases leaves gradientStatus at the char default
         // '\0'.
         switch (gradient)
         {
            case Gradient.Initial:
               gradientStatus = '0';
               break;
            case Gradient.Pressure:
               gradientStatus = '1';
               break;
            case Gradient.Volume:
               gradientStatus = '2';
               break;
         }

         // The first item, the same row used for the start pressure.
         var firstRow = group.Items.FirstOrDefault();

         var ecv = firstRow == null ? 0 : firstRow.Volume;
         // The volume is multiplied by 1000 and truncated toward zero, so 1.2345 becomes 1234,
         // which is then padded with spaces to six characters.
         ecvCi = FormatToLength((int)(ecv * 1000), 6, ' ');

         var tympanometryScaling = group.DataScaling.YAxisScaling;

         yAxisScale = YAxisScale.GetScaleIndex(tympanometryScaling.Max);

         lineData = new List<TympDiagnosticLine>();

         var pressureRangeStatus = group.PressureRange == PressureRange.Decapanna ? '0' : '1';
         // Only the first character of the invariant text is kept, so a sweep rate whose text is
         // "200" gives '2'.
         var sweepRateStatus = group.SweepRate.ToString(System.Globalization.CultureInfo.InvariantCulture)[0];

         if (firstRow != null && group.Items.Any())
         {
            const int numLines = 3;

            var admitance = group.Admittance;

            var admittanceStatus = AdmittanceStatusMapper
               .Where(tuple => Equals(tuple.Item1, admitance))
               .Select(tuple => tuple.Item2)
               .FirstOrDefault();

            double? gradientValue = null;

            for (var i = 0; i < numLines; i++)
            {
               if (group.Items.Count() <= i)
               {
                  break;
               }

               var item = group.Items[i];

               // Initial sends no gradient value, while Pressure and Volume take the item's
               // matching gradient.
               switch (gradient)
               {
                  case Gradient.Initial:
                     gradientValue = null;
                     break;
                  case Gradient.Pressure:
                     gradientValue = item.PressureGradient;
                     break;
                  case Gradient.Volume:
                     gradientValue = item.VolumeGradient;
                     break;
               }

               var itemPeaks = item.Peaks;

               // Only the peak measured at the group's admittance is used. With no such peak the
               // line gets a null compliance; otherwise it gets the compliance of the value
               // converted by PointConverters.ToPeak.
               var itemPeak = itemPeaks.FirstOrDefault(x => x.Admittance == admitance);

               double? compliance = null;

               if (itemPeak != null)
               {
                  var unscaledPeak = PointConverters.ToPeak(itemPeak.Value);

                  compliance = unscaledPeak.Compliance;
               }

               var line = new TympDiagnosticLine(
                  item,
                  i + 1,
                  admittanceStatus,
                  ecv, 
                  gradientValue, 
                  compliance, 
                  pressureRangeStatus, 
                  sweepRateStatus,
                  true);

               lineData.Add(line);
            }

            if (group.Items != null)
            {
               XyGraphicalMessges.AddRange(
                  XyGraphicalMessage.BuildXyGraphicalMessages(group.Items, TestNumber, admittanceStatus));
               XyGraphicalMessges.Add(new EndOfSummaryMessage());
            }
         }

         // Counts the lines actually built, from 0 to 3, so the header field matches the lines
         // appended later.
         numberOfLines = lineData.Count;

         // Without reflex data sets the constructor stops here, and all six reflex fields keep the
         // char default '\0'.
         if (!screenerData.ReflexDataSets.Any())
         {
            return;
         }

         const char defaultChar = '-';

         autoStart = '0';

         var earSide1 = StimulusEar.Both;
         var earSide2 = StimulusEar.Both;

         // Drops null and empty reflex data sets. Only the first two that remain are read, and
         // from each only its first group.
         var reflexDataSets = screenerData.ReflexDataSets.ToList().FindAll(x => x != null && x.Any());

         // NotTested falls to the default branch of GetReflexResult, so both results start as '-'.
         reflexData1 = GetReflexResult(ReflexResult.NotTested);
         reflexData2 = GetReflexResult(ReflexResult.NotTested);

         if (reflexDataSets.Count > 0)
         {
            var dataSet1 = reflexDataSets[0].FirstOrDefault();

            ReflexDataGroup dataSet2 = null;

            if (reflexDataSets.Count > 1)
            {
               dataSet2 = reflexDataSets[1].FirstOrDefault();
            }

            // If this group is null, both reflex frequencies stay '\0', except that the type logic
            // below may set the second one to '-'.
            if (dataSet1 != null)
            {
               earSide1 = dataSet1.StimulusEar;
               reflexData1 = GetReflexResult(dataSet1.ReflexResult);
               reflexFrequency1 = GetScreenerActivatorStimulus(dataSet1.Stimulus);

               if (dataSet2 != null)
               {
                  earSide2 = dataSet2.StimulusEar;
                  reflexData2 = GetReflexResult(dataSet2.ReflexResult);
                  reflexFrequency2 = GetScreenerActivatorStimulus(dataSet2.Stimulus);
               }
               else
               {
                  reflexFrequency2 = defaultChar;
               }
            }
         }

         // With a single ear, or with the second result still '-', the type comes from the first
         // ear: Left gives '1', Right gives '2', and anything else gives '0'. Two different ears
         // with a second result give '3'. Types 0 and 3 set the second frequency to '-', so a Left
         // test paired with a Right Pass yields type '3' and a second frequency of '-'.
         if(earSide1 == earSide2 || reflexData2 == GetReflexResult(ReflexResult.NotTested))
         {
            switch(earSide1)
            {
               case StimulusEar.Left:
                  reflexType = '1';
                  break;
               case StimulusEar.Right:
                  reflexType = '2';
                  break;
               default:
                  reflexType = '0';
                  reflexFrequency2 = defaultChar;
                  break;
            }
         }
         else
         {
            reflexType = '3';
            reflexFrequency2 = defaultChar;
         }
      }

      /// <summary>
      /// Maps Pass, Fail and UnableToTest to '1', '2' and '3'; every other result, NotTested
      /// included, becomes '-'.
      /// </summary>
      private char GetReflexResult(ReflexResult reflexResult)
      {
         switch (reflexResult)
         {
            case ReflexResult.Pass:
               return '1';
            case ReflexResult.Fail:
               return '2';
            case ReflexResult.UnableToTest:
               return '3';
            default:
               return '-';
         }
      }

      public static IEnumerable<TympStarMessageCommon> CreateMessages(
         Client client)
      {
         var dataSet = client.Session.ScreenerTestDataSet;

         if (dataSet == null)
         {
            // Returns null, not an empty list, when the session has no screener data set.
            return null;
         }

         var testMessages = new List<TympStarMessageCommon>();

         foreach (var group in dataSet)
         {
            var message = new ScreenerMessage(client, group);

            testMessages.Add(message);
         }

         return testMessages;
      }

      public override string GetMessagePart()
      {
         var message = base.GetMessagePart();
         // The header fields are 2, 4, 1, 1, 6, 1, 1 and 5 characters wide, in this order; ecvCi
         // was already formatted in the constructor.
         message += FormatToLength((int)probeTone, 2, ' ');
         message += FormatToLength(startPressure, 4, ' ');
         message += (baselineStatus ? '1' : '0');
         message += gradientStatus;
         message += ecvCi;
         message += FormatToLength(numberOfLines, 1, ' ');
         message += FormatToLength(yAxisScale, 1, ' ');
         message += FormatToLength(cursorXValue, 5, '-');

         if (lineData != null)
         {
            message = lineData.Aggregate(message, (current, line) => current + line.GetMessagePart());
         }

         // The six reflex characters follow the lines in this fixed order, and AddTail then
         // finishes the message.
         message += reflexType;
         message += reflexFrequency1;
         message += reflexFrequency2;
         message += autoStart;
         message += reflexData1;
         message += reflexData2;

         return AddTail(message);
      }
   }
}
