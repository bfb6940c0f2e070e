/*
 * Code-behind for the about window, whose RequestBringToFront lets any thread raise an already
 * open instance by running Activate on the window's own dispatcher.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;

namespace ValbeLia.GalvoTor.GUI
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    internal partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent(); 
        }

        public void RequestBringToFront()
        {
            // Invoke waits until Activate has run on the window's thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(BringToFront));
        }

        private void BringToFront()
        {
            Activate();
        }
    }
}
