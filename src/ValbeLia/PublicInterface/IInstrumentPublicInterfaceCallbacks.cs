using System.ServiceModel;

namespace ValbeLia.PublicInterface
{
    /// <summary>
    /// Implemented by clients of Instrument Service version 2.3 and later to receive callbacks
    /// from IInstrumentPublicInterfaceService; each callback names the instrument it came from.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IInstrumentPublicInterfaceCallbacks
    {
        /// <summary>
        /// Carries each measurement as one XML string.
        /// </summary>
        [OperationContract]
        void OnNewData(string xmlData, IxtadorInstruments instrument);

        [OperationContract]
        void OnDeviceConnected(string serialNumber, IxtadorInstruments instrument);

        [OperationContract]
        void OnDeviceDisconnected(IxtadorInstruments instrument);

        /// <summary>
        /// Sent before the service stops.
        /// </summary>
        [OperationContract]
        void OnServerShuttingDown();
    }
}
