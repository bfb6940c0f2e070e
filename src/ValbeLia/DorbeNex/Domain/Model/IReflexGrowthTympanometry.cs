/*
 * Exposes a read-only sequence of reflex threshold entities as one test, listing just its own
 * mapping type.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (ReflexGrowthTympanometryMapping))]
  public interface IReflexGrowthTympanometry : ITympanometry, ITest, IKind {
    IEnumerable<ReflexThresholdTympanometry> Reflexes { get; }
  }
}
