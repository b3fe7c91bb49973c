/*
 * Contract for a log sink: formatted and raw logging at a level, plus an async initialization.
 */
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	public interface ILoggingProvider
    {
        void Log(LogLevel level, string message);
        void LogRaw(LogLevel level, object sender, string message);

        bool ShouldAlwaysLog { get; }

        /// <summary>
        /// Initializes the logging provider.
        /// </summary>
        Task InitializeAsync();
    }
}
