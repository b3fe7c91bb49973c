/*
 * A three-column bar whose back and menu buttons are built hidden and appear only when
 * HasBackButton or HasMenuButton turns true. The change handlers write those flags straight to the
 * buttons. Each button's Command wraps GoBack or OpenMenu, so the bound command is read at tap
 * time, not when it is bound. A command bound after construction still takes effect. OpenMenu uses
 * the app's main page only when no MenuCommand is bound.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The bar at the top of the screens that hide the platform's navigation bar: a back button
    /// (BackCommand) on the left, the logo in the middle and the menu button on the right. The
    /// menu button runs MenuCommand, or without one opens the app's flyout menu.
    /// </summary>
    public class MiniToolbar : Grid
    {
        /// <summary>
        /// The handler runs only when the value changes. The default false matches the hidden
        /// button built in the constructor, so the two agree from the start.
        /// </summary>
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.Create(
            nameof(HasBackButton), typeof(bool), typeof(MiniToolbar), false,
            propertyChanged: (bindable, oldValue, newValue) => ((MiniToolbar)bindable)._backButton.IsVisible = (bool)newValue);

        public static readonly BindableProperty HasMenuButtonProperty = BindableProperty.Create(
            nameof(HasMenuButton), typeof(bool), typeof(MiniToolbar), false,
            propertyChanged: (bindable, oldValue, newValue) => ((MiniToolbar)bindable)._menuButton.IsVisible = (bool)newValue);

        /// <summary>
        /// No change handler is needed here, since GoBack reads the command anew on every tap.
        /// </summary>
        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(
            nameof(BackCommand), typeof(ICommand), typeof(MiniToolbar), null);

        public static readonly BindableProperty MenuCommandProperty = BindableProperty.Create(
            nameof(MenuCommand), typeof(ICommand), typeof(MiniToolbar), null);

        readonly SvgIconButton _backButton;
        readonly SvgIconButton _menuButton;

        public MiniToolbar()
        {
            BackgroundColor = ColorConstants.MiniToolbarColor;
            HeightRequest = SizeConstants.ToolbarWithoutMarginHeight;
            Padding = new Thickness(SizeConstants.DefaultPadding, 0);
            ColumnSpacing = 0;
            // The 1:3:1 star columns keep the logo centred whether or not the side buttons show.
            // If 300 units are left after padding, the columns get 60, 180 and 60.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
            };

            // The wrapping Command can always execute. Whether a tap does anything is decided
            // inside GoBack.
            _backButton = new SvgIconButton
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = SizeConstants.IconSizeMedium,
                WidthRequest = SizeConstants.IconButtonWidth,
                SvgResource = ResourceLoader.GetResourcePath("BackIcon"),
                TapCommand = new Command(GoBack),
                IsVisible = false
            };

            _menuButton = new SvgIconButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = SizeConstants.IconSizeMedium,
                WidthRequest = SizeConstants.IconButtonWidth,
                SvgResource = ResourceLoader.GetResourcePath("MenuIcon"),
                TapCommand = new Command(OpenMenu),
                IsVisible = false
            };

            var logo = new AppLogo { HeightRequest = SizeConstants.SmallLogoHeight };

            // The column indices 0, 1 and 2 match the three column definitions above.
            Children.Add(_backButton, 0, 0);
            Children.Add(logo, 1, 0);
            Children.Add(_menuButton, 2, 0);
        }

        public bool HasBackButton
        {
            get { return (bool)GetValue(HasBackButtonProperty); }
            set { SetValue(HasBackButtonProperty, value); }
        }

        public bool HasMenuButton
        {
            get { return (bool)GetValue(HasMenuButtonProperty); }
            set { SetValue(HasMenuButtonProperty, value); }
        }

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        public ICommand MenuCommand
        {
            get { return (ICommand)GetValue(MenuCommandProperty); }
            set { SetValue(MenuCommandProperty, value); }
        }

        public void GoBack()
        {
            // The property is read into a local once. A null command, or one whose
            // CanExecute(null) is false, makes the tap do nothing.
            var command = BackCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        public void OpenMenu()
        {
            var command = MenuCommand;
            if (command != null)
            {
                // A bound command that cannot execute still returns here. A bound MenuCommand
                // fully replaces the flyout fallback rather than adding to it.
                if (command.CanExecute(null))
                    command.Execute(null);
                return;
            }

            // With no current application, or a main page of any other type, no case matches and
            // the tap does nothing.
            switch (Application.Current?.MainPage)
            {
#pragma warning disable CS0618 // the app's main page is a MasterDetailPage
                case MasterDetailPage masterDetail:
                    // Each case flips IsPresented, so a tap opens a closed menu and closes an open
                    // one.
                    masterDetail.IsPresented = !masterDetail.IsPresented;
                    break;
#pragma warning restore CS0618
                case FlyoutPage flyout:
                    flyout.IsPresented = !flyout.IsPresented;
                    break;
            }
        }
    }
}
