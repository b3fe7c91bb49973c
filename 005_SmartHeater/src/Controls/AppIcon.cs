using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Icon drawn from an image resource named by SvgResource (a ResourceLoader path). The SVG is
    /// shown through the platform's image source of the same file name; there is no SVG renderer.
    /// </summary>
    public class AppIcon : Image
    {
        public static readonly BindableProperty SvgResourceProperty = BindableProperty.Create(
            nameof(SvgResource), typeof(string), typeof(AppIcon), null,
            propertyChanged: (bindable, oldValue, newValue) => ((AppIcon)bindable).UpdateSource());

        public AppIcon()
        {
            Aspect = Aspect.AspectFit;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
        }

        public string SvgResource
        {
            get { return (string)GetValue(SvgResourceProperty); }
            set { SetValue(SvgResourceProperty, value); }
        }

        void UpdateSource()
        {
            Source = ImageSources.FromResource(SvgResource);
        }
    }

    /// <summary>
    /// Image sources for ResourceLoader paths: an embedded resource of the app, else the file of
    /// that name in the platform's resources.
    /// </summary>
    internal static class ImageSources
    {
        public static ImageSource FromResource(string resourcePath)
        {
            if (string.IsNullOrEmpty(resourcePath))
                return null;

            if (ResourceLoader.GetResourceStream(resourcePath) != null)
                return ImageSource.FromStream(() => ResourceLoader.GetResourceStream(resourcePath));

            return ImageSource.FromFile(ResourceLoader.GetFileName(resourcePath));
        }
    }
}
