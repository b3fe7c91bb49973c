/*
 * Builds the heater link-up wizard over SmartLinkUpViewModel: a toolbar, a WizardLayout holding
 * six pages, and one Next button beneath them. The wizard shows the page selected by the bound
 * CurrentPage. The Next button runs NextCommand, with its text and enabled state bound to the view
 * model. Each page is built by its own method from a heading group plus controls. The name entry,
 * password entry and open-network switch use properties that bind two-way by default in
 * Xamarin.Forms, so input can flow back to HeaterName, Password and HasNoPassword. Only the
 * password page holds local logic: its show-password toggle.
 */
using NControl.Controls;
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The link-up wizard of SmartLinkUpViewModel, with the pages of GettingStartedView without
    /// place and room. The position of each page is its SmartLinkUpViewModel.PageName; the Next
    /// button shows NextButtonText and is enabled while CanProceed.
    /// </summary>
    public class SmartLinkUpView : BaseContentsView<SmartLinkUpViewModel>
    {
        public SmartLinkUpView()
        {
            // MiniToolbar supplies the back button, wired to BackCommand.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Built step by step: the main grid takes the background first and the stack second, so
        /// the stack is drawn over the background.
        /// </summary>
        protected override View CreateContents()
        {
            var mainGrid = new AppMainGrid();
            mainGrid.Children.Add(new AppBackground());

            // The WizardLayout expands into the height the toolbar and the Next button leave,
            // which keeps the button at the foot of the stack. The order of Pages must match
            // PageName: inserting, removing or moving a page here needs the same change in
            // PageName, or CurrentPage will show the wrong page.
            mainGrid.Children.Add(
                new VerticalStackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        new MiniToolbar
                        {
                            // The wizard has no menu, unlike the place screens; only the back
                            // button is switched on.
                            HasMenuButton = false,
                            HasBackButton = true,
                            BackCommand = ViewModel.BackCommand,
                        },
                        new WizardLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            IsPagerVisible = false,
                            Pages = new View[]
                            {
                                CreateWifiInfoPage(),       // PageName.WifiInfoPage
                                CreateNameHeaterPage(),     // PageName.NameHeaterPage
                                CreatePasswordPage(),       // PageName.PasswordPage
                                CreateConnectHeaterPage(),  // PageName.ConnectHeaterPage
                                CreateLinkUpPage(),         // PageName.LinkUpPage
                                CreateResultPage()          // PageName.ResultPage
                            }
                        }
                        .BindTo(WizardLayout.PageProperty, NameOf(vm => vm.CurrentPage)),

                        new SubButton { Command = ViewModel.NextCommand }
                            .BindTo(SubButton.TextProperty, NameOf(vm => vm.NextButtonText))
                            .BindTo(VisualElement.IsEnabledProperty, NameOf(vm => vm.CanProceed))
                    }
                });

            return mainGrid;
        }

        /// <summary>
        /// First page: a heading group, a Wi-Fi icon 100 units high and an important label. It is
        /// the only page that sets Spacing (to half of WizardSpacing) and the only one centred
        /// horizontally.
        /// </summary>
        View CreateWifiInfoPage()
        {
            return new VerticalWizardStackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = SizeConstants.WizardSpacing / 2,
                Children =
                {
                    new VerticalStackLayout
                    {
                        // Heading and explanation share their own stack, so the outer layout's
                        // spacing falls between groups rather than between these two labels.
                        Children =
                        {
                            new AppLabelMediumCenter
                            {
                                // ToUpper follows the current culture, as on every other page
                                // heading.
                                Text = Strings.LabelConnectToInternet.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.InfoEnsureWifi
                            }
                        }
                    },
                    new AppIcon
                    {
                        HeightRequest = 100,
                        SvgResource = ResourceLoader.GetResourcePath("WifiSymbol")
                    },
                    new AppImportantLabel
                    {
                        Text = Strings.LabelGhzMessage
                    }
                }
            };
        }

        /// <summary>
        /// Second page: a centred entry bound to HeaterName, with the upper-cased hint as its
        /// placeholder.
        /// </summary>
        View CreateNameHeaterPage()
        {
            return new VerticalWizardStackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            new AppLabelMediumCenter
                            {
                                Text = Strings.LabelNameHeater.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.LabelNameHeaterInfo
                            },
                        }
                    },
                    new AppEntry
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Placeholder = Strings.HintHeaterName.ToUpper(),
                        PlaceholderColor = ColorConstants.BlueTextColor
                    }
                    .BindTo(Entry.TextProperty, NameOf(vm => vm.HeaterName))
                }
            };
        }

        /// <summary>
        /// Third page: the current network name from CurrentWifiSSIDLabel in bold, a password entry
        /// bound to Password with a show/hide button beside it, and a switch bound to HasNoPassword
        /// next to the open-network label.
        /// </summary>
        View CreatePasswordPage()
        {
            // Starts masked; IsPassword is the state that the eye button flips.
            var pwdInput = new AppEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Placeholder = Strings.HintPassword.ToUpper(),
                PlaceholderColor = ColorConstants.BlueTextColor,
                IsPassword = true
            }.BindTo(Entry.TextProperty, NameOf(vm => vm.Password));

            // Starts with the open-eye glyph to match the masked entry. Its command is set after
            // construction because the command's lambda refers to pwdBtn itself.
            var pwdBtn = new FaButton
            {
                Text = FontAwesomeLabel.FAEye,
                FontSize = 20,
                TextColor = ColorConstants.BlueTextColor,
            };
            // Shows or hides the typed password (only once something is typed).
            pwdBtn.Command = new Command(obj =>
            {
                // IsNullOrEmpty covers both a null Text and an empty one. With nothing typed, a
                // tap changes neither the mask nor the glyph.
                if (string.IsNullOrEmpty(pwdInput.Text))
                    return;

                // Reads IsPassword before it is flipped. While masked (true), a tap shows the
                // slashed eye and then unmasks. A second tap reads false, shows the open eye and
                // masks again. Swapping this line with the next would invert the glyph.
                pwdBtn.Text = pwdInput.IsPassword ? FontAwesomeLabel.FAEyeSlash : FontAwesomeLabel.FAEye;
                pwdInput.IsPassword = !pwdInput.IsPassword;
            });

            // Nine parts to one: of 300 units left after column spacing, the entry gets 270 and
            // the button 30.
            var entryGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            // Children.Add(view, column, row): the entry goes in column 0 and the button in column
            // 1 of the single row.
            entryGrid.Children.Add(pwdInput, 0, 0);
            entryGrid.Children.Add(pwdBtn, 1, 0);

            // The entry grid and the switch row form a second group below the heading group.
            return new VerticalWizardStackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            new AppLabelMediumCenter
                            {
                                Text = Strings.LabelEnterWifiPwd.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor,
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.LabelEnterWifiPwdInfo,
                            },
                            new AppLabelCenter
                            {
                                FontAttributes = FontAttributes.Bold,
                            }.BindTo(Label.TextProperty, NameOf(vm => vm.CurrentWifiSSIDLabel))
                        }
                    },
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            entryGrid,
                            new HorizontalStackLayout
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    new AppLabel
                                    {
                                        // The label and the switch share one horizontal row,
                                        // centred as a pair.
                                        Text = Strings.LabelAgreeOpenNetwork,
                                    },
                                    new AppSwitch().BindTo(Switch.IsToggledProperty, NameOf(vm => vm.HasNoPassword))
                                }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Fourth page: a heading group and a power icon with a fixed size of 162 by 72. It has no
        /// bindings, so it only shows instructions.
        /// </summary>
        View CreateConnectHeaterPage()
        {
            return new VerticalWizardStackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            new AppLabelMediumCenter
                            {
                                Text = Strings.LabelConnectPower.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.LabelConnectPowerInfo
                            }
                        }
                    },
                    new AppIcon
                    {
                        HeightRequest = 162,
                        WidthRequest = 72,
                        SvgResource = ResourceLoader.GetResourcePath("PowerIcon")
                    }
                }
            };
        }

        /// <summary>
        /// Fifth page: the indicator runs while IsConfiguringDevice is true, and the label below it
        /// shows RegistrationProgress. Both follow the view model through display bindings.
        /// </summary>
        View CreateLinkUpPage()
        {
            return new VerticalWizardStackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            new AppLabelMediumCenter
                            {
                                Text = Strings.LabelPleaseWait.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.LabelPleaseWaitInfo
                            }
                        }
                    },
                    new ActivityIndicator().BindTo(ActivityIndicator.IsRunningProperty, NameOf(vm => vm.IsConfiguringDevice)),
                    new AppLabelCenter().BindTo(Label.TextProperty, NameOf(vm => vm.RegistrationProgress))
                }
            };
        }

        /// <summary>
        /// Last page: heading, success icon and text, with no bindings. It is the only page whose
        /// layout keeps its default vertical options instead of Start. Its heading is not wrapped
        /// in an inner stack, so the outer spacing falls between all three parts.
        /// </summary>
        View CreateResultPage()
        {
            return new VerticalWizardStackLayout
            {
                Children =
                {
                    new AppLabelMediumCenter
                    {
                        Text = Strings.LabelLinkUpSuccess.ToUpper(),
                        TextColor = ColorConstants.BlueTextColor
                    },
                    new AppIcon
                    {
                        SvgResource = ResourceLoader.GetResourcePath("SuccessIcon")
                    },
                    new AppLabelCenter
                    {
                        Text = Strings.LabelLinkUpSuccessInfo
                    }
                }
            };
        }
    }
}
