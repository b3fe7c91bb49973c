/*
 * Wraps an authentication provider so that each sign-in, silent check and logout also updates the
 * stored token, user name and e-mail in the preference service. AuthenticateAsync,
 * TryGetIsAuthenticatedAsync and LogoutAsync all pass their outcome to
 * UpdatePrefsFromAuthInfoAsync, which fills the preferences on success and clears them otherwise.
 * After preferences are written, AuthenticateAsync and LogoutAsync raise AuthenticatedChanged, so
 * handlers see the updated values. GetIsInternalFenlaRoUser then classifies the saved e-mail by
 * its domain suffix.
 */
using System;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Services
{
    public class AuthenticationService : IAuthenticationService, IService
    {
        private readonly IAuthenticationProvider _authenticationProvider;
        private readonly IAccountClient _accountClient;
        private readonly IPreferenceService _preferenceService;
        private readonly ILoggingService _logger;

        /// <summary>
        /// Suffixes checked by GetIsInternalFenlaRoUser; an address matches when it ends with any
        /// entry.
        /// </summary>
        private readonly string[] EmailPostfixes = {
            "@vendor.example",
            "@partner-one.example",
            "@partner-two.example"
        };

        public AuthenticationService(IAuthenticationProvider authenticationProvider, IAccountClient accountClient,
            IPreferenceService preferenceService, ILoggingService logger)
        {
            _authenticationProvider = authenticationProvider;
            _preferenceService = preferenceService;
            _accountClient = accountClient;
            _logger = logger;
        }

        public async Task<AuthenticationResultCarrier> AuthenticateAsync(string policy)
        {
            AuthenticationResultCarrier authenticationInfo;
            try
            {
                authenticationInfo = await _authenticationProvider.AuthenticateAsync(policy);
                await UpdatePrefsFromAuthInfoAsync(authenticationInfo);
                // A null result from the provider, or one with a non-zero ErrorCode, clears the
                // preferences and reports signed out without throwing.
                AuthenticatedChanged?.Invoke(this, new AuthenticationChangedEventArgs(authenticationInfo != null && authenticationInfo.ErrorCode == 0));
            }
            catch (Exception ex)
            {
                // On any provider failure the preferences are cleared and listeners told signed
                // out, and the caller gets null instead of an exception.
                _logger.Log(LogLevel.Verbose, this, () => $"AuthenticationManager.AuthenticateAsync: {ex.Message}");
                await UpdatePrefsFromAuthInfoAsync(null);
                AuthenticatedChanged?.Invoke(this, new AuthenticationChangedEventArgs(false));
                return null;
            }
            return authenticationInfo;
        }

        public async Task EditProfileAsync()
        {
            try
            {
                // The result is discarded: preferences are not refreshed and AuthenticatedChanged
                // is not raised, and failures are rethrown after logging, unlike
                // AuthenticateAsync.
                await _authenticationProvider.AuthenticateAsync(AuthenticationPolicy.EditProfile);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Verbose, this, () => $"AuthenticationManager.EditProfileAsync: {ex.Message}");
                throw;
            }
        }

        public async Task<AuthenticationResultCarrier> TryGetIsAuthenticatedAsync()
        {
            // No try/catch and no event here, so provider exceptions reach the caller and
            // listeners are not notified even when the sign-in state changes.
            var authenticationInfo =
                await _authenticationProvider.TryVerifyAuthenticated(AuthenticationPolicy.SignIn);
            await UpdatePrefsFromAuthInfoAsync(authenticationInfo);
            return authenticationInfo;
        }

        public async Task LogoutAsync()
        {
            try
            {
                await _authenticationProvider.LogoutAsync();
                // Preferences are cleared only after the provider logout completes; if it throws,
                // they keep their values while listeners are still told signed out.
                await UpdatePrefsFromAuthInfoAsync(null);
                AuthenticatedChanged?.Invoke(this, new AuthenticationChangedEventArgs(false));
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Verbose, this, () => $"AuthenticationManager.LogoutAsync: {ex.Message}");
                AuthenticatedChanged?.Invoke(this, new AuthenticationChangedEventArgs(false));
            }
        }

        public async Task<string> GetEmailAsync()
        {
            try
            {
                // Any failure yields null, so a successful sign-in can still store a null e-mail.
                return await _accountClient.GetEmailAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool GetIsInternalFenlaRoUser()
        {
            try
            {
                // Reads the e-mail from FenlaRoManager.Current.Preferences, not from the injected
                // preference service.
                if (FenlaRoManager.Current.Preferences.EMail == null)
                    return false;
                foreach (string postfix in EmailPostfixes)
                {
                    // Ordinal comparison is case-sensitive, so an address whose domain is written
                    // in upper case returns false.
                    if (FenlaRoManager.Current.Preferences.EMail.EndsWith(postfix, StringComparison.Ordinal))
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Verbose, this,
                    () => "GetIsInternalFenlaRoUser() failed with exception: " + ex.Message);
                return false;
            }
        }

        private async Task UpdatePrefsFromAuthInfoAsync(AuthenticationResultCarrier authInfo)
        {
            // Success means a non-null result with ErrorCode 0; any other case clears all three
            // values.
            if (authInfo != null && authInfo.ErrorCode == 0)
            {
                _preferenceService.AuthenticationToken = authInfo.Token;
                _preferenceService.Username = authInfo.UserInfo.Name;
                // Awaited after token and name are set, so those two are already stored while the
                // e-mail call runs.
                _preferenceService.EMail = await GetEmailAsync();
            }
            else
            {
                _preferenceService.AuthenticationToken = null;
                _preferenceService.Username = null;
                _preferenceService.EMail = null;
            }
        }

        #region EventHandlers

        public event EventHandler<AuthenticationChangedEventArgs> AuthenticatedChanged;

        #endregion
    }
}
