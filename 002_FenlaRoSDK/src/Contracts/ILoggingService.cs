using System;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
	/// Information is 0 and All is last, so numeric comparisons follow declaration order.
	/// </summary>
	public enum LogLevel
    {
        /// <summary>
        /// Information log type.
        /// </summary>
        Information,
        Warning,
        Error,
        Verbose,
        All
    }

    /// <summary>
    /// Log takes a callback so implementations can skip building messages that get filtered out.
    /// </summary>
    public interface ILoggingService : IService
    {
        /// <summary>
        /// Adds a log provider.
        /// </summary>
        /// <returns>A task.</returns>
        /// <param name="provider">Provider.</param>
        Task AddProviderAsync(ILoggingProvider provider);

        /// <summary>
        /// Log the specified level and message.
        /// </summary>
        /// <param name="level">Level.</param>
        void Log(LogLevel level, object sender, Func<string> messageCallback);

        /// <summary>
        /// Meant as a pair; wrap in try/finally so EndIgnore runs even if the code between throws.
        /// </summary>
        void BeginIgnore();
        void EndIgnore();

        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        /// <value>The log level.</value>
        LogLevel LogLevel { get; set; }
    }
}
