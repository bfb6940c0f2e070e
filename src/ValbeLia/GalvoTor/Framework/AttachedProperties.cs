/*
 * Registers four WPF attached properties so that styles and templates can read a label, a routed
 * command, arbitrary content and a set of command bindings from any UIElement. Each property has
 * static Set and Get accessors; setters ignore a null element and getters return null for it. Only
 * the command-bindings property has a change callback, which copies the assigned bindings into the
 * element's own CommandBindings.
 */
namespace ValbeLia.GalvoTor.Framework
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Provides properties that are attached to controls.
    /// 
    /// These allow styles to operate independent of the underlying view.
    /// </summary>
    public class AttachedProperties
    {
        /// <summary>
        /// Public static boolean values, so XAML markup can reference them through x:Static.
        /// </summary>
        public static bool False = false;
        public static bool True = true;

        /// <summary>
        /// The only registration with a change callback; its default is null, so the callback runs
        /// once a different value is set on an element.
        /// </summary>
        public static DependencyProperty RegisterCommandBindingsProperty = DependencyProperty.RegisterAttached("RegisterCommandBindings", typeof(CommandBindingCollection), typeof(AttachedProperties), new PropertyMetadata(null, OnRegisterCommandBindingChanged));
        public static DependencyProperty LabelProperty = DependencyProperty.RegisterAttached("Label", typeof(string), typeof(AttachedProperties));
        public static DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(RoutedUICommand), typeof(AttachedProperties));
        public static DependencyProperty ContentProperty = DependencyProperty.RegisterAttached("Content", typeof(object), typeof(AttachedProperties));

        public static void SetRegisterCommandBindings(UIElement element, CommandBindingCollection value)
        {
            if (element != null)
            {
                element.SetValue(RegisterCommandBindingsProperty, value);
            }
        }

        public static CommandBindingCollection GetRegisterCommandBindings(UIElement element)
        {
            // The cast cannot fail: WPF rejects values of any other type at SetValue, because the
            // property is registered as CommandBindingCollection.
            return (element == null ? null : (CommandBindingCollection)element.GetValue(RegisterCommandBindingsProperty));
        }

        /// <summary>
        /// Senders that are not UIElements, for example ContentElements, are left unchanged.
        /// </summary>
        private static void OnRegisterCommandBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = sender as UIElement;
            if (element == null)
            {
                return;
            }

            // A null new value adds nothing, and bindings added from an earlier value are not
            // removed, so reassigning adds to the element's collection.
            if (e.NewValue is CommandBindingCollection commandBindings)
            {
                // The bindings are copied at this moment, so later changes to the assigned
                // collection do not reach the element.
                element.CommandBindings.AddRange(commandBindings);
            }
        }

        public static void SetLabel(UIElement element, string value)
        {
            if (element != null)
            {
                element.SetValue(LabelProperty, value);
            }
        }

        public static string GetLabel(UIElement element)
        {
            return element == null ? null : (string)element.GetValue(LabelProperty);
        }

        public static void SetCommand(UIElement element, RoutedUICommand value)
        {
            if (element != null)
            {
                element.SetValue(CommandProperty, value);
            }
        }

        public static RoutedUICommand GetCommand(UIElement element)
        {
            return element == null ? null : (RoutedUICommand)element.GetValue(CommandProperty);
        }

        public static void SetContent(UIElement element, object value)
        {
            if (element != null)
            {
                element.SetValue(ContentProperty, value);
            }
        }

        public static object GetContent(UIElement element)
        {
            return element == null ? null : element.GetValue(ContentProperty);
        }
    }
}
