/*
 * Declares a screening test that holds lines of a type constrained to IDiagnosticLine, with start
 * pressure, baseline and gradient settings, ear canal volume, screener reflex data and a screening
 * stimulus ear status. Lines change through Add and Remove, and property changes are reported
 * through INotifyPropertyChanged.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;
using System.ComponentModel;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping), typeof (ScreeningTympanometryMapping))]
  public interface IScreeningTympanometry<TLine> : ITympanometry, ITest, IKind, INotifyPropertyChanged where TLine : IDiagnosticLine {
    Pressure StartPressure { get; set; }

    OnOff BaselineStatus { get; set; }

    GradientStatus GradientStatus { get; set; }

    double EarCanalVolumeOrC1 { get; set; }

    Pressure CursorXValue { get; set; }

    IEnumerable<TLine> Lines { get; }

    IEnumerable<ScreenerReflexData> ScreeningReflexs { get; }

    ScreeningStimulusEarStatus StimulusEarStatus { get; set; }

    bool Add(TLine diagnosticLine);

    bool Remove(TLine diagnosticLine);
  }
}
