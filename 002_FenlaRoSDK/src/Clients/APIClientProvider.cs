/*
 * Turns each of the four public verbs into one HTTP request that asks for JSON. The request goes
 * to BaseUrl joined with the endpoint. The bearer token is read from the preference service on
 * every request, so a changed token applies to the next call without rebuilding anything. GET and
 * DELETE send no body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Clients
{
    /// <summary>
    /// IAPIClientProvider over HttpClient. Requests carry the stored token; a failing status becomes
    /// a WebException (401 and 403 a NotAuthorizedException), and a timeout a TaskCanceledException.
    /// </summary>
    public class APIClientProvider : IAPIClientProvider
    {
        /// <summary>
        /// One client is shared by all instances. Headers go on each request message rather than on
        /// DefaultRequestHeaders, so instances never see each other's token.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        private readonly IPreferenceService _preferenceService;

        public APIClientProvider(IPreferenceService preferenceService)
        {
            _preferenceService = preferenceService;
        }

        public string BaseUrl { get; set; }

        public Task<string> GetRequestAsync(string endpoint)
        {
            return SendAsync(HttpMethod.Get, endpoint, null, null);
        }

        public Task<string> PostAsync(string endpoint, string content, string mediaType)
        {
            return SendAsync(HttpMethod.Post, endpoint, content, mediaType);
        }

        public Task<string> PutAsync(string endpoint, string content, string mediaType)
        {
            return SendAsync(HttpMethod.Put, endpoint, content, mediaType);
        }

        public Task<string> DeleteAsync(string endpoint)
        {
            return SendAsync(HttpMethod.Delete, endpoint, null, null);
        }

        private async Task<string> SendAsync(HttpMethod method, string endpoint, string content, string mediaType)
        {
            using (var request = new HttpRequestMessage(method, new Uri(new Uri(BaseUrl), endpoint)))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var token = _preferenceService.AuthenticationToken;
                if (!string.IsNullOrEmpty(token))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                if (content != null)
                    request.Content = new StringContent(content, Encoding.UTF8, mediaType);

                using (var response = await Client.SendAsync(request))
                {
                    // The body is read before the status check, so either exception carries the
                    // server's text.
                    var text = await response.Content.ReadAsStringAsync();
                    if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                        throw new NotAuthorizedException((int)response.StatusCode, text);
                    if (!response.IsSuccessStatusCode)
                        throw new WebException($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}", WebExceptionStatus.ProtocolError);
                    return text;
                }
            }
        }
    }
}
