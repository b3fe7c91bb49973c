using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FenlaRo.Cloud;
using FenlaRo.Heater;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using FenlaRo.SignIn;
using FenlaRo.SmartLinkUp;
using Microsoft.AspNetCore.Builder;
using NControl.Mvvm;
using Android;
using Newtonsoft.Json.Linq;
using SmartHeater.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// The phone's host: starts the cloud stand-in on a free loopback port, points the SDK's
    /// addresses and the sign-in stand-in at it, and starts the app from MainActivity.
    /// </summary>
    public class CloudFixture : IAsyncLifetime
    {
        public WebApplication Cloud { get; private set; }
        public MainActivity Activity { get; private set; }
        public Screen Screen { get; private set; }
        public string FirstScreen { get; private set; }
        public string Url { get; private set; }
        public readonly HttpClient Http = new HttpClient();
        public readonly StringWriter Output = new StringWriter();

        public async Task InitializeAsync()
        {
            Cloud = await CloudStandIn.StartAsync();
            Url = Cloud.Urls.First().TrimEnd('/') + "/";
            Constants.ProdAPIUrl = Url + "api/";
            Constants.BaseProdServiceUrl = Url;
            SignInStandIn.CloudUrl = Url;

            // As the phone's host does it: the activity is created and shows the app on the screen, and the user
            // signs in and accepts the terms.
            HostSettings.FilesDir = Path.Combine(Path.GetTempPath(), "smartheater-tests-" + Guid.NewGuid().ToString("N"));
            Forms.Out = TextWriter.Synchronized(Output);
            Console.SetOut(TextWriter.Null);
            // A busy machine may take long to link up a heater or to reload.
            Screen.TimeoutMs = 30000;
            Activity = new MainActivity();
            Activity.PerformCreate(null);
            Activity.PerformResume();
            Screen = new Screen(Activity);
            // The sign-in page comes over the place list once the app has initialized.
            FirstScreen = Screen.Command("wait Sign in");
            Screen.Command("tap Sign in");
            Shows("=== PlaceCollectionViewModel", "tap Accept");
            // The app sleeps until the place store's own tests wake it, so that its reloads do not
            // run under the SDK's tests.
            await PlaceManager.Current.OnPausedAsync();
        }

        public async Task DisposeAsync()
        {
            await Cloud.StopAsync();
        }

        /// <summary>
        /// Runs the commands, then waits (a save or a reload may outlast the screen's settling) until the screen
        /// shows the text (or, with shown false, no longer shows it), and returns the screen.
        /// </summary>
        public string Shows(string text, params string[] commands) => Until(text, true, commands);

        public string ShowsNo(string text, params string[] commands) => Until(text, false, commands);

        private string Until(string text, bool shown, string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
                screen = Screen.Command(command) ?? "";
            if (commands.Length == 0)
                screen = Screen.Show() ?? "";
            for (var end = DateTime.UtcNow.AddMilliseconds(Screen.TimeoutMs); DateTime.UtcNow < end && screen.Contains(text) != shown;)
            {
                Thread.Sleep(500);
                screen = Screen.Show() ?? "";
            }
            Assert.True(screen.Contains(text) == shown, $"{(shown ? "not shown" : "still shown")}: {text}\n{screen}");
            return screen;
        }

        /// <summary>
        /// Waits until the place store has raised no update for a while, so that the reloads under way (the resume
        /// starts one) have ended, as an update they raise late brings back what they read.
        /// </summary>
        public static async Task QuietAsync()
        {
            var last = DateTime.UtcNow;
            EventHandler<HouseUpdatedEventArgs> house = (s, e) => last = DateTime.UtcNow;
            EventHandler<ZoneUpdatedEventArgs> zone = (s, e) => last = DateTime.UtcNow;
            EventHandler<HeaterUpdatedEventArgs> heater = (s, e) => last = DateTime.UtcNow;
            PlaceManager.Current.HouseUpdated += house;
            PlaceManager.Current.ZoneUpdated += zone;
            PlaceManager.Current.HeaterUpdated += heater;
            for (var end = DateTime.UtcNow.AddMilliseconds(2 * Screen.TimeoutMs); DateTime.UtcNow < end && DateTime.UtcNow - last < TimeSpan.FromSeconds(2);)
                await Task.Delay(200);
            PlaceManager.Current.HouseUpdated -= house;
            PlaceManager.Current.ZoneUpdated -= zone;
            PlaceManager.Current.HeaterUpdated -= heater;
        }

        /// <summary>
        /// Goes back to the place list, answering what alerts are left, so that a job that failed leaves no page to the next.
        /// </summary>
        public void Home()
        {
            for (var i = 0; i < 8; i++)
            {
                var screen = Screen.Show() ?? "";
                if (screen.Contains("\nalert: "))
                    Screen.Command("cancel");
                else if (screen.StartsWith("=== PlaceCollectionViewModel"))
                    return;
                else
                    Screen.Command("back");
            }
        }

        /// <summary>
        /// What a heater does once it has its token: registers with its introspect and values.
        /// </summary>
        public async Task RegisterHeaterAsync(string token, string mac, JObject introspect, JObject data)
        {
            var body = new JObject { ["token"] = token, ["mac"] = mac, ["introspect"] = introspect, ["data"] = data };
            var response = await Http.PostAsync(Url + "api/heaters/register", new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Waits until the cloud holds the property value that the app sent, as a send may outlast the screen's settling.
        /// </summary>
        public async Task AssertCloudValueAsync(DeviceModel device, string property, string expected)
        {
            string value = null;
            await EventuallyAsync(async () => (value = await CloudValueAsync(device, property)) == expected);
            Assert.Equal(expected, value);
        }

        /// <summary>
        /// Waits until the condition holds, for at most the screen's timeout; the caller asserts what it waited for.
        /// </summary>
        public static async Task EventuallyAsync(Func<Task<bool>> done)
        {
            for (var end = DateTime.UtcNow.AddMilliseconds(Screen.TimeoutMs); DateTime.UtcNow < end && !await done();)
                await Task.Delay(200);
        }

        public static Task EventuallyAsync(Func<bool> done) => EventuallyAsync(() => Task.FromResult(done()));

        /// <summary>
        /// A property value as the cloud holds it.
        /// </summary>
        public async Task<string> CloudValueAsync(DeviceModel device, string property)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, Url + "api/devices/" + device.UserDeviceId))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", FenlaRoManager.Current.Preferences.AuthenticationToken);
                var response = await Http.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var data = JObject.Parse(await response.Content.ReadAsStringAsync())["data"];
                return (string)data["interfaces"].SelectMany(i => i["properties"]).Single(p => (string)p["name"] == property)["value"];
            }
        }

        /// <summary>
        /// A heater stand-in on free loopback ports that answers on the SDK's listening port; the SDK's target
        /// and HTTP ports are pointed at it.
        /// </summary>
        public async Task<HeaterHandle> StartHeaterAsync(Action<string> log = null)
        {
            var heater = await HeaterStandIn.StartAsync(new HeaterSettings
            {
                UdpPort = 0, HttpPort = 0, AnswerPort = SmartLinkUpParameters.DefaultListeningPort, CloudUrl = Url, Log = log
            });
            SmartLinkUpParameters.DefaultTargetPort = heater.UdpPort;
            WrfHttpProvider.Port = heater.HttpPort;
            return heater;
        }

        public static int FreeUdpPort()
        {
            using (var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
        }

        public async Task PostHeaterDataAsync(string token, JObject data)
        {
            var response = await Http.PostAsync(Url + "api/heaters/" + token + "/data", new StringContent(data.ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Waits for the first event that matches, or fails after the timeout.
        /// </summary>
        public static async Task<T> WaitForAsync<T>(Action<EventHandler<T>> subscribe, Action<EventHandler<T>> unsubscribe,
            Func<T, bool> match, Func<Task> action, int timeoutMs = 15000)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<T> handler = (s, e) => { if (match(e)) tcs.TrySetResult(e); };
            subscribe(handler);
            try
            {
                await action();
                var done = await Task.WhenAny(tcs.Task, Task.Delay(timeoutMs));
                Assert.True(done == tcs.Task, "the event did not come");
                return await tcs.Task;
            }
            finally
            {
                unsubscribe(handler);
            }
        }
    }

    [CollectionDefinition("Cloud")]
    public class CloudCollection : ICollectionFixture<CloudFixture>
    {
    }
}
