using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The wide button at the bottom of a screen (save, cancel, add heater, next): white bold
    /// text on the dark blue of the button gradient, SubButtonHeight high, with an optional icon
    /// named by IconName (a ResourceLoader name).
    /// </summary>
    public class SubButton : Button
    {
        public static readonly BindableProperty IconNameProperty = BindableProperty.Create(
            nameof(IconName), typeof(string), typeof(SubButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SubButton)bindable).UpdateIcon());

        public SubButton()
        {
            BackgroundColor = ColorConstants.ButtonEndGradient;
            TextColor = ColorConstants.ButtonTextColor;
            FontAttributes = FontAttributes.Bold;
            FontFamily = Fonts.Standard;
            BorderWidth = 0;
            CornerRadius = 0;
            Margin = 0;
            HeightRequest = SizeConstants.SubButtonHeight;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.End;
        }

        public string IconName
        {
            get { return (string)GetValue(IconNameProperty); }
            set { SetValue(IconNameProperty, value); }
        }

        void UpdateIcon()
        {
            ImageSource = string.IsNullOrEmpty(IconName)
                ? null
                : ImageSource.FromFile(ResourceLoader.GetFileName(ResourceLoader.GetResourcePath(IconName, "png")));
        }
    }
}
