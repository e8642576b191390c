/*
 * Binding converter that turns a value into a bool: true only for text containing a non-whitespace
 * character.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TheBalancer.Classes
{
	public class StringNullOrEmptyBoolConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values give false because as yields null.
            return !string.IsNullOrWhiteSpace(value as string); //return TRUE if string is not null or empty
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack throws, so the converter suits only one-way bindings.
            throw new NotImplementedException();
        }
    }
}
