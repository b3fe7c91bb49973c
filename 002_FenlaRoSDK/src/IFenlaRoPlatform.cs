using System.Threading.Tasks;

namespace FenlaRo.SDK
{
	public interface IFenlaRoPlatform
    {
        /// <summary>
        /// Initialize the SDK for your current platform. Make sure this is run once before using all other SDK calls.
        /// </summary>
        /// <returns>An awaitable task.</returns>
        Task InitializeAsync();
    }
}
