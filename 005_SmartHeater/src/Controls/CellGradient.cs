using SmartHeater.Controls;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Background of a cell or section header: a faint shadow fading down into white. It takes
    /// no touches, so the cell's own controls stay tappable.
    /// </summary>
    public class CellGradient : GradientGrid
    {
        public CellGradient()
        {
            StartColor = ColorConstants.MidShadow;
            EndColor = ColorConstants.BackgroundColor;
            Orientation = GradientOrientation.TopBottom;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            InputTransparent = true;
        }
    }

    /// <summary>
    /// White band that fades out downwards, laid at the top of a list so that the rows appear
    /// from under the header.
    /// </summary>
    public class WhiteShadowGradient : GradientGrid
    {
        public WhiteShadowGradient()
        {
            StartColor = ColorConstants.BackgroundColor;
            EndColor = ColorConstants.LightShadow;
            Orientation = GradientOrientation.TopBottom;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;
            InputTransparent = true;
        }
    }

    /// <summary>
    /// Gradient of the app's buttons, from ButtonStartGradient to ButtonEndGradient.
    /// </summary>
    public class ButtonGradient : GradientGrid
    {
        public ButtonGradient()
        {
            StartColor = ColorConstants.ButtonStartGradient;
            EndColor = ColorConstants.ButtonEndGradient;
            Orientation = GradientOrientation.LeftRight;
            InputTransparent = true;
        }
    }
}
