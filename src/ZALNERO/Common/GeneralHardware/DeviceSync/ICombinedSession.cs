/*
 * An interface with no members, used as the element type of IPatient.CombinedSessions.
 */
namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public interface ICombinedSession
    {
    }
}
