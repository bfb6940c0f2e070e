/*
 * Describes one reflex trace as a stimulus intensity in decibels, a measured amplitude and its
 * reflex test result.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TraceMapping))]
  public interface ITrace {
    Decibel Intensity { get; set; }

    double Amplitude { get; set; }

    ReflexTestResults ReflexResult { get; set; }
  }
}
