/*
 * Checks LinkUpService against a RecordingProvider that records each call as text and raises
 * DeviceConnectedToAP on every link-up. One test checks how the SSL type follows from a device
 * SSID. The other checks that link-up, device listing and cancel reach the provider with the
 * expected arguments, and that the provider's state events reach the service's subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LinkUp.SDK.Xamarin;
using Xunit;

namespace SmartHeater.Tests
{
    public class LinkUpServiceTests
    {
        private class RecordingProvider : ILinkUpProvider
        {
            /// <summary>
            /// Returned as the phone's current Wi-Fi SSID; a test can change it.
            /// </summary>
            public string CurrentSsid = "Heater-1234";
            public readonly List<string> Calls = new List<string>();

            public event EventHandler<LinkUpState> StateChanged;

            public Task<string> LinkUpDeviceAsync(string deviceToken, string wifiSSID, string wifiSSIDPassword,
                LinkUpSSLType sslType = LinkUpSSLType.Enabled, string deviceSSID = null, bool isNew = true)
            {
                // The arguments are written in order, so a null deviceSSID leaves two spaces side
                // by side.
                Calls.Add($"link {deviceToken} {wifiSSID} {wifiSSIDPassword} {sslType} {deviceSSID} {isNew}");
                // Raising a state here lets the test see whether the service forwards the
                // provider's events.
                StateChanged?.Invoke(this, LinkUpState.DeviceConnectedToAP);
                return Task.FromResult("linked");
            }

            public Task<IEnumerable<string>> GetAvailableDevicesAsync(string prefix)
            {
                Calls.Add("devices " + prefix);
                return Task.FromResult<IEnumerable<string>>(new[] { prefix + "1" });
            }

            public Task CancelLinkUpAsync()
            {
                Calls.Add("cancel");
                return Task.CompletedTask;
            }

            public string GetCurrentWifiNetworkSSID() => CurrentSsid;
        }

        [Fact]
        public void SslType_IsDisabledForAnUnsecureDeviceSsid()
        {
            var service = new LinkUpService(new RecordingProvider());

            // The SSID Heater_S12 gives Disabled, while Heater-1234 keeps Enabled.
            Assert.Equal(LinkUpSSLType.Disabled, service.GetSSLTypeFromCurrentWifiNetworkSSID("Heater_S12"));
            Assert.Equal(LinkUpSSLType.Enabled, service.GetSSLTypeFromCurrentWifiNetworkSSID("Heater-1234"));
        }

        [Fact]
        public async Task Service_PassesCallsAndStatesThroughTheProvider()
        {
            var provider = new RecordingProvider();
            var service = new LinkUpService(provider);
            var states = new List<LinkUpState>();
            service.StateChanged += (s, state) => states.Add(state);

            Assert.Equal("linked", await service.LinkUpDeviceAsync("token", "Home", "pw"));
            // With device SSID Heater_s1 the service sends Disabled, as the second recorded call
            // shows; the first call, with no SSID, sends Enabled and a null SSID.
            Assert.Equal("linked", await service.LinkUpDeviceAsync("token", "Home", "pw", "Heater_s1", false));
            Assert.Equal(new[] { "Dev1" }, await service.GetAvailableDevicesAsync("Dev"));
            await service.CancelLinkUpAsync();

            Assert.Equal(new[]
            {
                "link token Home pw Enabled  True",
                "link token Home pw Disabled Heater_s1 False",
                "devices Dev",
                "cancel"
            }, provider.Calls);
            // There is one DeviceConnectedToAP per link-up call, two in all, so each provider
            // event reaches the subscriber exactly once.
            Assert.Equal(new[] { LinkUpState.DeviceConnectedToAP, LinkUpState.DeviceConnectedToAP }, states);
        }
    }
}
