/*
 * Formats one reflex decay result as a fixed-width "L<index>" line for a TympStar message. The
 * constructor takes the first item of the data group and maps its ear, admittance and stimulus to
 * single-character codes. It also computes the trace amplitude from the peak. GetMessagePart then
 * concatenates fixed-width fields, with dash runs where a field carries no value. A null group, an
 * empty group or an unparsable peak leaves the header null, so GetMessagePart returns null and
 * callers must skip the line.
 */
namespace ValbeLia.GalvoTor.Facades.TympStar
{
  using System;
  using System.Linq;

  using ValbeLia.IxtadorCore.Util;
  using ValbeLia.DorbeNex.Domain.Model;
  using ValbeLia.DorbeNex.Domain.ModelEntities;
  using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
  using Stimulus = ValbeLia.Instruments.Tympanometers.TympStarPro.Xml.Stimulus;
  using DorbeNex.Domain.ModelEntities;
  

  internal class ReflexDecayLine
  {
    private readonly string lineDataHeader;

    private readonly char admittanceStatus;

    private readonly StimulusEar stimeulusEarStatus;

    private readonly int onTime;

    private readonly Stimulus activatorStimulus;

    private readonly int clickRate;

    private readonly double pressure;

    private readonly string numberOfTraces;

    private readonly char intensityUnit;

    private readonly double trace1Intensity;

    private readonly double trace1Amplitude;

    private readonly double decay50Time;

    private readonly double? cursorYValue = null;

    /// <summary>
    /// Only the first item of reflexGroup is used, and any further items are ignored.
    /// </summary>
    public ReflexDecayLine(ReflexDecayDataGroup reflexGroup, int lineIndex, AdmittanceStatus admittance, int click)
    {
      if (reflexGroup == null)
      {
        return;
      }

      ReflexDecayData reflexData = reflexGroup.Items.FirstOrDefault();
      if (reflexData == null)
      {
        return;
      }


      lineDataHeader = string.Format("L{0}", lineIndex);

      // An admittance missing from AdmittanceMapper gives '\0' from FirstOrDefault.
      admittanceStatus = TympStarMessageBase.AdmittanceMapper.Where(tuple => Object.Equals(tuple.Item1, admittance)).Select(tuple => tuple.Item2).FirstOrDefault();

      stimeulusEarStatus = reflexData.StimulusEar;
      onTime = reflexData.OnTime;
      activatorStimulus = reflexData.Stimulus;
      clickRate = click;
      pressure = reflexData.Pressure;
      numberOfTraces = "1";

      // The unit code is '2' for acoustic threshold and broadband activators, and '0' for every
      // other stimulus.
      intensityUnit = ObjectUtil.EqualsOneOf(activatorStimulus, new[] { Stimulus.AcousticThreshold, Stimulus.Broadband }) ? '2' : '0';

      // ToReflexPoint returns null for a short or unparsable Peak string; the line is then left
      // out and GetMessagePart returns null.
      PointConverters.ReflexTracePoint reflexTracePoint = PointConverters.ToReflexPoint(reflexData.Peak);
      if (reflexTracePoint == null)
      {
        lineDataHeader = null;
        return;
      }
      double amplitude = ImmittanceCalculator.GetImmittance(reflexTracePoint.Impedance, reflexTracePoint.Phase, admittance);

      trace1Intensity = reflexData.IntensityLevel;
      trace1Amplitude = amplitude;
    }

    public string GetMessagePart()
    {
      if (lineDataHeader == null)
      {
        return null;
      }

      // Every field is padded or cut to its fixed width, so column positions stay constant.
      // FormatToLength keeps the leftmost characters, so a pressure of -123.4 at width 4 becomes
      // "-123".
      var message = lineDataHeader;
      // cursorYValue is null, so this field is six dashes.
      message += TympStarMessageBase.FormatToLength(cursorYValue, 6, '-');
      message += admittanceStatus;
      message += TympStarMessageBase.GetStimulusEarStatus(stimeulusEarStatus);
      message += "-";
      message += TympStarMessageBase.FormatToLength(onTime, 5);
      message += "-----";
      message += "--";
      message += TympStarMessageBase.FormatToLength(TympStarMessageBase.GetActivatorStimulus(activatorStimulus), 2);
      message += TympStarMessageBase.FormatToLength(clickRate, 3);
      message += "--";
      message += TympStarMessageBase.FormatToLength(pressure, 4);
      message += numberOfTraces;
      message += intensityUnit;
      message += TympStarMessageBase.FormatToLength(trace1Intensity, 3);
      // The amplitude is scaled by 1000 before it is fitted to 6 characters, so 0.5 becomes "
      // 500".
      message += TympStarMessageBase.FormatToLength(trace1Amplitude * 1000, 6);
      message += decay50Time < 0 ? TympStarMessageBase.FormatPadLeft("NA", 5) : TympStarMessageBase.FormatToLength(decay50Time, 5);
      message += "-----";
      message += "-----";
      message += "-----";

      return message;
    }
  }
}
