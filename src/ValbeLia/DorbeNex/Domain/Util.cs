/*
 * Turns tympanometry values into display strings and picks units and labels by probe tone.
 * Depending on the method, missing or special input becomes null, an empty string or a short code
 * such as "NP", "NR", "NA" or "NO".
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using ValbeLia.DorbeNex.Properties;
using System;
using System.Globalization;

namespace ValbeLia.DorbeNex.Domain {
  public static class Util {
    public static string FormatEarCanalVolume(this double value) {
      return value.ToString("0.0");
    }

    public static string FormatPressure(this Pressure value) {
      return value == null ? null : value.Value.ToString("0");
    }

    public static string FormatTympanometryPeakPressure(
      this DiagnosticLine diagnosticLine,
      ProbeTone probeTone) {
      // For a 226 Hz probe with Y admittance, a missing peak pressure is shown as "NP" rather than
      // as blank.
      if (probeTone == ProbeTone.Hz226 && diagnosticLine != null && diagnosticLine.AdmittanceStatus == AdmittanceStatus.Y && diagnosticLine.PeakPressure == null)
        return "NP";
      // This writes a rounded pressure back onto the line, so formatting changes the model;
      // Math.Round rounds midpoints to even, so 12.5 gives 12.
      if (diagnosticLine != null && diagnosticLine.PeakPressure != null)
        diagnosticLine.PeakPressure = new Pressure((int) Math.Round((double) diagnosticLine.PeakPressure.Value));
      // A line without a peak pressure passes null to FormatPressure and gets null back.
      return diagnosticLine == null ? null : diagnosticLine.PeakPressure.FormatPressure();
    }

    public static string FormatGradient(this int? value) {
      return !value.HasValue ? string.Empty : value.Value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatReflexThresholdIntensity(this Trace value) {
      // Passing a null trace type means the intensity never gets the "#" mark.
      return value.FormatReflexThresholdIntensity(null);
    }

    public static string FormatReflexThresholdIntensity(
      this Trace value,
      TraceType traceType) {
      // A null trace gives an empty string, and a threshold-seek trace type adds "#", so an
      // intensity of 90 gives "90#".
      return value == null ? string.Empty : (traceType == null || !traceType.IsThresholdSeek() ? value.Intensity.Value.ToString("0") : string.Format("{0:0}#", value.Intensity.Value));
    }

    public static string FormatTympanometryPeakCompliance(
      this DiagnosticLine diagnosticLine,
      ProbeTone probeTone) {
      // This uses the same "NP" test as the pressure formatter, keyed on a missing peak pressure
      // rather than on compliance.
      if (probeTone == ProbeTone.Hz226 && diagnosticLine != null && diagnosticLine.AdmittanceStatus == AdmittanceStatus.Y && diagnosticLine.PeakPressure == null)
        return "NP";
      if (diagnosticLine == null || !diagnosticLine.PeakCompliance.HasValue)
        return null;
      return diagnosticLine.PeakCompliance.Value.ToString("0.0");
    }

    public static string FormatReflexThresholdAmplitude(this double? value) {
      // NaN gives "NR", 0.456 gives "0.46" and null gives null.
      return !value.HasValue ? null : (!double.IsNaN(value.Value) ? value.Value.ToString("0.00") : "NR");
    }

    public static string FormatFiftyPercentDecayTime(this Millisecond value) {
      // int.MinValue is shown as "NO", and any other value prints whole seconds.
      return value == null ? "NA" : (value.Value != int.MinValue ? value.Seconds.ToString("0") : "NO");
    }

    public static string GetAmplitudeLabel(Type type, ProbeTone probeTone) {
      // Decay tests get the Decay resource label, and every other type gets the name of the
      // probe-tone unit.
      return typeof (DecayTympanometry).Equals(type) ? Resources.Decay : Util.GetUnit(probeTone).ToString();
    }

    public static Unit GetUnit(ProbeTone probeTone) {
      return ProbeTone.Hz226 != probeTone ? Unit.Mmho : Unit.Ml;
    }
  }
}
