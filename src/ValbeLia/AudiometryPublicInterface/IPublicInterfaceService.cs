/*
 * WCF contract of the legacy audiometer service. Clients register and unregister under a Guid, ask
 * for data, clear the session, and query the device's version, serial number, type, connection and
 * readiness. SessionMode.Allowed lets it run on bindings both with and without sessions. Every
 * member is an operation.
 */
using System;
using System.ServiceModel;

namespace ValbeLia.AudiometryPublicInterface
{
    /// <summary>
    /// The legacy service contract, for the audiometer alone; its callbacks arrive through
    /// IPublicInterfaceCallbacks.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IPublicInterfaceService
    {
        [OperationContract]
        void Register(Guid clientId);

        [OperationContract]
        void Unregister(Guid clientId);

        [OperationContract]
        void RequestData(Guid clientId);

        [OperationContract]
        void ClearSession();

        [OperationContract]
        Version GetDeviceVersion();

        [OperationContract]
        string GetSerialNumber();

        [OperationContract]
        string GetInstrumentType();

        [OperationContract]
        string GetData();

        [OperationContract]
        bool IsConnected();

        [OperationContract]
        bool ServerReady();
    }
}
