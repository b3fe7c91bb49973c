/*
 * Drives the list of places. InitializeAsync starts the FenlaRoManager and PlaceManager
 * singletons, subscribes to their events, then logs out, shows the authentication modal, or
 * reloads data and checks terms. This class changes Places only in its event handlers: an update
 * adds or refreshes an entry, a delete removes it, and a cache cleanup or sign-out clears it.
 * ReloadDataAsync only asks PlaceManager for a hard reload and drives the busy and notification
 * flags. SDK state changes write the same notification flags.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using NControl.Mvvm;
using Xamarin.Forms;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Clients;
using System.Runtime.CompilerServices;
using SmartHeater.Localization;

namespace SmartHeater
{
	/// <summary>
	/// Bound properties are stored through BaseViewModel's GetValue/SetValue. Commands are built
	/// with GetOrCreateCommand helpers.
	/// </summary>
	public class PlaceCollectionViewModel : BaseViewModel
    {
        private readonly ISmartHeaterPreferences _preferences;
        private readonly IFenlaRoPlatform _platform;
        private readonly IRepositoryPlatform _repositoryPlatform;
        private readonly ILoggingService _logger;
	    /// <summary>
	    /// Consulted through CheckTerms after each path that reaches a reload while authenticated.
	    /// </summary>
	    private readonly ITermsService _terms;
        /// <summary>
        /// Used only to subscribe to and unsubscribe from CacheCleanupRequested.
        /// </summary>
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Only stores its dependencies; nothing is initialized or subscribed until InitializeAsync
        /// runs.
        /// </summary>
        public PlaceCollectionViewModel(ISmartHeaterPreferences preferences, 
            ILoggingService logger,
            IFenlaRoPlatform platform,
            IRepositoryPlatform repositoryPlatform,
            ITermsService terms,
            ICacheManager cacheManager)
        {
            _preferences = preferences;
            _platform = platform;
            _repositoryPlatform = repositoryPlatform;
            _logger = logger;
	        _terms = terms;
            _cacheManager = cacheManager;
        }

		public async override Task InitializeAsync ()
		{
			//Always call the await chain
			await base.InitializeAsync ();

		    try
		    {
				//Initialize FenlaRoManager
                if (!FenlaRoManager.Current.IsInitialized)
                {
                    await FenlaRoManager.Current.InitializeAsync("YOUR_APP_ID",
                        "YOUR_APP_SECRET", _platform);
                }

		        //Initialize PlaceManager
		        if (!PlaceManager.Current.IsInitialized)
		        {
		            await PlaceManager.Current.InitializeAsync(_repositoryPlatform);
		        }

                //Subscribe for authentication changed.
                // A second run first removes the handlers the first one added, so each is attached once.
                FenlaRoManager.Current.AuthenticatedChanged -= AuthenticatedChangedHandler;
                FenlaRoManager.Current.AuthenticatedChanged += AuthenticatedChangedHandler;
                FenlaRoManager.Current.StateChanged -= SDKStateChanged;
                FenlaRoManager.Current.StateChanged += SDKStateChanged;
                PlaceManager.Current.HouseUpdated -= HouseUpdated;
                PlaceManager.Current.HouseUpdated += HouseUpdated;
                PlaceManager.Current.HouseDeleted -= HouseDeleted;
                PlaceManager.Current.HouseDeleted += HouseDeleted;
                _cacheManager.CacheCleanupRequested -= CacheCleanupRequested;
                _cacheManager.CacheCleanupRequested += CacheCleanupRequested;

                //Check if we need terms or authentication
                if (!FenlaRoManager.Current.Preferences.WelcomeScreenDisplayed)
		        {
		            await FenlaRoManager.Current.Authentication.LogoutAsync();
		        }
                else
		        {
		            var result = await FenlaRoManager.Current.Authentication.TryGetIsAuthenticatedAsync();

		            // Only an ErrorCode of 0 counts as authenticated; every other code leads to
		            // the authentication flow below.
		            IsAuthenticated = result.ErrorCode == 0;

		            if (IsAuthenticated)
		            {
		                if (_preferences.IsNewUser)
		                {
		                    // The reload runs in the modal's callback with the default
		                    // showLoadingIndicator of true. CheckTerms runs once the modal has
		                    // been shown, not after the callback.
		                    await MvvmApp.Current.Presenter.ShowViewModelModalAsync<GettingStartedViewModel>(async (bool obj) =>
		                                                                {
		                                            await ReloadDataAsync();
		                                        });
		                    await CheckTerms();
		                }
		                else
		                {
		                    // Passing false shows the notification banner instead of the full busy
		                    // overlay.
		                    await ReloadDataAsync(false);
		                    await CheckTerms();
		                }
		            }
		            else
		            {
		                await ShowAuthenticationFlowAsync();
		            }
		        }
            }
			catch (NotAuthorizedException ex)
		    {
		        await MvvmApp.Current.Presenter.ShowMessageAsync(
		                                    Strings.AppName,
		                                    Strings.ErrorOnAuthorizeCheck + ex.ErrorCode + " (" + ex.ErrorMessage + ")",
		                                    Strings.ButtonOk, null);
		    } 
			catch (Exception ex)
			{
				await MvvmApp.Current.Presenter.ShowMessageAsync(
					Strings.AppName, 
					ex.Message,
					Strings.ButtonOk, null);
		    }
		}

        /// <summary>
        /// When the check returns false, the terms page is pushed normally, not modally.
        /// </summary>
        async Task CheckTerms()
        {
            if (!await _terms.Check())
            {
                await MvvmApp.Current.Presenter.ShowViewModelAsync<TermsViewModel>();
            }
        }

		#region View Model Properties
		public bool IsLoading 
        {
	        // The factory makes IsLoading start as true. ReloadDataAsync sets it to false, and
	        // nothing in this class sets it back to true.
	        get { return GetValue(() => true); }
	        set { SetValue(value); }
        }

        /// <summary>
        /// Serves as the reentrancy guard of ReloadDataAsync and as the can-execute condition of
        /// ReloadDevicesCommand.
        /// </summary>
        public bool IsLoadingDevices {
            get { return GetValue<bool>();}
            set { SetValue(value); }
        }

	    public bool IsAuthenticated
	    {
	        get { return GetValue<bool>(); }
	        set { SetValue(value); }
	    }

        public bool IsNotificationVisible
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string NotificationText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// There is no setter, so views and EditPlacesCommand all work with the collection returned
        /// by GetValue.
        /// </summary>
        public ObservableCollectionWithAddRange<PlaceInfoModel> Places {
			get { return GetValue (() => new ObservableCollectionWithAddRange<PlaceInfoModel> ()); }
        }
		#endregion

        #region Lifecycle
        [OnMessage(typeof(ResumeMessage))]
        public IAsyncCommand HandleResumeMessage
        {
            // The OnMessage attribute on this command ties it to ResumeMessage. It hands app
            // resume to PlaceManager.
            get { return GetOrCreateCommandAsync<ResumeMessage>(async arg =>
                    {
                        await PlaceManager.Current.OnResumeAsync();
                    }); }
        }

        [OnMessage(typeof(SleepMessage))]
        public IAsyncCommand HandleSleepMessage
        {
            // The counterpart for SleepMessage hands the pause to PlaceManager.
            get { return GetOrCreateCommandAsync<SleepMessage>(async arg =>
                    {
                        await PlaceManager.Current.OnPausedAsync();
                    }); }
        }
        #endregion

        #region Events
	    /// <summary>
	    /// On sign-in it follows the same branch as InitializeAsync, but the new-user reload passes
	    /// false. On sign-out it clears Places before showing authentication, so no places stay
	    /// listed.
	    /// </summary>
	    async void AuthenticatedChangedHandler(object sender, AuthenticationChangedEventArgs e)
	    {
            IsAuthenticated = e.IsAuthenticated;

	        if (IsAuthenticated)
	        {
                
                if (_preferences.IsNewUser && IsAuthenticated)
			    {
                    await MvvmApp.Current.Presenter.ShowViewModelModalAsync<GettingStartedViewModel>(async (bool obj) =>
			                                                            {
			                                        await ReloadDataAsync(false);
			                                    });
                    await CheckTerms();
			    }
			    else
			    {
				    await ReloadDataAsync(false);
				    await CheckTerms();
			    }
            }
	        else
	        {
                Places.Clear();
                await ShowAuthenticationFlowAsync();
	        }
	    }

        /// <summary>
        /// Works as an upsert keyed on Id. A known Id updates the existing item in place; an
        /// unknown Id is appended at the end of Places.
        /// </summary>
        void HouseUpdated(object sender, HouseUpdatedEventArgs e)
	    {
	        var item = Places.FirstOrDefault(arg => arg.Id == e.House.Id);

	        if (item != null)
	        {
	            item.UpdateFromModel(e.House);
	        }
	        else
	        {
	            var houseModel = new PlaceInfoModel(e.House);

	            Places.Add(houseModel);
	        }
	    }

        void HouseDeleted(object sender, HouseDeletedEventArgs e)
        {
            // A delete for an Id not in Places is ignored.
            var house = Places.FirstOrDefault(arg => arg.Id == e.House.Id);
            if (house != null) Places.Remove(house);
        }

        void SDKStateChanged(object sender, StateChangedEventArgs e)
        {
            // Only forwards the new state; the mapping to the banner is in UpdateSDKState.
            UpdateSDKState(e.NewState);
        }

        void CacheCleanupRequested(object sender, EventArgs e)
        {
            // Clears only the local list; it starts no reload.
            Places.Clear();
        }

        void NotificationStatusChanged(object sender, NotificationStatusChangedEventArgs e)
        {
            FenlaRoManager.Current.Logging.Log(LogLevel.Verbose, this, () => string.Format("SetDeviceConnectionStatus: {0}", e.Status));
            MvvmApp.Current.MessageHub.Publish(new NotificationStatusChangedMessage(e.Status));
        }

		#endregion 

        #region Commands
        public AsyncCommandBase ReloadDevicesCommand
        {
            get
            {
                // The reload runs only when PlaceManager can refresh and the SDK is initialized.
                // Either way IsBusy is cleared afterwards. The command cannot execute while
                // IsLoadingDevices is true.
                return GetOrCreateCommandAsync(async arg =>
                {
                    if (PlaceManager.Current.CanRefresh && FenlaRoManager.Current.IsInitialized)
                    {
                        await ReloadDataAsync(false);
                    }

                    IsBusy = false;
                }, arg => !IsLoadingDevices);
            }
        }

	    public ICommand SelectHouseCommand
	    {
	        get
	        {
	            // A null house is rejected by both the can-execute check and the body. The
	            // navigation is not awaited, so the command returns before the page is shown.
	            return GetOrCreateCommand<PlaceInfoModel>(
                    house =>
			{
                        if (house != null)
                        {
                            MvvmApp.Current.Presenter.ShowViewModelAsync<PlaceViewModel>(house);
				}
			},
                        house => house != null);
				}
			}

        public AsyncCommandBase AddHouseCommand
			{
			get
			{
                return GetOrCreateCommandAsync(async arg =>
			    {
                    await MvvmApp.Current.Presenter.ShowViewModelAsync<AddPlaceViewModel>();
			    });
            }
        }
		
        public AsyncCommandBase EditPlacesCommand
		{
			get
			{
                return GetOrCreateCommandAsync(async arg =>
			    {
                      // Passes the Places collection reference itself, together with null and
                      // true, to the edit page.
                      await MvvmApp.Current.Presenter.ShowViewModelAsync<EditViewModel>(new GroupEditModel(null, Places, true));
                });
			}
		}
		#endregion

		#region Authentication

	    async Task ShowAuthenticationFlowAsync()
	    {
            // The callback marks the welcome screen as shown. A later InitializeAsync then checks
            // authentication instead of logging out.
            await MvvmApp.Current.Presenter.ShowViewModelModalAsync<AuthenticateViewModel>(b =>
            {
                FenlaRoManager.Current.Preferences.WelcomeScreenDisplayed = true;
            });
	    }

	    #endregion

		private async Task ReloadDataAsync (bool showLoadingIndicator = true)
		{
		    // Skips the call while a reload started here is running, or while the SDK reports
		    // LoadingDevices. For example, pull-to-refresh during SDK loading does nothing.
		    if (IsLoadingDevices || FenlaRoManager.Current.State == SDKState.LoadingDevices) return;
        
		    try
		    {
                IsLoadingDevices = true;
                // With showLoadingIndicator true, IsBusy is true and the banner is hidden. With
                // false, IsBusy is false and the banner shows the checking text.
                IsNotificationVisible = !showLoadingIndicator;
                NotificationText = Strings.ProgressCheckingForUpdatedHeaters;
                IsBusy = showLoadingIndicator;
                IsBusyText = Strings.ProgressLoadingHeaters;
                IsLoading = false;

                //Load data
                await PlaceManager.Current.HardReload();

                // If not failed
                IsBusy = false;
                // Cleared on success. The catch clears the same three flags, so a failure never
                // leaves IsLoadingDevices stuck blocking later reloads.
                IsNotificationVisible = false;
                IsLoadingDevices = false;
		    }
			catch (Exception ex)
			{
		        IsBusy = false;
                IsNotificationVisible = false;
                IsLoadingDevices = false;

				// Authorization failures reopen authentication, cancellations are only logged at
				// Information level, and any other error is shown to the user.
				if (ex is NotAuthorizedException)
				{
                    await ShowAuthenticationFlowAsync();
				}
                else if (ex is TaskCanceledException)
                {
                    _logger.Log(LogLevel.Information, this, ()=>ex.Message);
				}
				else
				{
				    await MvvmApp.Current.Presenter.ShowMessageAsync(
					    Strings.AppName, 
					    ex.Message,
				        Strings.ButtonOk, null);
		    }
			}
		}

        protected void UpdateSDKState(SDKState state)
        {
            // The SDK state maps onto the same banner properties that ReloadDataAsync sets, so
            // whichever writes last wins. Any other state, such as idle, hides the banner and
            // empties its text.
            switch (state)
            {
                case SDKState.LoadingDevices:
                    IsNotificationVisible = true;
                    NotificationText = Strings.ProgressLoadingHeaters;
                    break;
                case SDKState.UpdatingDevicesFromCloud:
                    IsNotificationVisible = true;
                    NotificationText = Strings.ProgressCheckingForUpdatedHeaters;
                    break;
                default:
                    IsNotificationVisible = false;
                    NotificationText = String.Empty;
                    break;
            }
		}
    }
}
