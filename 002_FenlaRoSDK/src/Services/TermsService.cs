/*
 * Fetches the app's terms-and-privacy document from a remote service, decodes its Base64 texts,
 * and reports check, accept and reject decisions back to that service. The parsed document is
 * cached in one field the first time any public method needs it. Check, Accept and Reject send
 * that cached JSON as the request body. The two decode methods read its terms and privacyPolicy
 * objects. Every request uses a new HttpClient carrying the stored bearer token.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Globalization;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Services
{
    public class TermsService : ITermsService
    {
        /// <summary>
        /// Parsed document shared by every public method. Only GetTermsAndPolicyStruct replaces it,
        /// so once a fetch succeeds the other methods keep reusing it, including the language it
        /// was fetched in.
        /// </summary>
        private JObject currentTermsPolicyStruct;

        /// <summary>
        /// Builds a new client for each request, and the caller's using disposes it. The token is
        /// read here, so a changed token applies from the next client built.
        /// </summary>
        internal HttpClient GetClient()
        {
            var client = new HttpClient();

            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", FenlaRoManager.Current.Preferences.AuthenticationToken);

            return client;
        }

        /// <summary>
        /// The path is base URL, API postfix, "terms/", then "agreement/" only when authorized,
        /// then the application id and suffix. For example, suffix "/accept" with authorized true
        /// gives …terms/agreement/{applicationId}/accept. The test-environment flag picks the base
        /// URL.
        /// </summary>
        internal Uri GetUri(string suffix, bool authorized)
        {
            var applicationId = FenlaRoManager.Current.AppInfoProvider.ApplicationId;
            var serviceUrl = FenlaRoManager.Current.Preferences.TestEnvironmentActivated ? Constants.BaseTestServiceUrl : Constants.BaseProdServiceUrl;
            return new Uri(
                serviceUrl + Constants.ServiceAPIUrlPostfix + "terms/" + (authorized ? "agreement/" : "") +
                applicationId + suffix);
        }

        internal async Task<JObject> ParseResponse(HttpResponseMessage response)
        {
            var textResult = await response.Content.ReadAsStringAsync();
            // Round-tripping through JToken keeps the content. JObject.Parse requires the body's
            // top level to be a JSON object.
            return JObject.Parse(JToken.Parse(textResult).ToString());
        }

        internal string GetDecodedValue(JObject json)
        {
            // Expects an encodedDoc property holding Base64 text, whose decoded bytes are read as
            // UTF-8.
            var encodedDoc = json.GetValue("encodedDoc").ToString();
            var encodedDocBytes = Convert.FromBase64String(encodedDoc);
            var decodedDoc = Encoding.UTF8.GetString(encodedDocBytes, 0, encodedDocBytes.Length);
            return decodedDoc;
        }

        public async Task<bool> Check()
        {
            // The client is created before the lazy fetch below, which opens its own client.
            using var client = this.GetClient();

            if(this.currentTermsPolicyStruct == null)
                this.currentTermsPolicyStruct = await this.GetTermsAndPolicyStruct();
            if (this.currentTermsPolicyStruct == null)
                return false;

            // Posts the whole cached document as the body, with the current two-letter language
            // (such as "en") in the query. Only the status code decides the result.
            var response = await client.PostAsync(this.GetUri("/check?language=" + CultureInfo.CurrentCulture.TwoLetterISOLanguageName, true), new StringContent(this.currentTermsPolicyStruct.ToString()));
            return response.IsSuccessStatusCode;
        }

        public async Task<JObject> GetTermsAndPolicyStruct()
        {
            using var client = this.GetClient();
            // Always fetches, ignoring the cache, and overwrites the cache on success. It uses the
            // path without "agreement/".
            var uri = this.GetUri("?language=" + CultureInfo.CurrentCulture.TwoLetterISOLanguageName, false);
            var response = await client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                this.currentTermsPolicyStruct = await this.ParseResponse(response);
                return this.currentTermsPolicyStruct;
            }

            // On a non-success status this returns null and leaves the cache null; the callers then
            // answer false (or null for the decoded texts) and fetch again on their next call.
            return null;
        }

        public async Task<string> GetDecodedTermsConditions()
        {
            if (this.currentTermsPolicyStruct == null)
                this.currentTermsPolicyStruct = await this.GetTermsAndPolicyStruct();
            if (this.currentTermsPolicyStruct == null)
                return null;
            
            // Expects the terms property to be an object carrying encodedDoc, as the cast and
            // decode require.
            return this.GetDecodedValue((JObject) this.currentTermsPolicyStruct.GetValue("terms"));
        }

        public async Task<string> GetDecodedPrivacyPolicy()
        {
            if (this.currentTermsPolicyStruct == null)
                this.currentTermsPolicyStruct = await this.GetTermsAndPolicyStruct();
            if (this.currentTermsPolicyStruct == null)
                return null;

            // Same as the terms text, but it reads the privacyPolicy object.
            return this.GetDecodedValue((JObject) this.currentTermsPolicyStruct.GetValue("privacyPolicy"));
        }

        public async Task<bool> Accept()
        {
            using var client = this.GetClient();

            if (this.currentTermsPolicyStruct == null)
                this.currentTermsPolicyStruct = await this.GetTermsAndPolicyStruct();
            if (this.currentTermsPolicyStruct == null)
                return false;

            // Sends the same cached body as Check, but by PUT and with no language parameter.
            var response = await client.PutAsync(this.GetUri("/accept", true), new StringContent(this.currentTermsPolicyStruct.ToString()));
            return response.IsSuccessStatusCode;
        }

        public async Task<bool> Reject()
        {
            using var client = this.GetClient();

            if (this.currentTermsPolicyStruct == null)
                this.currentTermsPolicyStruct = await this.GetTermsAndPolicyStruct();
            if (this.currentTermsPolicyStruct == null)
                return false;

            // Same request as Accept, aimed at the reject endpoint.
            var response = await client.PutAsync(this.GetUri("/reject", true), new StringContent(this.currentTermsPolicyStruct.ToString()));
            return response.IsSuccessStatusCode;
        }
    }
}
