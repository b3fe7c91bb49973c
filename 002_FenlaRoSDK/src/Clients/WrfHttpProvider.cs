using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace FenlaRo.SDK.Clients
{
    /// <summary>
    /// The WRF station's HTTP interface, reached on its address in the setup network.
    /// </summary>
    public class WrfHttpProvider : IWrfHttpProvider
    {
        /// <summary>
        /// Setting: the port the station serves HTTP on.
        /// </summary>
        public static int Port = 80;

        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public async Task<WrfResponseCarrier> HttpGet(string uri)
        {
            using (var response = await Client.GetAsync(uri))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<WrfResponseCarrier>(await response.Content.ReadAsStringAsync());
            }
        }

        public Task<WrfResponseCarrier> SendToken(string ipAddress, string token, int timeZone = 0,
            DayLightSavingTimeZone dstZone = DayLightSavingTimeZone.NONE)
        {
            return HttpGet($"http://{ipAddress}:{Port}/token?token={Uri.EscapeDataString(token)}&tz={timeZone}&dst={(int)dstZone}");
        }
    }
}
