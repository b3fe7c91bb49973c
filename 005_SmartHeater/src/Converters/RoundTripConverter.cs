using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Base of the text converters whose shown text differs from the source (upper case,
    /// translated names). A two-way binding pushes the shown text back whenever its source
    /// changes; a shown text this converter made goes back as the value it was made from, so
    /// the source keeps its value. Any other text (typed by the user) goes back through
    /// ConvertBackText.
    /// </summary>
    public abstract class RoundTripConverter : IValueConverter
    {
        const int MaximumRemembered = 256;

        readonly Dictionary<string, object> _shown = new Dictionary<string, object>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = ConvertText(value, culture ?? CultureInfo.CurrentCulture);
            if (text != null)
            {
                lock (_shown)
                {
                    if (_shown.Count >= MaximumRemembered)
                        _shown.Clear();
                    _shown[text] = value;
                }
            }
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text)
            {
                lock (_shown)
                {
                    if (_shown.TryGetValue(text, out var original))
                        return original;
                }
                return ConvertBackText(text, culture ?? CultureInfo.CurrentCulture);
            }
            return value;
        }

        /// <summary>The text shown for the source value (null for none).</summary>
        protected abstract string ConvertText(object value, CultureInfo culture);

        /// <summary>The source value of a text that this converter did not show.</summary>
        protected virtual object ConvertBackText(string text, CultureInfo culture)
        {
            return text;
        }
    }
}
