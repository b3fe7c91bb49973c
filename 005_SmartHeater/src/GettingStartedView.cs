/*
 * Builds a nine-step setup wizard for adding a heater. The steps are an intro page, a Wi-Fi
 * notice, heater name, place name, room name, Wi-Fi password, a power-connection page, a waiting
 * page while the device is configured, and a success page. Each page comes from its own factory
 * method and is handed to a WizardLayout whose Page is bound to the view model's CurrentPage, so
 * nothing in this view changes the step itself. A single SubButton under the wizard runs
 * NextCommand; its text, enablement and visibility are all bound to view-model properties. The
 * text entries and the switch bind to HeaterName, PlaceName, RoomName, Password and HasNoPassword.
 */
using System;
using Xamarin.Forms;
using NControl.Controls;
using SmartHeater.Localization;
using NControl.Mvvm;

namespace SmartHeater
{
    public class GettingStartedView : BaseContentsView<GettingStartedViewModel>
    {
        public GettingStartedView()
        {
            // With the platform navigation bar hidden, MiniToolbar's back button, bound to
            // BackCommand, is the page's on-screen back control.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            var mainGrid = new AppMainGrid();
            mainGrid.Children.Add(new AppBackground());

            // Spacing 0 keeps the toolbar, wizard and Next button flush, and FillAndExpand lets
            // the wizard take the height left between them. The pager is hidden, so steps move
            // through NextCommand and CurrentPage. Array position matches the step numbers in the
            // comments, so reordering pages changes which page each CurrentPage value shows.
            mainGrid.Children.Add(
                new VerticalStackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        new MiniToolbar
                        {
                             // The Next button's visibility is derived from CurrentPage through
                             // NotZeroConverter, its label from NextButtonText, and its enabled
                             // state from CanProceed. Step 0 has its own tap target bound to the
                             // same NextCommand.
                             HasMenuButton=false,
                             HasBackButton=true,
                             BackCommand = ViewModel.BackCommand,
                        },
                        new WizardLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            IsPagerVisible = false,
                            Pages = new View[]
                            {
                                // Step 0
                                CreateAddHeaterPage(),

                                // Step 1
                                CreateWifiInfoPage(),

                                // Step 2
                                CreateNameHeaterPage(),

                                // step 3
                                CreateAddPlacePage(),

                                // step 4
                                CreateAddRoomPage(),

                                // step 5
                                CreatePasswordPage(),

                                // step 6
                                CreateConnectHeaterPage(),

                                // step 7
                                CreateLinkUpPage(),

                                // Step 8
                                CreateResultPage()
                            }
                        }
                        .BindTo(WizardLayout.PageProperty, NameOf<GettingStartedViewModel>(vm => vm.CurrentPage)),

                        new SubButton{ Command = ViewModel.NextCommand}
                            .BindTo(VisualElement.IsVisibleProperty, NameOf<GettingStartedViewModel>(vm => vm.CurrentPage), new NotZeroConverter())
                            .BindTo(SubButton.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.NextButtonText))
                            .BindTo(VisualElement.IsEnabledProperty, NameOf<GettingStartedViewModel>(vm => vm.CanProceed))
                    }
                });
            
            // The background was added first and the stack second, so the wizard is drawn over the
            // background.
            return mainGrid;
        }




        /// <summary>
        /// Step 0 is centred both ways, unlike the later steps that start at the top. Its 122 by
        /// 123 plus icon runs the same NextCommand as the SubButton, so tapping the icon advances
        /// the wizard from this page.
        /// </summary>
        View CreateAddHeaterPage()
        {
            return new VerticalWizardStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new AppLabelMediumCenter
                    {
                        Text = Strings.LabelEasyStepsInfo,
                    },
                    new SvgIconButton
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        SvgResource = ResourceLoader.GetResourcePath ("BigPlussIcon"),
                        HeightRequest = 122,
                        WidthRequest = 123,
                        TapCommand = ViewModel.NextCommand,
                    },
                    new AppLabelLargeCenter
                    {
                        FontAttributes = FontAttributes.Bold,
                        TextColor = ColorConstants.BlueTextColor,
                        Text = Strings.ButtonAddHeater.ToUpper()

                    },

                }
            };
        }

        /// <summary>
        /// Step 1 uses half of SizeConstants.WizardSpacing between the heading block, the 100-high
        /// Wi-Fi icon and the GHz notice; for example, a spacing of 20 gives 10.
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
                        Children =
                        {
                            new AppLabelMediumCenter
                            {
                                // ToUpper runs once here with the current culture, so the heading
                                // keeps whatever casing it had when the page was built.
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
        /// Step 5 has a masked password entry with a reveal toggle, shows the current network name
        /// from CurrentWifiSSIDLabel, and offers a switch bound to HasNoPassword for an open
        /// network.
        /// </summary>
        View CreatePasswordPage()
        {
            // The entry starts masked and its text is bound to Password. The toggle below reads
            // and flips this same instance, so both must stay the one object.
            var pwdInput = new AppEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Placeholder = Strings.HintPassword.ToUpper(),
                PlaceholderColor = ColorConstants.BlueTextColor,
                IsPassword = true

            }.BindTo(Entry.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.Password));

            // The starting eye glyph matches the starting masked state of the entry.
            var pwdBtn = new FaButton
            {
                Text = FontAwesomeLabel.FAEye,
                FontSize = 20,
                TextColor = ColorConstants.BlueTextColor,
            };
            // Each tap swaps the glyph and flips IsPassword together, so the icon always shows the
            // opposite of the current masking state.
            pwdBtn.Command = new Command(obj =>
                {
                    // With an empty or null field, a tap does nothing, and the entry stays masked
                    // with the eye icon.
                    if (!string.IsNullOrEmpty(pwdInput.Text))
                    {
                        // The glyph is chosen from the state before the flip. Trace: while masked,
                        // IsPassword is true, so the icon becomes the slashed eye and then
                        // IsPassword turns false and the text shows. The next tap reverses both.
                        if (pwdInput.IsPassword)
                        {
                            pwdBtn.Text = FontAwesomeLabel.FAEyeSlash;
                        }
                        else
                        {
                            pwdBtn.Text = FontAwesomeLabel.FAEye;
                        }
                        // The flip must come after the glyph choice, because the check above reads
                        // the old value.
                        pwdInput.IsPassword = !pwdInput.IsPassword;
                    }
                });
            // The 9:1 star columns give the entry about nine tenths of the row. For example,
            // roughly 270 of 300 units go to the entry and 30 to the button, less the grid's
            // default column spacing.
            var entryGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength( 9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) }
                }
            };

            // The entry sits in column 0 and the eye button in column 1 of the single row.
            entryGrid.Children.Add(pwdInput, 0, 0);
            entryGrid.Children.Add(pwdBtn, 1, 0);

            // The page stacks the heading, explanation and bold network-name label above the input
            // block, which holds the entry row and the open-network switch.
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

                            }.BindTo(Label.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.CurrentWifiSSIDLabel))
                        }
                    },
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            entryGrid,
                            new HorizontalStackLayout{
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                 new AppLabel{
                                        // The agreement label sits beside a switch whose IsToggled
                                        // is bound to HasNoPassword.
                                        Text = Strings.LabelAgreeOpenNetwork,
                                    },
                                    new AppSwitch
                                    {

                                    }.BindTo(Switch.IsToggledProperty, NameOf<GettingStartedViewModel>(vm => vm.HasNoPassword))

                                }

                            }
                        }
                    }
                }
            };


        }


        /// <summary>
        /// Step 2 collects the heater's name: the heading and explanation sit above a centred entry
        /// bound to HeaterName, with an upper-cased hint as its placeholder.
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
                    .BindTo(Entry.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.HeaterName))
                }
            };
        }

        /// <summary>
        /// Step 3 follows the same heading, explanation and entry pattern, with the entry bound to
        /// PlaceName.
        /// </summary>
        View CreateAddPlacePage()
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
                                Text = Strings.LabelAddPlace.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.LabelAddPlaceInfo
                            }
                        }
                    },
                    new AppEntry
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Placeholder = Strings.HintPlaceName.ToUpper(),
                        PlaceholderColor = ColorConstants.BlueTextColor
                    }.BindTo(Entry.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.PlaceName))
                }
            };
        }

        /// <summary>
        /// Step 4 repeats the pattern for the room, with the entry bound to RoomName.
        /// </summary>
        View CreateAddRoomPage()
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
                                Text = Strings.LabelAddRoom.ToUpper(),
                                TextColor = ColorConstants.BlueTextColor
                            },
                            new AppLabelCenter
                            {
                                Text = Strings.LabelAddRoomInfo
                            }
                        }
                    },
                    new AppEntry
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Placeholder = Strings.HintRoomName.ToUpper(),
                        PlaceholderColor = ColorConstants.BlueTextColor
                    }
                    .BindTo(Entry.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.RoomName))
                }
            };
        }

        /// <summary>
        /// Step 6 shows the power-connection instructions above a power icon sized 72 wide by 162
        /// high.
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
        /// Step 7 is the waiting page. The plain ActivityIndicator runs while IsConfiguringDevice
        /// is true, and the label under it shows RegistrationProgress as the view model sets it.
        /// This is not AppActivityIndicator, so the 22-unit height preset does not apply here.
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
                    new ActivityIndicator().BindTo(ActivityIndicator.IsRunningProperty, NameOf<GettingStartedViewModel>(vm => vm.IsConfiguringDevice)),
                    new AppLabelCenter().BindTo(Label.TextProperty, NameOf<GettingStartedViewModel>(vm => vm.RegistrationProgress))
                }
            };
        }



        /// <summary>
        /// Step 8 sets no VerticalOptions, unlike step 0 (Center) and steps 1 to 7 (Start), so the
        /// layout's own default placement decides where the success heading, icon and text sit.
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
                        SvgResource = ResourceLoader.GetResourcePath ("SuccessIcon")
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
