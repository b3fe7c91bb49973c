/*
 * Builds the entry screen that offers the choice between signing up and signing in. It layers a
 * background, a padded grid holding a bottom-anchored image, and a centered column in the same
 * grid cell. The column holds a welcome header with the logo and app name, then two sections, each
 * with a label, a spacer and a round button. The buttons run the view model's SignUpCommand and
 * SignInCommand, which are read from ViewModel while the layout is built.
 */
using SmartHeater.Localization;
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    public class AuthenticateView : BaseContentsView<AuthenticateViewModel>
    {
        public AuthenticateView ()
        {
            NavigationPage.SetHasNavigationBar (this, false);
        }

        /// <summary>
        /// Each layer is added without a row or column, so all three share cell 0,0 and the later
        /// layers are drawn on top of the earlier ones.
        /// </summary>
        protected override View CreateContents ()
        {
            var grid = new Grid ();

            grid.Children.Add(new AppBackground());

            grid.Children.Add (new Grid
                {
                    Padding = SizeConstants.DefaultPadding,
                    Children = 
                    {
                        new Image 
                        { 
                            // The bottom margin keeps the image 72 units above the lower edge of
                            // the padded grid, and the image is also held to a height of 250.
                            Margin = new Thickness(0, 0, 0, 72),
                            HorizontalOptions = LayoutOptions.Center, 
                            VerticalOptions = LayoutOptions.End, 
                            HeightRequest = 250
                        },
                    }
                });

            // This layer keeps the Center alignment from the VerticalWizardStackLayout
            // constructor, but the Spacing of 0 below replaces the wizard spacing, so its sections
            // sit directly against each other apart from the separator.
            grid.Children.Add (new VerticalWizardStackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        new VerticalStackLayout
                        {
                            // The welcome text, logo and app name are stacked with
                            // VerticalStackLayout's default spacing and no padding.
                            Children = 
                            {
                                new AppLabelMediumCenter
                                {
                                    Text = Strings.LabelWelcomeToBrasaviaApp, 
                                    FontAttributes = FontAttributes.Bold,
                                    TextColor = ColorConstants.BlueTextColor
                                },
                                new AppLogo(),
                                new AppLabelLargeCenter
                                {
                                    Text = Strings.AppName, 
                                    TextColor = ColorConstants.BlueTextColor,
                                    FontAttributes = FontAttributes.Bold
                                }
                            }
                        },
                        new VerticalSeparator(),
                        new VerticalStackLayoutWithPadding
                        {
                            Children =
                            {
                                new AppLabel
                                {
                                    // Label text keeps its original case, while the button
                                    // captions are upper-cased with ToUpper, which uses the
                                    // current culture.
                                    Text = Strings.LabelRegisterForANewAccount,
                                    HorizontalTextAlignment = TextAlignment.Center
                                },
                                new HorizontalSeparator(),
                                new AppButtonRound
                                {
                                    Text = Strings.ButtonSignUp.ToUpper(),
                                    Command = ViewModel.SignUpCommand
                                }
                            }
                        },
                        new VerticalStackLayoutWithPadding
                        {
                             Children =
                            {
                                new AppLabel 
                                {
                                    // This section repeats the layout of the sign-up section,
                                    // padded on all sides by VerticalStackLayoutWithPadding, so
                                    // the two blocks line up.
                                    Text = Strings.LabelAlreadyHaveAnAccount, 
                                    HorizontalTextAlignment = TextAlignment.Center
                                },
                                new HorizontalSeparator(),
                                new AppButtonRound
                                {
                                    Text = Strings.ButtonSignIn.ToUpper(),
                                    Command = ViewModel.SignInCommand
                                }
                            }
                        }
                    }
                });

            return grid;
        }
    }
}
