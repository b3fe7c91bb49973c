/*
 * Tests the repository layer over an in-memory dictionary provider that copies what it is given
 * and counts saves and clears. The synchronous repository is checked for keeping copies, saving
 * once per change and reloading from storage. The async wrapper is checked for passing each call
 * through. The preference service is checked for storing values as JSON text under the property's
 * name and for falling back to defaults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Services;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// Keeps each model's dictionary the way a platform's storage would, and counts what it is told.
    /// </summary>
    public class MemoryDictionaryProvider : IRepositoryDictionaryProvider
    {
        private readonly Dictionary<System.Type, object> _stored = new Dictionary<System.Type, object>();
        public int Saves, Clears;

        /// <summary>
        /// Hands back the stored dictionary itself. When the model type has nothing saved, it
        /// returns a new empty dictionary that is not stored.
        /// </summary>
        public Dictionary<string, TModel> GetDictionary<TModel>() =>
            _stored.TryGetValue(typeof(TModel), out var d) ? (Dictionary<string, TModel>)d : new Dictionary<string, TModel>();

        public void SetDictionary<TModel>(Dictionary<string, TModel> dictionary)
        {
            Saves++;
            // Copies the dictionary, so later changes to the caller's instance do not reach
            // storage without another save.
            _stored[typeof(TModel)] = new Dictionary<string, TModel>(dictionary);
        }

        public void ClearDictionary<TModel>()
        {
            Clears++;
            // Drops the model's dictionary entirely, so the next GetDictionary starts empty.
            _stored.Remove(typeof(TModel));
        }
    }

    public class RepositoryTests
    {
        [Fact]
        public void Repository_StoresCopiesAndSavesEveryChange()
        {
            var storage = new MemoryDictionaryProvider();
            var repo = new Repository<DeviceModel>(storage);
            var device = new DeviceModel { Id = "7", Name = "Kitchen", GroupId = 3 };

            repo.Insert(device);
            device.Name = "Changed";

            // The repository holds its own copy: changing the inserted object does not change what
            // is read back.
            Assert.Equal("Kitchen", repo.GetItemById("7").Name);
            Assert.Equal(3, repo.GetItemById("7").GroupId);
            Assert.Null(repo.GetItemById("8"));
            // A second repository over the same storage reads the saved item.
            Assert.Equal("Kitchen", new Repository<DeviceModel>(storage).GetItemById("7").Name);

            repo.Update(device);
            Assert.Equal("Changed", repo.GetItems().Single().Name);
            Assert.Single(repo.GetItems(d => d.GroupId == 3));

            repo.Delete(device);
            Assert.Equal(0, repo.GetCount());
            // Insert, update and delete each saved once, giving three saves.
            Assert.Equal(3, storage.Saves);

            repo.Insert(device);
            repo.CleanUpCache();
            Assert.Equal(1, storage.Clears);
            // CleanUpCache clears storage once, so a new repository finds nothing.
            Assert.Empty(new Repository<DeviceModel>(storage).GetItems());
        }

        [Fact]
        public async Task AsyncRepository_RunsEveryCallOnTheStore()
        {
            var repo = new AsyncRepository<GroupModel>(new Repository<GroupModel>(new MemoryDictionaryProvider()));

            await repo.InsertAsync(new GroupModel { Id = "1", GroupId = 1, GroupName = "Home", DeviceIds = new List<int> { 4, 5 } });
            await repo.InsertAsync(new GroupModel { Id = "2", GroupId = 2, GroupName = "Office", ParentId = 1 });

            Assert.Equal(new[] { 4, 5 }, (await repo.GetItemByIdAsync("1")).DeviceIds);
            Assert.Equal("Office", (await repo.GetItemsAsync(g => g.ParentId == 1)).Single().GroupName);
            Assert.Equal(2, await repo.GetCountAsync());

            // Deleting matches by Id alone; the other fields of the passed model are empty.
            await repo.DeleteAsync(new GroupModel { Id = "1" });
            Assert.Equal("2", (await repo.GetItemsAsync()).Single().Id);

            await repo.DeleteAllAsync();
            Assert.Equal(0, await repo.GetCountAsync());
        }

        [Fact]
        public void PreferenceService_StoresValuesAsJsonAndFallsBackToDefaults()
        {
            var repo = new Repository<PreferenceModel>(new MemoryDictionaryProvider());
            var preferences = new PreferenceService(repo);

            Assert.Equal(string.Empty, preferences.EMail);
            Assert.False(preferences.TestEnvironmentActivated);
            // Reading an unset preference writes its default back as JSON text.
            Assert.Equal("false", repo.GetItemById(nameof(preferences.TestEnvironmentActivated)).ValueAsJSON);

            preferences.EMail = "ab";
            preferences.WelcomeScreenDisplayed = true;
            // Strings are stored JSON-encoded, with quotes.
            Assert.Equal("\"ab\"", repo.GetItemById(nameof(preferences.EMail)).ValueAsJSON);
            Assert.Equal("ab", new PreferenceService(repo).EMail);
            Assert.True(preferences.WelcomeScreenDisplayed);

            // Text that is not valid JSON reads as the default and is overwritten with it.
            repo.Update(new PreferenceModel { Id = nameof(preferences.WelcomeScreenDisplayed), ValueAsJSON = "{not json" });
            Assert.False(preferences.WelcomeScreenDisplayed);
            Assert.Equal("false", repo.GetItemById(nameof(preferences.WelcomeScreenDisplayed)).ValueAsJSON);

            // A missing key takes its value from the factory; once 19.0 has been set, the stored
            // value wins.
            Assert.Equal(21.5, preferences.GetObjectForKey(() => 21.5, "Target"));
            preferences.SetObjectForKey(19.0, "Target");
            Assert.Equal(19.0, preferences.GetObjectForKey(() => 21.5, "Target"));
        }
    }
}
