using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValbeLia.PublicInterface
{
    /// <summary>
    /// Service contract for clients of Instrument Service version 2.3 and later. Every call names
    /// the instrument it is about; results come back through IInstrumentPublicInterfaceCallbacks,
    /// hosted by the client at its own address.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IInstrumentPublicInterfaceService
    {
        /// <summary>
        /// Subscribes the client to the instrument's callbacks.
        /// </summary>
        [OperationContract]
        int Register(Guid clientId, IxtadorInstruments instrument);

        /// <summary>
        /// Ends the client's subscription to one instrument.
        /// </summary>
        [OperationContract]
        void UnregisterInstrument(Guid clientId, IxtadorInstruments instrument);

        /// <summary>
        /// Ends every subscription of the client.
        /// </summary>
        [OperationContract]
        void Unregister(Guid clientId);

        /// <summary>
        /// Asks the instrument for its most recent session, which arrives through OnNewData.
        /// </summary>
        [OperationContract]
        int RequestData(Guid clientId, IxtadorInstruments instrument);

        [OperationContract]
        int ClearSession(IxtadorInstruments instrument);

        [OperationContract]
        List<IxtadorInstruments> GetConnectedInstruments();

        [OperationContract]
        Version GetinstrumentVersion(IxtadorInstruments instrument);

        [OperationContract]
        string GetSerialNumber(IxtadorInstruments instrument);

        [OperationContract]
        string GetData(IxtadorInstruments instrument);

        [OperationContract]
        bool IsConnected(IxtadorInstruments instrument);

        /// <summary>
        /// Releases the instrument; the service connects it again after the timeout in seconds.
        /// </summary>
        [OperationContract]
        void DisconnectDevice(int timeout, IxtadorInstruments instrument);

        [OperationContract]
        void ConnectDevice(IxtadorInstruments instrument);
    }
}
