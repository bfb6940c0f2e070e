/*
 * Declares a reflex threshold test: auto sequence, timing, on and off durations, an optional
 * threshold seek between start and stop hearing levels with a minimum change, the activating
 * stimulus, the pressure, and the traces and XY samples changed through Add and Remove. It also
 * carries a trace mark, a marked flag, and a reflex type and result.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping), typeof (ReflexThresholdTympanometryMapping))]
  public interface IReflexThresholdTympanometry : ITympanometry, ITest, IKind {
    OnOff AutoSequence { get; set; }

    Millisecond Timebase { get; set; }

    Millisecond CursorXValue { get; set; }

    double? CursorY { get; set; }

    AdmittanceStatus AdmittanceStatus { get; set; }

    StimulusEarStatus StimulusEarStatus { get; set; }

    Execution Timing { get; set; }

    Millisecond OnDuration { get; set; }

    Millisecond OffDuration { get; set; }

    OnOff ThresholdSeek { get; set; }

    double? MinimumChange { get; set; }

    Decibel StartHearingLevel { get; set; }

    Decibel StopHearingLevel { get; set; }

    Stimulus Activator { get; set; }

    double ClickRate { get; set; }

    Pressure Pressure { get; set; }

    IntensityUnit IntensityUnit { get; set; }

    int? TraceMark { get; set; }

    /// <summary>
    /// When the trace type reports IsThresholdSeek, Util.FormatReflexThresholdIntensity appends "#"
    /// to the intensity, so 85 is shown as "85#".
    /// </summary>
    TraceType TraceType { get; set; }

    IEnumerable<Trace> Traces { get; }

    bool Add(Trace trace);

    void Add(IEnumerable<Trace> trace);

    bool Remove(Trace trace);

    IEnumerable<XyPair> XyPairs { get; }

    bool Add(XyPair xyPair);

    void Add(IEnumerable<XyPair> xyPairs);

    bool Remove(XyPair xyPair);

    bool Marked { get; set; }

    ReflexTypes ReflexType { get; set; }

    ReflexTestResults ReflexResult { get; set; }
  }
}
