using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK
{
    /// <summary>
    /// The SDK's entry point: one instance holds the services the SDK's parts share.
    /// </summary>
    public class FenlaRoManager
    {
        public static FenlaRoManager Current { get; } = new FenlaRoManager();

        public IPreferenceService Preferences { get; private set; }

        public IApplicationInfoProvider AppInfoProvider { get; private set; }
    }
}
