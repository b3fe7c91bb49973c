using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Services
{
    /// <summary>
    /// Hands each message to the providers added. A message reaches a provider when its level is
    /// at least as severe as LogLevel (Verbose, Information, Warning, Error from least to most
    /// severe; All lets everything through) and no BeginIgnore is open; providers that always log
    /// get every message raw.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        private readonly List<ILoggingProvider> _providers = new List<ILoggingProvider>();
        private int _ignoreCount;

        public LogLevel LogLevel { get; set; } = LogLevel.Information;

        public async Task AddProviderAsync(ILoggingProvider provider)
        {
            await provider.InitializeAsync();
            lock (_providers)
                _providers.Add(provider);
        }

        public void Log(LogLevel level, object sender, Func<string> messageCallback)
        {
            ILoggingProvider[] providers;
            lock (_providers)
                providers = _providers.ToArray();

            var passes = _ignoreCount == 0 && (LogLevel == LogLevel.All || Severity(level) >= Severity(LogLevel));
            string message = null;
            foreach (var provider in providers)
            {
                if (!provider.ShouldAlwaysLog && !passes)
                    continue;

                message = message ?? messageCallback();
                if (provider.ShouldAlwaysLog)
                    provider.LogRaw(level, sender, message);
                else
                    provider.Log(level, $"{DateTime.Now:HH:mm:ss.fff} [{level}] {sender?.GetType().Name}: {message}");
            }
        }

        public void BeginIgnore()
        {
            System.Threading.Interlocked.Increment(ref _ignoreCount);
        }

        public void EndIgnore()
        {
            System.Threading.Interlocked.Decrement(ref _ignoreCount);
        }

        private static int Severity(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Verbose: return 0;
                case LogLevel.Information: return 1;
                case LogLevel.Warning: return 2;
                case LogLevel.Error: return 3;
                default: return 0;
            }
        }
    }
}
