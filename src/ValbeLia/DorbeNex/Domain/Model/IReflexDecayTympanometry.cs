/*
 * Declares a reflex decay test made of stimulus and timing settings, a probe pressure, a cursor
 * position and a fifty-percent decay time. It also holds traces and XY samples, which change
 * through the Add and Remove overloads.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping), typeof (ReflexDecayTympanometryMapping))]
  public interface IReflexDecayTympanometry : ITympanometry, ITest, IKind {
    OnOff AutoSequence { get; set; }

    Millisecond Timebase { get; set; }

    Millisecond CursorXValue { get; set; }

    double? CursorY { get; set; }

    AdmittanceStatus AdmittanceStatus { get; set; }

    StimulusEarStatus StimulusEarStatus { get; set; }

    Millisecond OnDuration { get; set; }

    Stimulus Activator { get; set; }

    double ClickRate { get; set; }

    Pressure Pressure { get; set; }

    IntensityUnit IntensityUnit { get; set; }

    /// <summary>
    /// Util.FormatFiftyPercentDecayTime shows null as "NA" and int.MinValue as "NO", so that value
    /// marks a case distinct from any measured time.
    /// </summary>
    Millisecond FiftyPercentDecayTime { get; set; }

    IEnumerable<Trace> Traces { get; }

    bool Add(Trace trace);

    void Add(IEnumerable<Trace> trace);

    bool Remove(Trace trace);

    IEnumerable<XyPair> XyPairs { get; }

    bool Add(XyPair xyPair);

    void Add(IEnumerable<XyPair> xyPairs);

    bool Remove(XyPair xyPair);
  }
}
