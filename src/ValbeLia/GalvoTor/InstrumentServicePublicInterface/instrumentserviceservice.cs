/*
 * Hosts the instrument service over a local named pipe and reports the executing assembly's
 * version to clients. Building an instance is enough to open the endpoint, because the constructor
 * creates and opens a ServiceHost around that same object.
 */
using System.ServiceModel;
using ValbeLia.InstrumentServicePublicInterface;
using System;
using System.Reflection;

namespace ValbeLia.GalvoTor.InstrumentServicePublicInterface
{
    /// <summary>
    /// Single instance mode is required because the host wraps an existing object; Reentrant lets
    /// calls re-enter it while it is making an outgoing call.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class InstrumentServiceService : IInstrumentService
    {
        private readonly Version instrumentServiceVersion;

        public InstrumentServiceService()
        {
            instrumentServiceVersion = Assembly.GetExecutingAssembly().GetName().Version;

            var host = new ServiceHost(this);

            // The binding's settings are read from the application configuration entry with this
            // name.
            var netNamedPipeBinding = new NetNamedPipeBinding(@"BindingSettings");

            host.AddServiceEndpoint(typeof(IInstrumentService), netNamedPipeBinding,
                        "net.pipe://localhost/GalvoTor/InstrumentService");

            host.Open();
        }

        public Version GetInstrumentServiceVersion()
        {
            return instrumentServiceVersion;
        }
    }
}
