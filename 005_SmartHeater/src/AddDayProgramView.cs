/*
 * Builds a full-screen form for adding a day program. A background, a top-aligned block and a
 * bottom button row are layered in one grid cell. The top block holds a title, an info line and a
 * name entry bound to the view model's Name. The bottom row has two equal-width buttons wired to
 * the view model's create and close commands. CreateSubButtons reads ViewModel directly, so the
 * view model must be available when CreateContents runs.
 */
using System;
using Xamarin.Forms;
using NControl.Mvvm;
using NControl.Controls;
using NGraphics;

namespace SmartHeater
{
    public class AddDayProgramView : BaseContentsView<AddDayProgramViewModel>
    {
        public AddDayProgramView()
        {
            // Hides the navigation page's bar for this page, so no title bar or back arrow appears
            // above the form.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// The outer Grid has no row or column definitions, so all three children share its one
        /// cell and are drawn in the order added. The background is drawn first, then the form,
        /// then the button row; Start and End alignment keep the form at the top and the buttons at
        /// the bottom.
        /// </summary>
        protected override View CreateContents() =>
            new Grid
            {
                Children =
                {
                    new AppBackground(),

                    new VerticalWizardStackLayout
                    {
                        VerticalOptions = LayoutOptions.Start,

                        Children =
                        {
                            new VerticalStackLayout
                            {
                                Children =
                                {
                                    new AppLabelLargeCenter
                                    {
                                        // The title is upper-cased once, when the view is built,
                                        // using the culture current at that moment.
                                        Text = Localization.Strings.LabelAddProgram.ToUpper(),
                                        TextColor = ColorConstants.BlueTextColor
                                    },

                                    new AppLabelCenter
                                    {
                                        Text = Localization.Strings.LabelAddProgramInfo,
                                    },
                                }
                            },
                            new AppEntry
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                HorizontalTextAlignment = TextAlignment.Center,
                                Placeholder = Localization.Strings.HintProgramName,
                                PlaceholderColor = ColorConstants.BlueTextColor
                            }.BindTo(Entry.TextProperty, NameOf((AddDayProgramViewModel vm) => vm.Name))
                        }
                    },

                    CreateSubButtons()
                }
            };

        Grid CreateSubButtons()
        {
            // Zero margin, padding and column spacing let the two buttons meet edge to edge across
            // the full width.
            var grid = new Grid() { Margin = 0, Padding = 0, VerticalOptions = LayoutOptions.End, ColumnSpacing = 0 };
            // Two star columns of weight 1 split the width evenly: a 360-unit-wide grid gives each
            // button 180.
            grid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };

            // The command objects are taken from the view model once, here, when the row is built.
            var addButton = new SubButton { Text = Localization.Strings.ButtonSave.ToUpper(), Command = ViewModel.CreateDayProgramCommand };

            var closeButton = new SubButton { Text = Localization.Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand };

            // Save goes in column 0 (left) and Cancel in column 1 (right), both in row 0.
            grid.Children.Add(addButton, 0, 0);
            grid.Children.Add(closeButton, 1, 0);

            return grid;
        }
    }
}
