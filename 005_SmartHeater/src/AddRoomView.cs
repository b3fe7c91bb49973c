/*
 * Shows a full-screen form for naming a new room and binds it to AddRoomViewModel. The typed name
 * goes into the view model's Name property, and two buttons at the bottom run the view model's
 * create and close commands. The layout stacks a background, a top-aligned title, hint and entry
 * group, and a bottom-aligned button bar in one grid cell, so the buttons overlay the lower part
 * of the page.
 */
using NControl.Mvvm;
using Xamarin.Forms;
using SmartHeater.Localization;

namespace SmartHeater
{
    public class AddRoomView : BaseContentsView<AddRoomViewModel>
    {
        public AddRoomView()
        {
            // The page has no navigation bar, so the Cancel button and the back-button handler in
            // the view model are the ways to leave it.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            // None of the children set a row or column, so they all share the single cell and are
            // drawn over each other in order.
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
                                        // The uppercased string follows the current culture.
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
                                Placeholder = Strings.HintRoomName
                            }.BindTo(Entry.TextProperty, NameOf(vm => vm.Name))
                        }
                    },
                    CreateSubButtons()
                }
            };
        }

        private Grid CreateSubButtons()
        {
            // The two star-sized columns split the width equally, for example 50 percent each on
            // any screen.
            var grid = new Grid
            {
                Margin = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.End,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                }
            };

            // The commands are read from ViewModel when the page content is built, so the view
            // model must already be set at that point.
            var save = new SubButton {Text = Strings.ButtonSave.ToUpper(), Command = ViewModel.CreateRoomCommandAsync};
            var cancel = new SubButton {Text = Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand};

            // Save goes in the left column and Cancel in the right column, both in row 0.
            grid.Children.Add(save, 0, 0);
            grid.Children.Add(cancel, 1, 0);

            return grid;
        }
    }
}
