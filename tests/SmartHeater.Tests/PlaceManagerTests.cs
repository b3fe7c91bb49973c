/*
 * Runs the place manager against the shared test cloud. Places and rooms are created through the
 * manager. Heaters are created in the SDK, linked into a room, registered with the cloud fixture
 * and pulled into the local store by a hard reload. Each test then checks what the manager stores
 * (groups, heaters and programs) and what the cloud holds or was sent. The manager and the SDK are
 * process-wide singletons, so tests whose state arrives later poll through reloads instead of
 * reading it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.Heater;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json.Linq;
using SmartHeater;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// Tests in the "Cloud" collection run one at a time and share one CloudFixture. This matters
    /// because every test here works on the same PlaceManager and FenlaRoManager singletons.
    /// </summary>
    [Collection("Cloud")]
    public class PlaceManagerTests : IAsyncLifetime
    {
        private readonly CloudFixture _cloud;
        private static PlaceManager Places => PlaceManager.Current;
        private static FenlaRoManager Sdk => FenlaRoManager.Current;

        public PlaceManagerTests(CloudFixture cloud)
        {
            _cloud = cloud;
        }

        /// <summary>
        /// xUnit calls this before each test and DisposeAsync after it. Each test therefore starts
        /// from a resumed manager, whatever state the previous test left it in.
        /// </summary>
        public Task InitializeAsync() => Places.OnResumeAsync();

        public Task DisposeAsync() => Places.OnPausedAsync();

        /// <summary>
        /// Takes the default heater data and finds the single property named RoomTemperature in the
        /// first interface. It sets that property's value to the given string, e.g. "22.5". Single
        /// throws if the property is missing or repeated.
        /// </summary>
        private static JObject HeaterValues(string roomTemperature)
        {
            var data = JObject.Parse(new HeaterState().Data().ToJsonString());
            data["interfaces"][0]["properties"].Single(p => (string)p["name"] == "RoomTemperature")["value"] = roomTemperature;
            return data;
        }

        /// <summary>
        /// The place must exist before the room, because the room is created under a PlaceInfoModel
        /// of it. The room is named after the place, so "Cottage" gives "Cottage room".
        /// </summary>
        private static async Task<(BrasaviaGroupModel place, BrasaviaGroupModel room)> PlaceWithRoomAsync(string name)
        {
            var place = await Places.CreatePlace(name);
            var room = await Places.CreateRoom(name + " room", new PlaceInfoModel(place));
            return (place, room);
        }

        /// <summary>
        /// A heater linked into the room: it registers with the cloud, and the reload brings it
        /// into the place store.
        /// </summary>
        private async Task<(DeviceModel device, HeaterModel heater)> HeaterInAsync(BrasaviaGroupModel room, string name)
        {
            // Creates the device in the SDK and links it into the room group. The cloud fixture
            // then registers a heater for the device's token, with the heater's introspection and
            // a room temperature of 19.5.
            var device = await Sdk.CreateNewDevice(name);
            await Sdk.AddDeviceToGroupAsync(room.ToModel(), device);
            await _cloud.RegisterHeaterAsync(device.Token, "5ccf7f0a1b2c", JObject.Parse(HeaterState.Introspect().ToJsonString()), HeaterValues("19.5"));

            // Pushed values reach a heater once it is subscribed, which follows the reload.
            var subscribed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The completion source runs continuations asynchronously, so the test code after the
            // await does not run inline on the thread raising DeviceDataSubscribed. Only this
            // device's event completes it.
            EventHandler<DeviceDataSubscribedEventArgs> onSubscribed = (s, e) => { if (e.DeviceId == device.Id) subscribed.TrySetResult(true); };
            // Subscribed before the reload starts, so a subscription raised during the reload is
            // not missed.
            Sdk.DeviceDataSubscribed += onSubscribed;
            try
            {
                // Triggers a hard reload and waits for the HeaterUpdated that shows this device
                // under the room. The heater model carried by that event is what the caller gets
                // back.
                var updated = await CloudFixture.WaitForAsync<HeaterUpdatedEventArgs>(h => Places.HeaterUpdated += h, h => Places.HeaterUpdated -= h,
                    e => e.Heater.Id == device.Id && e.Heater.ParentId == room.GroupId,
                    () => Places.HardReload());
                // WaitAsync throws a TimeoutException if the subscription has not been seen within
                // 15 seconds.
                await subscribed.Task.WaitAsync(TimeSpan.FromSeconds(15));
                return (device, updated.Heater);
            }
            finally
            {
                // Removed in finally so the handler does not stay on the singleton SDK after
                // success, timeout or failure.
                Sdk.DeviceDataSubscribed -= onSubscribed;
            }
        }

        /// <summary>
        /// The store follows the cloud through reloads that may still be under way (the app starts
        /// one whenever a heater's status notifications are enabled): a reload that began before a
        /// change can bring back what it saw once, and the next reload settles it.
        /// </summary>
        private static async Task<bool> SettlesAsync(Func<Task<bool>> condition)
        {
            // Runs at most ten reloads with a 500 ms pause after each, then one last check. A
            // condition that is never met therefore yields false after eleven checks and about
            // five seconds of pauses.
            for (var round = 0; round < 10; round++)
            {
                if (await condition())
                    return true;
                await Places.HardReload();
                await Task.Delay(500);
            }
            return await condition();
        }

        [Fact]
        public async Task PlaceAndRoom_AreCreatedInTheCloudAndStored()
        {
            var (place, room) = await PlaceWithRoomAsync("Cottage");

            // A place is a top-level group with no parent, and the room is parented on the place's
            // GroupId.
            Assert.Null(place.ParentId);
            Assert.Equal(place.GroupId, room.ParentId);
            // Passing a place's GroupId lists its rooms from the store; passing null lists the
            // places.
            Assert.Equal("Cottage room", (await Places.GetBrasaviaGroupsAsync(place.GroupId)).Single().Name);
            Assert.Contains(await Places.GetBrasaviaGroupsAsync(null), p => p.GroupId == place.GroupId);

            // GetGroupsAsync answers through the GroupsUpdated event, so the cloud's own group
            // list is read from that event rather than from the store.
            var cloud = await CloudFixture.WaitForAsync<GroupsUpdatedEventArgs>(h => Sdk.GroupsUpdated += h, h => Sdk.GroupsUpdated -= h,
                e => true, () => Sdk.GetGroupsAsync());
            Assert.Equal(place.GroupId, cloud.UpdatedGroups.Single(g => g.GroupId == room.GroupId).ParentId);
        }

        [Fact]
        public async Task PushedHeaterValues_ReachHeaterUpdatedAndTheGroupFigures()
        {
            var (place, room) = await PlaceWithRoomAsync("Farm");
            var (device, heater) = await HeaterInAsync(room, "Barn heater");
            // A freshly registered heater comes in as Active.
            Assert.Equal(HeaterMode.Active, heater.Mode);

            // Waits for the pushed 22.5 to show as the heater's current temperature, which needs
            // the subscription HeaterInAsync waited for.
            await CloudFixture.WaitForAsync<HeaterUpdatedEventArgs>(h => Places.HeaterUpdated += h, h => Places.HeaterUpdated -= h,
                e => e.Heater.Id == device.Id && e.Heater.CurrentTemperature == 22.5,
                () => _cloud.PostHeaterDataAsync(device.Token, HeaterValues("22.5")));

            // Group figures follow the push later, so they are polled. The room's average follows
            // its one heater to 22.5 while its target stays at the default 21. The place counts
            // one room and one heater.
            Assert.True(await SettlesAsync(async () =>
            {
                var roomFigures = (await Places.GetBrasaviaGroupsAsync(place.GroupId)).Single();
                var placeFigures = (await Places.GetBrasaviaGroupsAsync(null)).Single(p => p.GroupId == place.GroupId);
                return roomFigures.NumberOfHeaters == 1 && roomFigures.AverageTemperature == 22.5 && roomFigures.TargetTemperature == 21
                    && placeFigures.NumberOfRooms == 1 && placeFigures.NumberOfHeaters == 1 && placeFigures.AverageTemperature == 22.5;
            }));
        }

        [Fact]
        public async Task DeletingARoomAndAPlace_DeletesTheirHeaters()
        {
            var (place, room) = await PlaceWithRoomAsync("Shed");
            var (device, _) = await HeaterInAsync(room, "Shed heater");
            // A second room keeps the place non-empty after the first room is deleted. The room
            // list can then be checked to hold exactly "Loft", and the place delete still has a
            // room to cascade to.
            var secondRoom = await Places.CreateRoom("Loft", new PlaceInfoModel(place));
            // The reload that the heater's subscription starts is let finish first: a group list read before
            // the delete can bring the room back into the store for good.
            await CloudFixture.QuietAsync();

            // Deleting the room raises HeaterDeleted for its heater, after which the heater's
            // device is gone from the cloud's device list.
            await CloudFixture.WaitForAsync<HeaterDeletedEventArgs>(h => Places.HeaterDeleted += h, h => Places.HeaterDeleted -= h,
                e => e.Heater.Id == device.Id, () => Places.CascadeDeleteRoomAsync(room.ToModel()));
            Assert.DoesNotContain(await Sdk.GetDevicesAsync(), d => d.UserDeviceId == device.UserDeviceId);
            Assert.True(await SettlesAsync(async () => (await Places.GetBrasaviaGroupsAsync(place.GroupId)).Select(r => r.Name).SequenceEqual(new[] { "Loft" })), "rooms");
            // No heater remains stored under the deleted room's id.
            Assert.True(await SettlesAsync(async () => !(await Places.GetHeatersAsync(room.GroupId)).Any()), "heaters");

            // The place delete is awaited through HouseDeleted. Afterwards the cloud's group list
            // holds neither the place nor the remaining Loft room.
            await CloudFixture.WaitForAsync<HouseDeletedEventArgs>(h => Places.HouseDeleted += h, h => Places.HouseDeleted -= h,
                e => true, () => Places.CascadeDeletePlaceAsync(new PlaceInfoModel(place)));
            var cloud = await CloudFixture.WaitForAsync<GroupsUpdatedEventArgs>(h => Sdk.GroupsUpdated += h, h => Sdk.GroupsUpdated -= h,
                e => true, () => Sdk.GetGroupsAsync());
            Assert.DoesNotContain(cloud.UpdatedGroups, g => g.GroupId == place.GroupId || g.GroupId == secondRoom.GroupId);
        }

        [Fact]
        public async Task DefaultWeekAndDayPrograms_AreCreatedForAPlaceAndItsRooms()
        {
            var (place, room) = await PlaceWithRoomAsync("Villa");

            // A new place gets three default week programs, in the order Work, Home, Away. A new
            // room gets the same three under its own ZoneId.
            var placePrograms = (await Places.GetWeekPrograms(new PlaceInfoModel(place))).ToList();
            Assert.Equal(new[] { "DefaultWeekNameWork", "DefaultWeekNameHome", "DefaultWeekNameAway" }, placePrograms.Select(p => p.Name));

            var roomPrograms = (await Places.GetWeekPrograms(new RoomInfoModel(room))).ToList();
            Assert.Equal(placePrograms.Select(p => p.Name), roomPrograms.Select(p => p.Name));
            Assert.All(roomPrograms, p => Assert.Equal(room.Id, p.ZoneId));

            // The day programs on offer for a room's week program include the default work and
            // home days.
            var dayPrograms = (await Places.GetAvailableDayPrograms(roomPrograms[0])).Select(d => d.Name).ToList();
            Assert.Contains("DefaultDayNameWork", dayPrograms);
            Assert.Contains("DefaultDayNameHome", dayPrograms);
        }

        [Fact]
        public async Task AWeekProgramInUse_CannotBeDeleted()
        {
            var (place, _) = await PlaceWithRoomAsync("Manor");
            var placeInfo = new PlaceInfoModel(place);
            var programs = (await Places.GetWeekPrograms(placeInfo)).ToList();

            // Puts programs[1], the home week, in use on the place.
            await Places.SetProgramOnPlace(placeInfo, programs[1].Id);

            // The accept command runs on a pool thread started before the delete, so it can answer
            // the refusal alert while DeleteWeekProgram is awaited. Awaiting it afterwards
            // surfaces any failure of that command.
            var answered = Task.Run(() => _cloud.Screen.Command("accept"));
            Assert.False(await Places.DeleteWeekProgram(programs[1].Id));
            await answered;
            // A program that is added and never set anywhere can be deleted, and is then no longer
            // listed.
            var unused = await Places.AddWeekProgram("Holiday", placeInfo);
            Assert.True(await Places.DeleteWeekProgram(unused.Id));
            Assert.DoesNotContain(await Places.GetWeekPrograms(placeInfo), p => p.Id == unused.Id);
        }

        [Fact]
        public async Task ProgramsAndTargets_SetOnARoom_ReachItsHeaters()
        {
            var (place, room) = await PlaceWithRoomAsync("Lodge");
            var (device, heater) = await HeaterInAsync(room, "Lodge heater");
            // The room info is built from the stored room rather than from the creation result,
            // after HeaterInAsync's reload has brought the heater under it.
            var roomInfo = new RoomInfoModel((await Places.GetBrasaviaGroupsAsync(place.GroupId)).Single());
            var programs = (await Places.GetWeekPrograms(new PlaceInfoModel(place))).ToList();

            // Setting programs[2], the away week, on the room sends it to the heater's WeekProgram
            // property. It arrives as JSON with the program name and seven days.
            await Places.SetProgramOnRoom(roomInfo, programs[2].Id);
            var sent = JObject.Parse(await _cloud.CloudValueAsync(device, "WeekProgram"));
            Assert.Equal("DefaultWeekNameAway", (string)sent["Name"]);
            Assert.Equal(7, ((JArray)sent["Days"]).Count);

            // The target temperature reaches the heater's property as the string "23.5".
            await Places.SetTargetTemperatureOnRoom(roomInfo, new List<HeaterInfoModel> { new HeaterInfoModel(heater) }, 23.5);
            Assert.Equal("23.5", await _cloud.CloudValueAsync(device, "TargetTemperature"));
        }

        [Fact]
        public async Task PlacePrograms_SetAndAdded_ReachTheGroupAndEveryRoom()
        {
            var (place, _) = await PlaceWithRoomAsync("Estate");
            var programs = (await Places.GetWeekPrograms(new PlaceInfoModel(place))).ToList();

            // The place's update carries the name of the program set, not the one the place model held.
            await CloudFixture.WaitForAsync<HouseUpdatedEventArgs>(h => Places.HouseUpdated += h, h => Places.HouseUpdated -= h,
                e => e.House.GroupId == place.GroupId && e.House.SelectedWeekProgramName == "DefaultWeekNameHome",
                () => Places.SetProgramOnPlace(new PlaceInfoModel(place), programs[1].Id));

            // A room without day programs yet does not keep the rooms after it from the new program.
            var (other, _) = await PlaceWithRoomAsync("Priory");
            // A second room gives the other place two rooms, so the added program has to reach
            // rooms[1] past the room listed before it.
            await Places.CreateRoom("Priory wing", new PlaceInfoModel(other));
            var rooms = (await Places.GetBrasaviaGroupsAsync(other.GroupId)).ToList();
            // rooms[1]'s programs are read once before the add and again after it, when the
            // place's new Holiday program must be listed.
            await Places.GetWeekPrograms(new RoomInfoModel(rooms[1]));
            await Places.AddWeekProgram("Holiday", new PlaceInfoModel(other));
            Assert.Contains(await Places.GetWeekPrograms(new RoomInfoModel(rooms[1])), p => p.Name == "Holiday");
        }

        [Fact]
        public async Task AnActiveHeaterWithoutProgram_CountsInItsRoomFigures()
        {
            var (place, room) = await PlaceWithRoomAsync("Mill");
            // The heater goes straight into the local store, bypassing the cloud, with no week
            // program and a target of 24.
            var store = Places.Container.GetInstance<IAsyncRepository<HeaterModel>>();
            var heater = new HeaterModel { Id = "990012", UserDeviceId = 990012, Name = "Mill heater", ParentId = room.GroupId,
                State = DeviceState.OK, Mode = HeaterMode.Active, TargetTemperature = 24, CurrentWeekProgramId = null };
            await store.InsertAsync(heater);
            try
            {
                // Recomputes the room's figures from the store. They must count the active heater
                // and take its 24 as the room target even though it has no program.
                await Places.RequestUpdateCalculations(room.GroupId);
                var figures = (await Places.GetBrasaviaGroupsAsync(place.GroupId)).Single();
                Assert.Equal(1, figures.NumberOfHeaters);
                Assert.Equal(24, figures.TargetTemperature);
            }
            finally
            {
                // Removed in finally so the shared store does not carry this heater into later
                // tests.
                await store.DeleteAsync(heater);
            }
        }
    }
}
