using System;
using System.Globalization;
using Xamarin.Forms;

namespace Inspection.Management.Converters
{
    /// <summary>
    /// Shows a date as its date alone ("dd MMM yyyy"); reads such text back into a date.
    /// </summary>
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("dd MMM yyyy", culture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text && DateTime.TryParse(text, culture, DateTimeStyles.None, out var date) ? date : value;
        }
    }
}
