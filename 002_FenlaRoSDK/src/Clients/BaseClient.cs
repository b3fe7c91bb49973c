/*
 * Base class for the service clients. Each request helper runs the same sequence: it checks
 * connectivity, sets the API base address, sends through the client provider, logs the request and
 * the response, and, except for the raw GET, parses the JSON reply. Connectivity and address
 * selection run outside the try block. So InternetNotAvailableException reaches callers unwrapped,
 * while failures during sending or parsing are rethrown as the SDK's own exception types. The base
 * address is written onto the provider before every call, so it must be set before the request is
 * sent.
 */
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Clients
{
    public class BaseClient
    {
        protected readonly IAPIClientProvider ApiClientProvider;
        protected readonly IReachabilityProvider ReachabilityProvider;
        protected readonly ILoggingService LoggingService;
        protected readonly IPreferenceService PreferenceService;

        private readonly string[] EmailPostfixes = {"@vendor.example", "@partner-one.example","@vendor.partner-two.example"};

        public BaseClient(IAPIClientProvider apiClientProvider, IReachabilityProvider reachabilityProvider,
            ILoggingService loggingService, IPreferenceService preferenceService)
        {
            ReachabilityProvider = reachabilityProvider;
            LoggingService = loggingService;
            ApiClientProvider = apiClientProvider;
            PreferenceService = preferenceService;
        }

        /// <summary>
        /// The first catch that matches wins. JSON reader errors become ServiceOutputException,
        /// cancelled tasks (timeouts) become TimeOutException, and web errors or anything else
        /// become ServiceException.
        /// </summary>
        protected async Task<TResponseMessage> GetRequestAsync<TResponseMessage>(string endpoint)
            where TResponseMessage : class
        {
            this.EnsureConnectivity();
            this.UpdateEndPointAddress();

            try
            {
                // The message is passed to the logger as a delegate rather than as a finished
                // string.
                LoggingService.Log(LogLevel.Information, this, () => "Request: " + endpoint);
                var responseMessage = await ApiClientProvider.GetRequestAsync(endpoint);
                LoggingService.Log(LogLevel.Information, this, ()=> "Response: " + responseMessage);

                return JsonSerializer.Deserialize<TResponseMessage>(responseMessage);
            }
            catch (JsonReaderException jex)
            {
                throw new ServiceOutputException(jex);
            }
            catch (WebException wex)
            {
                throw new ServiceException(wex);
            }
            catch (TaskCanceledException taskex)
            {
                throw new TimeOutException(taskex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex);
            }
        }

        /// <summary>
        /// Returns the response body unparsed, for callers that handle the text themselves.
        /// </summary>
        protected async Task<string> GetRequestAsync(string endpoint)
        {
            this.EnsureConnectivity();
            this.UpdateEndPointAddress();

            try
            {
                LoggingService.Log(LogLevel.Information, this, () => "Request: " + endpoint);
                var responseMessage = await ApiClientProvider.GetRequestAsync(endpoint);
                LoggingService.Log(LogLevel.Information, this, () => "Response: " + responseMessage);

                return responseMessage;
            }
            catch (JsonReaderException jex)
            {
                throw new ServiceOutputException(jex);
            }
            catch (WebException wex)
            {
                throw new ServiceException(wex);
            }
            catch (TaskCanceledException taskex)
            {
                throw new TimeOutException(taskex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex);
            }
        }

        /// <summary>
        /// The request carrier is serialized to JSON and posted with the "text/json" content type.
        /// The reply is parsed into the response carrier type.
        /// </summary>
        protected async Task<TResponseMessage> PostRequestAsync<TRequestMessage, TResponseMessage>(string endpoint,
            TRequestMessage request)
            where TResponseMessage : BaseResponseCarrier
            where TRequestMessage : BaseRequestCarrier
        {
            this.EnsureConnectivity();
            this.UpdateEndPointAddress();

            try
            {
                var jsonRequest = JsonSerializer.Serialize(request);

                LoggingService.Log(LogLevel.Information, this, () => "Request: " + endpoint + ": " + jsonRequest);
                var responseMessage = await ApiClientProvider.PostAsync(endpoint, jsonRequest, "text/json");
                LoggingService.Log(LogLevel.Information, this, () => "Response: " + responseMessage);

                return JsonSerializer.Deserialize<TResponseMessage>(responseMessage);
            }
            catch (JsonReaderException jex)
            {
                throw new ServiceOutputException(jex);
            }
            catch (WebException wex)
            {
                throw new ServiceException(wex);
            }
            catch (TaskCanceledException taskex)
            {
                throw new TimeOutException(taskex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex);
            }
        }


        /// <summary>
        /// There is no JSON reader catch here, so a reply that cannot be parsed falls through to
        /// the general catch and surfaces as ServiceException.
        /// </summary>
        protected async Task<TResponseMessage> DeleteRequestAsync<TResponseMessage>(string endpoint)
            where TResponseMessage : class
        {
            this.EnsureConnectivity();
            this.UpdateEndPointAddress();

            try
            {
                LoggingService.Log(LogLevel.Information, this, () => "Request: " + endpoint);
                var responseMessage = await ApiClientProvider.DeleteAsync(endpoint);
                LoggingService.Log(LogLevel.Information, this, () => "Response: " + responseMessage);

                return JsonSerializer.Deserialize<TResponseMessage>(responseMessage);
            }
            catch (WebException wex)
            {
                throw new ServiceException(wex);
            }
            catch (TaskCanceledException taskex)
            {
                throw new TimeOutException(taskex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex);
            }
        }

        /// <summary>
        /// The content is sent exactly as given, with no serialization, and labelled
        /// "application/json". With the default, an empty body is sent. As with DELETE, parse
        /// errors end up as ServiceException.
        /// </summary>
        protected async Task<TResponseMessage> PutRequestAsync<TResponseMessage>(string endpoint, string content = "")
            where TResponseMessage : class
        {
            this.EnsureConnectivity();
            this.UpdateEndPointAddress();

            try
            {
                LoggingService.Log(LogLevel.Information, this, () => "Request: " + endpoint + "; Content: " + content);
                var responseMessage = await ApiClientProvider.PutAsync(endpoint, content, "application/json");
                LoggingService.Log(LogLevel.Information, this, () => "Response: " + responseMessage);

                return JsonSerializer.Deserialize<TResponseMessage>(responseMessage);
            }
            catch (WebException wex)
            {
                throw new ServiceException(wex);
            }
            catch (TaskCanceledException taskex)
            {
                throw new TimeOutException(taskex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex);
            }
        }


        /// <summary>
        /// Runs before any request is built, so no network call is attempted when the reachability
        /// provider reports no internet.
        /// </summary>
        public void EnsureConnectivity()
        {
            if (ReachabilityProvider.GetIsInternetAvailable()) return;

            throw new InternetNotAvailableException();
        }

        /// <summary>
        /// Only internal users who have the test-environment preference switched on are sent to the
        /// test API. Every other case, including a missing email, uses production. Being virtual,
        /// subclasses can replace this choice.
        /// </summary>
        protected virtual void UpdateEndPointAddress()
        {
            if (GetIsInternalFenlaRoUser())
            {
                if (PreferenceService.TestEnvironmentActivated)
                {
                    ApiClientProvider.BaseUrl = Constants.TestAPIUrl;
                    return;
                }

                ApiClientProvider.BaseUrl = Constants.ProdAPIUrl;
                return;
                
            }

            ApiClientProvider.BaseUrl = Constants.ProdAPIUrl;
        }

        /// <summary>
        /// Returns true when the stored email ends with one of the suffixes above. A null email
        /// returns false.
        /// </summary>
        protected bool GetIsInternalFenlaRoUser()
        {
            try
            {
                if (PreferenceService.EMail == null) return false;
                foreach (var postfix in EmailPostfixes)
                {
                    if (PreferenceService.EMail.EndsWith(postfix, StringComparison.Ordinal))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                LoggingService.Log(LogLevel.Verbose, this,
                    () => "GetIsInternalFenlaRoUser() failed with exception: " + e.Message);
                return
                    false;
            }

        }
    }
}
