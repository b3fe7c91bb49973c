using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The side a SlideInOverlay comes in from.
    /// </summary>
    public enum SlideInDirection
    {
        Top,
        Bottom,
        Left,
        Right
    }

    /// <summary>
    /// A band laid over the screen (a notification) that shows while IsShowing is true and is
    /// hidden, taking no touches, otherwise.
    /// </summary>
    public class SlideInOverlay : ContentView
    {
        public static readonly BindableProperty IsShowingProperty = BindableProperty.Create(
            nameof(IsShowing), typeof(bool), typeof(SlideInOverlay), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SlideInOverlay)bindable).UpdateShowing());

        public static readonly BindableProperty DirectionProperty = BindableProperty.Create(
            nameof(Direction), typeof(SlideInDirection), typeof(SlideInOverlay), SlideInDirection.Top);

        public SlideInOverlay()
        {
            BackgroundColor = ColorConstants.MiniToolbarColor;
            UpdateShowing();
        }

        public bool IsShowing
        {
            get { return (bool)GetValue(IsShowingProperty); }
            set { SetValue(IsShowingProperty, value); }
        }

        public SlideInDirection Direction
        {
            get { return (SlideInDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        void UpdateShowing()
        {
            IsVisible = IsShowing;
            InputTransparent = !IsShowing;
        }
    }
}
