namespace GalvoTorSample
{
    using System.ServiceModel;

    /// <summary>
    /// The service contract as a client channel, as a service reference gives it, so that a proxy
    /// from ChannelFactory can be closed as an ICommunicationObject.
    /// </summary>
    public interface IInstrumentPublicInterfaceService : ValbeLia.PublicInterface.IInstrumentPublicInterfaceService, IClientChannel
    {
    }
}
