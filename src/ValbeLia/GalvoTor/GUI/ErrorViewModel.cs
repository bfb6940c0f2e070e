/*
 * Gives the error window its list of messages, fixed at construction, and a Close routed command
 * whose handler raises the Close event for the window to act on.
 */
namespace ValbeLia.GalvoTor.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using Framework;

    /// <summary>
    /// The messages shown by the error window.
    /// </summary>
    public class ErrorViewModel : ViewModel
    {
        public static readonly RoutedUICommand CloseCommand =
            new RoutedUICommand("Close", "Close", typeof(ErrorViewModel));

        /// <summary>
        /// The empty default handler lets CloseExecuted raise the event when nothing has
        /// subscribed.
        /// </summary>
        public event Action Close = delegate { };

        public ErrorViewModel(List<string> errors)
        {
            this.Errors = errors;

            this.RegisterClassCommandBinding(typeof(ErrorViewModel), CloseCommand, this.CloseExecuted, null);
        }

        public List<string> Errors { get; private set; }

        private void CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }
    }
}
