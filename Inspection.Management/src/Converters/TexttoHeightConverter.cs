/*
 * Turns a text value into a row height of 50 for text longer than 75 characters and 35 otherwise.
 * It remembers the last text it measured so ConvertBack can hand that text back. GetIntValue is a
 * separate helper that trims a trailing character from text that is not purely digits.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Text.RegularExpressions;
using Inspection.Management.Resources;

namespace Inspection.Management.Converters
{
    public class TexttoHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetHeightValue(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Ignores its argument and returns whatever GetHeightValue last stored, so one
            // converter instance shared by several bindings returns the most recent text from any
            // of them.
            return strvalue;
        }
        public string GetIntValue(string valueString)
        {
            string result = valueString;
            try
            {
                if (!string.IsNullOrWhiteSpace(valueString))
                {
                    // Null, empty or whitespace input skips this test and is returned unchanged.
                    if (Regex.IsMatch(valueString, "^\\d+$"))
                    {
                        result = valueString;
                    }
                    else
                    {
                        // Drops only the final character, e.g. "120%" gives "120" but "1,5px"
                        // gives "1,5p".
                        result = valueString.Substring(0, valueString.Length - 1);
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        public double GetHeightValue(string valueString)
        {
            strvalue = valueString;
            double height = 35;

            // For example, null or a 75-character string gives 35, and a 76-character string gives
            // 50.
            if(valueString!=null && valueString.Length>75)
            {
                height = 50;
            }
            return height;
        }
        string strvalue = "";
    }
}
