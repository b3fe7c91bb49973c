/*
 * Sends every log message to standard output through Console.WriteLine. There is nothing to set up
 * and no state.
 */
using System;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Droid
{
    /// <summary>Writes the log to the console, which Android passes to logcat.</summary>
    public class DroidConsoleOutLoggingProvider : ILoggingProvider
    {
        public bool ShouldAlwaysLog => false;

        public Task InitializeAsync() => Task.CompletedTask;

        /// <summary>
        /// Log drops the level. Only LogRaw adds it, together with the sender's type name.
        /// </summary>
        public void Log(LogLevel level, string message) => Console.WriteLine(message);

        public void LogRaw(LogLevel level, object sender, string message) => Console.WriteLine($"[{level}] {sender?.GetType().Name}: {message}");
    }
}
