using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValbeLia.PublicInterface
{
    /// <summary>
    /// The sample's client copy of the service's IInstrumentPublicInterfaceService contract, as a
    /// service reference gives it: the same name and operations, and also the channel itself, so
    /// a proxy from ChannelFactory can be closed as an ICommunicationObject.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IInstrumentPublicInterfaceService : IClientChannel
    {
        [OperationContract]
        int Register(Guid clientId, IxtadorInstruments instrument);

        [OperationContract]
        void UnregisterInstrument(Guid clientId, IxtadorInstruments instrument);

        [OperationContract]
        void Unregister(Guid clientId);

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

        [OperationContract]
        void DisconnectDevice(int timeout, IxtadorInstruments instrument);

        [OperationContract]
        void ConnectDevice(IxtadorInstruments instrument);
    }
}
