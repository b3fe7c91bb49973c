/*
 * Builds the screen for naming a new week program by stacking three layers in one grid: a
 * background, a centered title and name entry, and a bottom strip of two buttons. The entry's text
 * is bound to the view model's Name, and the buttons run the view model's create and close
 * commands. The view reads ViewModel while the controls are built, so the view model must already
 * be set when CreateContents runs.
 */
using SmartHeater.Localization;
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    public class AddWeekProgramView : BaseContentsView<AddWeekProgramViewModel>
    {
        public AddWeekProgramView ()
        {
            NavigationPage.SetHasNavigationBar (this, false);
        }

        /// <summary>
        /// Children added to a Grid without a row or column all go into cell 0,0, so the three
        /// layers overlap, and later ones are drawn over earlier ones.
        /// </summary>
        protected override View CreateContents ()
        {
            var grid = new Grid ();

            grid.Children.Add (new AppBackground());

            // The initializer runs after the VerticalWizardStackLayout constructor, so this Start
            // replaces the Center alignment that constructor sets, and the form sits at the top.
            grid.Children.Add (new VerticalWizardStackLayout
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
                                    Text = Strings.LabelAddProgram.ToUpper (),
                                    TextColor = ColorConstants.BlueTextColor
                                },
                                new AppLabelCenter
                                {
                                     Text = Strings.LabelAddProgramInfo,
                                }
                            }
                        },
                        new AppEntry
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            Placeholder = Strings.HintProgramName,
                            PlaceholderColor = ColorConstants.BlueTextColor,
                        }.BindTo(Entry.TextProperty, NameOf(vm => vm.Name))
                    }
                });

            grid.Children.Add (CreateSubButtons());

            return grid;
        }

        /// <summary>
        /// Builds the action strip anchored to the bottom of the shared cell, with two star columns
        /// of weight 1 that split the width evenly.
        /// </summary>
        Grid CreateSubButtons ()
        {
            var grid = new Grid()
            {
                Margin = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.End,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                },
            };

            var buttonSave = new SubButton
            { 
                Text = Strings.ButtonSave.ToUpper(),
                Command = ViewModel.CreateWeekProgramCommand,
            };

            var buttonCancel = new SubButton
            { 
                Text = Strings.ButtonCancel.ToUpper(),
                Command = ViewModel.CloseCommand
            };

            // Save goes in column 0 (left) and Cancel in column 1 (right), both in row 0.
            grid.Children.Add(buttonSave, 0, 0);
            grid.Children.Add(buttonCancel, 1, 0);

            return grid;
        }
    }
}
