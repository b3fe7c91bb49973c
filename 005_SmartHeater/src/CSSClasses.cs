/*
 * Preset Xamarin.Forms buttons and labels that take their colours, borders, fonts and sizes from
 * ColorConstants, SizeConstants and Fonts in their constructors, so a page gets the shared look
 * just by creating one. Each subclass constructor runs after its base constructor, so it replaces
 * only the properties it sets and keeps the rest. Buttons also recompute their corner radius on
 * every measure pass from the height just measured.
 */
using Xamarin.Forms;
namespace SmartHeater
{
	public class AppButton : Button
    {
		public AppButton()
		{
			BorderWidth = SizeConstants.DefaultBorderSize;
			BorderColor = ColorConstants.BorderColor;
			BackgroundColor = ColorConstants.BlueTextColor;
			TextColor = ColorConstants.BackgroundColor;
			FontFamily = Fonts.Standard;
		}

		/// <summary>
		/// The radius is a tenth of the measured height, truncated to int, so a 45-unit-tall button
		/// gets 4. AppButtonSmall inherits this rule unchanged.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			var result = base.OnMeasure(widthConstraint, heightConstraint);
			BorderRadius = (int)(result.Request.Height / 10.0);
			return result;
		}
	}

	public class AppButtonRound : AppButton
	{
		public AppButtonRound()
		{
			BackgroundColor = Color.White;
            BorderWidth = SizeConstants.DefaultBorderSize;
            BorderColor = Color.White;
            TextColor = ColorConstants.BlueTextColor;
            FontAttributes = FontAttributes.Bold;
		}

		/// <summary>
		/// The base call first sets the tenth-height radius, and this line then overwrites it with
		/// half the height to give fully rounded ends: 45 units high gives 22.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			var result = base.OnMeasure(widthConstraint, heightConstraint);
			BorderRadius = (int)(result.Request.Height / 2.0);
			return result;
		}
	}

	public class AppButtonSmall : AppButton
    {
		public AppButtonSmall()
		{
			HeightRequest = SizeConstants.SmallButtonHeight;
			WidthRequest = 60;
			FontSize = 12;
			BackgroundColor = ColorConstants.ButtonGrayColor;
		}   
	}

    public class AppLabel : Label
    {
		public AppLabel()
		{
			// GetNamedSize returns the platform's own size for the named level, so the exact font
			// size differs between platforms.
			FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			TextColor = ColorConstants.TextColor;
			FontFamily = Fonts.Standard;
		}
	}

	public class AppLabelCenter : AppLabel
	{
		public AppLabelCenter()
		{
			VerticalTextAlignment = TextAlignment.Center;
			HorizontalTextAlignment = TextAlignment.Center;
        }
	}

	public class AppLabelMedium : AppLabel
	{
		public AppLabelMedium()
		{
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
        }
	}

	public class AppLabelMediumCenter : AppLabelMedium
	{
		public AppLabelMediumCenter()
		{
			VerticalTextAlignment = TextAlignment.Center;
			HorizontalTextAlignment = TextAlignment.Center;
		}
	}

    public class AppLabelLarge : AppLabel
	{
		public AppLabelLarge()
		{
			FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
		}
	}
}
