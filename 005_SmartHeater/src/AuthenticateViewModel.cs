/*
 * Drives the sign-up and sign-in choices. Each command stores whether the user is new in the
 * injected preferences, closes this view model, empties the cache, then starts SDK authentication
 * with a string that differs between the two commands.
 */
using System;
using System.Threading.Tasks;
using NControl.Mvvm;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
    public class AuthenticateViewModel :  BaseViewModel
    {
        #region "Properties"       
        /// <summary>
        /// The commands write IsNewUser here before authentication starts.
        /// </summary>
        ISmartHeaterPreferences _preferences;
        private readonly ICacheManager _cacheManager;
        #endregion

        #region "Constructor"
        public AuthenticateViewModel(ISmartHeaterPreferences preferences, ICacheManager cacheManager)
        {
            _preferences = preferences;
            _cacheManager = cacheManager;


        }
        #endregion

        #region Methods

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

        }

        #endregion

        #region "Command Implementations"
        public IAsyncCommand SignUpCommand
        {
            get
            {
                return this.GetOrCreateCommandAsync(
                    async (arg) =>
                    {

                        // Set first, so the flag is already stored when dismissal, cache clearing
                        // and authentication run.
                        _preferences.IsNewUser = true;
                        await DismissAsync();


                        // Runs after dismissal and before authenticating, so cached data from
                        // earlier is gone when the new login begins.
                        await _cacheManager.ClearCacheAsync();
                        await FenlaRoManager.Current.Authentication.AuthenticateAsync("B2C_1_FenlaRoSignUp");

                    });
            }
        }

        public IAsyncCommand SignInCommand
        {
            get
            {
                return this.GetOrCreateCommandAsync(
                    async (arg) =>
                    {

                        _preferences.IsNewUser = false;
                        await DismissAsync();


                        await _cacheManager.ClearCacheAsync();

                        await FenlaRoManager.Current.Authentication.AuthenticateAsync("B2C_1_FenlaRoSignin");
                    });
            }
        }
        #endregion

        /// <summary>
        /// Shared by both commands. It closes this view model using its own PresentationMode.
        /// </summary>
        private Task DismissAsync()
        {
            return NControl.Mvvm.MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode, true);
        }

    }
}
