using Xamarin.Forms;

namespace SmartHeater.Controls
{
    /// <summary>
    /// Direction of a GradientGrid's gradient. The Android GradientGridRenderer runs a LeftRight
    /// gradient along the width and a TopBottom one along the height.
    /// </summary>
    public enum GradientOrientation
    {
        LeftRight,
        TopBottom
    }

    /// <summary>
    /// Grid with a gradient from StartColor to EndColor behind its children. The platform renderer
    /// (GradientGridRenderer on Android) paints it and follows changes of the two colours by their
    /// property names "StartColor" and "EndColor".
    /// </summary>
    public class GradientGrid : Grid
    {
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(
            nameof(StartColor), typeof(Color), typeof(GradientGrid), Color.White);

        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(
            nameof(EndColor), typeof(Color), typeof(GradientGrid), Color.White);

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(
            nameof(Orientation), typeof(GradientOrientation), typeof(GradientGrid), GradientOrientation.LeftRight);

        public Color StartColor
        {
            get { return (Color)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        public Color EndColor
        {
            get { return (Color)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }

        public GradientOrientation Orientation
        {
            get { return (GradientOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}
