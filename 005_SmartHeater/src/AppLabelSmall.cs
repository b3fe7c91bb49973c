/*
 * Small Xamarin.Forms control subclasses that each preset one look: an activity indicator 22 units
 * high, a micro-sized label, and that same label centred both ways.
 */
using Xamarin.Forms;
using NControl.Controls;

namespace SmartHeater
{
    public class AppActivityIndicator : ActivityIndicator
    {
        public AppActivityIndicator()
        {
            HeightRequest = 22;

        }
    }
    public class AppLabelSmall : AppLabel
    {
        public AppLabelSmall()
           
        {
            // Micro is a platform named size, so the actual font size differs from device to
            // device.
            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
        }
    }

    public class AppLabelSmallCentered : AppLabelSmall
    {
        public AppLabelSmallCentered()
        {
            VerticalTextAlignment = TextAlignment.Center;
            HorizontalTextAlignment = TextAlignment.Center;
        }
    }
}
