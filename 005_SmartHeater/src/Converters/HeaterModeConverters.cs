using System;
using System.Globalization;
using Humanizer;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Whether a heater mode means off: true for HeaterMode.Off, false for any other mode.
    /// </summary>
    public class IsOffConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is HeaterMode mode && mode == HeaterMode.Off;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The switch does not set the mode; the off command does.
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// A heater mode as a status text: the resource "HeaterMode" + the mode's name when the
    /// strings hold one (e.g. "HeaterModeFrost"), else the mode's name in words ("Overridden").
    /// </summary>
    public class HeaterModeConverter : IValueConverter
    {
        public static string ToText(HeaterMode mode)
        {
            string text = null;
            try
            {
                text = Strings.ResourceManager.GetString("HeaterMode" + mode, Strings.Culture);
            }
            catch (Exception)
            {
            }
            return string.IsNullOrEmpty(text) ? mode.ToString().Humanize(LetterCasing.Sentence) : text;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is HeaterMode mode ? ToText(mode) : string.Empty;
        }

        /// <summary>A shown status is never written back (two-way targets push their value back).</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
