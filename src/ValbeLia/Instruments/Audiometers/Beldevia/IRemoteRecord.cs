/*
 * Defines the contract for turning one received device string into a consumed length, plus two
 * callback delegate types.
 */
namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    public interface IRemoteRecord
    {
        int ProcessData(string receivedData);
    }

    public delegate void SetDeviceSoftwareRevDelegate(string softwareRev);

    public delegate void RequestDataDelegate();
}
