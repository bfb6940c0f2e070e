namespace GalvoTorSample
{
    using System;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Input;

    using System.Xml;

    using ValbeLia.PublicInterface;
    using Microsoft.Win32;

    /// <summary>
    /// ServiceHost(this) hosts this existing object, which WCF only allows with
    /// InstanceContextMode.Single. Reentrant releases the instance lock during outgoing calls, such
    /// as those in OnDeviceConnected, so more callbacks can arrive while one waits.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant, InstanceContextMode = InstanceContextMode.Single)]
    public class InstrumentViewModel : INotifyPropertyChanged, IInstrumentPublicInterfaceCallbacks
    {
        /// <summary>
        /// Each instance creates its own command objects, so the two view models' bindings on
        /// MainWindow never match each other's buttons.
        /// </summary>
        private readonly ICommand connectRoutedCommand = new RoutedCommand(
            "Connect",
            typeof(InstrumentViewModel));

        private readonly ICommand disconnectRoutedCommand = new RoutedCommand(
            "Disconnect",
            typeof(InstrumentViewModel));

        private readonly ICommand requestDataRountedCommand = new RoutedCommand(
            "Request Data",
            typeof(InstrumentViewModel));

        private readonly ICommand clearSessionRoutedCommand = new RoutedCommand(
            "Clear Session",
            typeof(InstrumentViewModel));

        private readonly ICommand clearRoutedCommand = new RoutedCommand(
            "Clear List",
            typeof(InstrumentViewModel));

        private readonly ICommand saveToXmlRoutedCommand = new RoutedCommand(
            "Save to XML",
            typeof(InstrumentViewModel));

        private String xmlDataString;

        // Define service endpoint
        private NetNamedPipeBinding binding;

        // The factory creates an instance and uses your proxy to talk to the callback host
        private ChannelFactory<IInstrumentPublicInterfaceService> factory = null;

        // Create the callback host					
        private ServiceHost clientHost = null;

        // Identifies the client: sent with each requested operation
        private Guid clientId;
        /// <summary>
        /// CanConnectExecute and CanCommandsExecute read this field. Changing it does not re-query
        /// commands unless InvalidateRequerySuggested or other input follows.
        /// </summary>
        private Boolean connectedState;
        private String serialNumber;
        private Version instrumentVersion;
        private IxtadorInstruments instrumentType;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public InstrumentViewModel(IxtadorInstruments instrument)
        {
            instrumentType = instrument;

            // Bindings are registered on the MainWindow class, so these commands only execute when
            // routed from inside a MainWindow. Every new instance adds six more class bindings.
            CommandManager.RegisterClassCommandBinding(
				typeof(MainWindow), 
				new CommandBinding(connectRoutedCommand, OnConnectCommandExecute, CanConnectExecute));
            CommandManager.RegisterClassCommandBinding(
				typeof(MainWindow), 
				new CommandBinding(disconnectRoutedCommand, OnDisconnectCommandExecute, CanCommandsExecute));
            CommandManager.RegisterClassCommandBinding(
				typeof(MainWindow), 
				new CommandBinding(requestDataRountedCommand, OnRequestDataCommandExecute, CanCommandsExecute));
            CommandManager.RegisterClassCommandBinding(
				typeof(MainWindow), 
				new CommandBinding(clearSessionRoutedCommand, OnClearSessionCommandExecute, CanCommandsExecute));
            CommandManager.RegisterClassCommandBinding(
				typeof(MainWindow), 
				new CommandBinding(clearRoutedCommand, OnClearCommandExecute, CanSaveToXmlExecute));
            CommandManager.RegisterClassCommandBinding(
				typeof(MainWindow), 
				new CommandBinding(saveToXmlRoutedCommand, OnSaveToXmlExecute, CanSaveToXmlExecute));
        }


        /// <summary>
        /// Implmenting the connect command routed command
        /// </summary>
        public ICommand ConnectCommand
        {
            get
            {
                return connectRoutedCommand;
            }
        }

        /// <summary>
        /// disconnect command
        /// </summary>
        public ICommand DisconnectCommand
        {
            get
            {
                return disconnectRoutedCommand;
            }
        }

        /// <summary>
        /// Implementing the Request Data command
        /// </summary>
        public ICommand RequestDataCommand
        {
            get
            {
                return requestDataRountedCommand;
            }
        }

        /// <summary>
        /// Implementing the clear session command
        /// </summary>
        public ICommand ClearSessionCommand
        {
            get
            {
                return clearSessionRoutedCommand;
            }
        }

        /// <summary>
        /// Implementing the clear command routed command
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return clearRoutedCommand;
            }
        }

        /// <summary>
        /// Implementing the save to xml command routed command
        /// </summary>
        public ICommand SaveToXmlCommand
        {
            get
            {
                return saveToXmlRoutedCommand;
            }
        }

        /// <summary>
        /// Implementing the connected state
        /// </summary>
        public Boolean ConnectedState
        {
            get
            {
                return connectedState;
            }

            set
            {
                connectedState = value;
                OnPropertyChanged("ConnectedState");
            }
        }

        /// <summary>
        /// Implementing the instrument type
        /// </summary>
        public IxtadorInstruments InstrumentTypeType
        {
            get
            {
                return instrumentType;
            }

            set
            {
                instrumentType = value;
                OnPropertyChanged("InstrumentTypeType");
            }
        }


        /// <summary>
        /// Implementing the serial number
        /// </summary>
        public String SerialNumber
        {
            get
            {
                return serialNumber;
            }

            set
            {
                serialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Implementing the Version value
        /// </summary>
        public Version InstrumentVersion
        {
            get
            {
                return instrumentVersion;
            }

            set
            {
                instrumentVersion = value;
                OnPropertyChanged("InstrumentVersion");
            }
        }

        /// <summary>
        /// Returns the string value of the result
        /// </summary>
        public String XmlDataString
        {
            get
            {
                return xmlDataString;
            }

            set
            {
                xmlDataString = value;
                OnPropertyChanged("XmlDataString");
            }
        }
        
        /// <summary>
        /// Connect to the server
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Routed event args</param>
        private void OnConnectCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Generate this clients unique ID
            clientId = Guid.NewGuid();

            // Create the client callback host
            clientHost = new ServiceHost(this);

            // Create a binding with the same bindings as the server for the 
            // purpose of setting the service endpoints of IInstrumentPublicInterfaceService.
            binding = new NetNamedPipeBinding("BindingSettings");

            // Add the service endpoints for the IInstrumentPublicInterfaceCallbacks service contract.
            clientHost.AddServiceEndpoint(
                typeof(IInstrumentPublicInterfaceCallbacks),
                binding,
                "net.pipe://localhost/InstrumentInterfaceService/Client_" + clientId);

            // Open the callback client host
            clientHost.Open();

            // Create a new channel factory for communicatint to the service host using the 
            // client binding and the endpoint contract IInstrumentPublicInterfaceService.
            factory = new ChannelFactory<IInstrumentPublicInterfaceService>(
                binding,
                new EndpointAddress("net.pipe://localhost/InstrumentInterfaceService/Server"));

            // Register with the service using the client Id
            Register(this.clientId);
        }

        /// <summary>
        /// Diconnect from the source.
        /// 
        /// Unregister from the service
        /// and close the client host
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void OnDisconnectCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Uses the factory built by Connect. A fresh channel is opened per call and closed
            // afterwards.
            IInstrumentPublicInterfaceService proxy = this.factory.CreateChannel();
            try
            {
                proxy.Unregister(this.clientId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                CloseChannel(proxy);
            }

            // Close the client host
            clientHost.Close();
            // The factory stays non-null, so from here on ConnectedState alone decides whether
            // Connect is enabled.
            this.ConnectedState = false;
        }

        /// <summary>
        /// Requests clients data from the server
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Routed event args</param>
        private void OnRequestDataCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Enabled only while the factory exists and ConnectedState is true (see
            // CanCommandsExecute).
            IInstrumentPublicInterfaceService proxy = factory.CreateChannel();
            try
            {
                // Passing the client identifer, not needed but made available
                // for tracing or logging in the service
                proxy.RequestData(this.clientId, this.instrumentType);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                CloseChannel(proxy);
            }
        }

        /// <summary>
        /// Clears the current session
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Routed event args</param>
        private void OnClearSessionCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            IInstrumentPublicInterfaceService proxy = factory.CreateChannel();
            try
            {
                proxy.ClearSession(this.instrumentType);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                CloseChannel(proxy);
            }
        }

        /// <summary>
        /// Calls the server to register the client
        /// </summary>
        /// <param name="client">The client's unique ID</param>
        private void Register(Guid client)
        {
            // Must run after the factory is assigned in OnConnectCommandExecute, which is its only
            // caller.
            IInstrumentPublicInterfaceService proxy = factory.CreateChannel();

            try
            {
                // Passing the client identifer, not needed but made available
                // for tracing or logging in the service
                proxy.Register(client, this.instrumentType);

                // Make sure we're connected
                this.ConnectedState = proxy.IsConnected(this.instrumentType);
                // The state comes from the server's view of the instrument, not from the pipe. If
                // IsConnected returns false, Connect stays enabled and the other service commands
                // stay disabled.
                this.SerialNumber = proxy.GetSerialNumber(this.instrumentType);
                this.InstrumentVersion = proxy.GetinstrumentVersion(this.instrumentType);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                CloseChannel(proxy);
            }
        }

        /// <summary>
        /// Close the specified service channel
        /// </summary>
        /// <param name="channel">The service channel</param>
        private static void CloseChannel(ICommunicationObject channel)
        {
            // Abort in the finally always runs. A channel whose Close threw is still torn down,
            // and aborting an already closed channel has no further effect.
            try
            {
                channel.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                channel.Abort();
            }
        }
        
        /// <summary>
        /// Inheritied interface event new data call back
        /// </summary>
        /// <param name="xmlData">Sting version of xml document</param>
        /// <param name="instrument">The type of instrument this event came from</param>
        public void OnNewData(String xmlData, IxtadorInstruments instrument)
        {
            // Replaces rather than appends the previous result, and ignores which instrument sent
            // it.
            this.XmlDataString = xmlData;
        }
        
        /// <summary>
        /// Inheritied interface event device connected
        /// </summary>
        /// <param name="serialNumber">The instrument serial number</param>
        /// <param name="instrument">The type of instrument this event came from</param>
        public void OnDeviceConnected(string serialNumber, IxtadorInstruments instrument)
        {
            // Overwrites this view's instrument type with the one named in the callback. The
            // queries below use that value too.
            this.InstrumentTypeType = instrument;

            // Requires a prior Connect, since the factory is only created there.
            IInstrumentPublicInterfaceService proxy = factory.CreateChannel();
            try
            {
                this.ConnectedState = proxy.IsConnected(instrument);
                this.SerialNumber = proxy.GetSerialNumber(instrument);
                this.InstrumentVersion = proxy.GetinstrumentVersion(instrument);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                CloseChannel(proxy);
            }

            // Update the controls.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Inheritied interface event device disconnected
        /// </summary>
        /// <param name="instrument">The type of instrument this event came from</param>
        public void OnDeviceDisconnected(IxtadorInstruments instrument)
        {
            // Update the controls.
            this.ConnectedState = false;
        }

        /// <summary>
        /// Inheritied interface event ServerShuttingDown
        /// </summary>
        public void OnServerShuttingDown()
        {
        }

        /// <summary>
        /// Implements the Clear Command
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Routed event args</param>
        private void OnClearCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Enabled only while text is present, through the same check as Save.
            this.XmlDataString = string.Empty;
        }

        /// <summary>
        /// Allows the attempt to connect if its not already connected
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event query args</param>
        private void CanConnectExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null factory means Connect has never run in this instance.
            if (this.factory != null)
            {
                if (this.ConnectedState)
                {
                    e.CanExecute = false;
                    // Handled stays false when disabled, so the query keeps routing rather than
                    // stopping here.
                    e.Handled = false;
                }
                else
                {
                    e.CanExecute = true;
                    e.Handled = true;
                }
            }
            else
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Determines if the commands can execute
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event query args</param>
        private void CanCommandsExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled until Connect has created the factory, and then only while ConnectedState
            // is true.
            if (this.factory == null)
            {
                e.CanExecute = false;
                e.Handled = false;
            }
            else
            {
                if (this.ConnectedState)
                {
                    e.CanExecute = true;
                    e.Handled = true;
                }
                else
                {
                    e.CanExecute = false;
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Determines if save command can execute. 
        /// No point saving a document if there is no xml result document
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event query args</param>
        private void CanSaveToXmlExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Null and empty both disable saving and clearing.
            e.CanExecute = string.IsNullOrEmpty(this.XmlDataString) ? false : true;
            e.Handled = true;
        }

        /// <summary>
        /// Saves the current xml document to a local file.
        /// Queries user for save file name.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Routed event args</param>
        private void OnSaveToXmlExecute(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "xml";

            // ShowDialog returns a nullable bool; cancelling gives false, and only true continues.
            Nullable<bool> result = saveFileDialog.ShowDialog();

            if (result == true)
            {
                // Save document
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops LoadXml from fetching DTDs or entities referenced in the
                // received text.
                xmlDoc.XmlResolver = null;
                // The text is parsed and written out again by XmlDocument, so the file holds its
                // serialisation rather than the raw received string.
                try
                {
                    xmlDoc.LoadXml(this.XmlDataString);
                    xmlDoc.Save(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// The name must match the property name exactly, or the XAML binding will not update.
        /// </summary>
        private void OnPropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

    }
}
