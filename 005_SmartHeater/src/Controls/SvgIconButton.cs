/*
 * Wraps an icon in a view that takes taps and turns each tap into a call of a bound command.
 * SvgResource is passed to the inner icon whenever it changes. TapCommand and TapCommandParameter
 * are read only when a tap happens, so rebinding them needs no further step.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Tappable icon: shows the image resource SvgResource and runs TapCommand (with
    /// TapCommandParameter) when tapped and the command can execute.
    /// </summary>
    public class SvgIconButton : ContentView
    {
        public static readonly BindableProperty SvgResourceProperty = BindableProperty.Create(
            nameof(SvgResource), typeof(string), typeof(SvgIconButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SvgIconButton)bindable)._icon.SvgResource = (string)newValue);

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(
            nameof(TapCommand), typeof(ICommand), typeof(SvgIconButton), null);

        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.Create(
            nameof(TapCommandParameter), typeof(object), typeof(SvgIconButton), null);

        readonly AppIcon _icon;

        public SvgIconButton()
        {
            // InputTransparent lets touches pass through the icon to this view, where the gesture
            // recognizer sits; otherwise the icon could take the tap.
            _icon = new AppIcon
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                InputTransparent = true
            };
            Content = _icon;

            // The recognizer's own command can always execute, so the checks on IsEnabled and
            // CanExecute are made in Tap.
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(Tap)
            });
        }

        public string SvgResource
        {
            get { return (string)GetValue(SvgResourceProperty); }
            set { SetValue(SvgResourceProperty, value); }
        }

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public object TapCommandParameter
        {
            get { return GetValue(TapCommandParameterProperty); }
            set { SetValue(TapCommandParameterProperty, value); }
        }

        /// <summary>Runs the tap: what a touch on the icon does.</summary>
        public void Tap()
        {
            if (!IsEnabled)
                return;

            // The command and the parameter are each read once, so CanExecute and Execute see the
            // same pair.
            var command = TapCommand;
            var parameter = TapCommandParameter;
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
