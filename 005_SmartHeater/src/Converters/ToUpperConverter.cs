using System.Globalization;

namespace SmartHeater
{
    /// <summary>
    /// Shows a text in upper case (in the current culture). Back, the shown text returns to its
    /// source text and a typed text is passed on as it is.
    /// </summary>
    public class ToUpperConverter : RoundTripConverter
    {
        protected override string ConvertText(object value, CultureInfo culture)
        {
            return value?.ToString().ToUpper(culture);
        }
    }
}
