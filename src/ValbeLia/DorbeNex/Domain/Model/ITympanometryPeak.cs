/*
 * Describes a peak point as an admittance status and a pressure with an impedance and a phase,
 * mapped through the shared XyPair mapping and its own mapping.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (XyPairMapping), typeof (TympanometryPeakMapping))]
  public interface ITympanometryPeak {
    AdmittanceStatus Admittance { get; set; }

    Pressure Pressure { get; set; }

    double Impedance { get; set; }

    double Phase { get; set; }
  }
}
