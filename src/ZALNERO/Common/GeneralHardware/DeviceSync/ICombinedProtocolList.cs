/*
 * An interface with no members, which IDeviceSync exposes as CombinedProtocolList.
 */
namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public interface ICombinedProtocolList
    {
    }
}
