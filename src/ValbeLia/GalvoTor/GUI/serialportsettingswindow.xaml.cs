/*
 * Code-behind for the serial port settings window, which callers on other threads can bring to the
 * front by having Activate run through the window's own dispatcher.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using ValbeLia.GalvoTor.Settings;
using System.Windows.Threading;

namespace ValbeLia.GalvoTor.GUI
{
    /// <summary>
    /// Interaction logic for SerialPortSettingsWindow.xaml
    /// </summary>
    internal partial class SerialPortSettingsWindow
    {
        public SerialPortSettingsWindow()
        {
            InitializeComponent();
        }
        public void RequestBringToFront()
        {
            // Invoke blocks the caller until activation has run on the window's thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(BringToFront));
        }

        private void BringToFront()
        {
            Activate();
        }
    }
}
