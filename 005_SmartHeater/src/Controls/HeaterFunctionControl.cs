/*
 * Builds a function row with two separate paths into its switch. IsOn changes from the binding go
 * through UpdateSwitch, which sets the switch with _updating raised so no command runs. User
 * flips, and Toggle, reach OnSwitchToggled with the flag clear and run SwitchToggledCommand. The
 * switch never writes back to IsOn. So after a flip, if the view model leaves IsOn at its old
 * value, no callback fires and the switch keeps the flipped position. Name and IconResource go
 * straight into the label and icon from their callbacks.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// A function row (frost safe, child proof, week program): icon, name and a switch showing
    /// IsOn (bound one way: the view model's state). When the user flips the switch,
    /// SwitchToggledCommand runs with the new value as text ("True"/"False"); a value set
    /// through IsOn runs nothing.
    /// </summary>
    public class HeaterFunctionControl : Grid
    {
        /// <summary>
        /// This callback does not run for the default false, which matches the switch's own initial
        /// off state.
        /// </summary>
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(
            nameof(IsOn), typeof(bool), typeof(HeaterFunctionControl), false,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaterFunctionControl)bindable).UpdateSwitch());

        public static readonly BindableProperty NameProperty = BindableProperty.Create(
            nameof(Name), typeof(string), typeof(HeaterFunctionControl), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaterFunctionControl)bindable)._nameLabel.Text = (string)newValue);

        public static readonly BindableProperty IconResourceProperty = BindableProperty.Create(
            nameof(IconResource), typeof(string), typeof(HeaterFunctionControl), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = (HeaterFunctionControl)bindable;
                var name = (string)newValue;
                // A null or empty name clears the icon's source and hides it; any other name is
                // resolved to a resource path.
                control._icon.SvgResource = string.IsNullOrEmpty(name) ? null : ResourceLoader.GetResourcePath(name);
                control._icon.IsVisible = !string.IsNullOrEmpty(name);
            });

        public static readonly BindableProperty SwitchToggledCommandProperty = BindableProperty.Create(
            nameof(SwitchToggledCommand), typeof(ICommand), typeof(HeaterFunctionControl), null);

        readonly AppIcon _icon;
        readonly AppLabelMedium _nameLabel;
        readonly AppSwitch _switch;
        /// <summary>
        /// This flag is true only while UpdateSwitch is setting the switch.
        /// </summary>
        bool _updating;

        public HeaterFunctionControl()
        {
            BackgroundColor = ColorConstants.MiniToolbarColor;
            Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DefaultPadding / 2);
            ColumnSpacing = SizeConstants.DefaultSpacing;
            // The icon column has a fixed IconSize width, so names line up whether or not an icon
            // is shown.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(SizeConstants.IconSize) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = GridLength.Auto },
            };

            _icon = new AppIcon { HeightRequest = SizeConstants.SmallIconSize, IsVisible = false };
            _nameLabel = new AppLabelMedium
            {
                TextColor = ColorConstants.BlueTextColor,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            _switch = new AppSwitch { VerticalOptions = LayoutOptions.Center };
            // Every Toggled event passes through OnSwitchToggled, which tells binding changes from
            // user flips by _updating.
            _switch.Toggled += OnSwitchToggled;

            Children.Add(_icon, 0, 0);
            Children.Add(_nameLabel, 1, 0);
            Children.Add(_switch, 2, 0);
        }

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string IconResource
        {
            get { return (string)GetValue(IconResourceProperty); }
            set { SetValue(IconResourceProperty, value); }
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
            // This sets IsToggled with _updating clear, so the command runs just as it would for a
            // user flip.
            _switch.IsToggled = !_switch.IsToggled;
        }

        void UpdateSwitch()
        {
            // The flag stops the Toggled event raised by this assignment from running the command.
            _updating = true;
            try
            {
                _switch.IsToggled = IsOn;
            }
            finally
            {
                // The finally block lowers the flag even if a handler throws, so later user flips
                // still run the command.
                _updating = false;
            }
        }

        void OnSwitchToggled(object sender, ToggledEventArgs e)
        {
            // Changes that come from the binding stop here.
            if (_updating)
                return;

            // bool.ToString gives "True" or "False", and that string is the argument both
            // CanExecute and Execute receive.
            var argument = e.Value.ToString();
            var command = SwitchToggledCommand;
            // With no command, or one that refuses, the flip only changes the switch.
            if (command != null && command.CanExecute(argument))
                command.Execute(argument);
        }
    }
}
