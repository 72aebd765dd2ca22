/*
 * Maps a bound decimal to WPF visibility. Positive values show the element, while zero or negative
 * values collapse it.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace ProductKeyManager.UI
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast needs a boxed decimal. A boxed int or double throws
            // InvalidCastException, and null throws NullReferenceException.
            decimal val = (decimal)value;
            if (val > 0)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
