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
        public static readonly BindableProperty TemeperatureProperty = BindableProperty.Create(
            nameof(Temeperature), typeof(double), typeof(AppTemperatureLabel), double.NaN,
            propertyChanged: (bindable, oldValue, newValue) => ((AppTemperatureLabel)bindable).UpdateText());

        public AppTemperatureLabel()
        {
            HorizontalTextAlignment = TextAlignment.Center;
            VerticalTextAlignment = TextAlignment.Center;
            UpdateText();
        }

        public double Temeperature
        {
            get { return (double)GetValue(TemeperatureProperty); }
            set { SetValue(TemeperatureProperty, value); }
        }

        public static string Format(double temperature)
        {
            if (double.IsNaN(temperature) || double.IsInfinity(temperature))
                return "--°";
            return Math.Round(temperature, 1).ToString("0.#", CultureInfo.CurrentCulture) + "°";
        }

        void UpdateText()
        {
            Text = Format(Temeperature);
        }
    }
}
