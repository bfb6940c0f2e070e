using System.ComponentModel;

namespace ValbeLia.IxtadorCore.Framework.Property
{
    /// <summary>
    /// Raises PropertyChanged for its subclasses; the handler it offers is what a property factory
    /// calls when one of its properties changes.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Whoever reports the change, listeners see this object as the sender.
        /// </summary>
        protected virtual void OnPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
