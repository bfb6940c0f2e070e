/*
 * Backs a serial-port settings dialog. The constructor keeps the instrument text, loads the window
 * icon, binds the Save and Close routed commands to handlers that raise the Save and Cancel
 * events, and fills the port list. The view then reads the ports and writes the chosen one back
 * through CurrentSerialPort, which raises a change notification.
 */
namespace ValbeLia.GalvoTor.GUI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Framework;
    using ValbeLia.Properties;

    public class SerialSettingsViewModel : ViewModel
    {
        private bool enableDataPort;

        private string currentSerialPort;

        private string instrumentPhrase;

        /// <summary>
        /// Starts with an empty delegate, so raising Save or Cancel with no subscriber does not
        /// throw.
        /// </summary>
        public event Action Save = delegate { };

        public event Action Cancel = delegate { };

        public SerialSettingsViewModel(string instrument)
        {
            this.SetManually = false;

            this.instrumentPhrase = instrument;

            var icon = Resources.IXTADOR_Icon_Satellite;
            var iconStream = new MemoryStream();
            icon.Save(iconStream);
            // Saving leaves the stream at its end, and rewinding lets BitmapFrame.Create read the
            // icon from the start.
            iconStream.Position = 0;
            // The property is static, so each new instance replaces the icon shared by all
            // instances.
            SerialSettingsViewModel.WindowIcon = BitmapFrame.Create(iconStream);

            this.RegisterClassCommandBinding(typeof(SerialSettingsViewModel), OkCommand, this.OkExecuted, null);
            this.RegisterClassCommandBinding(typeof(SerialSettingsViewModel), CancelCommand, this.CancelExecuted, null);

            // assign next few ports to dropdown
            int i = 4;
            // The list is still empty here, so with i starting at 4 this adds COM4 through COM13.
            while (serialPorts.Count < 10)
            {
                serialPorts.Add(string.Format("COM{0}", i++));
            }
        }

        public static BitmapFrame WindowIcon { get; private set; }

        public bool SetManually { get; set; }

        public static readonly RoutedUICommand OkCommand =
            new RoutedUICommand("Save", "Save", typeof(SerialSettingsViewModel));

        public static readonly RoutedUICommand CancelCommand =
            new RoutedUICommand("Close", "Close", typeof(SerialSettingsViewModel));

        private void OkExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Save();
        }

        private void CancelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Cancel();
        }

        public bool EnableDataPort { get; set; }

        public string InstrumentPhrase => this.instrumentPhrase;

        private readonly List<string> serialPorts = new List<string>();

        public IEnumerable<string> SerialPorts => this.serialPorts;

        public string CurrentSerialPort
        {
            get { return this.currentSerialPort; }
            set
            {
                this.currentSerialPort = value;
                // Raised after the field changes so that bound controls read the new value.
                this.OnPropertyChanged("CurrentSerialPort");
            }
        }
    }
}
