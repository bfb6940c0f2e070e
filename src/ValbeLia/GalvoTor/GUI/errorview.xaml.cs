/*
 * Code-behind for the error window; RequestBringToFront runs activation through the window's
 * dispatcher, so it can be called from another thread and waits until the window is activated.
 */
using System.Windows;
using System.Windows.Threading;

namespace ValbeLia.GalvoTor.GUI
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    internal partial class ErrorView
    {
        public ErrorView()
        {
            InitializeComponent();
        }

        public void RequestBringToFront()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(BringToFront));
        }

        private void BringToFront()
        {
            Activate();
        }
    }
}
