/*
 * Builds the edit screen for an EditViewModel. The screen has a toolbar with back and menu
 * buttons, a header titled from the parent's name, a list of child items drawn with EditCell, and
 * a bottom bar with Save and Cancel. All layers go into one main grid in this order: background,
 * content, buttons. Back and Cancel both run CloseCommand and Save runs SaveCommandAsync;
 * everything else reaches the view model through bindings.
 */
using System;
using NControl.Controls;
using SmartHeater.Localization;
using Xamarin.Forms;
using NControl.Mvvm;

namespace SmartHeater
{

    public class EditView : BaseContentsView<EditViewModel>
    {
        public EditView()
        {
            // With the platform navigation bar hidden, MiniToolbar's back button, wired to
            // CloseCommand, is the on-screen way back.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            var mainGrid = new AppMainGrid();
            mainGrid.Children.Add(new AppBackground());

            // The header title is ParentName upper-cased by ToUpperConverter, and its edit flag
            // follows CanEditParent. The list shows EditChildren with uneven rows so each EditCell
            // can size its own height. The 100-high gradient is added before the list in the same
            // grid cell, so the list is drawn over it.
            mainGrid.Children.Add(
                new VerticalStackLayout
                {
                    Children =
                    {
                        new MiniToolbar
                        {
                            HasBackButton = true,
                            HasMenuButton = true,
                            BackCommand = ViewModel.CloseCommand,
                        },
                        new HeaderControl {HasMenu = false}
                            .BindTo(HeaderControl.TitleProperty, NameOf<EditViewModel>(vm => vm.ParentName), new ToUpperConverter())
                            .BindTo(HeaderControl.HasEditProperty, NameOf<EditViewModel>(vm => vm.CanEditParent)),
                        new Grid
                        {
                            Children =
                            {
                                new WhiteShadowGradient(){HeightRequest = 100},
                                new ListViewEx
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    ItemsSource = ViewModel.EditChildren,
                                    ItemTemplate = new DataTemplate(typeof(EditCell)),
                                    SeparatorVisibility =SeparatorVisibility.None,
                                    IsPullToRefreshEnabled = false,
                                    HasUnevenRows = true,
                                }
                            }
                        }
                    }
                });

            // Added after the content so the Save/Cancel bar comes last in child order, and its
            // End vertical option keeps it at the bottom.
            mainGrid.Children.Add(CreateSubButtons());
            return mainGrid;
        }

        private Grid CreateSubButtons()
        {
            // Two equal star columns with ColumnSpacing 0 split the width exactly in half. For
            // example, 360 units wide gives 180 per button.
            var buttonsContainer = new Grid
            {
                Margin = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.End,
                MinimumHeightRequest = SizeConstants.SubButtonHeight,
                ColumnSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                }
            };

            var saveButton = new SubButton { Text = Strings.ButtonSave.ToUpper(), Command = ViewModel.SaveCommandAsync };
            var cancelButton = new SubButton { Text = Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand };

            // Save takes column 0 (left) and Cancel column 1 (right).
            buttonsContainer.Children.Add(saveButton, 0, 0);
            buttonsContainer.Children.Add(cancelButton, 1, 0);

            return buttonsContainer;

        }
    }
}
