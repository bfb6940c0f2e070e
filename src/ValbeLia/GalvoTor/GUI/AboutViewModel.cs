/*
 * Holds what the about window shows: the device list, the firmware error messages and the two port
 * names, all fixed at construction, plus the clock-sync flag. Its Close routed command runs
 * CloseExecuted, which raises the Close event for the owning window to handle.
 */
namespace ValbeLia.GalvoTor.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using Framework;
    using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;

    /// <summary>
    /// Shows the devices, their firmware errors and the data ports, and holds the clock-sync
    /// choice; the program saves that choice when it changes.
    /// </summary>
    public class AboutViewModel : ViewModel
    {
        private bool autoUpdateDateTime;

        public static readonly RoutedUICommand CloseCommand =
            new RoutedUICommand("Close", "Close", typeof(AboutViewModel));

        /// <summary>
        /// The empty default handler lets CloseExecuted raise the event without a null check, even
        /// when nothing has subscribed.
        /// </summary>
        public event Action Close = delegate { };

        public AboutViewModel(List<SpiritDeviceSource> devices, List<string> firmwareErrors, string port61, string portTympStar)
        {
            this.Devices = devices;
            this.FirmwareErrors = firmwareErrors;
            this.Ixtador61Port = port61;
            this.TympStarPort = portTympStar;

            this.RegisterClassCommandBinding(typeof(AboutViewModel), CloseCommand, this.CloseExecuted, null);
        }

        public List<SpiritDeviceSource> Devices { get; private set; }

        public List<string> FirmwareErrors { get; private set; }

        public string Ixtador61Port { get; private set; }

        public string TympStarPort { get; private set; }

        public bool AutoUpdateDateTime
        {
            get { return this.autoUpdateDateTime; }
            set
            {
                // There is no equality check, so assigning the same value still raises
                // PropertyChanged and listeners are told again.
                this.autoUpdateDateTime = value;
                this.OnPropertyChanged("AutoUpdateDateTime");
            }
        }

        private void CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }
    }
}
