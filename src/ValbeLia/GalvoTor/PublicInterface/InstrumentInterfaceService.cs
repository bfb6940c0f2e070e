/*
 * Exposes connected measuring devices to local clients over named-pipe WCF endpoints and pushes
 * device events back to them. The constructor subscribes to each SpiritDeviceSource's connection,
 * property and transfer-error events and opens one host with three contracts. The parameterless
 * legacy methods forward to the instrument-specific overloads with a fixed instrument. Each device
 * event opens a fresh callback channel for each subscribed client, and a client whose endpoint is
 * not found is queued in unregisterClients and removed once the handler finishes. Disconnect
 * requests run on their own thread and queue a reconnect that a timer fires after the given number
 * of seconds, and a device that reports enabled again removes its queued reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using ValbeLia.AudiometryPrivateInterface;
using ValbeLia.AudiometryPublicInterface;
using ValbeLia.GalvoTor.PublicInterface;
using ValbeLia.Instruments.Common;
using ValbeLia.PublicInterface;
using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;
using log4net;
using Timer = System.Timers.Timer;

namespace ValbeLia.GalvoTor.PublicInterface
{
    /// <summary>
    /// A single instance serves every client and device event. Reentrant mode lets callbacks come
    /// back in during outgoing calls. Device events and the reconnect timer run on other threads,
    /// so every use of registeredClients, and of unregisterClients, takes the registeredClients
    /// lock.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    internal class InstrumentInterfaceService : IInstrumentPublicInterfaceService, IPublicInterfaceService, IPrivateInterfaceService
    {
        #region Class Fields

        /// <summary>
        /// Only used to name the logger.
        /// </summary>
        private static readonly Type ClassType = typeof(InstrumentInterfaceService);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);
        /// <summary>
        /// Base callback address for legacy clients. The client Guid is appended to form each
        /// client's endpoint, so a client that hosts no callback service at that exact address ends
        /// up queued for removal by RunAction.
        /// </summary>
        private const string ClientAudioStarProUrl = @"net.pipe://localhost/GalvoTor/Client_";
        private const string HostAudioStarProUrl = @"net.pipe://localhost/GalvoTor/Server";
        private const string PrivateServerUrl = "net.pipe://localhost/GalvoTor/PrivateServer";

        /// <summary>
        /// One host serves all three contracts. It is opened in the constructor and closed in
        /// PostClosing.
        /// </summary>
        private readonly ServiceHost host;
        /// <summary>
        /// Lookups use List.Find, which returns the first source whose Instrument matches, so a
        /// second source with the same instrument is never reached by any lookup here.
        /// </summary>
        private readonly List<SpiritDeviceSource> spiritDeviceSources;

        /// <summary>
        /// Created by Disconnect and torn down by KillReconnectTimer. Null means no timer exists,
        /// and a new one is built on the next disconnect.
        /// </summary>
        private Timer reconnectTimer;
        /// <summary>
        /// Holds the Ids of clients whose callback endpoint could not be reached during an event.
        /// It is drained by ClearUnregisterClients after the handler has finished iterating
        /// registeredClients, because removing entries inside that foreach would invalidate the
        /// enumerator.
        /// </summary>
        private readonly List<Guid> unregisterClients = new List<Guid>();
        private readonly List<ClientInformation> registeredClients = new List<ClientInformation>();

        #endregion Class Fields

        /// <summary>
        /// Handlers are attached before the host opens, so device events can arrive before any
        /// client has registered; those events find no subscribers. The binding is read from the
        /// configuration entry named BindingSettings, and construction throws if that entry is
        /// missing.
        /// </summary>
        public InstrumentInterfaceService(List<SpiritDeviceSource> spiritDeviceSources)
        {
            this.spiritDeviceSources = spiritDeviceSources;

            foreach (var source in spiritDeviceSources)
            {
                source.DeviceConnectionChanged += OnDeviceConnectionChanged;
                source.PropertyChanged += OnDeviceSourcePropertyChanged;
                source.DeviceTransferError += OnDeviceTransferError;
            }

            host = new ServiceHost(this);
            var binding = new NetNamedPipeBinding("BindingSettings");
            host.AddServiceEndpoint(typeof(IPublicInterfaceService), binding, HostAudioStarProUrl);
            host.AddServiceEndpoint(typeof(IInstrumentPublicInterfaceService), binding, @"net.pipe://localhost/InstrumentInterfaceService/Server");
            host.AddServiceEndpoint(typeof(IPrivateInterfaceService), binding, PrivateServerUrl);
            host.Open();
        }

        #region Events

        /// <summary>
        /// Raised for every non-null connection change, before any client is notified. The empty
        /// delegate lets it be invoked without a null check.
        /// </summary>
        public event Action<SpiritDeviceSource> DeviceConnectionChanged = delegate { };

        #endregion Events

        private void OnDeviceConnectionChanged(SpiritDeviceSource spiritDeviceSource)
        {
            if (spiritDeviceSource == null)
            {
                return;
            }

            Logger.DebugFormat("{0}.  Connection Changed: {1}", spiritDeviceSource.Instrument, spiritDeviceSource.IsEnabled);

            DeviceConnectionChanged(spiritDeviceSource);
            // An instrument that is enabled again no longer needs its queued reconnect.
            // KillReconnectTimer stops the timer only once the queue is empty, so other
            // instruments that are still waiting keep it running.
            if (reconnectTimer != null && reconnectTimer.Enabled && spiritDeviceSource.IsEnabled)
            {
                reconnectActions.Remove(spiritDeviceSource.Instrument);
                KillReconnectTimer();
            }
            lock (registeredClients)
            {
                foreach (var client in registeredClients)
                {
                    // Only clients subscribed to this instrument are told. A legacy client's entry
                    // starts with only the default instrument.
                    if (client.InstrumentSubscriptions.Contains(spiritDeviceSource.DeviceInformation.Instrument))
                    {
                        PostConnectionChanged(client, spiritDeviceSource);
                    }
                }
            }

            // Runs after the loop and outside it, so unreachable clients found while posting are
            // removed without changing registeredClients during enumeration.
            ClearUnregisterClients();
        }

        private void OnDeviceSourcePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var deviceSource = sender as SpiritDeviceSource;
            if (deviceSource == null)
            {
                return;
            }

            // Other property names are ignored, but the unregister queue is still drained below.
            if (e.PropertyName == DeviceSource.MostRecentSessionPropertyName)
            {
                lock (registeredClients)
                {
                    // Subscribers of this instrument that asked for data get the session and
                    // nobody else. Their request flag is then reset, so the next change goes back
                    // to the instrument's subscribers.
                    var activeClients = registeredClients.FindAll(x => x.IsRequestingData && x.InstrumentSubscriptions.Contains(deviceSource.DeviceInformation.Instrument));
                    if (activeClients.Any())
                    {
                        foreach (var requestor in activeClients)
                        {
                            PostNewData(requestor, deviceSource);
                            requestor.IsRequestingData = false;
                        }
                    }
                    else
                    {
                        foreach (var client in registeredClients)
                        {
                            if (client.InstrumentSubscriptions.Contains(deviceSource.DeviceInformation.Instrument))
                            {
                                PostNewData(client, deviceSource);
                            }
                        }
                    }
                }
            }

            ClearUnregisterClients();
        }

        /// <summary>
        /// Unregister takes the registeredClients lock again, which a Monitor lock allows on the
        /// same thread. Each queued Id loses all its entries, and then the queue is emptied. A
        /// duplicate Id in the queue simply finds nothing the second time.
        /// </summary>
        private void ClearUnregisterClients()
        {
            if (unregisterClients.Count <= 0)
            {
                return;
            }

            lock (registeredClients)
            {
                foreach (var clientId in unregisterClients)
                {
                    Unregister(clientId);
                }
                unregisterClients.Clear();
            }
        }

        #region Service implementation

        /// <summary>
        /// Detaches only the property handler before stopping each source. Each registered client
        /// is then sent the shutdown notice through PostClosing, which also closes the host. Any
        /// exception from this sequence is logged and swallowed, so Close itself never throws.
        /// </summary>
        public void Close()
        {
            try
            {
                foreach (var source in spiritDeviceSources)
                {
                    source.PropertyChanged -= OnDeviceSourcePropertyChanged;
                    source.Stop();
                }
                lock (registeredClients)
                {
                    foreach (var client in registeredClients)
                    {
                        PostClosing(client);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Attempts a graceful close and then always aborts. Abort on a channel that has already
        /// closed has no further effect, and on a faulted channel it releases what Close could not.
        /// </summary>
        private static void CloseChannel(ICommunicationObject channel)
        {
            try
            {
                channel.Close();
            }
            catch (Exception ex)
            {
                Logger.Debug(ex.Message);
            }
            finally
            {
                channel.Abort();
            }
        }

        /// <summary>
        /// Invokes one callback and then always closes the channel. An EndpointNotFoundException
        /// means the client's callback service is gone, so the client is queued for removal. Any
        /// other failure is only logged at debug level, and the client stays registered.
        /// </summary>
        private void RunAction(ClientInformation client, Action action, ICommunicationObject serverToClientChannel)
        {
            try
            {
                if (serverToClientChannel != null)
                {
                    action();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                unregisterClients.Add(client.ClientId);
                Logger.Error(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Debug(ex.Message);
            }
            finally
            {
                CloseChannel(serverToClientChannel);
            }
        }

        /// <summary>
        /// errorType is not passed on, so a client sees a transfer error only as an OnNewData call
        /// with whatever session the source currently holds.
        /// </summary>
        private void OnDeviceTransferError(object sender, ValbeLia.Instruments.Common.SpirtInstrumentErrorTypes errorType)
        {
            var deviceSource = sender as SpiritDeviceSource;
            if (deviceSource == null)
            {
                return;
            }
            lock (registeredClients)
            {
                // A transfer error is reported like a new session: requesters get whatever
                // MostRecentSession holds, or an empty string when it is null. Subscribers get it
                // when none of them is requesting.
                var activeClients = registeredClients.FindAll(x => x.IsRequestingData && x.InstrumentSubscriptions.Contains(deviceSource.DeviceInformation.Instrument));
                if (activeClients.Any())
                {
                    foreach (var requestor in activeClients)
                    {
                        PostNewData(requestor, deviceSource);
                        requestor.IsRequestingData = false;
                    }
                }
                else
                {
                    foreach (var client in registeredClients)
                    {
                        if (client.InstrumentSubscriptions.Contains(deviceSource.DeviceInformation.Instrument))
                        {
                            PostNewData(client, deviceSource);
                        }
                    }
                }
            }

            ClearUnregisterClients();
        }

        /// <summary>
        /// A legacy client gets the session text alone on the legacy callback contract. Other
        /// clients also get the instrument, which lets one client tell its several subscriptions
        /// apart. A new ChannelFactory is built for each post and disposed by the using block after
        /// RunAction has closed the channel.
        /// </summary>
        private void PostNewData(ClientInformation client, SpiritDeviceSource device)
        {
            if (client.Legacy)
            {
                using (var channelFactory = new ChannelFactory<IPublicInterfaceCallbacks>(new NetNamedPipeBinding(), new EndpointAddress(ClientAudioStarProUrl + client.ClientId)))
                {
                    var serverToClientChannel = channelFactory.CreateChannel();
                    Action action = () => serverToClientChannel.OnNewData(device.MostRecentSession != null ? device.MostRecentSession.ToString() : "");

                    RunAction(client, action, (ICommunicationObject)serverToClientChannel);
                }

                return;
            }

            using (var channelFactory = new ChannelFactory<IInstrumentPublicInterfaceCallbacks>(new NetNamedPipeBinding(), new EndpointAddress(@"net.pipe://localhost/InstrumentInterfaceService/Client_" + client.ClientId)))
            {
                var serverToClientChannel = channelFactory.CreateChannel();
                Action action = () => serverToClientChannel.OnNewData(device.MostRecentSession != null ? device.MostRecentSession.ToString() : "", device.DeviceInformation.Instrument);
                RunAction(client, action, (ICommunicationObject)serverToClientChannel);
            }
        }

        /// <summary>
        /// device.IsEnabled is read inside the action, so the client is told the state at send time
        /// rather than at the moment the event was raised. Legacy clients get a fixed type name in
        /// place of the instrument value.
        /// </summary>
        private void PostConnectionChanged(ClientInformation client, IDeviceSource device)
        {
            if (client.Legacy)
            {
                using (var channelFactory = new ChannelFactory<IPublicInterfaceCallbacks>(new NetNamedPipeBinding(), new EndpointAddress(ClientAudioStarProUrl + client.ClientId)))
                {
                    var serverToClientChannel = channelFactory.CreateChannel();
                    Action action = () =>
                    {
                        if (device.IsEnabled)
                        {
                            serverToClientChannel.OnDeviceConnected(device.SerialNumber, "IXTADOR AudioStar Pro");
                        }
                        else
                        {
                            serverToClientChannel.OnDeviceDisconnected();
                        }
                    };

                    RunAction(client, action, (ICommunicationObject)serverToClientChannel);
                }
            }
            else
            {
                using (var channelFactory = new ChannelFactory<IInstrumentPublicInterfaceCallbacks>(new NetNamedPipeBinding(), new EndpointAddress(@"net.pipe://localhost/InstrumentInterfaceService/Client_" + client.ClientId)))
                {
                    var serverToClientChannel = channelFactory.CreateChannel();
                    Action action = () =>
                    {
                        if (device.IsEnabled)
                        {
                            serverToClientChannel.OnDeviceConnected(device.SerialNumber, device.Instrument);
                        }
                        else
                        {
                            serverToClientChannel.OnDeviceDisconnected(device.Instrument);
                        }
                    };

                    RunAction(client, action, (ICommunicationObject)serverToClientChannel);
                }
            }
        }

        /// <summary>
        /// Each call sends one client the shutdown notice and then closes the host. Abort in
        /// finally releases the host even when Close throws.
        /// </summary>
        private void PostClosing(ClientInformation client)
        {
            using (var channelFactory = (new ChannelFactory<IInstrumentPublicInterfaceCallbacks>(new NetNamedPipeBinding(), new EndpointAddress(@"net.pipe://localhost/InstrumentInterfaceService/Client_" + client.ClientId))))
            {
                var serverToClientChannel = channelFactory.CreateChannel();
                Action action = () => { serverToClientChannel.OnServerShuttingDown(); };

                RunAction(client, action, (ICommunicationObject)serverToClientChannel);
            }
            try
            {
                host.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
            finally
            {
                host.Abort();
            }
        }

        public void Register(Guid clientId)
        {
            // A legacy client is always subscribed to AudioStarPro. The Contains check
            // only blocks a duplicate if ClientInformation defines equality; otherwise each call
            // adds another entry.
            var clientInformation = new ClientInformation(clientId, IxtadorInstruments.AudioStarPro) { Legacy = true };
            lock (registeredClients)
            {
                if (!registeredClients.Contains(clientInformation))
                {
                    registeredClients.Add(clientInformation);
                }
            }
        }

        /// <summary>
        /// These parameterless legacy members map onto the instrument-specific overloads with the
        /// default instrument, so they share those overloads' return rules.
        /// </summary>
        public void RequestData(Guid clientId)
        {
            RequestData(clientId, IxtadorInstruments.AudioStarPro);
        }

        public void ClearSession()
        {
            ClearSession(IxtadorInstruments.AudioStarPro);
        }

        public Version GetDeviceVersion()
        {
            return GetinstrumentVersion(IxtadorInstruments.AudioStarPro);
        }

        public string GetSerialNumber()
        {
            return GetSerialNumber(IxtadorInstruments.AudioStarPro);
        }

        public string GetInstrumentType()
        {
            return "IXTADOR AudioStar Pro";
        }

        public string GetData()
        {
            return GetData(IxtadorInstruments.AudioStarPro);
        }

        public bool IsConnected()
        {
            return IsConnected(IxtadorInstruments.AudioStarPro);
        }

        /// <summary>
        /// Always true. A client that gets an answer at all has already reached the open host.
        /// </summary>
        public bool ServerReady()
        {
            return true;
        }

        /// <summary>
        /// A client Id that is already known gains the instrument on its first entry; otherwise a
        /// new entry is added. Returns 0 in both cases. Example: Register(g, A) and then
        /// Register(g, B) leaves one entry for g, subscribed to A and B.
        /// </summary>
        public int Register(Guid clientId, IxtadorInstruments instrument)
        {
            lock (registeredClients)
            {
                ClientInformation clientInformation = registeredClients.Find(x => x.ClientId == clientId);
                Logger.InfoFormat("Client Register:  {0}, {1}", clientId, instrument);
                if (clientInformation != null)
                {
                    clientInformation.AddInstrument(instrument);
                    return 0;
                }

                registeredClients.Add(new ClientInformation(clientId, instrument));
                return 0;
            }
        }

        /// <summary>
        /// FindAll returns a copy, so entries can be removed from registeredClients inside this
        /// loop. An entry left with no subscriptions is dropped entirely. Example: a client with A
        /// and B that unregisters A keeps B; unregistering B afterwards removes the client.
        /// </summary>
        public void UnregisterInstrument(Guid clientId, IxtadorInstruments instrument)
        {
            lock (registeredClients)
            {
                foreach (ClientInformation client in registeredClients.FindAll(x => x.ClientId == clientId))
                {
                    if (client.InstrumentSubscriptions.Contains(instrument))
                    {
                        client.InstrumentSubscriptions.Remove(instrument);
                        if (!client.InstrumentSubscriptions.Any())
                        {
                            registeredClients.Remove(client);
                        }
                        Logger.InfoFormat("Client Unregister:  {0}, {1}", clientId, instrument);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every entry with this Id, legacy and non-legacy alike. The loop runs over
        /// FindAll's copy, so removing inside it is valid, and an unknown Id changes nothing.
        /// </summary>
        public void Unregister(Guid clientId)
        {
            lock (registeredClients)
            {
                foreach (ClientInformation clientInformation in registeredClients.FindAll(x => x.ClientId == clientId))
                {
                    registeredClients.Remove(clientInformation);
                }
            }
        }

        /// <summary>
        /// The flag is set before the refresh, so if the refresh raises a MostRecentSession change,
        /// that change goes only to requesting subscribers of this instrument. Returns 0 even when
        /// no device is connected. An unknown client Id still triggers the refresh.
        /// </summary>
        public int RequestData(Guid clientId, IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null || !source.IsEnabled)
            {
                Logger.Warn("Request Data; No Device Connected");
                return 0;
            }

            lock (registeredClients)
            {
                ClientInformation clientInformation = registeredClients.Find(x => x.ClientId == clientId);
                if (clientInformation != null)
                {
                    clientInformation.IsRequestingData = true;
                }
            }

            source.RefreshMostRecentSession();
            return 0;
        }

        /// <summary>
        /// Returns 1 when no enabled source exists for the instrument, and 0 after clearing.
        /// </summary>
        public int ClearSession(IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null || !source.IsEnabled)
            {
                Logger.Warn("Clear Session; No Device Connected");
                return 1;
            }

            source.ClearSession();
            return 0;
        }

        /// <summary>
        /// Results keep the order of spiritDeviceSources and include only enabled sources.
        /// </summary>
        public List<IxtadorInstruments> GetConnectedInstruments()
        {
            return spiritDeviceSources.Where(x => x.IsEnabled).Select(x => x.Instrument).ToList();
        }

        /// <summary>
        /// A missing source gives new Version(), which is 0.0. A disabled source is only logged,
        /// and its FirmwareVersion is still returned.
        /// </summary>
        public Version GetinstrumentVersion(IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null)
            {
                Logger.Warn("GetinstrumentVersion; No Device Connected");
                return new Version();
            }
            if (!source.IsEnabled)
            {
                Logger.WarnFormat("GetinstrumentVersion; Device not enabled: {0}", instrument);
            }
            return source.FirmwareVersion;
        }

        /// <summary>
        /// A disabled source still returns its SerialNumber. Only a missing source gives an empty
        /// string.
        /// </summary>
        public string GetSerialNumber(IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null)
            {
                Logger.Warn("GetSerialNumber; No Device Connected");
                return string.Empty;
            }
            if (!source.IsEnabled)
            {
                Logger.WarnFormat("GetSerialNumber; Device not enabled: {0}", instrument);
            }
            return source.SerialNumber;
        }

        /// <summary>
        /// A disabled source returns an empty string here rather than its data, which differs from
        /// the version and serial getters.
        /// </summary>
        public string GetData(IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null)
            {
                Logger.Warn("GetData; No Device Connected");
                return string.Empty;
            }

            if (!source.IsEnabled)
            {
                Logger.WarnFormat("GetData; Device not enabled: {0}", instrument);
                return string.Empty;
            }
            return source.GetCurrentXmlSession();
        }

        public bool IsConnected(IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null)
            {
                Logger.Warn("IsConnected; No Device Connected");
                return false;
            }
            return source.IsEnabled;
        }

        /// <summary>
        /// The legacy connect and disconnect calls act on the default instrument.
        /// </summary>
        public void DisconnectInstrument(int timeout)
        {
            DisconnectDevice(timeout, IxtadorInstruments.AudioStarPro);
        }

        public void ConnectInstrument()
        {
            ConnectDevice(IxtadorInstruments.AudioStarPro);
        }

        /// <summary>
        /// Returns at once. The disconnect and the reconnect scheduling run on a new named thread,
        /// so the caller gets no result or error from them.
        /// </summary>
        public void DisconnectDevice(int timeout, IxtadorInstruments instrument)
        {
            Logger.Info("Disconnect Instrument");
            var deviceConnectionThread = new Thread(() => Disconnect(timeout, instrument)) { Name = "Disconnect Instrument" };
            deviceConnectionThread.Start();
        }

        /// <summary>
        /// Runs on a timer thread at each Interval until KillReconnectTimer stops it. The queued
        /// action only starts a connect thread, so each tick returns quickly.
        /// </summary>
        private void OnReconnectTimer(object sender, ElapsedEventArgs e)
        {
            if (!reconnectActions.Any())
            {
                return;
            }
            // Takes one queued reconnect per tick. The queue is refilled with it behind the others
            // (a removed entry added back would take its old slot), so with several instruments
            // waiting each tick tries the next one in turn.
            var action = reconnectActions.First();
            var others = reconnectActions.Skip(1).ToList();
            reconnectActions.Clear();
            others.ForEach(other => reconnectActions.Add(other.Key, other.Value));
            reconnectActions.Add(action.Key, action.Value);
            action.Value();
        }

        /// <summary>
        /// Also serves as the queued reconnect action, so each timer tick that retries an
        /// instrument starts another thread.
        /// </summary>
        public void ConnectDevice(IxtadorInstruments instrument)
        {
            Logger.Info("Connect Instrument");

            var deviceConnectionThread = new Thread(() => Connect(instrument)) { Name = "Connect Instrument" };
            deviceConnectionThread.Start();
        }

        /// <summary>
        /// Holds at most one reconnect per instrument. An entry stays until its instrument reports
        /// enabled again, so the timer keeps retrying it on every cycle through the queue.
        /// </summary>
        private readonly Dictionary<IxtadorInstruments, Action> reconnectActions = new Dictionary<IxtadorInstruments, Action>();

        /// <summary>
        /// An instrument with no source is only logged, here and in Disconnect, which then queues
        /// no reconnect.
        /// </summary>
        private void Connect(IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null)
            {
                Logger.Warn("Connect Instrument; No Device Connected");
                return;
            }
            source.Connect();
        }

        /// <summary>
        /// The reconnect is queued before the device is disconnected, and an entry already queued
        /// for this instrument is kept as it is. The timeout is in seconds: a timeout of 5 gives an
        /// Interval of 5000 ms. A timeout of zero or less makes the Interval setter throw on this
        /// thread.
        /// </summary>
        private void Disconnect(int timeout, IxtadorInstruments instrument)
        {
            SpiritDeviceSource source = spiritDeviceSources.Find(x => x.Instrument == instrument);
            if (source == null)
            {
                Logger.Warn("Disconnect Instrument; No Device Connected");
                return;
            }

            Action action = () => ConnectDevice(instrument);
            if (!reconnectActions.ContainsKey(instrument))
            {
                reconnectActions.Add(instrument, action);
            }

            source.Disconnect();

            if (reconnectTimer == null)
            {
                reconnectTimer = new Timer();
                reconnectTimer.Elapsed += OnReconnectTimer;
                reconnectTimer.Interval = timeout * 1000;
                reconnectTimer.Start();
            }
            else
            {
                // Stopping and restarting resets the countdown, so the latest disconnect decides
                // when the next tick comes, for every queued instrument.
                reconnectTimer.Stop();
                reconnectTimer.Interval = timeout * 1000;
                reconnectTimer.Start();
            }
        }

        /// <summary>
        /// Does nothing while any reconnect is still queued, so one instrument coming back does not
        /// cancel the other instruments' retries. Setting the field to null lets the next
        /// Disconnect build a fresh timer.
        /// </summary>
        private void KillReconnectTimer()
        {
            if (reconnectActions.Any())
            {
                return;
            }

            if (reconnectTimer == null)
            {
                return;
            }
            reconnectTimer.Stop();
            reconnectTimer.Elapsed -= OnReconnectTimer;
            reconnectTimer.Dispose();
            reconnectTimer = null;
        }

        #endregion Service implementation
    }
}
