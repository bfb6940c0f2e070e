/*
 * Names the link a connection uses, as IGeneralHardware.ConnectionType reports it. Usb is its only
 * value.
 */
namespace ZALNERO.Common.GeneralHardware
{
    public enum ConnectionType
    {
        Usb
    }
}
