/*
 * Pairs an admittance status with a pressure, mapped through the shared XyPair mapping and its own
 * mapping.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (XyPairMapping), typeof (EtfShiftMapping))]
  public interface IEtfShift {
    AdmittanceStatus Admittance { get; set; }

    Pressure Pressure { get; set; }
  }
}
