using System;
using System.Globalization;
using Xamarin.Forms;

namespace Inspection.Management.Converters
{
    /// <summary>
    /// Shows a date with its time ("dd MMM yyyy HH:mm"); reads such text back into a date.
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("dd MMM yyyy HH:mm", culture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text && DateTime.TryParse(text, culture, DateTimeStyles.None, out var date) ? date : value;
        }
    }
}
