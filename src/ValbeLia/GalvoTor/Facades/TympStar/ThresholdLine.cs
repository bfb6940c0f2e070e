/*
 * Serializes one reflex threshold line. The constructor copies the stimulus and timing settings
 * from the first item of a reflex group, converts the peak points of up to seven items into
 * TracePoint pairs, and derives the intensity unit and trace type codes. GetMessagePart then
 * writes these values in fixed-width order, with "--" placed between some fields, and returns null
 * when the constructor left the line empty.
 */
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
using Stimulus = ValbeLia.Instruments.Tympanometers.TympStarPro.Xml.Stimulus;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    internal class ThresholdLine
    {
        private const string EmptyField = "--";
        /// <summary>
        /// Caps how many group items contribute trace points and the trace count that is written.
        /// </summary>
        private const int MaxTraceCount = 7;
        private readonly string lineDataHeader;

        private readonly char admittanceStatus;

        private readonly StimulusEar stimulusEarStatus;

        private readonly ReflexTiming timing;

        private readonly int onTime;

        private readonly int offtime;

        private readonly double? cursorYValue = null;

        private readonly bool thresholdSeek;

        private readonly double? minimumChange;

        private readonly double? startdBHL;

        private readonly double? stopdBHL;

        private readonly Stimulus activatorStimulus;

        private readonly double clickRate;

        private readonly double pressure;

        private readonly int numberOfTraces;

        private readonly char intensityUnit;

        private readonly List<TracePoint> tracePoints = new List<TracePoint>();

        private readonly string markedTrace;

        private readonly string traceType;

        /// <summary>
        /// A null group, or one with no first item, leaves every field at its default, and
        /// GetMessagePart then returns null for that line.
        /// </summary>
        public ThresholdLine(ReflexDataGroup reflexGroup, int lineIndex,
            AdmittanceStatus admittance, int click)
        {
            if (reflexGroup == null)
            {
                return;
            }

            var data = reflexGroup.Items.FirstOrDefault();
            if (data == null)
            {
                return;
            }

            lineDataHeader = $"L{lineIndex}";

            // Looks up the status character for the admittance type; if no tuple matches, the
            // field keeps the char default '\0'.
            admittanceStatus = TympStarMessageBase.AdmittanceMapper
                .Where(tuple => Equals(tuple.Item1, admittance))
                .Select(tuple => tuple.Item2).FirstOrDefault();
            stimulusEarStatus = data.StimulusEar;
            timing = reflexGroup.ReflexTiming;
            onTime = data.OnTime;
            offtime = data.OffTime;
            thresholdSeek = reflexGroup.ThresholdSeek;
            minimumChange = reflexGroup.ThresholdLevel;
            startdBHL = reflexGroup.StartIntensity;
            stopdBHL = reflexGroup.StopIntensity;
            activatorStimulus = data.Stimulus;
            clickRate = click;
            pressure = data.Pressure;
            // Unit code '2' for no stimulus or broadband, '0' for every other stimulus.
            intensityUnit = ObjectUtil.EqualsOneOf(activatorStimulus, Stimulus.None, Stimulus.Broadband)
                ? '2'
                : '0';
            // count rises once per item even when an item contributes no points, so numberOfTraces
            // counts items, not points; with ten items only the first seven are read and
            // numberOfTraces is 7.
            var count = 0;
            foreach (var reflexData in reflexGroup.Items)
            {
                var peakPoints = PointConverters.ConvertPoitsToList(reflexData.Peak);
                var intensityLevel = reflexData.IntensityLevel;

                // Null conversions are dropped; each remaining point's immittance is computed for
                // the given admittance and paired with that item's intensity level.
                foreach (var reflexPoint in peakPoints.Select(PointConverters.ToReflexPoint).Where(p => (p != null)))
                {
                    tracePoints.Add(new TracePoint(intensityLevel, ImmittanceCalculator.GetImmittance(reflexPoint.Impedance, reflexPoint.Phase, admittance)));
                }
                count++;
                if (count == MaxTraceCount)
                {
                    break;
                }
            }
            numberOfTraces = count;

            markedTrace = TympStarMessageBase.FormatToLength(0, 2, ' ');
            var tempTypeOfTrace = EmptyField;
            // Success keeps "--"; Seek gives "1" with threshold seek on and "0" without it; None
            // gives "3" or "1"; any other result also keeps "--".
            switch (reflexGroup.ReflexResult)
            {
                case ReflexResult.Success:
                    tempTypeOfTrace = EmptyField;
                    break;
                case ReflexResult.Seek:
                    tempTypeOfTrace = reflexGroup.ThresholdSeek ? "1" : "0";
                    break;
                case ReflexResult.None:
                    tempTypeOfTrace = reflexGroup.ThresholdSeek ? "3" : "1";
                    break;
            }
            traceType = TympStarMessageBase.FormatToLength(tempTypeOfTrace, 2, ' ');
        }

        /// <summary>
        /// Returns null for a line the constructor left empty; otherwise the append order below is
        /// the fixed line layout.
        /// </summary>
        public string GetMessagePart()
        {
            if (lineDataHeader == null)
            {
                return null;
            }

            var message = lineDataHeader;
            message += TympStarMessageBase.FormatToLength((int?)cursorYValue, 6, '-');
            message += admittanceStatus;
            message += TympStarMessageBase.GetStimulusEarStatus(stimulusEarStatus);
            message += timing == ReflexTiming.OnOff ? '0' : '1';
            message += TympStarMessageBase.FormatToLength(onTime, 5, ' ');
            message += TympStarMessageBase.FormatToLength(offtime, 5, ' ');
            message += EmptyField;
            message += thresholdSeek ? '1' : '0';
            // The threshold level is scaled by 1000 before formatting; a null level stays null
            // through the lifted multiplication.
            message += TympStarMessageBase.FormatToLength(minimumChange * 1000, 3, '-');
            message += TympStarMessageBase.FormatToLength(startdBHL, 3, '-');
            message += TympStarMessageBase.FormatToLength(stopdBHL, 3, '-');
            message += EmptyField;
            message += TympStarMessageBase.FormatToLength(TympStarMessageBase.GetActivatorStimulus(activatorStimulus), 2, ' ');
            message += TympStarMessageBase.FormatToLength(clickRate, 3, ' ');
            message += EmptyField;
            message += TympStarMessageBase.FormatToLength(pressure, 4, ' ');
            message += TympStarMessageBase.FormatToLength(numberOfTraces, 1, ' ');
            message += intensityUnit;

            // Points are appended in collection order, intensity then amplitude, with no separator
            // or per-trace count, so the total length depends on how many points were collected.
            foreach (var tracePoint in tracePoints)
            {
                message += tracePoint.Intensity;
                message += tracePoint.Amplitude;
            }
            message += EmptyField;
            message += markedTrace;
            message += traceType;
            message += EmptyField;
            return message;
        }
    }
}
