using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using FenlaRo.Cloud;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using FenlaRo.SignIn;
using Microsoft.AspNetCore.Builder;
using NControl.Mvvm;
using Newtonsoft.Json.Linq;
using SmartHeater;
using Xamarin.Forms;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// The SDK's caller: starts the cloud stand-in on a free loopback port, points the SDK's
    /// addresses and the sign-in stand-in at it, and initializes FenlaRoManager with a test platform.
    /// </summary>
    public class CloudFixture : IAsyncLifetime
    {
        public WebApplication Cloud { get; private set; }
        public SmartHeaterApp App { get; private set; }
        public string Url { get; private set; }
        public readonly HttpClient Http = new HttpClient();

        public async Task InitializeAsync()
        {
            Cloud = await CloudStandIn.StartAsync();
            Url = Cloud.Urls.First().TrimEnd('/') + "/";
            Constants.ProdAPIUrl = Url + "api/";
            Constants.BaseProdServiceUrl = Url;
            SignInStandIn.CloudUrl = Url;

            // As the phone's host and the app do it: the platform, the app, then the SDK and the
            // place store on that platform.
            Forms.Init();
            var platform = new TestPlatform();
            App = new SmartHeaterApp(platform);
            Forms.Load(App);
            await FenlaRoManager.Current.InitializeAsync("test-app", "test-secret", platform);
            await FenlaRoManager.Current.Authentication.AuthenticateAsync(AuthenticationPolicy.SignIn);
            await PlaceManager.Current.InitializeAsync(platform);
            // The app sleeps until the place store's own tests wake it, so that its reloads do not
            // run under the SDK's tests.
            await PlaceManager.Current.OnPausedAsync();
        }

        public async Task DisposeAsync()
        {
            await Cloud.StopAsync();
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

    /// <summary>
    /// The platform's parts: for the app its FenlaRo and repository platforms, and for those the
    /// sign-in stand-in, loopback network facts, memory storage, a quiet log and main-thread calls
    /// run in place.
    /// </summary>
    public class TestPlatform : IMvvmPlatform, IFenlaRoPlatform, IRepositoryPlatform, IReachabilityProvider, INetworkProvider, ITaskProvider, ILoggingProvider
    {
        void IMvvmPlatform.Initialize()
        {
            NControl.Mvvm.Container.Register<IFenlaRoPlatform, TestPlatform>(this);
            NControl.Mvvm.Container.Register<IRepositoryPlatform, TestPlatform>(this);
            NControl.Mvvm.Container.Register<ILoggingProvider, TestPlatform>(this);
            NControl.Mvvm.Container.Register<ITaskProvider, TestPlatform>(this);
        }

        Task IRepositoryPlatform.InitializeAsync()
        {
            PlaceManager.Current.Container.RegisterInstance<IRepositoryDictionaryProvider>(new MemoryDictionaryProvider());
            return Task.CompletedTask;
        }

        public void Log(LogLevel level, string message) { }
        public void LogRaw(LogLevel level, object sender, string message) { }
        public bool ShouldAlwaysLog => false;
        Task ILoggingProvider.InitializeAsync() => Task.CompletedTask;

        public static bool InternetAvailable = true;

        Task IFenlaRoPlatform.InitializeAsync()
        {
            var container = FenlaRoManager.Current.Container;
            container.RegisterInstance<IAuthenticationProvider>(new SignInStandIn());
            container.RegisterInstance<IReachabilityProvider>(this);
            container.RegisterInstance<INetworkProvider>(this);
            container.RegisterInstance<ITaskProvider>(this);
            container.RegisterInstance<IRepositoryDictionaryProvider>(new MemoryDictionaryProvider());
            return Task.CompletedTask;
        }

        public bool GetIsInternetAvailable() => InternetAvailable;

        public bool GetIsOnCellularNetwork() => false;

        public bool SupportsReadingNetworkList() => false;

        public Task<WifiNetworkCarrier> GetCurrentWifiNetwork() => Task.FromResult(new WifiNetworkCarrier
        {
            NetworkSSID = "HomeWifi",
            NetworkBSSID = "02:00:00:00:00:01",
            HostAddress = "127.0.0.1"
        });

        public async Task ExecuteOnMainThreadAsync(Func<Task> action) => await action();

        public Task ExecuteOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }
    }
}

