// Example of the link-up library: the caller hands LinkUpService a provider for its platform (here a
// console one that only reports what it is asked) and runs a link-up through the service.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LinkUp.SDK.Xamarin;

var deviceSsid = args.Length > 0 ? args[0] : "Device_Setup_s1";
var service = new LinkUpService(new ConsoleLinkUpProvider(deviceSsid));
service.StateChanged += (sender, state) => Console.WriteLine($"state: {state}");

Console.WriteLine($"SSL for {deviceSsid}: {service.GetSSLTypeFromCurrentWifiNetworkSSID(deviceSsid)}");
Console.WriteLine($"devices: {string.Join(", ", await service.GetAvailableDevicesAsync("Device_Setup"))}");
// No device SSID given: the service takes the provider's current network.
Console.WriteLine($"linked: {await service.LinkUpDeviceAsync("device-token", "HomeWifi", "secret")}");

class ConsoleLinkUpProvider : ILinkUpProvider
{
    private readonly string _currentSsid;

    public ConsoleLinkUpProvider(string currentSsid) => _currentSsid = currentSsid;

    public event EventHandler<LinkUpState> StateChanged;

    public Task<string> LinkUpDeviceAsync(string deviceToken, string wifiSSID, string wifiSSIDPassword,
        LinkUpSSLType sslType = LinkUpSSLType.Enabled, string deviceSSID = null, bool isNew = true)
    {
        Console.WriteLine($"provider: link up {deviceSSID ?? _currentSsid} to {wifiSSID} with SSL {sslType}");
        StateChanged?.Invoke(this, LinkUpState.SendingWifiCredentials);
        StateChanged?.Invoke(this, LinkUpState.DeviceSentConfiguration);
        return Task.FromResult(deviceSSID ?? _currentSsid);
    }

    public Task<IEnumerable<string>> GetAvailableDevicesAsync(string prefix) =>
        Task.FromResult<IEnumerable<string>>(new[] { _currentSsid });

    public Task CancelLinkUpAsync() => Task.CompletedTask;

    public string GetCurrentWifiNetworkSSID() => _currentSsid;
}
