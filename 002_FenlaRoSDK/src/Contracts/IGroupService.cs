/*
 * Group management over GroupModel that mirrors the group client: cached and fresh lists, creating
 * a group under a parent GroupModel, deleting, renaming, and adding or removing devices, with
 * events for group changes, deletions and device updates.
 */
using FenlaRo.SDK.Clients;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	public interface IGroupService : IService
    {
        event EventHandler<GroupsUpdatedEventArgs> GroupsUpdated;
        event EventHandler<GroupDeletedEventArgs> GroupDeleted;
        event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated;

        Task<IEnumerable<GroupModel>> GetCachedGroupsAsync();
        Task<GroupModel> GetCachedGroupAsync(int groupId);

        Task<IEnumerable<GroupModel>> GetGroupsAsync();
        Task<GroupModel> CreateNewGroup(string name, GroupModel parentGroup);
        Task DeleteGroupAsync(GroupModel group);
        Task UpdateGroupNameAsync(GroupModel group);
        Task AddDeviceToGroupAsync(GroupModel group, DeviceModel device);
        Task RemoveDeviceFromGroup(GroupModel group, DeviceModel device);
    }
}
