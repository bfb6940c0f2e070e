using System;
using System.ServiceModel;

namespace ValbeLia.AudiometryPublicInterface
{
    /// <summary>
    /// This interface must be implemented by all clients that want to 
    /// receive callbacks from the PublicInterface WCF interface
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    [Obsolete("As of Instrument Service version 2.3, use IInstrumentPublicInterfaceCallback")]
    public interface IPublicInterfaceCallbacks
    {
        /// <summary>
        /// Carries each measurement as one XML string, so any change to the XML layout reaches
        /// every client that parses it.
        /// </summary>
        [OperationContract]
        void OnNewData(
            string xmlData
            );

        /// <summary>
        /// Call back indicating that a device has been connected.
        /// </summary>
        /// <param name="serialNumber">The serial number of the device. Normally we send the 
        /// serial number of the instrument service. Test programs can send whatever they want.</param>
        [OperationContract]
        void OnDeviceConnected(string serialNumber, string deviceType);

        /// <summary>
        /// Call back indicating that the device has been disconnected.
        /// </summary>
        [OperationContract]
        void OnDeviceDisconnected(
            );

        /// <summary>
        /// Sent before the service stops; after this call, later calls through the callback channel
        /// are not expected to reach the service.
        /// </summary>
        [OperationContract]
        void OnServerShuttingDown(
            );

    }
}
