/*
 * A WCF contract through which clients ask the instrument service for its version.
 */
using System;
using System.ServiceModel;
using ValbeLia.PublicInterface;

namespace ValbeLia.InstrumentServicePublicInterface
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IInstrumentService
    {
        [OperationContract]
        Version GetInstrumentServiceVersion();

    }
}
