using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The app's logo, centred at LogoHeight.
    /// </summary>
    public class AppLogo : AppIcon
    {
        public AppLogo()
        {
            HeightRequest = SizeConstants.LogoHeight;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            SvgResource = ResourceLoader.GetResourcePath("Logo");
        }
    }

    /// <summary>
    /// The screens' background: the background colour over the whole cell it shares with the
    /// screen's content; it takes no touches.
    /// </summary>
    public class AppBackground : Grid
    {
        public AppBackground()
        {
            BackgroundColor = ColorConstants.BackgroundColor;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            InputTransparent = true;
        }
    }
}
