/*
 * Describes one line of a diagnostic tympanogram: its sweep settings, peak values, optional
 * gradient and the XY samples changed through Add and Remove.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (DiagnosticLineMapping))]
  public interface IDiagnosticLine {
    double? CursorY { get; set; }

    AdmittanceStatus AdmittanceStatus { get; set; }

    PressureRange PressureRange { get; set; }

    PressureRate PressureRate { get; set; }

    /// <summary>
    /// Util shows "NP" for a 226 Hz line with Y admittance and no PeakPressure.
    /// </summary>
    double? PeakCompliance { get; set; }

    Pressure PeakPressure { get; set; }

    SweepDirection SweepDirection { get; set; }

    int? Gradient { get; set; }

    IEnumerable<XyPair> XyPairs { get; }

    bool Add(XyPair xyPair);

    void Add(IEnumerable<XyPair> xyPairs);

    bool Remove(XyPair xyPair);
  }
}
