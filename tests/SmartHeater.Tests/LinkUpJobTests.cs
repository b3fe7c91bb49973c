using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.Heater;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using FenlaRo.SmartLinkUp;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// The app's link-up jobs from MainActivity through the typed screen, with a heater stand-in on free loopback ports.
    /// </summary>
    [Collection("Cloud")]
    public class LinkUpJobTests : IAsyncLifetime
    {
        private readonly CloudFixture _app;
        private readonly ConcurrentQueue<string> _heaterLog = new ConcurrentQueue<string>();
        private HeaterHandle _heater;
        private static FenlaRoManager Sdk => FenlaRoManager.Current;

        public LinkUpJobTests(CloudFixture app)
        {
            _app = app;
        }

        public async Task InitializeAsync()
        {
            SmartLinkUpParameters.TargetHostName = "127.0.0.1";
            SmartLinkUpParameters.DefaultListeningPort = CloudFixture.FreeUdpPort();
            _heater = await _app.StartHeaterAsync(_heaterLog.Enqueue);
            await PlaceManager.Current.OnResumeAsync();
        }

        public async Task DisposeAsync()
        {
            await PlaceManager.Current.OnPausedAsync();
            await _heater.StopAsync();
        }

        /// <summary>A heater linked up through the SDK into a new room of a new place.</summary>
        private async Task<DeviceModel> LinkedHeaterAsync(string place, string room, string name)
        {
            var placeGroup = await PlaceManager.Current.CreatePlace(place);
            var roomGroup = await PlaceManager.Current.CreateRoom(room, new PlaceInfoModel(placeGroup));
            var device = await Sdk.CreateNewDevice(name);
            await Sdk.AddDeviceToGroupAsync(await Sdk.GetCachedGroupAsync(roomGroup.GroupId), device);
            var result = await Sdk.SmartLinkUpDeviceAsync(device.Token, "HomeWifi", "02:00:00:00:00:01", "", "127.0.0.1", 30, 1, DayLightSavingTimeZone.NONE);
            Assert.Equal(SmartLinkUpResult.Success, result.Result);
            await PlaceManager.Current.HardReload();
            return device;
        }

        [Fact]
        public async Task GettingStarted_NewUserLinksUpAHeater_AfterAFailedTokenDeliveryGoesBackToConnect()
        {
            await Sdk.Authentication.LogoutAsync();
            Assert.Contains("label: ADD HEATER", _app.Screen.Command("tap Sign up"));
            Assert.Contains("CONNECT TO THE INTERNET", _app.Screen.Command("tap BigPlussIcon"));
            Assert.Contains("button: SAVE (disabled)", _app.Screen.Command("tap Next"));
            _app.Screen.Command("type HEATER NAME: Convector");
            Assert.Contains("button: SAVE (disabled)", _app.Screen.Command("tap Save"));
            _app.Screen.Command("type PLACE NAME: Homestead");
            _app.Screen.Command("tap Save");
            _app.Screen.Command("type ROOM NAME: Pantry");
            var password = _app.Screen.Command("tap Save");
            Assert.Contains("label: Network: HomeWifi", password);
            Assert.Contains("button: NEXT (disabled)", password);
            _app.Screen.Command("toggle My Wi-Fi network has no password");
            Assert.Contains("CONNECT POWER", _app.Screen.Command("tap Next"));

            // The heater answers but its HTTP port is wrong: the token is not delivered, and the wizard says so.
            WrfHttpProvider.Port = CloudFixture.FreeUdpPort();
            Assert.Contains("PLEASE WAIT", _app.Screen.Command("tap Next"));
            Assert.Contains("CONNECT POWER", _app.Screen.Command("accept"));

            WrfHttpProvider.Port = _heater.HttpPort;
            _app.Screen.Command("tap Next");
            Assert.StartsWith("=== PlaceCollectionViewModel", _app.Screen.Command("tap Go to dashboard"));
            Assert.NotNull(_heater.Token);
            var places = _app.Screen.Show();
            Assert.Matches(@"item: HOMESTEAD \| 1 \| 1 \| 19\.5°", places);
            Assert.DoesNotContain("item: 0 |", places); // the room is not listed as a place of its own
        }

        [Fact]
        public async Task Room_AddsAHeaterByLinkUp()
        {
            var place = await PlaceManager.Current.CreatePlace("Grange");
            await PlaceManager.Current.CreateRoom("Scullery", new PlaceInfoModel(place));
            _app.Screen.Command("tap Grange");
            _app.Screen.Command("tap Scullery");
            Assert.Contains("CONNECT TO THE INTERNET", _app.Screen.Command("tap Add heater"));
            _app.Screen.Command("tap Next");
            _app.Screen.Command("type HEATER NAME: Radiator");
            _app.Screen.Command("tap Save");
            _app.Screen.Command("type PASSWORD: secret");
            _app.Screen.Command("tap Next");
            _app.Screen.Command("tap Next");

            var room = _app.Screen.Command("tap Go to dashboard");
            Assert.StartsWith("=== RoomViewModel", room);
            Assert.Contains("item: RADIATOR | Active", room);
            _app.Screen.Command("back");
            Assert.StartsWith("=== PlaceCollectionViewModel", _app.Screen.Command("back"));
        }

        [Fact]
        public async Task EditHeater_LinksItUpAgain()
        {
            await LinkedHeaterAsync("Citadel", "Turret", "Stove");
            _app.Screen.Command("tap Citadel");
            _app.Screen.Command("tap Turret");
            _app.Screen.Command("tap Stove");
            _app.Screen.Command("tap MenuDots");
            Assert.Contains("CONNECT TO THE INTERNET", _app.Screen.Command("tap Reconnect heater to Wi-Fi"));
            Assert.Contains("WI-FI PASSWORD", _app.Screen.Command("tap Next"));
            _app.Screen.Command("toggle My Wi-Fi network has no password");
            _app.Screen.Command("tap Next");
            _app.Screen.Command("tap Next");

            Assert.StartsWith("=== EditHeaterViewModel", _app.Screen.Command("tap Go to dashboard"));
            Assert.Equal(2, _heaterLog.Count(l => l.Contains("token received")));
            _app.Screen.Command("back");
            _app.Screen.Command("back");
            _app.Screen.Command("back");
            Assert.StartsWith("=== PlaceCollectionViewModel", _app.Screen.Command("back"));
        }

        [Fact]
        public async Task HeaterView_ShowsValuesPushedByTheHeater()
        {
            var device = await LinkedHeaterAsync("Hermitage", "Cellar", "Brazier");
            _app.Screen.Command("tap Hermitage");
            _app.Screen.Command("tap Cellar");
            Assert.Contains("label: 19.5°", _app.Screen.Command("tap Brazier"));

            // The room warms; the heater reports it with its other values once the new target reaches it.
            _heater.State.Set("RoomTemperature", "23.5");
            await CloudFixture.WaitForAsync<HeaterUpdatedEventArgs>(h => PlaceManager.Current.HeaterUpdated += h, h => PlaceManager.Current.HeaterUpdated -= h,
                e => e.Heater.Id == device.Id && e.Heater.CurrentTemperature == 23.5,
                () => Task.FromResult(_app.Screen.Command("drag TemperatureSelector 20")));

            var heater = _app.Screen.Show();
            Assert.Contains("label: 23.5°", heater);
            Assert.Contains("label: 23°", heater);
            _app.Screen.Command("back");
            _app.Screen.Command("back");
            Assert.StartsWith("=== PlaceCollectionViewModel", _app.Screen.Command("back"));
        }
    }
}
