/*
 * Declares a tympanometer device that reports property changes, signals I/O activity, raises
 * instrument errors with an integer argument, and exposes its test battery and type.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using System;
using System.ComponentModel;

namespace ValbeLia.DorbeNex.Domain.Model {
  public interface ITympanometer<out TTympanometryTest> : IDevice, INotifyPropertyChanged where TTympanometryTest : ValbeLia.DorbeNex.Domain.ModelEntities.Tympanometry {
    event Action IoActivityEvent;

    event Action<int> InstrumentErrorMessage;

    ITestBattery TympanometryTestBattery { get; }

    TympanometerTypes TympanometerType { get; }
  }
}
