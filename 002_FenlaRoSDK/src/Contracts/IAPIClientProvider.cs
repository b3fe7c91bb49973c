using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
    /// <summary>
    /// Sends requests relative to BaseUrl and returns the response text.
    /// </summary>
    public interface IAPIClientProvider
    {
        string BaseUrl { get; set; }

        Task<string> GetRequestAsync(string endpoint);
        Task<string> PostAsync(string endpoint, string content, string mediaType);
        Task<string> PutAsync(string endpoint, string content, string mediaType);
        Task<string> DeleteAsync(string endpoint);
    }
}
