/*
 * Two authentication layers: a provider that takes a policy name on each call, and a service that
 * adds a change event, profile editing, email lookup and an internal-user check.
 */
using System;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	public interface IAuthenticationProvider
    {
        Task<AuthenticationResultCarrier> AuthenticateAsync(string policy);
        Task<AuthenticationResultCarrier> TryVerifyAuthenticated(string policy);
        Task LogoutAsync();
    }

	/// <summary>
    /// Authentication service.
    /// </summary>
    public interface IAuthenticationService : IService
    {
        event EventHandler<AuthenticationChangedEventArgs> AuthenticatedChanged;

        Task<AuthenticationResultCarrier> AuthenticateAsync(string policy);
        Task LogoutAsync();
        Task EditProfileAsync();
  
        /// <summary>
        /// TimeSeriesClient treats a result with ErrorCode above zero as not authenticated.
        /// </summary>
        Task<AuthenticationResultCarrier> TryGetIsAuthenticatedAsync();

        Task<string> GetEmailAsync();

        bool GetIsInternalFenlaRoUser();
    }
}
