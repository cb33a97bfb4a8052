using System;
using System.Globalization;
using Xamarin.Forms;

namespace Inspection.Management.Converters
{
    /// <summary>
    /// True when there is a value, false when it is null.
    /// </summary>
    public class NullVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
