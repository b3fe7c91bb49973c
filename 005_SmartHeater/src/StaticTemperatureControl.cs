/*
 * Shows a read-only temperature reading. A TemperatureBars strip is drawn on the left side only,
 * and the temperature, an average-temperature caption and a last-updated line are stacked over it.
 * Temperature and LastUpdatedText keep their values in the child labels, not in the bindable
 * store. The bindable properties' change callbacks forward each new value to those setters. The
 * setters push the value into the labels and, for temperature, also into the bars before asking
 * them to redraw.
 */
namespace SmartHeater
{
	using System;
	using System.Linq.Expressions;
	using NControl.Abstractions;
	using NControl.Controls;
	using NGraphics;
	using Xamarin.Forms;
	using Attribute = System.Attribute;

	public class StaticTemperatureControl : Grid
	{
		#region Constructors and destructors

		/// <summary>
		/// The default of 5 is not pushed to the children, because change callbacks fire only on an
		/// actual change. Until a different value is set, the bars keep the 20 given in the
		/// constructor.
		/// </summary>
		public static BindableProperty TemperatureProperty = BindableProperty.Create(
			nameof(Temperature),
			typeof(double),
			typeof(StaticTemperatureControl),
			5d,
			propertyChanged:
			(bindable, oldValue, newValue) =>
				{
					((StaticTemperatureControl)bindable).Temperature = (double)newValue;
				});

		public static BindableProperty LastUpdatedTextProperty = BindableProperty.Create(
			nameof(LastUpdatedText),
			typeof(string),
			typeof(StaticTemperatureControl),
			"",
			propertyChanged: (bindable, oldValue, newValue) =>
				{
					((StaticTemperatureControl)bindable).LastUpdatedText = (string)newValue;

				});

		private readonly AppLabelSmall _lastUpdatedLabel;

		private readonly AppTemperatureLabel _temperatureLabel;

		private readonly TemperatureBars bars;

		public StaticTemperatureControl()
		{
			
			_lastUpdatedLabel = new AppLabelSmall()
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = 0,
				FontAttributes = FontAttributes.Bold
			};

			AppLabelSmall subtitle = new AppLabelSmall()
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.End,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.End,
				Margin = 0,
				Text = Localization.Strings.LabelAverageTemperature
			};

			_temperatureLabel = new AppTemperatureLabel()
			{
				HorizontalOptions = LayoutOptions.Center,
				TextColor = ColorConstants.BlueTextColor,
				FontSize = SizeConstants.TemperatureFontSizeBig
			};

			// Only the left column is drawn, so the centred text has the right side to itself.
			bars = new TemperatureBars() { Temperature = 20, DrawRightSide = false };

			VerticalStackLayout textLayout = new VerticalStackLayout() { Padding = 0, Margin = 0, Spacing = 0 };
			textLayout.Children.Add(_temperatureLabel);
			textLayout.Children.Add(subtitle);
			textLayout.Children.Add(_lastUpdatedLabel);

			// The bars go in first so that the text stack, added later to the same grid cell, is
			// drawn on top of them.
			this.Children.Add(bars);
			this.Children.Add(textLayout);
		}

		#endregion

		#region Public properties

		public double Temperature
		{
			get
			{
				return this._temperatureLabel.Temperature;
			}

			set
			{
				// A failure while updating or redrawing is only logged as a warning. Any
				// assignment made before the failing step stays applied.
				try
				{
					this._temperatureLabel.Temperature = value;
					bars.Temperature = value;

					bars.Invalidate();
				}
				catch (Exception)
				{
					FenlaRo.SDK.FenlaRoManager.Current.Logging.Log(FenlaRo.SDK.Contracts.LogLevel.Warning, this, () => "Error while invalidating bars");
				}
			}
		}

		public string LastUpdatedText
		{
			get
			{
				return this._lastUpdatedLabel.Text;
			}

			set
			{
				this._lastUpdatedLabel.Text = value;
			}
		}

		#endregion
	}
}
