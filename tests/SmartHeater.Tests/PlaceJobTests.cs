/*
 * Works through places, rooms and heaters as a user would, driving the app with typed screen
 * commands and checking both the screen text and the values held in the cloud. Each test resumes
 * the place manager first and ends by going home and pausing it. Helpers run a series of commands,
 * find a list row's number for the row-indexed edit icons, and seed a place with a room and a
 * registered heater. Some tests use reflection on private fields, either to inspect HeaterUpdated
 * subscribers or to hold the heater store's lock while a reload runs.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using FenlaRo.Heater;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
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

        public Task DisposeAsync()
        {
            _app.Home();
            return PlaceManager.Current.OnPausedAsync();
        }

        /// <summary>
        /// ToList forces every command to run in order, since Select is lazy, and the screen text
        /// from the last command is returned.
        /// </summary>
        private string Do(params string[] commands) => commands.Select(_app.Screen.Command).ToList().Last();

        /// <summary>The number of the list row that starts with the text, as the screen counts rows.</summary>
        private static int Row(string screen, string text) =>
            screen.Split('\n').Where(l => l.StartsWith("item: ")).ToList().FindIndex(l => l.StartsWith("item: " + text)) + 1;

        /// <summary>A place with a room and a heater that has registered with the cloud, shown in the room.</summary>
        private async Task<DeviceModel> HeaterInRoomAsync(string place, string room, string heater)
        {
            var group = await PlaceManager.Current.CreateRoom(room, new PlaceInfoModel(await PlaceManager.Current.CreatePlace(place)));
            var device = await FenlaRoManager.Current.CreateNewDevice(heater);
            // The device joins the room group before it registers.
            await FenlaRoManager.Current.AddDeviceToGroupAsync(group.ToModel(), device);
            // Registration sends HeaterState's introspection and a default state, each parsed into
            // a JObject.
            await _app.RegisterHeaterAsync(device.Token, "5ccf7f0a1b2c", JObject.Parse(HeaterState.Introspect().ToJsonString()),
                JObject.Parse(new HeaterState().Data().ToJsonString()));
            await PlaceManager.Current.HardReload();
            // Opens the place, then the room, then waits for the heater row, so the test starts on
            // the room screen.
            Do("tap " + place, "tap " + room, "wait " + heater);
            return device;
        }

        [Fact]
        public async Task Places_AreAddedReloadedRenamedAndDeleted()
        {
            _app.Shows("item: MEADOW | 0 | 0 | --°", "tap PlussIcon", "type Place name: Meadow", "tap Save");
            // Dragging the list reloads it, and the place must still be there afterwards.
            _app.Shows("item: MEADOW", "drag list 100");

            // The pencil and delete icons are addressed by row number, so the row is looked up on
            // the edit-mode screen.
            var row = Row(Do("tap MenuDots"), "MEADOW");
            Assert.DoesNotContain("MEADOW", _app.Shows("item: PASTURE", $"tap Pencil {row}", "type MEADOW: Pasture", "tap Save"));

            row = Row(Do("tap MenuDots"), "PASTURE");
            _app.ShowsNo("PASTURE", $"tap DeleteIcon {row}", "accept", "tap Save");
            // Neither the old name nor the new one may remain among the cloud's groups after the
            // delete.
            Assert.DoesNotContain(await FenlaRoManager.Current.GetGroupsAsync(), g => g.GroupName == "Pasture" || g.GroupName == "Meadow");
        }

        [Fact]
        public async Task Places_ARenameThatFailsIsShown()
        {
            var place = await PlaceManager.Current.CreatePlace("Steading");
            var row = Row(_app.Shows("item: STEADING", "tap MenuDots"), "STEADING");

            // The place is deleted behind the app's back, so the rename of the top-level group fails.
            await FenlaRoManager.Current.DeleteGroupAsync(place.ToModel());
            // The failed save shows an alert, and accepting it returns to the place list.
            _app.Shows("alert: SmartHeater: ", $"tap Pencil {row}", "type STEADING: Farmstead", "tap Save");
            _app.Shows("=== PlaceCollectionViewModel", "accept");
        }

        [Fact]
        public void TemperatureSelector_IgnoresABoundPlainCommand()
        {
            // Binding a plain Command to TargetChanged on the UI thread must not throw; the test
            // passes if no exception occurs.
            Android.App.UiThread.Run(() => new TemperatureSelector { BindingContext = new { Changed = new Command(() => { }) } }
                .SetBinding(TemperatureSelector.TargetChangedProperty, "Changed"));
        }

        [Fact]
        public async Task APlace_GetsARoomAndAWeekProgram()
        {
            await PlaceManager.Current.CreatePlace("Orchard");
            _app.Shows("item: BARN", "tap ORCHARD", "tap ADD ROOM", "type Room name: Barn", "tap Save");

            // A new room is listed with Work week, and picking it again in edit and saving keeps
            // the label.
            _app.Shows("item: BARN | Work week", "tap EDIT", "tap Work week", "tap Save");
            _app.Shows("label: Work week");
        }

        [Fact]
        public async Task ARoom_SetsTargetModeAndChildLockOnItsHeaters()
        {
            var device = await HeaterInRoomAsync("Grove", "Greenhouse", "Grove heater");

            // The target shown after the drag, 23.5°, is the value the cloud must then hold.
            _app.Shows("label: 23.5°", "drag TemperatureSelector 25");
            await _app.AssertCloudValueAsync(device, "TargetTemperature", "23.5");
            Do("toggle Child lock");
            await _app.AssertCloudValueAsync(device, "ChildLock", "true");
            Do("toggle Frost protection");
            // In the cloud, frost protection reads as OperatingMode 2.
            await _app.AssertCloudValueAsync(device, "OperatingMode", "2");
        }

        [Fact]
        public async Task ClosedScreens_LetGoOfThePlaceStore_SoADeletedHeaterClosesNoOtherScreen()
        {
            var device = await HeaterInRoomAsync("Heath", "Hall", "Hall heater");
            _app.Shows("=== HeaterViewModel", "tap Hall heater");
            // Going back from the heater must return to the room screen.
            Assert.StartsWith("=== RoomViewModel", Do("back"));

            await FenlaRoManager.Current.DeleteDeviceAsync(device);
            // Deleting the heater removes its row while the room screen stays open.
            Assert.StartsWith("=== RoomViewModel", _app.ShowsNo("HALL HEATER"));

            Do("back", "back");
            // Reads the event's backing delegate by reflection; once the screens are left, no
            // place, room or heater view model may remain a target, and a null field counts as no
            // subscribers.
            var heaterUpdated = (Delegate)typeof(PlaceManager).GetField(nameof(PlaceManager.HeaterUpdated), BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlaceManager.Current);
            Assert.DoesNotContain(heaterUpdated?.GetInvocationList() ?? new Delegate[0],
                d => d.Target is PlaceViewModel || d.Target is RoomViewModel || d.Target is HeaterViewModel);
        }

        [Fact]
        public async Task AHeaterUpdatedWhileTheRoomReloads_IsShownOnce()
        {
            var device = await HeaterInRoomAsync("Fen", "Forge", "Forge heater");
            var repository = PlaceManager.Current.Container.GetInstance<IAsyncRepository<HeaterModel>>();
            var heater = await repository.GetItemByIdAsync(device.UserDeviceId.ToString());
            var heaterUpdated = typeof(PlaceManager).GetField(nameof(PlaceManager.HeaterUpdated), BindingFlags.NonPublic | BindingFlags.Instance);

            // The store is held, so the room's reload has emptied its list and waits for the heaters when the update comes.
            lock (repository.GetType().GetField("_repo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(repository))
            {
                Do("drag list 100");
                UiThread.Run(() =>
                {
                    ((EventHandler<HeaterUpdatedEventArgs>)heaterUpdated.GetValue(PlaceManager.Current))?.Invoke(PlaceManager.Current, new HeaterUpdatedEventArgs(heater));
                    return 0;
                });
            }
            // Once the lock is released the reload can finish, and QuietAsync waits before the
            // screen is read.
            await CloudFixture.QuietAsync();

            // The heater must appear in exactly one item row, not once from the update and again
            // from the reload.
            Assert.Single(_app.Screen.Show().Split('\n'), l => l.StartsWith("item: ") && l.Contains("FORGE HEATER"));
        }

        [Fact]
        public async Task AHeater_TakesATargetAndIsRenamed()
        {
            var device = await HeaterInRoomAsync("Dale", "Den", "Den heater");
            _app.Shows("=== HeaterViewModel", "tap Den heater");
            Do("drag TemperatureSelector 10");
            // A drag of 10 must give a cloud target of 22.
            await _app.AssertCloudValueAsync(device, "TargetTemperature", "22");
            Do("toggle TURN OFF HEATERS");
            // Turning the heaters off sets OperatingMode to 0.
            await _app.AssertCloudValueAsync(device, "OperatingMode", "0");

            _app.Shows("label: STUDY HEATER", "tap MenuDots", "tap Pencil", "type Den heater: Study heater", "tap Save");
            Assert.Contains(await FenlaRoManager.Current.GetDevicesAsync(), d => d.Name == "Study heater");
            // Deleting from the menu must remove the renamed heater from the screen.
            _app.ShowsNo("STUDY HEATER", "tap MenuDots", "tap Delete", "accept");
        }
    }
}
