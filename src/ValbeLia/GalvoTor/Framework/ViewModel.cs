namespace ValbeLia.GalvoTor.Framework
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Base of the window view models. The command bindings it registers are kept in
    /// CommandBindings, which a view attaches through AttachedProperties.RegisterCommandBindings.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        private readonly CommandBindingCollection commandBindings = new CommandBindingCollection();

        public event PropertyChangedEventHandler PropertyChanged;

        public CommandBindingCollection CommandBindings => this.commandBindings;

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Registers the binding for the class with the CommandManager and keeps it for the view.
        /// A null canExecute leaves the command always enabled.
        /// </summary>
        protected void RegisterClassCommandBinding(Type type, ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            var binding = new CommandBinding(command, executed, canExecute);
            CommandManager.RegisterClassCommandBinding(type, binding);
            this.commandBindings.Add(binding);
        }
    }
}
