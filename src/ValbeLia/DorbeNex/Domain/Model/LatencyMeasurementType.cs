/*
 * Names the latency measurement methods that IArltTympanometry selects through MeasurementType.
 */
namespace ValbeLia.DorbeNex.Domain.Model {
  public enum LatencyMeasurementType {
    TympStar,
    Norris,
  }
}
