/*
 * A large label whose text starts centered on both axes.
 */
namespace SmartHeater
{
    public class AppLabelLargeCenter : AppLabelLarge
    {
        /// <summary>
        /// Callers can still change either alignment after construction.
        /// </summary>
        public AppLabelLargeCenter()
        {
            VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
        }
    }
}
