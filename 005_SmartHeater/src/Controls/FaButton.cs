using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Borderless button whose text is a FontAwesome icon character (NControl's FontAwesomeLabel
    /// constants).
    /// </summary>
    public class FaButton : Button
    {
        public FaButton()
        {
            FontFamily = Fonts.FontAwesome;
            BackgroundColor = Color.Transparent;
            BorderWidth = 0;
            TextColor = ColorConstants.BlueTextColor;
            Padding = 0;
        }
    }
}
