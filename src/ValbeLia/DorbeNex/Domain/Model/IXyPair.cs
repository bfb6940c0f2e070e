/*
 * Holds one sample as an X and Y value with its phase.
 */
using ValbeLia.DorbeNex.Domain.Mapping;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (XyPairMapping))]
  public interface IXyPair {
    double X { get; set; }

    double Y { get; set; }

    double Phase { get; set; }
  }
}
