/*
 * Draws a column of 17 thin rounded bars, alternating narrow and wide, along the left edge, and
 * mirrored on the right when DrawRightSide is set. Bar colour runs from the cold to the hot colour
 * as Temperature goes from 0 to 30, with each lower bar slightly cooler. Opacity follows a sine of
 * the bar's height, so bars fade toward the top and bottom. ScrollOffset shifts the bars
 * vertically, and callers set the properties and then redraw.
 */
namespace SmartHeater
{
	using System;
	using NControl.Abstractions;
	using NControl.Controls;
	using NGraphics;
	using Xamarin.Forms;
	using Ellipse = NGraphics.Ellipse;
	using Rect = NGraphics.Rect;

	public class TemperatureBars : NControlView
	{
		#region Constructors and destructors

		public static BindableProperty ScrollOffsetProperty = BindableProperty.Create(
			nameof(ScrollOffset),
			typeof(double),
			typeof(TemperatureBars),
			0.0,
			BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
				{
					((TemperatureBars)bindable).ScrollOffset = (double)newValue;
				});

		public static BindableProperty TemperatureProperty = BindableProperty.Create(
			nameof(Temperature),
			typeof(double),
			typeof(TemperatureBars),
			0.0,
			BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
				{
					((TemperatureBars)bindable).Temperature = (double)newValue;
				});

		public static BindableProperty DrawRightSideProperty = BindableProperty.Create(
			nameof(DrawRightSide),
			typeof(bool),
			typeof(TemperatureBars),
			true,
			BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
				{
					((TemperatureBars)bindable).DrawRightSide = (bool)newValue;
				});

		public TemperatureBars()
		{
			// Bars that run past the view are clipped instead of drawn outside; with a gap of 8%
			// of the height, 17 bars always overflow.
			IsClippedToBounds = true;
			this.Content = new Grid();
		}

		#endregion

		#region Public properties

		public double ScrollOffset
		{
			get
			{
				return (double)GetValue(ScrollOffsetProperty);
			}
			set
			{
				SetValue(ScrollOffsetProperty, value);
			}
		}

		public double Temperature
		{
			get
			{
				return (double)GetValue(TemperatureProperty);
			}
			set
			{
				SetValue(TemperatureProperty, value);
			}
		}

		public bool DrawRightSide
		{
			get
			{
				return (bool)GetValue(DrawRightSideProperty);
			}
			set
			{
				SetValue(DrawRightSideProperty, value);
			}
		}

		#endregion

		#region Public methods

		public override void Draw(ICanvas canvas, NGraphics.Rect rect)
		{
			var padding = SizeConstants.DefaultPadding;
			int numBars = 17;
			// All sizes scale with the height. For a height of 500 this gives thickness 8, wide
			// bars 108, narrow bars 72 and a gap of 40, so the bars start 640 apart from first to
			// last.
			double thickness = rect.Height * 0.016;
			double wideBar= thickness * 13.5;
			double narrowBar = thickness * 9;
			double gap = rect.Height * 0.08;
			// Wrapping at two gaps moves the bars by whole pairs, keeping the narrow/wide pattern
			// aligned while scrolling. The C# remainder keeps its sign, so a negative ScrollOffset
			// puts the offset below -gap, down to -3 gaps.
			var offset = -gap + (ScrollOffset % (gap * 2));
			// Each bar index i lowers this by 0.01 in the brush below, so bar 16 is 0.16 cooler
			// than bar 0.
			double percent = this.Temperature / 30.0;

			for (var i = 0; i < numBars; i++)
			{
				SolidBrush myBrush = new SolidBrush(
					Interpolate(
						ColorConstants.ToNColor(ColorConstants.TemperatureColdColor),
						ColorConstants.ToNColor(ColorConstants.TemperatureHotColor),
						percent + 0.01*(-1*i)
						));

				double y = i * gap + offset;
				// Opacity is sin(pi*y/height). It is 1 at mid-height, 0 at the top and bottom
				// edges, and negative for bars outside the view.
				var op = Math.Sin((Math.PI / rect.Height) * y);
				myBrush.Color.Alpha = op;

				canvas.DrawRectangle(
					new Rect(
						padding,
						i * gap + offset,
						i % 2 == 0 ? narrowBar : wideBar,
						thickness),
					new NGraphics.Size(thickness),
					null,
					myBrush);

					if(DrawRightSide)
					{
						canvas.DrawRectangle(
							new Rect(
								rect.Width - padding - (i % 2 == 0 ? narrowBar : wideBar),
								i * gap + offset,
								i % 2 == 0 ? narrowBar : wideBar,
								thickness),
							new NGraphics.Size(thickness),
							null,
							myBrush);							
					}

			}
		}

		#endregion

		/// <summary>
		/// Blends each channel linearly, using percent unclamped. A percent of 0 gives startColor,
		/// 1 gives endColor and 0.5 the midpoint.
		/// </summary>
		private NGraphics.Color Interpolate(NGraphics.Color startColor, NGraphics.Color endColor, double percent)
		{
			var r = startColor.Red + (percent * (endColor.Red - startColor.Red));
			var g = startColor.Green + (percent * (endColor.Green - startColor.Green));
			var b = startColor.Blue + (percent * (endColor.Blue - startColor.Blue));
			var a = startColor.Alpha + (percent * (endColor.Alpha - startColor.Alpha));

			return new NGraphics.Color(r, g, b, a);
		}
	}
}
