// Stand-in of the sign-in service (Azure AD B2C on a phone), which is not rebuilt: sign-in and sign-up
// get a token from the cloud stand-in for the user named in the settings below; the stored token is
// verified with the cloud stand-in and forgotten on logout.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json.Linq;

namespace FenlaRo.SignIn
{
    public class SignInStandIn : IAuthenticationProvider
    {
        /// <summary>Settings: the cloud stand-in's address and the user who signs in.</summary>
        public static string CloudUrl = "http://127.0.0.1:5080/";
        public static string UserName = "alice";
        public static string Email = "alice@example.com";

        private static readonly HttpClient Client = new HttpClient();

        public async Task<AuthenticationResultCarrier> AuthenticateAsync(string policy)
        {
            var body = new JObject { ["name"] = UserName, ["email"] = Email }.ToString();
            using (var response = await Client.PostAsync(new Uri(new Uri(CloudUrl), "auth/token"),
                       new StringContent(body, Encoding.UTF8, "application/json")))
            {
                response.EnsureSuccessStatusCode();
                var user = JObject.Parse(await response.Content.ReadAsStringAsync());
                return Result((string)user["token"], user);
            }
        }

        public async Task<AuthenticationResultCarrier> TryVerifyAuthenticated(string policy)
        {
            var token = FenlaRoManager.Current.Preferences?.AuthenticationToken;
            if (string.IsNullOrEmpty(token))
                return new AuthenticationResultCarrier { ErrorCode = 1, ErrorMessage = "Not signed in" };

            using (var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(CloudUrl), "auth/verify")))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                using (var response = await Client.SendAsync(request))
                {
                    if (!response.IsSuccessStatusCode)
                        return new AuthenticationResultCarrier { ErrorCode = (int)response.StatusCode, ErrorMessage = response.ReasonPhrase };
                    return Result(token, JObject.Parse(await response.Content.ReadAsStringAsync()));
                }
            }
        }

        /// <summary>
        /// Like a signed token, the cloud's token stays valid; logging out only forgets it, which
        /// AuthenticationService does by clearing the stored token.
        /// </summary>
        public Task LogoutAsync()
        {
            return Task.CompletedTask;
        }

        private static AuthenticationResultCarrier Result(string token, JObject user)
        {
            return new AuthenticationResultCarrier
            {
                Token = token,
                TokenType = "Bearer",
                AuthHeader = "Bearer " + token,
                ExpiresOn = DateTimeOffset.Now.AddHours(1),
                UserInfo = new AuthenticationUserInfoCarrier
                {
                    Name = (string)user["name"],
                    DisplayableId = (string)user["email"],
                    UniqueId = (string)user["name"]
                }
            };
        }
    }
}
