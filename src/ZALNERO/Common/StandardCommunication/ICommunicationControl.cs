/*
 * Holds the current IStandardCommunication, and an event whose handlers receive a communication
 * object.
 */
namespace ZALNERO.Common.StandardCommunication
{
    public delegate void CommunicationChangedDelegate(IStandardCommunication communication);

    public interface ICommunicationControl
    {
        IStandardCommunication Communication { get; set; }

        event CommunicationChangedDelegate CommunicationChangedDelegate;
    }
}
