/*
 * Fetches a device property's value history from the timeseries endpoint and turns the reply into
 * timestamped entries. GetTimeSeriesAsync first runs the authentication check through the injected
 * service. It then formats the time range in UTC, builds the query, issues the GET through the
 * inherited GetRequestAsync, and reads a JSON object that holds a base time plus parallel arrays
 * of values and millisecond offsets. Any other failure while building or parsing is wrapped in
 * ServiceOutputException, while ServiceException, TimeOutException and
 * InternetNotAvailableException pass through unchanged.
 */
using FenlaRo.SDK.Contracts;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Clients
{
	public class TimeSeriesClient : BaseServiceClient, ITimeSeriesClient
    {
        /// <summary>
        /// Source of the authentication check that runs before each request.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;

        public TimeSeriesClient(IAPIClientProvider clientProvider,
            IReachabilityProvider reachabilityProvider,
            ILoggingService loggingService,
            IPreferenceService preferenceService,
            IAuthenticationService authenticationService)
            : base(clientProvider, reachabilityProvider, loggingService, preferenceService)
        {
            _authenticationService = authenticationService;
        }

        public async Task<IEnumerable<PropertyHistoryCarrier>> GetTimeSeriesAsync(string token, string productKey, int deviceId, string interfaceName, string propertyName, DateTime start, DateTime end)
        {
            // Throws NotAuthorizedException before any request is sent when the check reports a
            // positive error code.
            await EnsureAuthenticationAsync();

            // A failed request or a malformed reply throws rather than returning an empty or partial list.
            var history = new List<PropertyHistoryCarrier>();
            try
            {
                // A DateTime of unspecified kind is treated as local here; for example 14:30 local
                // at UTC+2 is sent as 12:30:00Z.
                var from = start.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ssZ", CultureInfo.InvariantCulture);
                var to = end.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ssZ", CultureInfo.InvariantCulture);

                // Build the endpoint and url
                var endpoint = $"timeseries/?productKey={Uri.EscapeDataString(productKey ?? "")}&deviceId={deviceId}&" +
                    $"token={Uri.EscapeDataString(token ?? "")}&interfaceName={Uri.EscapeDataString(interfaceName ?? "")}&propertyName={Uri.EscapeDataString(propertyName ?? "")}&" +
                    $"fromTime={from}&toTime={to}";

                var response = await GetRequestAsync(endpoint);

                // The reply must be a JSON object with time, values and offsetMillis; otherwise a
                // null or cast failure below throws and is wrapped.
                var data = JsonConvert.DeserializeObject(response);

                var timeValue = (data as JObject)["time"] as JValue;
                // Keeps the parsed ticks and only relabels the kind as UTC, so the clock value is
                // not shifted.
                var serverTime = new DateTime(((DateTime)timeValue).Ticks, DateTimeKind.Utc);

                var values = (data as JObject)["values"] as JArray;
                var offsets = (data as JObject)["offsetMillis"] as JArray;

                // The values array drives the loop and offsets is read at the same index, so each
                // value needs a matching offset; an empty values array gives an empty list.
                for (var i = 0; i < values.Count; i++)
                {
                    JValue value = values.ElementAt(i) as JValue;
                    JValue offset = offsets.ElementAt(i) as JValue;

                    // For example, a server time of 10:00:00 and an offset of 1500 give
                    // 10:00:01.5.
                    var time = serverTime.AddMilliseconds(offset.Value<int>());
                    string output = value.Value<string>();

                    history.Add(new PropertyHistoryCarrier { Value = output, TimeStamp = time });
                }
            }
            catch (Exception ex) when (!(ex is ServiceException || ex is TimeOutException || ex is InternetNotAvailableException))
            {
                // A missing field or a value of the wrong type in the reply.
                throw new ServiceOutputException(ex);
            }
            return history;
        }

        /// <summary>
        /// Only an ErrorCode above zero counts as failure; zero or a negative code lets the request
        /// go ahead.
        /// </summary>
        async Task EnsureAuthenticationAsync()
        {
            var result = await _authenticationService.TryGetIsAuthenticatedAsync();
            if (result.ErrorCode > 0)
                throw new NotAuthorizedException(result.ErrorCode, result.ErrorMessage);
        }
    }
}
