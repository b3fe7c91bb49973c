/*
 * Sets the API client's base URL to the service endpoint by joining a test or production host with
 * the shared service path postfix. Only internal users can reach the test host; everyone else gets
 * production.
 */
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Clients
{
  public class BaseServiceClient : BaseClient
  {
    public BaseServiceClient(
        IAPIClientProvider apiClientProvider,
        IReachabilityProvider reachabilityProvider,
        ILoggingService loggingService,
        IPreferenceService preferenceService
    )
        : base(apiClientProvider, reachabilityProvider, loggingService, preferenceService)
    {
    }

    /// <summary>
    /// Returns nothing and writes the chosen address straight into ApiClientProvider.BaseUrl.
    /// </summary>
    protected override void UpdateEndPointAddress()
    {
        // Because this check comes first, the test-environment preference is read only for
        // internal users.
        if (this.GetIsInternalFenlaRoUser())
        {
            // Internal users may toggle between the test and production service.
            if (this.PreferenceService.TestEnvironmentActivated)
            {
                // The host and postfix are joined with no separator added, so any slash between
                // them must come from the constants themselves.
                ApiClientProvider.BaseUrl =
                    $"{Constants.BaseTestServiceUrl}{Constants.ServiceAPIUrlPostfix}";
            }
            else
            {
                ApiClientProvider.BaseUrl =
                  $"{Constants.BaseProdServiceUrl}{Constants.ServiceAPIUrlPostfix}";
            }
        }
        else
        {
            // Customers. Don't do any switching between which environment we're connecting to.
            ApiClientProvider.BaseUrl =
                $"{Constants.BaseProdServiceUrl}{Constants.ServiceAPIUrlPostfix}";
        }
    }
  }
}
