using System.Linq;
using System.Threading.Tasks;
using FenlaRo.Heater;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// Places, rooms and heaters as a user works them from the start, through the typed screen.
    /// </summary>
    [Collection("Cloud")]
    public class PlaceJobTests : IAsyncLifetime
    {
        private readonly CloudFixture _app;

        public PlaceJobTests(CloudFixture app)
        {
            _app = app;
        }

        public Task InitializeAsync() => PlaceManager.Current.OnResumeAsync();

        public Task DisposeAsync() => PlaceManager.Current.OnPausedAsync();

        private string Do(params string[] commands) => commands.Select(_app.Screen.Command).ToList().Last();

        /// <summary>The number of the list row that starts with the text, as the screen counts rows.</summary>
        private static int Row(string screen, string text) =>
            screen.Split('\n').Where(l => l.StartsWith("item: ")).ToList().FindIndex(l => l.StartsWith("item: " + text)) + 1;

        /// <summary>A place with a room and a heater that has registered with the cloud, shown in the room.</summary>
        private async Task<DeviceModel> HeaterInRoomAsync(string place, string room, string heater)
        {
            var group = await PlaceManager.Current.CreateRoom(room, new PlaceInfoModel(await PlaceManager.Current.CreatePlace(place)));
            var device = await FenlaRoManager.Current.CreateNewDevice(heater);
            await FenlaRoManager.Current.AddDeviceToGroupAsync(group.ToModel(), device);
            await _app.RegisterHeaterAsync(device.Token, "5ccf7f0a1b2c", JObject.Parse(HeaterState.Introspect().ToJsonString()),
                JObject.Parse(new HeaterState().Data().ToJsonString()));
            await PlaceManager.Current.HardReload();
            Do("tap " + place, "tap " + room, "wait " + heater);
            return device;
        }

        [Fact]
        public async Task Places_AreAddedReloadedRenamedAndDeleted()
        {
            Assert.Contains("item: MEADOW | 0 | 0 | --°", Do("tap PlussIcon", "type Place name: Meadow", "tap Save"));
            Assert.Contains("item: MEADOW", Do("drag list 100"));

            var row = Row(Do("tap MenuDots"), "MEADOW");
            var renamed = Do($"tap Pencil {row}", "type MEADOW: Pasture", "tap Save");
            Assert.Contains("item: PASTURE", renamed);
            Assert.DoesNotContain("MEADOW", renamed);

            row = Row(Do("tap MenuDots"), "PASTURE");
            Assert.DoesNotContain("PASTURE", Do($"tap DeleteIcon {row}", "accept", "tap Save"));
            Assert.DoesNotContain(await FenlaRoManager.Current.GetGroupsAsync(), g => g.GroupName == "Pasture" || g.GroupName == "Meadow");
        }

        [Fact]
        public async Task APlace_GetsARoomAndAWeekProgram()
        {
            await PlaceManager.Current.CreatePlace("Orchard");
            Assert.Contains("item: BARN", Do("tap ORCHARD", "tap ADD ROOM", "type Room name: Barn", "tap Save"));

            var programmed = Do("tap EDIT", "tap Work week", "tap Save");
            Assert.Contains("label: Work week", programmed);
            Assert.Contains("item: BARN | Work week", programmed);
            Do("back");
        }

        [Fact]
        public async Task ARoom_SetsTargetModeAndChildLockOnItsHeaters()
        {
            var device = await HeaterInRoomAsync("Grove", "Greenhouse", "Grove heater");

            Assert.Contains("label: 23.5°", Do("drag TemperatureSelector 25"));
            Assert.Equal("23.5", await _app.CloudValueAsync(device, "TargetTemperature"));
            Do("toggle Child lock");
            Assert.Equal("true", await _app.CloudValueAsync(device, "ChildLock"));
            Do("toggle Frost protection");
            Assert.Equal("2", await _app.CloudValueAsync(device, "OperatingMode"));
            Do("back", "back");
        }

        [Fact]
        public async Task AHeater_TakesATargetAndIsRenamed()
        {
            var device = await HeaterInRoomAsync("Dale", "Den", "Den heater");
            Do("tap Den heater", "drag TemperatureSelector 10");
            Assert.Equal("22", await _app.CloudValueAsync(device, "TargetTemperature"));
            Do("toggle TURN OFF HEATERS");
            Assert.Equal("0", await _app.CloudValueAsync(device, "OperatingMode"));

            Assert.Contains("label: STUDY HEATER", Do("tap MenuDots", "tap Pencil", "type Den heater: Study heater", "tap Save"));
            Assert.Contains(await FenlaRoManager.Current.GetDevicesAsync(), d => d.Name == "Study heater");
            Assert.DoesNotContain("STUDY HEATER", Do("tap MenuDots", "tap Delete", "accept"));
            Do("back", "back");
        }
    }
}
