using System;

namespace AUDCommonCE.Enums
{
  //
  // Class:      PatientResponse - OBSERVE: the Enum is used as bitpatterns.
  //
  [Flags]
  public enum PatientResponse { None = 0, Left = 1, Right = 2, Either= 4, Both = Left | Right }
}
