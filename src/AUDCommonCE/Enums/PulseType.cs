/*
 * Pulse types; Pulsed and Pulse_on_Off alias Pulse, Warble450Hz aliases FM.
 */
using System;

namespace AUDCommonCE.Enums
{
  public enum PulseType
  {
    Multi = 0,
    Single,
    Continuous,
    FM,
    Pulse,
    Alt,
    Pulsed = Pulse,
    Pulse_on_Off = Pulse,
    Warble450Hz = FM,
  }
}
