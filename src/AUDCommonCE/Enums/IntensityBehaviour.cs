/*
 * Combinable flags: Okay, Flash, NoResponse; value 0 has no name.
 */
using System;

namespace AUDCommonCE.Enums
{
  [Flags]
  public enum IntensityBehaviour
  {
    Okay = 1,
    Flash = 2,
    NoResponse = 4
  }
}
