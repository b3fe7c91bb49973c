/*
 * Builds a screen for naming a new place from layers that share one Grid cell. The layers are the
 * app background; a stack at the top with the uppercased blue title, an info text and a centred
 * entry bound to the view model's Name; and a row of Save and Cancel at the bottom. Save runs
 * CreatePlaceCommandAsync and Cancel runs CloseCommand.
 */
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Screen for naming a new place; AddRoomView's layout for a place.
    /// </summary>
    public class AddPlaceView : BaseContentsView<AddPlaceViewModel>
    {
        public AddPlaceView()
        {
            // No navigation bar: the cancel button or the hardware back button closes the screen.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            // No rows or columns are defined, so all three children share the single cell;
            // VerticalOptions Start and End keep the form at the top and the buttons at the
            // bottom.
            return new Grid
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
                                Placeholder = Strings.HintPlaceName
                            }.BindTo(Entry.TextProperty, NameOf(vm => vm.Name))
                        }
                    },
                    CreateSubButtons()
                }
            };
        }

        /// <summary>
        /// Two star columns of weight 1 give Save and Cancel half of the width each.
        /// </summary>
        private Grid CreateSubButtons()
        {
            var grid = new Grid
            {
                Margin = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.End,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Save stays disabled until a name is typed (the command depends on Name).
            var save = new SubButton { Text = Strings.ButtonSave.ToUpper(), Command = ViewModel.CreatePlaceCommandAsync };
            var cancel = new SubButton { Text = Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand };

            // Children.Add takes the column and then the row, so Save sits on the left and Cancel
            // on the right.
            grid.Children.Add(save, 0, 0);
            grid.Children.Add(cancel, 1, 0);

            return grid;
        }
    }
}
