/*
 * Exercises the SDK's FenlaRoManager against the shared fixture's cloud, signed in as the user
 * that the fixture signed in. The tests cover sign-in and sign-out, devices, groups and their
 * local cache, device data and push updates, property writes and method calls, the terms, and
 * calls made without internet. Devices are linked as a heater links them: each is created in the
 * cloud, registered through the fixture with an introspect and values, and reloaded until the push
 * channel has subscribed to it. DeleteInTheCloudAsync changes only the cloud, so tests can see
 * what the SDK does when its cache and the cloud disagree. Events are awaited with WaitForAsync,
 * which subscribes before making the call that should raise them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartHeater.Tests
{
    [Collection("Cloud")]
    public class FenlaRoManagerTests
    {
        /// <summary>
        /// Introspect and Data both use this one interface name, so the values that Data pushes
        /// land on the properties that Introspect declares.
        /// </summary>
        private const string Interface = "com.example.thermostat";
        private readonly CloudFixture _cloud;
        private static FenlaRoManager Sdk => FenlaRoManager.Current;

        public FenlaRoManagerTests(CloudFixture cloud)
        {
            _cloud = cloud;
        }

        /// <summary>
        /// The access values decide what the SDK reports as writable: target is readwrite and
        /// current is read only, as the property test checks. enable_notify is the method that the
        /// method-call test invokes.
        /// </summary>
        private static JObject Introspect() => JObject.Parse(@"{""interfaces"":[{""name"":""" + Interface + @""",""secure"":false,
            ""properties"":[{""name"":""target"",""access"":""readwrite"",""type"":""d""},{""name"":""current"",""access"":""read"",""type"":""d""}],
            ""methods"":[{""name"":""enable_notify""}]}]}");

        /// <summary>
        /// Values are written as JSON strings, and the SDK hands them back as strings.
        /// </summary>
        private static JObject Data(string target, string current) => JObject.Parse(@"{""interfaces"":[{""name"":""" + Interface + @""",
            ""properties"":[{""name"":""target"",""value"":""" + target + @"""},{""name"":""current"",""value"":""" + current + @"""}]}]}");

        /// <summary>
        /// The token from CreateNewDevice is what the registration presents to link the heater to
        /// this device.
        /// </summary>
        private async Task<DeviceModel> LinkedDeviceAsync(string name)
        {
            var device = await Sdk.CreateNewDevice(name);
            await _cloud.RegisterHeaterAsync(device.Token, "0a1b2c3d4e5f", Introspect(), Data("21", "19.5"));
            // Push updates reach a device once it is subscribed, which follows the reload.
            await CloudFixture.WaitForAsync<DeviceDataSubscribedEventArgs>(h => Sdk.DeviceDataSubscribed += h, h => Sdk.DeviceDataSubscribed -= h,
                e => e.DeviceId == device.Id, () => Sdk.GetDevicesAsync());
            // The device is read back from the cache, whose copy carries what the registration
            // added, such as the OK state and the MAC as DeviceUID.
            return (await Sdk.GetCachedDevicesAsync()).Single(d => d.UserDeviceId == device.UserDeviceId);
        }

        /// <summary>
        /// Removes a group or device in the cloud only, as another phone of the user would, so that the local
        /// cache still holds it.
        /// </summary>
        private async Task DeleteInTheCloudAsync(string path)
        {
            // The path is relative to api/, and the request is authorized with the signed-in
            // user's token, as the SDK's own calls are.
            using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, _cloud.Url + "api/" + path))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Sdk.Preferences.AuthenticationToken);
                (await _cloud.Http.SendAsync(request)).EnsureSuccessStatusCode();
            }
        }

        [Fact]
        public async Task SignIn_StoresTokenAndEmail_AndSignedOutCallsAreRefused()
        {
            Assert.False(string.IsNullOrEmpty(Sdk.Preferences.AuthenticationToken));
            Assert.Equal("alice@example.com", Sdk.Preferences.EMail);
            // An ErrorCode of 0 means the stored token was verified.
            Assert.Equal(0, (await Sdk.Authentication.TryGetIsAuthenticatedAsync()).ErrorCode);

            var changes = new System.Collections.Generic.List<bool>();
            EventHandler<AuthenticationChangedEventArgs> record = (s, e) => changes.Add(e.IsAuthenticated);
            Sdk.AuthenticatedChanged += record;
            try
            {
                await Sdk.Authentication.LogoutAsync();
                Assert.Null(Sdk.Preferences.AuthenticationToken);
                // With no token stored, verification answers with a non-zero error code, and SDK
                // calls are refused with NotAuthorizedException.
                Assert.NotEqual(0, (await Sdk.Authentication.TryGetIsAuthenticatedAsync()).ErrorCode);
                await Assert.ThrowsAsync<NotAuthorizedException>(() => Sdk.CreateNewDevice("refused"));
            }
            finally
            {
                // The app shows its sign-in page on the logout; the user signs in there.
                _cloud.Screen.Command("tap Sign in");
                // The wait covers both changes: false from the logout, then true from the sign-in
                // done on the screen.
                await CloudFixture.EventuallyAsync(() => changes.Count >= 2);
                Sdk.AuthenticatedChanged -= record;
            }
            // Exactly two changes were raised, and in this order.
            Assert.Equal(new[] { false, true }, changes);
        }

        [Fact]
        public async Task SignInAsSomeoneElse_ANewAccountClientReadsTheirEmail()
        {
            // Each call builds a new client from the SDK's own services and preferences, so it
            // reads the email for whatever token the preferences hold at that moment.
            AccountClient NewClient() => new AccountClient(Sdk.Container.GetInstance<IAPIClientProvider>(),
                Sdk.Container.GetInstance<IReachabilityProvider>(), Sdk.Logging, Sdk.Preferences);
            var alice = Sdk.Preferences.AuthenticationToken;
            Assert.Equal("alice@example.com", await NewClient().GetEmailAsync());

            // Bob's token is fetched directly from auth/token, the same request the sign-in
            // provider makes.
            var response = await _cloud.Http.PostAsync(_cloud.Url + "auth/token",
                new System.Net.Http.StringContent(@"{""name"":""bob"",""email"":""bob@example.org""}", System.Text.Encoding.UTF8, "application/json"));
            Sdk.Preferences.AuthenticationToken = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["token"];
            try
            {
                Assert.Equal("bob@example.org", await NewClient().GetEmailAsync());
            }
            finally
            {
                // Alice's token is restored so that the tests after this one stay signed in as
                // her.
                Sdk.Preferences.AuthenticationToken = alice;
            }
        }

        /// <summary>
        /// This provider answers every sign-in and every verification with error code 3.
        /// </summary>
        private class RefusingProvider : IAuthenticationProvider
        {
            public Task<AuthenticationResultCarrier> AuthenticateAsync(string policy) =>
                Task.FromResult(new AuthenticationResultCarrier { ErrorCode = 3, ErrorMessage = "refused" });
            public Task<AuthenticationResultCarrier> TryVerifyAuthenticated(string policy) => AuthenticateAsync(policy);
            public Task LogoutAsync() => Task.CompletedTask;
        }

        [Fact]
        public async Task SignIn_RefusedWithAnErrorCode_ReportsSignedOut()
        {
            // The preferences live in memory and hold an earlier token, so the test can see that
            // token cleared without touching the SDK's own stored preferences.
            var preferences = new PreferenceService(new Repository<PreferenceModel>(new MemoryDictionaryProvider())) { AuthenticationToken = "earlier" };
            var authentication = new AuthenticationService(new RefusingProvider(), null, preferences, Sdk.Logging);
            bool? reported = null;
            authentication.AuthenticatedChanged += (s, e) => reported = e.IsAuthenticated;

            await authentication.AuthenticateAsync("B2C_1_FenlaRoSignin");

            // A refused sign-in reports the user as signed out and clears the token left from
            // before.
            Assert.False(reported);
            Assert.True(string.IsNullOrEmpty(preferences.AuthenticationToken));
        }

        [Fact]
        public async Task Devices_AreCreatedRenamedAndDeletedInTheCloud()
        {
            var device = await Sdk.CreateNewDevice("Hall");
            Assert.False(string.IsNullOrEmpty(device.Token));
            // A new device has its token at once but waits for a heater to register with it.
            Assert.Equal(DeviceState.WaitingForDevice, device.State);

            device.Name = "Hallway";
            await Sdk.UpdateDeviceNameAsync(device);
            // The new name is read back through GetDevicesAsync, which returns the cloud's list.
            Assert.Equal("Hallway", (await Sdk.GetDevicesAsync()).Single(d => d.UserDeviceId == device.UserDeviceId).Name);

            // DeviceDeleted is subscribed before the delete starts, and the device is then gone
            // from both the cloud list and the cache.
            var deleted = await CloudFixture.WaitForAsync<DeviceDeletedEventArgs>(h => Sdk.DeviceDeleted += h, h => Sdk.DeviceDeleted -= h,
                e => e.Device.UserDeviceId == device.UserDeviceId, () => Sdk.DeleteDeviceAsync(device));
            Assert.DoesNotContain(await Sdk.GetDevicesAsync(), d => d.UserDeviceId == device.UserDeviceId);
            Assert.DoesNotContain(await Sdk.GetCachedDevicesAsync(), d => d.UserDeviceId == device.UserDeviceId);
        }

        [Fact]
        public async Task Groups_AreCreatedWithParentsRenamedFilledAndDeleted()
        {
            var home = await Sdk.AddNewGroup("Home", null);
            var kitchen = await Sdk.AddNewGroup("Kitchen", home);
            // A group created with a parent carries that parent's id.
            Assert.Equal(home.GroupId, kitchen.ParentId);

            kitchen.GroupName = "Kitchen 1";
            await Sdk.UpdateGroupNameAsync(kitchen);
            var device = await Sdk.CreateNewDevice("Oven side");
            await Sdk.AddDeviceToGroupAsync(kitchen, device);

            // Refreshing the groups raises GroupsUpdated with the cloud's groups, and the kitchen
            // in it has its new name, its parent and the one added device.
            var updated = await CloudFixture.WaitForAsync<GroupsUpdatedEventArgs>(h => Sdk.GroupsUpdated += h, h => Sdk.GroupsUpdated -= h,
                e => true, () => Sdk.GetGroupsAsync());
            var cloudKitchen = updated.UpdatedGroups.Single(g => g.GroupId == kitchen.GroupId);
            Assert.Equal("Kitchen 1", cloudKitchen.GroupName);
            Assert.Equal(home.GroupId, cloudKitchen.ParentId);
            Assert.Equal(new[] { device.UserDeviceId }, cloudKitchen.DeviceIds);
            // The refresh also updated the cached copy of the group.
            Assert.Equal("Kitchen 1", (await Sdk.GetCachedGroupAsync(kitchen.GroupId)).GroupName);

            await CloudFixture.WaitForAsync<GroupDeletedEventArgs>(h => Sdk.GroupDeleted += h, h => Sdk.GroupDeleted -= h,
                e => e.Group.GroupId == kitchen.GroupId, () => Sdk.DeleteGroupAsync(kitchen));
            updated = await CloudFixture.WaitForAsync<GroupsUpdatedEventArgs>(h => Sdk.GroupsUpdated += h, h => Sdk.GroupsUpdated -= h,
                e => true, () => Sdk.GetGroupsAsync());
            Assert.DoesNotContain(updated.UpdatedGroups, g => g.GroupId == kitchen.GroupId);
            // After the group is deleted, the cached device no longer points to it.
            Assert.Null((await Sdk.GetCachedDevicesAsync()).Single(d => d.UserDeviceId == device.UserDeviceId).GroupId);
        }

        [Fact]
        public async Task GroupCalls_TheCloudRefuses_FailAndLeaveTheCache_AndDeviceCallsKeepTheCachedDevice()
        {
            var groups = Sdk.Container.GetInstance<IGroupService>();
            var gone = await Sdk.AddNewGroup("Gone", null);
            var room = await Sdk.AddNewGroup("Den", null);
            var device = await Sdk.CreateNewDevice("Den heater");

            // The app hands over its own copy of the device; the cached one keeps what the copy lacks.
            await Sdk.AddDeviceToGroupAsync(room, new DeviceModel { Id = device.Id, UserDeviceId = device.UserDeviceId, Name = device.Name });
            var cached = (await Sdk.GetCachedDevicesAsync()).Single(d => d.UserDeviceId == device.UserDeviceId);
            Assert.Equal(room.GroupId, cached.GroupId);
            Assert.Equal(device.Token, cached.Token);

            await DeleteInTheCloudAsync("v1/groups/" + gone.GroupId);
            gone.GroupName = "Gone renamed";
            // A rename of a group that exists only in the cache fails, and the cache keeps the old
            // name.
            await Assert.ThrowsAnyAsync<Exception>(() => Sdk.UpdateGroupNameAsync(gone));
            Assert.Equal("Gone", (await Sdk.GetCachedGroupAsync(gone.GroupId)).GroupName);
            // Adding a device to that group also fails, and the cached group does not list the
            // device.
            await Assert.ThrowsAnyAsync<Exception>(() => Sdk.AddDeviceToGroupAsync(gone, device));
            await DeleteInTheCloudAsync("v1/groups/" + room.GroupId);
            // Removing a device from a group that was deleted in the cloud fails, and the cached
            // device stays in that group.
            await Assert.ThrowsAnyAsync<Exception>(() => groups.RemoveDeviceFromGroup(room, device));
            Assert.Equal(room.GroupId, (await Sdk.GetCachedDevicesAsync()).Single(d => d.UserDeviceId == device.UserDeviceId).GroupId);
            Assert.DoesNotContain(device.UserDeviceId, (await Sdk.GetCachedGroupAsync(gone.GroupId)).DeviceIds);

            // A device that is not in the local cache leaves its group in the cloud and in the cached group.
            var hall = await Sdk.AddNewGroup("Hall", null);
            var other = await Sdk.CreateNewDevice("Hall heater");
            await Sdk.AddDeviceToGroupAsync(hall, other);
            // The device is removed from the local cache only; removing it from the group then
            // still succeeds in the cloud and in the cached group.
            await Sdk.Container.GetInstance<IAsyncRepository<DeviceModel>>().DeleteAsync(other);
            await groups.RemoveDeviceFromGroup(hall, other);
            Assert.DoesNotContain(other.UserDeviceId, (await Sdk.GetCachedGroupAsync(hall.GroupId)).DeviceIds);
        }

        [Fact]
        public async Task GroupRefreshes_CalledCloseTogether_RunOneAfterTheOther()
        {
            var stale = await Sdk.AddNewGroup("Stale", null);
            // The group now exists only in the cache, so the next refresh has to remove it.
            await DeleteInTheCloudAsync("v1/groups/" + stale.GroupId);
            var deleted = 0;
            var updated = 0;
            EventHandler<GroupDeletedEventArgs> onDeleted = (s, e) => { if (e.Group.GroupId == stale.GroupId) deleted++; };
            EventHandler<GroupsUpdatedEventArgs> onUpdated = (s, e) => updated++;
            Sdk.GroupDeleted += onDeleted;
            Sdk.GroupsUpdated += onUpdated;
            try
            {
                await Sdk.GetGroupsAsync();
                await Sdk.GetGroupsAsync();
                // Two refreshes are started back to back, and the test waits until both have
                // raised GroupsUpdated.
                await CloudFixture.EventuallyAsync(() => updated >= 2);
            }
            finally
            {
                Sdk.GroupDeleted -= onDeleted;
                Sdk.GroupsUpdated -= onUpdated;
            }
            Assert.Equal(2, updated);
            // The stale group was deleted once, since the second refresh found it already gone
            // from the cache.
            Assert.Equal(1, deleted);
            Assert.Null(await Sdk.GetCachedGroupAsync(stale.GroupId));
        }

        [Fact]
        public void Group_MovedToTheTopLevel_LosesItsParent()
        {
            var group = new GroupModel(new GroupCarrier { GroupId = 7, GroupName = "Kitchen", ParentId = 3 });

            // The second carrier sets no ParentId, and updating from it clears the parent of 3
            // instead of keeping it.
            group.UpdateFromModel(new GroupCarrier { GroupId = 7, GroupName = "Kitchen" });

            Assert.Null(group.ParentId);
        }

        [Fact]
        public async Task DeviceData_IsReadFromTheIntrospectAndPushedUpdatesReachDeviceUpdated()
        {
            var device = await LinkedDeviceAsync("Bedroom");
            // Registration moved the device to OK and stored the MAC it sent as DeviceUID.
            Assert.Equal(DeviceState.OK, device.State);
            Assert.Equal("0a1b2c3d4e5f", device.DeviceUID);

            var properties = (await Sdk.GetDevicePropertiesAsync(device)).ToList();
            Assert.Equal("21", properties.Single(p => p.Name == "target").Value);
            Assert.True(properties.Single(p => p.Name == "target").CanWrite);
            Assert.False(properties.Single(p => p.Name == "current").CanWrite);
            // Target, the first writable property, is reported as the default.
            Assert.Equal("target", (await Sdk.GetDefaultPropertyAsync(device)).Name);

            // The match waits for this device's current value of 20.5, which skips updates raised
            // for other devices or by earlier values.
            var pushed = await CloudFixture.WaitForAsync<DeviceUpdatedEventArgs>(h => Sdk.DeviceUpdated += h, h => Sdk.DeviceUpdated -= h,
                e => e.Device.UserDeviceId == device.UserDeviceId && e.Properties.Any(p => p.Name == "current" && p.Value == "20.5"),
                () => _cloud.PostHeaterDataAsync(device.Token, Data("21", "20.5")));
            // The pushed value is also what the properties read afterwards return.
            Assert.Equal("20.5", (await Sdk.GetDevicePropertiesAsync(pushed.Device)).Single(p => p.Name == "current").Value);
        }

        [Fact]
        public async Task PushConnection_CutAndBack_RaisesReconnectedOnlyOnceConnectedAgain()
        {
            // A loopback relay to the cloud whose connections can be cut and which, while closed, drops new ones.
            var cloud = new Uri(_cloud.Url);
            // The relay listens on a free loopback port and forwards each connection to the cloud.
            var relay = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            relay.Start();
            var open = new System.Collections.Generic.List<System.Net.Sockets.TcpClient>();
            var closed = false;
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var inbound = await relay.AcceptTcpClientAsync();
                    // While closed is set, new connections are dropped, so the client cannot
                    // reconnect until the relay is reopened.
                    if (closed) { inbound.Dispose(); continue; }
                    var outbound = new System.Net.Sockets.TcpClient();
                    await outbound.ConnectAsync(cloud.Host, cloud.Port);
                    lock (open) open.AddRange(new[] { inbound, outbound });
                    // Each direction is copied on its own task, and when one side ends the other
                    // side is disposed, which cuts the whole connection.
                    _ = inbound.GetStream().CopyToAsync(outbound.GetStream()).ContinueWith(t => outbound.Dispose());
                    _ = outbound.GetStream().CopyToAsync(inbound.GetStream()).ContinueWith(t => inbound.Dispose());
                }
            });
            // A separate client is built from the SDK's services, so cutting its connection leaves
            // the SDK's own push connection untouched.
            var client = new DeviceDataClient(Sdk.Container.GetInstance<IAuthenticationService>(), Sdk.Preferences, Sdk.Logging, Sdk.Container.GetInstance<ITaskProvider>());
            var reconnected = new System.Collections.Generic.List<bool>();
            // Each Reconnected records whether the relay was still closed; a true would mean a
            // reconnection was reported while connections were still being dropped.
            client.Reconnected += (s, e) => reconnected.Add(closed);
            var url = Constants.BaseProdServiceUrl;
            // The client connects through the relay; the cloud's address is restored in finally
            // for the other tests.
            Constants.BaseProdServiceUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)relay.LocalEndpoint).Port + "/";
            try
            {
                await client.StartDeviceNotificationUpdatesAsync(new int[0]);
                closed = true;
                lock (open) open.ForEach(c => c.Dispose());
                // For three seconds every attempt to reconnect is dropped.
                await Task.Delay(3000);
                closed = false;
                await CloudFixture.EventuallyAsync(() => reconnected.Count > 0);
                // Exactly one Reconnected was raised, and only after the relay had reopened.
                Assert.Equal(new[] { false }, reconnected);
            }
            finally
            {
                Constants.BaseProdServiceUrl = url;
                await client.StopDeviceNotificationUpdatesAsync(new int[0]);
                relay.Stop();
            }
        }

        [Fact]
        public async Task WritesAndMethodCalls_ReachTheCloudAndComeBackPushed()
        {
            var device = await LinkedDeviceAsync("Study");

            // The first write reports true; writing the same value again reports false.
            Assert.True(await Sdk.UpdateDevicePropertyValueAsync(device, "target", "23.5"));
            Assert.False(await Sdk.UpdateDevicePropertyValueAsync(device, "target", "23.5"));
            // A read-only property throws InvalidOperationException, and an unknown property
            // throws ArgumentException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => Sdk.UpdateDevicePropertyValueAsync(device, "current", "30"));
            await Assert.ThrowsAsync<ArgumentException>(() => Sdk.UpdateDevicePropertyValueAsync(device, "missing", "1"));

            // The update pushed after the method call carries the target written above.
            var pushed = await CloudFixture.WaitForAsync<DeviceUpdatedEventArgs>(h => Sdk.DeviceUpdated += h, h => Sdk.DeviceUpdated -= h,
                e => e.Device.UserDeviceId == device.UserDeviceId,
                () => Sdk.CallDeviceMethodAsync(device, Interface, "enable_notify", 300));
            Assert.Equal("23.5", pushed.Properties.Single(p => p.Name == "target").Value);

            var series = (await Sdk.GetTimeSeriesAsync(device, Interface, "target", DateTimePeriod.Last24Hour)).Select(p => p.Value).ToList();
            // The series holds the registered value followed by the written one, in that order.
            Assert.Equal(new[] { "21", "23.5" }, series);
        }

        [Fact]
        public async Task PropertyWrites_AreCachedAndRaisedBeforeTheyReturn_AndAFailedSendIsNeitherCachedNorRaised()
        {
            var device = await LinkedDeviceAsync("Porch");
            var raised = new System.Collections.Concurrent.ConcurrentQueue<DevicePropertyModel>();
            // Each update for this device enqueues its default property, which is target.
            EventHandler<DeviceUpdatedEventArgs> onUpdated = (s, e) => { if (e.Device.UserDeviceId == device.UserDeviceId) raised.Enqueue(e.DefaultProperty); };
            Func<Task<System.Collections.Generic.List<DevicePropertyModel>>> targets = async () =>
                (await Sdk.GetDevicePropertiesAsync(device)).Where(p => p.Name == "target").ToList();
            Sdk.DeviceUpdated += onUpdated;
            try
            {
                Assert.True(await Sdk.UpdateDevicePropertyValueAsync(device, "target", "22"));
                // The update was raised before the write returned, and it still shows the value as
                // waiting for the heater's answer.
                Assert.Contains(raised, p => p.Value == "22" && p.IsWaitingForResponse);
                // The cloud pushes the value back to the device.
                await CloudFixture.EventuallyAsync(async () => (await targets()).All(p => !p.IsWaitingForResponse));

                // The heater's device is gone from the cloud, so the send fails.
                await DeleteInTheCloudAsync("devices/" + device.UserDeviceId);
                // With the device deleted in the cloud, the write reports false and raises nothing
                // for the new value.
                Assert.False(await Sdk.UpdateDevicePropertyValueAsync(device, "target", "24"));
                Assert.DoesNotContain(raised, p => p.Value == "24");
            }
            finally
            {
                Sdk.DeviceUpdated -= onUpdated;
            }
            // Every cached target entry keeps 22 and is no longer waiting, so the failed send
            // changed nothing in the cache.
            Assert.All(await targets(), p => Assert.Equal(("22", false), (p.Value, p.IsWaitingForResponse)));
        }

        [Fact]
        public async Task DataRefreshes_RunAgainAfterOneFailed_AndAPushForAnUncachedDeviceIsDropped()
        {
            var data = Sdk.Container.GetInstance<IDeviceDataService>();
            var attic = await LinkedDeviceAsync("Attic");
            var cellar = await LinkedDeviceAsync("Cellar");

            // A device without its cache id cannot be stored, so its refresh fails; the next one runs.
            await Assert.ThrowsAnyAsync<Exception>(() => data.UpdateDataValuesAsync(new DeviceModel { UserDeviceId = attic.UserDeviceId }));
            await data.UpdateDataValuesAsync(attic);

            // A push for a device that is no longer in the local cache is dropped; later pushes still arrive.
            await Sdk.Container.GetInstance<IAsyncRepository<DeviceModel>>().DeleteAsync(attic);
            // The push for attic arrives after attic has left the cache, so it is dropped.
            await _cloud.PostHeaterDataAsync(attic.Token, Data("21", "18"));
            // A later push for cellar still reaches DeviceUpdated, so dropping the earlier one did
            // not stop the push channel.
            var pushed = await CloudFixture.WaitForAsync<DeviceUpdatedEventArgs>(h => Sdk.DeviceUpdated += h, h => Sdk.DeviceUpdated -= h,
                e => e.Device.UserDeviceId == cellar.UserDeviceId && e.Properties.Any(p => p.Name == "current" && p.Value == "17.5"),
                () => _cloud.PostHeaterDataAsync(cellar.Token, Data("21", "17.5")));
            Assert.Equal("17.5", pushed.Properties.Single(p => p.Name == "current").Value);
            // The phone's UI thread writes (and a phone crashes on) what a handler throws at it.
            Assert.DoesNotContain("! Device with id " + attic.Id + " not found.", _cloud.Output.ToString());
        }

        [Fact]
        public async Task Terms_AreFetchedDecodedCheckedAcceptedAndRejected()
        {
            var terms = Sdk.Container.GetInstance<ITermsService>();

            Assert.Contains("terms and conditions", await terms.GetDecodedTermsConditions());
            Assert.Contains("privacy policy", await terms.GetDecodedPrivacyPolicy());
            // Check is true because the fixture accepted the terms at sign-in; the test ends with
            // them accepted again for the tests that follow.
            Assert.True(await terms.Check());
            Assert.True(await terms.Reject());
            Assert.False(await terms.Check());
            Assert.True(await terms.Accept());
            Assert.True(await terms.Check());
        }

        [Fact]
        public async Task Terms_ThatCannotBeFetched_AreAnsweredFalseAndFetchedAgainLater()
        {
            // The service is created new, so the fetch made under the bad token is its first.
            var terms = new FenlaRo.SDK.Services.TermsService();
            var token = Sdk.Preferences.AuthenticationToken;
            // With a token the cloud refuses, every call answers false or null instead of
            // throwing.
            Sdk.Preferences.AuthenticationToken = "not-a-token";
            try
            {
                Assert.False(await terms.Check());
                Assert.False(await terms.Accept());
                Assert.False(await terms.Reject());
                Assert.Null(await terms.GetDecodedTermsConditions());
                Assert.Null(await terms.GetDecodedPrivacyPolicy());
            }
            finally
            {
                Sdk.Preferences.AuthenticationToken = token;
            }
            // Once the token is restored, the same instance fetches the terms again and succeeds,
            // so the failed fetch was not kept.
            Assert.Contains("terms and conditions", await terms.GetDecodedTermsConditions());
        }

        [Fact]
        public async Task WithoutInternet_CloudCallsFailAndTheCacheIsServed()
        {
            // The devices are counted before the switch so that the offline list can be compared
            // with them.
            var cached = (await Sdk.GetCachedDevicesAsync()).Count();
            HostSettings.InternetAvailable = false;
            try
            {
                Assert.False(Sdk.IsInternetAvailable);
                // Calls that need the cloud throw InternetNotAvailableException.
                await Assert.ThrowsAsync<InternetNotAvailableException>(() => Sdk.CreateNewDevice("offline"));
                // GetDevicesAsync falls back to the cache and returns the same number of devices.
                Assert.Equal(cached, (await Sdk.GetDevicesAsync()).Count());
            }
            finally
            {
                // Internet is restored in finally so that the tests after this one can reach the
                // cloud.
                HostSettings.InternetAvailable = true;
            }
        }
    }
}
