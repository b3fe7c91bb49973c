/*
 * Runs the SDK's smart link-up against simulated heaters from the cloud fixture over loopback UDP.
 * The tests cover success, with the token handed over and the heater registered in the cloud, and
 * a timeout when no heater answers. They also cover cancellation, a refused token, invalid time
 * zones, and recovery after a failed start or a stop. Only one run may be active in the SDK
 * singleton, so several tests check that a failed, cancelled or refused run leaves the next one
 * able to start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using FenlaRo.SmartLinkUp;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// Shares the serial "Cloud" collection with the other cloud tests, since link-up state lives
    /// in the FenlaRoManager singleton.
    /// </summary>
    [Collection("Cloud")]
    public class SmartLinkUpTests
    {
        private readonly CloudFixture _cloud;
        private static FenlaRoManager Sdk => FenlaRoManager.Current;

        public SmartLinkUpTests(CloudFixture cloud)
        {
            _cloud = cloud;
            // xUnit builds the class anew for each test, so every test points link-up at loopback
            // and gets fresh free UDP ports for listening and sending.
            SmartLinkUpParameters.TargetHostName = "127.0.0.1";
            SmartLinkUpParameters.DefaultListeningPort = CloudFixture.FreeUdpPort();
            SmartLinkUpParameters.DefaultTargetPort = CloudFixture.FreeUdpPort();
        }

        /// <summary>
        /// Uses a fixed network name, BSSID, password and device address, with time zone 1 and
        /// European daylight saving. The caller picks the token and the timeout.
        /// </summary>
        private static Task<SmartLinkUpResultCarrier> LinkUpAsync(string token, int timeoutSeconds = 30) =>
            Sdk.SmartLinkUpDeviceAsync(token, "HomeWifi", "02:00:00:00:00:01", "secret", "127.0.0.1", timeoutSeconds, 1, DayLightSavingTimeZone.Europe);

        [Fact]
        public async Task LinkUp_HandsTheTokenToTheHeaterWhichRegistersWithTheCloud()
        {
            // await using disposes the simulated heater when the test ends.
            await using var heater = await _cloud.StartHeaterAsync();
            var device = await Sdk.CreateNewDevice("Living room");
            var states = new List<SmartLinkUpState>();
            EventHandler<SmartLinkUpStateChangedEventArgs> record = (s, e) => states.Add(e.State);
            Sdk.SmartLinkUpStateChanged += record;
            try
            {
                var result = await LinkUpAsync(device.Token);

                Assert.Equal(SmartLinkUpResult.Success, result.Result);
                Assert.Equal(heater.Mac, result.DeviceMac);
                Assert.Equal("127.0.0.1", result.DeviceAddress);
            }
            finally
            {
                Sdk.SmartLinkUpStateChanged -= record;
            }
            // The run passes through broadcasting and token passing and returns to idle, in that
            // order.
            Assert.Equal(new[] { SmartLinkUpState.Broadcasting, SmartLinkUpState.PassingToken, SmartLinkUpState.Idle }, states);
            // The heater kept the device's token and the time zone 1 given to the link-up.
            Assert.Equal(device.Token, heater.Token);
            Assert.Equal(1, heater.TimeZone);

            // After registration the cloud lists the device as OK, with the heater's MAC as its
            // UID and its target temperature at the default 21.
            var linked = (await Sdk.GetDevicesAsync()).Single(d => d.UserDeviceId == device.UserDeviceId);
            Assert.Equal(DeviceState.OK, linked.State);
            Assert.Equal(heater.Mac, linked.DeviceUID);
            Assert.Equal("21", (await Sdk.GetDevicePropertiesAsync(linked)).Single(p => p.Name == "TargetTemperature").Value);
        }

        [Fact]
        public async Task LinkUp_WithoutAHeaterTimesOut()
        {
            // No heater answers, so the run ends as Timeout after the 3-second limit.
            var result = await LinkUpAsync("unused", timeoutSeconds: 3);

            Assert.Equal(SmartLinkUpResult.Timeout, result.Result);
        }

        [Fact]
        public async Task LinkUp_CancelledWhileBroadcastingReportsCancelled_AndASecondStartIsRefused()
        {
            var broadcasting = new TaskCompletionSource<bool>();
            // Completes once the run reports broadcasting, so the second start below meets a run
            // that is certainly under way.
            EventHandler<SmartLinkUpStateChangedEventArgs> onState = (s, e) => { if (e.State == SmartLinkUpState.Broadcasting) broadcasting.TrySetResult(true); };
            Sdk.SmartLinkUpStateChanged += onState;
            try
            {
                var run = LinkUpAsync("unused");
                await broadcasting.Task;

                // A second start while one is running returns InstanceIsRunning rather than
                // throwing or waiting.
                Assert.Equal(SmartLinkUpResult.InstanceIsRunning, (await LinkUpAsync("other")).Result);

                await Task.Delay(500);
                // Cancelling half a second into the broadcast ends the first run with Cancelled.
                await Sdk.CancelSmartLinkupAsync();
                Assert.Equal(SmartLinkUpResult.Cancelled, (await run).Result);
            }
            finally
            {
                Sdk.SmartLinkUpStateChanged -= onState;
            }
        }

        [Fact]
        public async Task LinkUp_FailsWhenTheHeaterRefusesTheToken()
        {
            await using var heater = await _cloud.StartHeaterAsync();

            var result = await LinkUpAsync("no-such-token");

            // An unknown token makes the heater refuse, so the run fails and the heater keeps no
            // token.
            Assert.Equal(SmartLinkUpResult.Failed, result.Result);
            Assert.Null(heater.Token);
        }

        [Fact]
        public async Task LinkUp_RefusesAnInvalidTimeZoneAndStaysUsable()
        {
            // Time zones 14 and -12 are rejected up front with ArgumentOutOfRangeException.
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() =>
                Sdk.SmartLinkUpDeviceAsync("t", "HomeWifi", "02:00:00:00:00:01", "", "127.0.0.1", 30, 14, DayLightSavingTimeZone.NONE));
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() =>
                Sdk.SmartLinkUpDeviceAsync("t", "HomeWifi", "02:00:00:00:00:01", "", "127.0.0.1", 30, -12, DayLightSavingTimeZone.NONE));

            // A following run still starts and times out normally, so the rejected calls left
            // nothing marked as running.
            Assert.Equal(SmartLinkUpResult.Timeout, (await LinkUpAsync("unused", timeoutSeconds: 1)).Result);
        }

        [Fact]
        public async Task LinkUp_StaysUsableAfterAFailedListenAndAStopWithNothingRunning()
        {
            // The listening port is taken, so listening throws; the run must not stay marked as running.
            using (var taken = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Any, SmartLinkUpParameters.DefaultListeningPort)))
                await Assert.ThrowsAnyAsync<Exception>(() => LinkUpAsync("unused", timeoutSeconds: 1));

            // A stop when nothing runs, after a run or before any, stops nothing and leaves the next run whole.
            Assert.False(await Sdk.CancelSmartLinkupAsync());
            // A service that was never started also reports false on stop.
            Assert.False(await new FenlaRo.SDK.Services.SmartLinkUpService(Sdk.Container.GetInstance<ITaskProvider>(),
                Sdk.Container.GetInstance<IWrfHttpProvider>(), Sdk.Logging).StopSmartLinkUpAsync());

            // A stop while the token is passed, after the broadcast has ended, leaves the next run whole too.
            var passing = new TaskCompletionSource<bool>();
            EventHandler<SmartLinkUpStateChangedEventArgs> onState = (s, e) => { if (e.State == SmartLinkUpState.PassingToken) passing.TrySetResult(true); };
            Sdk.SmartLinkUpStateChanged += onState;
            try
            {
                await using var first = await _cloud.StartHeaterAsync();
                var run = LinkUpAsync((await Sdk.CreateNewDevice("Porch")).Token);
                // WhenAny keeps the test from hanging if the run ends before token passing is
                // reported.
                await Task.WhenAny(passing.Task, run);
                await Sdk.CancelSmartLinkupAsync();
                // The run reports Cancelled even though broadcasting had already ended.
                Assert.Equal(SmartLinkUpResult.Cancelled, (await run).Result);
            }
            finally
            {
                Sdk.SmartLinkUpStateChanged -= onState;
            }
            // A fresh heater and device then link up successfully. The first heater was disposed
            // at the end of the try block.
            await using var heater = await _cloud.StartHeaterAsync();
            var device = await Sdk.CreateNewDevice("Porch 2");
            Assert.Equal(SmartLinkUpResult.Success, (await LinkUpAsync(device.Token)).Result);
        }
    }
}
