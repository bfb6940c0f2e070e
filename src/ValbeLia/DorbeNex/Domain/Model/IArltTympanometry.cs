/*
 * Declares the contract for a tympanometry test kind built on ITympanometry, with a timebase,
 * cursor, stimulus, pressure, averaging and latency settings. Its traces and XY samples are
 * read-only sequences that change through the Add and Remove overloads.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;

namespace ValbeLia.DorbeNex.Domain.Model {
  /// <summary>
  /// The attribute lists the shared test and tympanometry mapping types first, then this kind's own
  /// mapping type.
  /// </summary>
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping), typeof (ArltTympanometryMapping))]
  public interface IArltTympanometry : ITympanometry, ITest, IKind {
    Millisecond Timebase { get; set; }

    Millisecond CursorXValue { get; set; }

    double? CursorY { get; set; }

    AdmittanceStatus AdmittanceStatus { get; set; }

    StimulusEarStatus StimulusEarStatus { get; set; }

    Millisecond OnDuration { get; set; }

    Stimulus Activator { get; set; }

    Pressure Pressure { get; set; }

    IEnumerable<XyPair> XyPairs { get; }

    IntensityUnit IntensityUnit { get; set; }

    IEnumerable<Trace> Traces { get; }

    Millisecond PrestimulusTime { get; }

    int NumberAveraged { get; }

    LatencyMeasurementType MeasurementType { get; set; }

    /// <summary>
    /// Unlike Traces and XyPairs, both result collections are List instances, so callers can change
    /// them directly without any Add or Remove member.
    /// </summary>
    List<LatencyResult> LatencyResults { get; }

    List<CalculatedLatencyResult> CalculatedResults { get; }

    bool Add(Trace trace);

    void Add(IEnumerable<Trace> trace);

    bool Remove(Trace trace);

    bool Add(XyPair xyPair);

    void Add(IEnumerable<XyPair> xyPairs);

    bool Remove(XyPair xyPair);
  }
}
