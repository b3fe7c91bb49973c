/*
 * Holds the app's shared colour palette as static fields. It also provides an extension method
 * that converts a Xamarin.Forms colour into an NGraphics colour for code that draws through that
 * library. Controls such as AppButton read these fields when they are constructed.
 */
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Fields without readonly can be reassigned at run time. Color is a struct, so a control keeps
    /// its own copy from construction, and a later change reaches only controls created afterwards.
    /// </summary>
    public static class ColorConstants
    {
        public static Color BackgroundColor = Color.White;
        public static Color BorderColor = Color.FromHex("9B9B9B");
        public static Color RedBorderColor = Color.FromHex("96191A");

        public static Color TextColor = Color.FromHex("777777");
        public static Color DarkTextColor = Color.FromHex("555555");

        public static Color BlueTextColor = Color.FromHex("1F3057");
        public static Color LightBlueTextColor = Color.FromHex("3B5E96");
        public static Color DisabledTextColor = Color.FromHex("C0C0C0");

        public static Color ButtonTextColor = Color.White;

        public static Color ButtonGrayColor = Color.FromHex("979797");

        public static Color SelectedWeekColor = Color.FromHex("2196F3");
        public static readonly Color SelectedCellStartColor = Color.FromHex("686868");
        public static readonly Color SelectedCellEndColor = Color.FromHex("7D7D7D");
        public static readonly Color SelectedCellColor = Color.FromHex("979797");
        public static readonly Color SelectedCellTextColor = Color.White;


        /// <summary>
        /// These use eight hex digits, which FromHex reads with the alpha pair first, so each
        /// shadow carries its own transparency.
        /// </summary>
        public static readonly Color DarkShadow = Color.FromHex("32000000");
        public static readonly Color MidShadow = Color.FromHex("119B9B9B");
        public static readonly Color LightShadow = Color.FromHex("019B9B9B");

        public static readonly Color MiniToolbarColor = Color.White;

        public static readonly Color ButtonStartGradient = Color.FromHex("425F92");
        public static readonly Color ButtonEndGradient = Color.FromHex("223054");

        public static readonly Color TemperatureHotColor = Color.FromHex("DB3835");
        public static readonly Color TemperatureColdColor = Color.FromHex("4DA0D5");

        /// <summary>
        /// Called as color.ToNColor(). It passes the red, green, blue and alpha components across
        /// in that order without rescaling.
        /// </summary>
        public static NGraphics.Color ToNColor(this Xamarin.Forms.Color color)
        {
            return new NGraphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}
