/*
 * Declares the callback type through which a finished test battery is passed to its receiver.
 */
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelEntities;

namespace ValbeLia.Instruments.Audiometers.Model
{
    #region Delegates

    public delegate void AudiometerTestBatteryChangeHandler(ITestBattery audiometerSession);

    #endregion
}
