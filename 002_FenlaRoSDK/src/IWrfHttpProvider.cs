/*
 * HTTP contract: a GET by URI, and sending a token to an IP address with optional time zone and
 * daylight saving settings.
 */
using FenlaRo.SDK.Contracts;
using System.Threading.Tasks;

namespace FenlaRo.SDK
{
	public interface IWrfHttpProvider
    {
        Task<WrfResponseCarrier> HttpGet(string uri);
        Task<WrfResponseCarrier> SendToken(
            string ipAddress,
            string token,
            int timeZone = 0,
            DayLightSavingTimeZone dstZone = DayLightSavingTimeZone.NONE);
    }
}
