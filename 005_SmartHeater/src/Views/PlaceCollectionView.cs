/*
 * Builds the place list screen over PlaceCollectionViewModel. CreateContents reads the view
 * model's Places collection and its commands once, at build time. It binds IsBusy, IsLoading,
 * NotificationText and IsNotificationVisible so they keep following the view model. The list and a
 * centred loading indicator share one grid cell. The notification overlay is the main grid's last
 * child, after the background and the stacked toolbar, header and list.
 */
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The place list, the app's first screen: the places with their figures (pull to reload),
    /// a header whose add button adds a place and whose menu edits the places, and the
    /// notification band while heaters load.
    /// </summary>
    public class PlaceCollectionView : BaseContentsView<PlaceCollectionViewModel>
    {
        public PlaceCollectionView()
        {
            // MiniToolbar supplies the menu button; the platform bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Overrides the content builder of BaseContentsView and reads ViewModel directly, so
        /// ViewModel must already be set when this runs. ItemsSource and the commands are plain
        /// assignments, not bindings: if a different collection object is later assigned to Places,
        /// the list keeps the one it got here.
        /// </summary>
        protected override View CreateContents()
        {
            // Kept in a local so it can go into the inner grid beside the indicator. Pull to
            // refresh runs ReloadDevicesCommand, and IsRefreshing bound to IsBusy ends the pull
            // spinner once IsBusy turns false. IsLoading drives the separate centred indicator
            // instead.
            var list = new ListViewEx
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemsSource = ViewModel.Places,
                ItemTemplate = new DataTemplate(typeof(PlaceCell)),
                ItemSelectedCommand = ViewModel.SelectHouseCommand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                RefreshCommand = ViewModel.ReloadDevicesCommand,
            }
            .BindTo(ListView.IsRefreshingProperty, NameOf(vm => vm.IsBusy));

            // The background is the first child and the overlay the last, so in drawing order the
            // overlay lies above the list and toolbar.
            return new AppMainGrid
            {
                Children =
                {
                    new AppBackground(),
                    new VerticalStackLayout
                    {
                        Padding = 0,
                        Spacing = 0,
                        Children =
                        {
                            new MiniToolbar
                            {
                                // Neither a back button nor a BackCommand is set, so only the menu
                                // button is switched on.
                                HasBackButton = false,
                                HasMenuButton = true
                            },
                            new HeaderControl
                            {
                                Title = Strings.HeaderPlacesView.ToUpper(),
                                HasAdd = true,
                                HasMenu = true,
                                AddCommand = ViewModel.AddHouseCommand,
                                MenuCommand = ViewModel.EditPlacesCommand
                            },
                            new Grid
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    list,
                                    new ActivityIndicator
                                    {
                                        Color = ColorConstants.BlueTextColor,
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    }
                                    .BindTo(ActivityIndicator.IsRunningProperty, NameOf(vm => vm.IsLoading))
                                    .BindTo(IsVisibleProperty, NameOf(vm => vm.IsLoading))
                                }
                            }
                        }
                    },
                    new SlideInOverlay
                    {
                        HeightRequest = SizeConstants.NotificationHeight,
                        Content = new SpinnerLabel
                        {
                            IsRunning = true
                        }.BindTo(SpinnerLabel.TextProperty, NameOf(vm => vm.NotificationText)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Direction = SlideInDirection.Bottom
                    }.BindTo(SlideInOverlay.IsShowingProperty, NameOf(vm => vm.IsNotificationVisible))
                }
            };
        }
    }
}
