using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Account client.
    /// </summary>
    public interface IAccountClient
    {
        /// <summary>
        /// IAuthenticationService declares a GetEmailAsync with the same signature.
        /// </summary>
        Task<string> GetEmailAsync();
    }
}
