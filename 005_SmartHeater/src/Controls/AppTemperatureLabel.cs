/*
 * Keeps a label's text in step with a bindable temperature. The constructor and every change of
 * Temperature pass the value through Format.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Label showing a temperature in degrees with one decimal at most, e.g. 21.5 gives "21.5°"
    /// and 20 gives "20°". NaN (no reading) shows "--°".
    /// </summary>
    public class AppTemperatureLabel : AppLabel
    {
        /// <summary>
        /// With a default of NaN, a new label shows "--°" until a reading is bound.
        /// </summary>
        public static readonly BindableProperty TemperatureProperty = BindableProperty.Create(
            nameof(Temperature), typeof(double), typeof(AppTemperatureLabel), double.NaN,
            propertyChanged: (bindable, oldValue, newValue) => ((AppTemperatureLabel)bindable).UpdateText());

        public AppTemperatureLabel()
        {
            HorizontalTextAlignment = TextAlignment.Center;
            VerticalTextAlignment = TextAlignment.Center;
            // The property-changed callback does not run for the default value, so without this
            // call the text would start empty.
            UpdateText();
        }

        public double Temperature
        {
            get { return (double)GetValue(TemperatureProperty); }
            set { SetValue(TemperatureProperty, value); }
        }

        public static string Format(double temperature)
        {
            // Infinity is treated like NaN.
            if (double.IsNaN(temperature) || double.IsInfinity(temperature))
                return "--°";
            // The value is rounded to one decimal, and "0.#" drops a trailing zero. For example,
            // 20.04 gives "20°" and 21.46 gives "21.5°". The separator follows the current
            // culture.
            return Math.Round(temperature, 1).ToString("0.#", CultureInfo.CurrentCulture) + "°";
        }

        void UpdateText()
        {
            Text = Format(Temperature);
        }
    }
}
