/*
 * Shows a centred bold message under an uppercase red heading, and draws a red border around it
 * that stays open around the heading. Text and TextProperty both forward to the inner info label.
 * Draw places the border using the measured size of the title, so it relies on layout having sized
 * the title first. On Android the top edge is moved below the heading instead of running through
 * its middle.
 */
using System;
using Xamarin.Forms;
using NControl.Abstractions;
using NGraphics;
using SmartHeater.Localization;
using Rect = NGraphics.Rect;
using Point = NGraphics.Point;

namespace SmartHeater
{
	public class AppImportantLabel : NControlView
	{
		public AppImportantLabel()
		{
			this.IsClippedToBounds = true;

			title = new AppLabelMediumCenter {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Text = Strings.LabelImportant.ToUpper(),
				TextColor = ColorConstants.RedBorderColor,
			};

			info = new AppLabelCenter {
				TextColor = ColorConstants.DarkTextColor,
				FontAttributes = FontAttributes.Bold
			};
			var stack = new VerticalStackLayout
			{
				Children = { title, info },
				Padding = SizeConstants.DefaultPadding,
				HorizontalOptions = LayoutOptions.Center,

			};

			this.Content = new Grid{Children = {stack}};
		}

		public string Text {
			get { return info.Text; }
			set { info.Text = value; }
		}

		/// <summary>
		/// The change callback assigns to Text, which writes straight to the info label. The Text
		/// getter reads the label, not this bindable property.
		/// </summary>
		public static BindableProperty TextProperty = BindableProperty.Create ("Text", typeof(string),
			                                              typeof(AppImportantLabel), string.Empty,
			                                              BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
				var importantLabel = (AppImportantLabel)bindable;
				importantLabel.Text = (string)newValue;
			});

		readonly AppLabelMediumCenter title;
		readonly AppLabelCenter info;

		public override void Draw (ICanvas canvas, Rect rect)
		{
			base.Draw (canvas, rect);

			// This is the vertical middle of the heading, shifted down by the stack's padding. For
			// example, a title height of 20 and padding of 10 gives 20.
			var titleCenter = (title.Height / 2) + SizeConstants.DefaultPadding;
			// This is the space from the left edge to the start of the heading. For example, a
			// width of 300 and a title width of 100 gives 100, and subtracting the 10 gap puts the
			// first point at x 90.
			var betweenTitleAndLeft = (rect.Width / 2) - (title.Width / 2);
			var gapBesideTitle = 10;

			// The path runs from beside the heading to the left side, down, across the bottom, up
			// the right side and back towards the heading. Points are inset by 2.
			var firstPoint = new Point (rect.X + (betweenTitleAndLeft - gapBesideTitle), rect.Y + titleCenter);
			var secondPoint = new Point (rect.X + 2, rect.Y + titleCenter);
			var thirdPoint = new Point (rect.X + 2, rect.Y + rect.Height - 2);
			var fourthPoint = new Point (rect.Width - 2, rect.Y + rect.Height - 2);
			var fifthPoint = new Point (rect.Width - 2, rect.Y + titleCenter);
			var sixthPoint = new Point (rect.Width - (betweenTitleAndLeft - gapBesideTitle), rect.Y + titleCenter);

			// On Android the top edge sits at twice titleCenter plus the title height, below the
			// heading, and its gap ends at quarter widths.
			if (Device.RuntimePlatform == Device.Android) {
				var y = (titleCenter * 2) + title.Height;
				firstPoint.X = rect.Width / 4;
				sixthPoint.X = rect.Width - (rect.Width / 4);
				firstPoint.Y = y;
				secondPoint.Y = y;
				fifthPoint.Y = y;
				sixthPoint.Y = y;
			}

			var pathOps = new PathOp[] 
			{ 
				new MoveTo(firstPoint),
				new LineTo(secondPoint),
				new LineTo(thirdPoint),
				new LineTo(fourthPoint),
				new LineTo(fifthPoint),
				new LineTo(sixthPoint)
			};

			canvas.DrawPath (pathOps, new Pen (ColorConstants.ToNColor (ColorConstants.RedBorderColor), SizeConstants.DefaultBorderSize * 2));
		}
	}
}
