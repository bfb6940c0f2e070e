/*
 * Holds what the tympanometry test kinds share: the probe serial number and tone, the ear, the
 * originating device, and a minimum, maximum, first tick and tick interval for each of the X and Y
 * axes.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping))]
  public interface ITympanometry : ITest, IKind {
    string ProbeSerialNumber { get; set; }

    Ear Ear { get; set; }

    /// <summary>
    /// The probe tone also picks the unit: Util.GetUnit gives Ml for Hz226 and Mmho for every other
    /// tone.
    /// </summary>
    ProbeTone ProbeTone { get; set; }

    TympanometerTypes OriginatingDevice { get; set; }

    double YAxisMinimum { get; set; }

    double YAxisMaximum { get; set; }

    double YAxisFirstTick { get; set; }

    double YAxisTickInterval { get; set; }

    double XAxisMinimum { get; set; }

    double XAxisMaximum { get; set; }

    double XAxisFirstTick { get; set; }

    double XAxisTickInterval { get; set; }
  }
}
