/*
 * Keeps a local cache of groups and their device assignments in step with a remote group service,
 * and raises events on the main thread through the task provider. Reads return the cache at once.
 * GetGroupsAsync also starts a background refresh that fetches the server's groups, deletes cached
 * groups the server no longer has, reassigns cached devices and upserts each group. Write
 * operations call the remote client under a shared retry policy and then change the cache, except
 * DeleteGroupAsync, which changes the cache before the remote delete. The field holding the
 * running refresh is the only state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using Polly;

namespace FenlaRo.SDK.Services
{
    public class GroupService : IGroupService
    {
        private readonly IAsyncRepository<GroupModel> _groupRepository;
        private readonly IAsyncRepository<DeviceModel> _deviceRepository;
        private readonly INetworkService _networkService;
        private readonly IGroupClient _groupClient;
        private readonly ITaskProvider _taskProvider;

        /// <summary>
        /// Holds the background refresh started by GetGroupsAsync. The refresh sets it back to null
        /// in its finally block, so a non-null value means a refresh was started and may still be
        /// running.
        /// </summary>
        private Task _getUpdatedGroupsTask;

        public GroupService(IAsyncRepository<GroupModel> groupRepository, IAsyncRepository<DeviceModel> deviceRepository, INetworkService networkService, IGroupClient groupClient, ITaskProvider taskProvider) 
        {
            _groupRepository = groupRepository;
            _deviceRepository = deviceRepository;
            _networkService = networkService;
            _groupClient = groupClient;
            _taskProvider = taskProvider;
        }

        public event EventHandler<GroupDeletedEventArgs> GroupDeleted;
        public event EventHandler<GroupsUpdatedEventArgs> GroupsUpdated;
        public event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated;

        public async Task<IEnumerable<GroupModel>> GetCachedGroupsAsync()
        {
            // Sorts by GroupName on every call, so callers get a name-ordered list whatever order
            // the repository stores.
            return (await _groupRepository.GetItemsAsync()).OrderBy(d => d.GroupName);
        }

        public async Task<GroupModel> GetCachedGroupAsync(int groupId)
        {
            // The repository is keyed by string, so a group id of 42 is looked up as "42".
            return await _groupRepository.GetItemByIdAsync(groupId.ToString());
        }

        /// <summary>
        /// Returns the cached snapshot without waiting for the new refresh. Callers see the
        /// server's data only through the GroupsUpdated and GroupDeleted events the refresh raises.
        /// </summary>
        public async Task<IEnumerable<GroupModel>> GetGroupsAsync()
        {
            IEnumerable<GroupModel> cachedGroups = await GetCachedGroupsAsync();

            // Wait for a running update task, then start a new task
            // to retrieve updated groups from server
            if (_networkService.GetIsInternetAvailable())
            {
                // Waits for any refresh still held in this field before a new one replaces it, and
                // takes the snapshot again from the cache that refresh left.
                if (_getUpdatedGroupsTask != null)
                {
                    // WhenAny on a single task completes when that task ends, faulted or not, and
                    // does not rethrow its exception.
                    await Task.WhenAny(_getUpdatedGroupsTask);
                    cachedGroups = await GetCachedGroupsAsync();
                }

                // The refresh runs on the thread pool and closes over cachedGroups. That snapshot,
                // not the repository's current contents, decides which groups are deleted and
                // whether each server group is inserted or updated.
                _getUpdatedGroupsTask = Task.Run(async () =>
                {
                    try
                    {
                        // The policy retries only WebException, three times, waiting 2^attempt
                        // seconds. That makes four attempts in all, with pauses of 2, 4 and 8
                        // seconds.
                        await
                            Policy.Handle<WebException>().WaitAndRetryAsync(3, retryAttempt =>
                                TimeSpan.FromSeconds((Math.Pow(2, retryAttempt)))).ExecuteAsync
                                <IEnumerable<GroupCarrier>>(async () => await _groupClient.GetGroupsAsync())
                                .ContinueWith(async t =>
                                {
                                    // If the fetch failed, reading Result rethrows it, so the
                                    // continuation faults before any cache change.
                                    IEnumerable<GroupCarrier> updatedGroups = t.Result;

                                    // Remove existing groups from local cache if they don't exist on the server
                                    foreach (GroupModel cachedGroup in cachedGroups)
                                    {
                                        // A cached group is removed only when no server group
                                        // carries its id. An empty server list removes every
                                        // cached group.
                                        if (updatedGroups.All(g => g.GroupId != cachedGroup.GroupId))
                                        {
                                            // GroupDeleted is raised only when the cache delete
                                            // succeeded. On a fault, the faulted task is passed
                                            // through, so the await throws and ends the refresh.
                                            await _groupRepository.DeleteAsync(cachedGroup).ContinueWith(
                                                arg => arg.IsFaulted ? arg :
                                                    _taskProvider.ExecuteOnMainThreadAsync(
                                                        () =>
                                                            GroupDeleted?.Invoke(this,
                                                                new GroupDeletedEventArgs(cachedGroup)))).Unwrap();
                                        }
                                    }


                                    // Update all groups that exist on the server
                                    IEnumerable<DeviceModel> cachedDevices =
                                        await _deviceRepository.GetItemsAsync();

                                    // Collects every server group, changed or not, for the single
                                    // GroupsUpdated event.
                                    List<GroupModel> updatedGroupModels = new List<GroupModel>();
                                    foreach (GroupCarrier group in updatedGroups)
                                    {
                                        // Looks in the snapshot taken before the refresh, not in
                                        // the repository after the deletions above.
                                        GroupModel currentlyCachedGroup =
                                            cachedGroups.FirstOrDefault(cd => cd.GroupId == group.GroupId);

                                        GroupModel updatedGroupModel = new GroupModel(group);

                                        // Only devices already in the cache are reassigned. Server
                                        // ids with no cached device are skipped, and cached
                                        // devices not listed keep their previous GroupId.
                                        foreach (int id in group.Devices)
                                        {
                                            // Assign cached devices to the group
                                            DeviceModel deviceModel =
                                                cachedDevices.Where(d => d.UserDeviceId == id)
                                                    .FirstOrDefault();

                                            if (deviceModel != null)
                                            {
                                                deviceModel.GroupId = group.GroupId;
                                                await _deviceRepository.UpdateAsync(deviceModel);
                                            }
                                        }
                                        // A group absent from the snapshot is inserted; one
                                        // present is replaced with the server's version.
                                        if (currentlyCachedGroup == null)
                                            await _groupRepository.InsertAsync(updatedGroupModel);
                                        else
                                            await _groupRepository.UpdateAsync(updatedGroupModel);

                                        updatedGroupModels.Add(updatedGroupModel);
                                    }

                                    // Raised once, after all groups are written, and marshalled to
                                    // the main thread.
                                    await _taskProvider.ExecuteOnMainThreadAsync(() => GroupsUpdated?.Invoke(this,
                                        new GroupsUpdatedEventArgs(updatedGroupModels)));
                                }).Unwrap();
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                    finally
                    {
                        // Runs on success and on failure, so a later GetGroupsAsync does not wait
                        // on a finished refresh.
                        _getUpdatedGroupsTask = null;
                    }
                }).ContinueWith(t =>
                {
                    // Runs only when the refresh faulted. Reading Exception marks the failure
                    // observed, and nothing is rethrown to the caller.
                    foreach (Exception ex in t.Exception.Flatten().InnerExceptions) { }
                }, TaskContinuationOptions.OnlyOnFaulted);
            }

            // The caller gets the snapshot, re-read after any earlier refresh, not this refresh's
            // results.
            return cachedGroups;
        }

        /// <summary>
        /// Creates the group on the server, with the parent's GroupId when a parent is given,
        /// caches it and returns a model built from the server's reply.
        /// </summary>
        public async Task<GroupModel> CreateNewGroup(string name, GroupModel parentGroup = null)
        {
            
            // The retried delegate publishes its result here; TrySetResult keeps the first value
            // if it is called again.
            TaskCompletionSource<GroupModel> tcs = new TaskCompletionSource<GroupModel>();
             await Policy.Handle<WebException>().WaitAndRetryAsync(3, retryAttempt =>
                    TimeSpan.FromSeconds((Math.Pow(2, retryAttempt)))).ExecuteAsync(async () =>
                    {
                        GroupCarrier groupCarrier;
                        if (parentGroup == null)
                            groupCarrier = await _groupClient.NewGroupAsync(name);
                        else
                            groupCarrier = await _groupClient.NewGroupAsync(name, parentGroup.GroupId);

                        // A null reply is not cached.
                        if (groupCarrier != null)
                            await _groupRepository.InsertAsync(new GroupModel(groupCarrier));

                       tcs.TrySetResult(new  GroupModel(groupCarrier));

                    });


            return await tcs.Task;
        }

        public async Task DeleteGroupAsync(GroupModel group)
        {
            // The local delete and device clean-up happen before the server call, so the cache
            // changes even if the remote delete later fails.
            await _groupRepository.DeleteAsync(group);
            IEnumerable<DeviceModel> cachedDevices = await _deviceRepository.GetItemsAsync();

            // Clears GroupId on every cached device of this group. DevicesUpdated receives the
            // whole device list, not just the changed ones.
            foreach (DeviceModel cachedDevice in cachedDevices.Where(d => d.GroupId == group.GroupId))
            {
                cachedDevice.GroupId = null;
                await _deviceRepository.UpdateAsync(cachedDevice);
            }

            await _taskProvider.ExecuteOnMainThreadAsync(
                () => DevicesUpdated?.Invoke(this, new DevicesUpdatedEventArgs(cachedDevices)));

            // Remove group from remote server
            await Policy.Handle<WebException>().WaitAndRetryAsync(3, retryAttempt =>
                TimeSpan.FromSeconds((Math.Pow(2, retryAttempt)))).ExecuteAsync
                (async () =>
                {
                    // GroupDeleted is raised only after the server accepts the delete, inside the
                    // retried delegate.
                    await _groupClient.DeleteGroup(group.GroupId);
                    await _taskProvider.ExecuteOnMainThreadAsync(
                        () => GroupDeleted?.Invoke(this, new GroupDeletedEventArgs(group)));
                });
        }

        /// <summary>
        /// The server update comes first; the cached name changes only after it succeeds.
        /// </summary>
        public Task UpdateGroupNameAsync(GroupModel group)
        {
            return Policy.Handle<WebException>().WaitAndRetryAsync(3, retryAttempt =>
                    TimeSpan.FromSeconds((Math.Pow(2, retryAttempt)))).ExecuteAsync(() => _groupClient.UpdateGroupAsync(group.GroupId, group.GroupName, group.ParentId))
                        .ContinueWith(async arg =>
                        {
                            // Rethrows a failed server call, so the returned task faults and the
                            // cache is left untouched.
                            await arg;
                            // Looks up by the model's Id cache key, not by GroupId.
                            GroupModel cachedGroup = await _groupRepository.GetItemByIdAsync(group.Id);
                            cachedGroup.GroupName = group.GroupName;
                            await _groupRepository.UpdateAsync(cachedGroup);
                        }).Unwrap();
                    
        }
                    
        /// <summary>
        /// Adds the device on the server, then records the membership in both the device and group
        /// caches.
        /// </summary>
        public Task AddDeviceToGroupAsync(GroupModel group, DeviceModel device)
        {
            return Policy.Handle<WebException>().WaitAndRetryAsync(3, retryAttempt =>
                TimeSpan.FromSeconds((Math.Pow(2, retryAttempt)))).ExecuteAsync(() => _groupClient.AddDeviceToGroup(group.GroupId, device.UserDeviceId)).ContinueWith(
                async arg =>
                {
                    await arg;
                    // Also sets GroupId on the caller's instance, so a device inserted below
                    // already carries the new group.
                    device.GroupId = group.GroupId;
                      DeviceModel cacheDevice = await _deviceRepository.GetItemByIdAsync(device.Id);
                    // A device not yet cached is inserted rather than updated.
                    if (cacheDevice != null)
                    {
                        cacheDevice.GroupId = group.GroupId;
                        await _deviceRepository.UpdateAsync(cacheDevice);
                    }
                    else
                    {
                        await _deviceRepository.InsertAsync(device);
                    }
                      GroupModel cachedGroup = await _groupRepository.GetItemByIdAsync(group.Id);
                    // Adds the device's UserDeviceId to the cached group's DeviceIds list before
                    // saving the group.
                    cachedGroup.DeviceIds.Add(device.UserDeviceId);
                    await _groupRepository.UpdateAsync(cachedGroup);
                }).Unwrap();
        }

        /// <summary>
        /// Removes the device on the server first, then clears the membership in both caches.
        /// </summary>
        public Task RemoveDeviceFromGroup(GroupModel group, DeviceModel device)
        {
               return Policy.Handle<WebException>().WaitAndRetryAsync(3, retryAttempt =>
                    TimeSpan.FromSeconds((Math.Pow(2, retryAttempt)))).ExecuteAsync(() => _groupClient.RemoveDeviceFromGroup(group.GroupId, device.UserDeviceId)).ContinueWith(async arg =>
                    {
                        // A failed server call stops here, leaving both caches unchanged.
                        await arg;
                        DeviceModel cacheDevice =  await _deviceRepository.GetItemByIdAsync(device.Id);
                        // A device missing from the cache has no group there to clear.
                        if (cacheDevice != null)
                        {
                        cacheDevice.GroupId = null;
                    await _deviceRepository.UpdateAsync(cacheDevice);
                        }
                    GroupModel cachedGroup =  await _groupRepository.GetItemByIdAsync(group.Id);
                    // Takes the device's UserDeviceId out of the cached group's DeviceIds before
                    // saving.
                    cachedGroup.DeviceIds.Remove(device.UserDeviceId);
                        await _groupRepository.UpdateAsync(cachedGroup);
                    }).Unwrap();
        }
    }
}
