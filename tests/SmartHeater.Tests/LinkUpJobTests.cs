/*
 * Drives the app's link-up wizard end to end through CloudFixture's typed screen commands, with a
 * heater started through the fixture for each test whose log lines collect in _heaterLog.
 * InitializeAsync points link-up at loopback and a free port before it starts the heater and
 * resumes the place manager. DisposeAsync goes home, pauses the place manager and then stops the
 * heater. Tests either sign up and walk the getting-started wizard, or seed a place, room and
 * linked heater through the SDK and then open screens. Failures are provoked by pointing the HTTP
 * port or the API URL at an unused port, and the tests check that the wizard returns to connect
 * power and that a retry links up.
 */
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
        /// <summary>
        /// Holds each line the heater logs; EditHeater counts the "token received" lines in it.
        /// </summary>
        private readonly ConcurrentQueue<string> _heaterLog = new ConcurrentQueue<string>();
        private HeaterHandle _heater;
        /// <summary>
        /// Shorthand for the current SDK instance, used by the helpers and tests.
        /// </summary>
        private static FenlaRoManager Sdk => FenlaRoManager.Current;

        public LinkUpJobTests(CloudFixture app)
        {
            _app = app;
        }

        public async Task InitializeAsync()
        {
            // These are set before StartHeaterAsync so they are already in place when the heater
            // starts.
            SmartLinkUpParameters.TargetHostName = "127.0.0.1";
            SmartLinkUpParameters.DefaultListeningPort = CloudFixture.FreeUdpPort();
            _heater = await _app.StartHeaterAsync(_heaterLog.Enqueue);
            await PlaceManager.Current.OnResumeAsync();
        }

        public async Task DisposeAsync()
        {
            // Going home first means the next test starts from the home screen; the heater is
            // stopped only after the place manager has paused.
            _app.Home();
            await PlaceManager.Current.OnPausedAsync();
            await _heater.StopAsync();
        }

        /// <summary>A heater linked up through the SDK into a new room of a new place.</summary>
        private async Task<DeviceModel> LinkedHeaterAsync(string place, string room, string name)
        {
            // Builds the place and room through PlaceManager and the device through the SDK, then
            // adds the device to the room's cached group before link-up so it belongs to that
            // room.
            var placeGroup = await PlaceManager.Current.CreatePlace(place);
            var roomGroup = await PlaceManager.Current.CreateRoom(room, new PlaceInfoModel(placeGroup));
            var device = await Sdk.CreateNewDevice(name);
            await Sdk.AddDeviceToGroupAsync(await Sdk.GetCachedGroupAsync(roomGroup.GroupId), device);
            var result = await Sdk.SmartLinkUpDeviceAsync(device.Token, "HomeWifi", "02:00:00:00:00:01", "", "127.0.0.1", 30, 1, DayLightSavingTimeZone.NONE);
            Assert.Equal(SmartLinkUpResult.Success, result.Result);
            // A hard reload makes the place manager pick up the new place, room and heater before
            // any screen is opened.
            await PlaceManager.Current.HardReload();
            return device;
        }

        /// <summary>
        /// A new user signs up and walks the wizard to the connect-power page with the given names on an open
        /// network; the password page as shown is returned.
        /// </summary>
        private async Task<string> SignUpAndWalkToConnectPowerAsync(string heater, string place, string room)
        {
            // Logging out puts the app back at the sign-up start, whatever state the previous test
            // left behind.
            await Sdk.Authentication.LogoutAsync();
            _app.Shows("label: ADD HEATER", "tap Sign up");
            _app.Shows("CONNECT TO THE INTERNET", "tap BigPlussIcon");
            _app.Shows("button: SAVE (disabled)", "tap Next");
            _app.Screen.Command("type HEATER NAME: " + heater);
            _app.Shows("button: SAVE (disabled)", "tap Save");
            _app.Screen.Command("type PLACE NAME: " + place);
            _app.Screen.Command("tap Save");
            _app.Screen.Command("type ROOM NAME: " + room);
            // The screen after saving the room is kept and returned, so callers can check the NEXT
            // button before the no-password toggle.
            var password = _app.Shows("label: Network: HomeWifi", "tap Save");
            _app.Screen.Command("toggle My Wi-Fi network has no password");
            _app.Shows("CONNECT POWER", "tap Next");
            return password;
        }

        [Fact]
        public async Task GettingStarted_NewUserLinksUpAHeater_AfterAFailedTokenDeliveryGoesBackToConnect()
        {
            var password = await SignUpAndWalkToConnectPowerAsync("Convector", "Homestead", "Pantry");
            // Before the toggle, NEXT is disabled because no password has been typed.
            Assert.Contains("button: NEXT (disabled)", password);

            // The heater answers but its HTTP port is wrong: the token is not delivered, and the wizard says so.
            WrfHttpProvider.Port = CloudFixture.FreeUdpPort();
            // With the token undelivered, accepting the error must lead back to connect power
            // instead of finishing.
            _app.Shows("PLEASE WAIT", "tap Next");
            _app.Shows("CONNECT POWER", "accept");

            // Restoring the heater's real HTTP port lets the second Next deliver the token.
            WrfHttpProvider.Port = _heater.HttpPort;
            _app.Screen.Command("tap Next");
            _app.Shows("=== PlaceCollectionViewModel", "tap Go to dashboard");
            Assert.NotNull(_heater.Token);
            // The place row must show with the counts and the 19.5° temperature.
            var places = _app.Shows("item: HOMESTEAD | 1 | 1 | 19.5°");
            Assert.DoesNotContain("item: 0 |", places); // the room is not listed as a place of its own
        }

        [Fact]
        public async Task GettingStarted_AFailedDeviceRegistrationGoesBackToConnect_AndTheRetryLinksUp()
        {
            await SignUpAndWalkToConnectPowerAsync("Boiler", "Rectory", "Vestry");

            // The cloud's device registration cannot be reached: the wizard says so once and goes back to connect.
            var api = Constants.ProdAPIUrl;
            // Pointing the API at an unused loopback port makes registration fail.
            Constants.ProdAPIUrl = $"http://127.0.0.1:{CloudFixture.FreeUdpPort()}/api/";
            try
            {
                _app.Shows("alert: SmartHeater: ", "tap Next");
            }
            finally
            {
                // Restoring the URL in finally keeps a failed check from leaving later tests
                // pointed at the dead port.
                Constants.ProdAPIUrl = api;
            }
            // After the alert is accepted, connect power must show with no second alert, so the
            // failure is reported only once.
            Assert.DoesNotContain("alert: ", _app.Shows("CONNECT POWER", "accept"));

            _app.Screen.Command("tap Next");
            _app.Shows("=== PlaceCollectionViewModel", "tap Go to dashboard");
            Assert.NotNull(_heater.Token);
            _app.Shows("item: RECTORY | 1 | 1");
        }

        [Fact]
        public async Task Room_AddsAHeaterByLinkUp()
        {
            var place = await PlaceManager.Current.CreatePlace("Grange");
            await PlaceManager.Current.CreateRoom("Scullery", new PlaceInfoModel(place));
            _app.Screen.Command("tap Grange");
            _app.Screen.Command("tap Scullery");
            _app.Shows("CONNECT TO THE INTERNET", "tap Add heater");
            _app.Screen.Command("tap Next");
            _app.Screen.Command("type HEATER NAME: Radiator");
            _app.Screen.Command("tap Save");
            _app.Screen.Command("type PASSWORD: secret");
            _app.Screen.Command("tap Next");
            _app.Screen.Command("tap Next");

            // After linking up from a room, Go to dashboard returns to that room, which now lists
            // the heater as Active.
            Assert.StartsWith("=== RoomViewModel", _app.Shows("item: RADIATOR | Active", "tap Go to dashboard"));
        }

        [Fact]
        public async Task EditHeater_LinksItUpAgain()
        {
            // The heater is linked once here, so linking again from the edit screen makes two
            // token deliveries in the log.
            await LinkedHeaterAsync("Citadel", "Turret", "Stove");
            _app.Screen.Command("tap Citadel");
            _app.Screen.Command("tap Turret");
            _app.Screen.Command("tap Stove");
            _app.Screen.Command("tap MenuDots");
            _app.Shows("CONNECT TO THE INTERNET", "tap Reconnect heater to Wi-Fi");
            _app.Shows("WI-FI PASSWORD", "tap Next");
            _app.Screen.Command("toggle My Wi-Fi network has no password");
            _app.Screen.Command("tap Next");
            _app.Screen.Command("tap Next");

            _app.Shows("=== EditHeaterViewModel", "tap Go to dashboard");
            Assert.Equal(2, _heaterLog.Count(l => l.Contains("token received")));
        }

        [Fact]
        public async Task HeaterView_ShowsValuesPushedByTheHeater()
        {
            var device = await LinkedHeaterAsync("Hermitage", "Cellar", "Brazier");
            _app.Screen.Command("tap Hermitage");
            _app.Screen.Command("tap Cellar");
            _app.Shows("label: 19.5°", "tap Brazier");

            // The room warms; the heater reports it with its other values once the new target reaches it.
            _heater.State.Set("RoomTemperature", "23.5");
            // The wait hooks and unhooks HeaterUpdated through the two handlers and accepts only
            // an update for this device at 23.5; dragging the selector is the action that makes
            // the heater report.
            await CloudFixture.WaitForAsync<HeaterUpdatedEventArgs>(h => PlaceManager.Current.HeaterUpdated += h, h => PlaceManager.Current.HeaterUpdated -= h,
                e => e.Heater.Id == device.Id && e.Heater.CurrentTemperature == 23.5,
                () => Task.FromResult(_app.Screen.Command("drag TemperatureSelector 20")));

            // The screen shows the room temperature as 23.5° and the target after the drag as 23°.
            Assert.Contains("label: 23°", _app.Shows("label: 23.5°"));
        }
    }
}
