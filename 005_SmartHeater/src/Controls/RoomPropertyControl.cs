/*
 * A two-column row that forwards its bindable properties to child controls. Temperature goes to
 * the StaticTemperatureControl, with null turned into NaN. IsOff goes to the switch with the
 * Toggled handler detached. Only the switch's own Toggled event reaches SwitchToggledCommand, and
 * that event is raised by a user flip or by Toggle.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// A room's (or heater's) summary row: the average temperature on the left and the off
    /// switch with its text (OnText, e.g. "TURN OFF HEATERS") on the right. The switch shows
    /// IsOff. When the user flips it, SwitchToggledCommand runs with the new switch value as
    /// text ("True" when switched to off); a value set through IsOff runs nothing.
    /// </summary>
    public class RoomPropertyControl : Grid
    {
        /// <summary>
        /// The change handler does not run for the default null. For that reason the constructor
        /// calls UpdateTemperature itself.
        /// </summary>
        public static readonly BindableProperty TemperatureProperty = BindableProperty.Create(
            nameof(Temperature), typeof(double?), typeof(RoomPropertyControl), null,
            propertyChanged: (bindable, oldValue, newValue) => ((RoomPropertyControl)bindable).UpdateTemperature());

        /// <summary>
        /// The default false matches the new switch's unset state, so no initial sync is needed.
        /// </summary>
        public static readonly BindableProperty IsOffProperty = BindableProperty.Create(
            nameof(IsOff), typeof(bool), typeof(RoomPropertyControl), false,
            propertyChanged: (bindable, oldValue, newValue) => ((RoomPropertyControl)bindable).UpdateSwitch());

        public static readonly BindableProperty OnTextProperty = BindableProperty.Create(
            nameof(OnText), typeof(string), typeof(RoomPropertyControl), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((RoomPropertyControl)bindable)._onLabel.Text = (string)newValue);

        public static readonly BindableProperty SwitchToggledCommandProperty = BindableProperty.Create(
            nameof(SwitchToggledCommand), typeof(ICommand), typeof(RoomPropertyControl), null);

        readonly StaticTemperatureControl _temperature;
        readonly AppSwitch _switch;
        readonly AppLabelSmall _onLabel;

        public RoomPropertyControl()
        {
            BackgroundColor = ColorConstants.MiniToolbarColor;
            Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DefaultPadding / 2);
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
            };

            _temperature = new StaticTemperatureControl
            {
                HeightRequest = SizeConstants.HeaterDetailsHeight,
                HorizontalOptions = LayoutOptions.Fill
            };

            _switch = new AppSwitch { HorizontalOptions = LayoutOptions.Center };
            // This handler is detached and reattached in UpdateSwitch. It must stay subscribed
            // between those calls, or user flips stop reaching the command.
            _switch.Toggled += OnSwitchToggled;

            _onLabel = new AppLabelSmall
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ColorConstants.BlueTextColor,
                FontAttributes = FontAttributes.Bold
            };

            var switchStack = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { _switch, _onLabel }
            };

            Children.Add(_temperature, 0, 0);
            Children.Add(switchStack, 1, 0);
            // This pushes the initial null Temperature as NaN, because the change handler never
            // fired for the default.
            UpdateTemperature();
        }

        public double? Temperature
        {
            get { return (double?)GetValue(TemperatureProperty); }
            set { SetValue(TemperatureProperty, value); }
        }

        public bool IsOff
        {
            get { return (bool)GetValue(IsOffProperty); }
            set { SetValue(IsOffProperty, value); }
        }

        public string OnText
        {
            get { return (string)GetValue(OnTextProperty); }
            set { SetValue(OnTextProperty, value); }
        }

        public ICommand SwitchToggledCommand
        {
            get { return (ICommand)GetValue(SwitchToggledCommandProperty); }
            set { SetValue(SwitchToggledCommandProperty, value); }
        }

        /// <summary>The switch's state, as shown.</summary>
        public bool IsSwitchToggled => _switch.IsToggled;

        /// <summary>What a user's flip of the switch does.</summary>
        public void Toggle()
        {
            // Flipping the switch raises Toggled, so the command runs as for a user tap. IsOff is
            // not written back here; it keeps its last value until its source sets it.
            _switch.IsToggled = !_switch.IsToggled;
        }

        void UpdateTemperature()
        {
            // For example, 21.5 is passed on as 21.5, and null as NaN.
            _temperature.Temperature = Temperature ?? double.NaN;
        }

        void UpdateSwitch()
        {
            // Without detaching, setting the switch from IsOff would raise Toggled and run the
            // command with the model's own state. Reattaching straight after keeps user flips
            // working.
            _switch.Toggled -= OnSwitchToggled;
            _switch.IsToggled = IsOff;
            _switch.Toggled += OnSwitchToggled;
        }

        void OnSwitchToggled(object sender, ToggledEventArgs e)
        {
            // bool.ToString gives "True" or "False". The same string goes to CanExecute and
            // Execute.
            var argument = e.Value.ToString();
            var command = SwitchToggledCommand;
            if (command != null && command.CanExecute(argument))
                command.Execute(argument);
        }
    }
}
