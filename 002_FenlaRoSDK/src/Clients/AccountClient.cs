/*
 * Fetches the signed-in account's email address from the service and keeps it in static fields
 * shared by every instance, together with the authentication token that was current when it was
 * stored.
 */
using System;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Clients
{
    public class AccountClient : BaseClient, IAccountClient
    {
        private static object _cachedEmail;
        private static object _token;

        public AccountClient(IAPIClientProvider clientProvider, IReachabilityProvider reachabilityProvider, ILoggingService loggingService, IPreferenceService preferenceService) : base(clientProvider, reachabilityProvider, loggingService, preferenceService)
        {
            // A token changed since the address was cached means a different sign-in, so the cache is dropped.
            if (!Equals(preferenceService.AuthenticationToken, _token))
            {
                _cachedEmail = null;
            }
            _token = preferenceService.AuthenticationToken;
        }
        public async Task<string> GetEmailAsync()
        {
            if (!Equals(PreferenceService.AuthenticationToken, _token))
            {
                _cachedEmail = null;
            }

            if (_cachedEmail == null)
            {
                // The reply is parsed as a plain object; if it is null, nothing is cached and the
                // next call requests it again.
                _cachedEmail = await GetRequestAsync<object>("account/email/");
                // Recording the token at fetch time lets later calls detect a changed sign-in.
                _token = PreferenceService.AuthenticationToken;
            }

            return _cachedEmail?.ToString();
        }
    }
}
