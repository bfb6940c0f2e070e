/*
 * Turns a Boolean connection flag into display text for WPF bindings: true gives "Connected" and
 * false gives "Not Connected".
 */
namespace GalvoTorSample.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    [ValueConversion(typeof (System.Boolean), typeof (System.String))]
    public class ConnectStateConverter : IValueConverter
    {
        #region IValueConverter methods

        public Object Convert(Object value, System.Type targetType, Object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a Boolean.
            if (!(System.Boolean)value)
            {
                return "Not Connected";
            }

            return "Connected";
        }

        public Object ConvertBack(Object value, System.Type targetType, Object parameter, CultureInfo culture)
        {
            return "Not Connected";
        }

        #endregion
    }
}
