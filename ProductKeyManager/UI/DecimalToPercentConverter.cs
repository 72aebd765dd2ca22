using System;
using System.Globalization;
using System.Windows.Data;

namespace ProductKeyManager.UI
{
    /// <summary>
    /// Converts a decimal to a percentage for display.
    /// </summary>
    public class DecimalToPercentConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The value is expected to be a boxed decimal. Any other type, or null, makes the cast
        /// throw. It is rounded to two places first, then scaled to a whole percentage. For
        /// example, 0.456 rounds to 0.46, which gives "46%".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var num = (decimal)value;                       // value should be a decimal
            num = decimal.Round(num, 2);                    // 2 digit precision
            return decimal.Round(num * 100, 0).ToString(CultureInfo.CurrentCulture) + "%"; // add a % sign to end
        }

        /// <summary>
        /// One-way only: the edited text is never parsed back into a value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
