using System.ServiceModel;

namespace ValbeLia.AudiometryPrivateInterface
{
    /// <summary>
    /// The instrument service's private pipe: a remote-audiometry client asks it to let go of the
    /// instrument before taking the hardware over.
    /// </summary>
    [ServiceContract]
    public interface IPrivateInterfaceService
    {
        [OperationContract]
        void DisconnectInstrument(int timeout);
    }
}
