/*
 * Shows a spinner and a single line of text side by side, centred, both in the blue text colour.
 * The two bindable properties hold the values. Their change callbacks push each new value into the
 * inner indicator or label, so bindings reach the children only through these properties.
 */
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// A running spinner beside a line of text, for progress notices ("Loading heaters…").
    /// </summary>
    public class SpinnerLabel : HorizontalStackLayout
    {
        /// <summary>
        /// The callback runs only when the value changes, so the starting string.Empty is never
        /// pushed into the label. A null set later reaches the label as null.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(SpinnerLabel), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((SpinnerLabel)bindable)._label.Text = (string)newValue);

        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(
            nameof(IsRunning), typeof(bool), typeof(SpinnerLabel), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SpinnerLabel)bindable)._spinner.IsRunning = (bool)newValue);

        readonly AppActivityIndicator _spinner;
        readonly AppLabel _label;

        public SpinnerLabel()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            Padding = new Thickness(SizeConstants.DefaultPadding, 0);

            _spinner = new AppActivityIndicator { Color = ColorConstants.BlueTextColor, VerticalOptions = LayoutOptions.Center };
            // Tail truncation keeps a long notice on one line, so it does not wrap and make the
            // row taller.
            _label = new AppLabel
            {
                TextColor = ColorConstants.BlueTextColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            Children.Add(_spinner);
            Children.Add(_label);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }
    }
}
