using System;
using System.Globalization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// True for a number other than 0 (e.g. a wizard page index past the first), false for 0 and
    /// for anything that is not a number.
    /// </summary>
    public class NotZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null: return false;
                case int i: return i != 0;
                case long l: return l != 0;
                case double d: return d != 0;
                case float f: return f != 0;
                case decimal m: return m != 0;
                default:
                    return double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out var parsed) && parsed != 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// A temperature that may be missing as a double: null (no reading) gives NaN, which the
    /// temperature labels show as "--°".
    /// </summary>
    public class TemperatureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return double.NaN;
            try
            {
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double d && double.IsNaN(d) ? null : value;
        }
    }

    /// <summary>
    /// True when the value is not null (and, for a text, not empty).
    /// </summary>
    public class NotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string s ? !string.IsNullOrEmpty(s) : value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
