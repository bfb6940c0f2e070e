/*
 * Defines a diagnostic tympanometry test that holds lines of a caller-chosen type constrained to
 * IDiagnosticLine, plus test-level sweep settings, cursor position and ear canal volume. It
 * reports property changes through INotifyPropertyChanged, and lines are added and removed through
 * Add and Remove.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;
using System.ComponentModel;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping), typeof (DiagnosticTympanometryMapping))]
  public interface IDiagnosticTympanometry<TLine> : ITympanometry, ITest, IKind, INotifyPropertyChanged where TLine : IDiagnosticLine {
    OnOff AutoSequence { get; set; }

    Pressure StartPressure { get; set; }

    OnOff BaselineStatus { get; set; }

    GradientStatus GradientStatus { get; set; }

    double EarCanalVolumeOrC1 { get; set; }

    Pressure CursorXValue { get; set; }

    IEnumerable<TLine> Lines { get; }

    Unit Unit { get; }

    string EarCanalVolumeOrC1Label { get; }

    /// <summary>
    /// Rate, direction and range have no setters at test level, while each IDiagnosticLine carries
    /// its own settable values.
    /// </summary>
    PressureRate PressureRate { get; }

    SweepDirection SweepDirection { get; }

    PressureRange PressureRange { get; }

    AdmittanceStatus AdmittanceStatus { get; set; }

    bool Add(TLine diagnosticLine);

    bool Remove(TLine diagnosticLine);
  }
}
