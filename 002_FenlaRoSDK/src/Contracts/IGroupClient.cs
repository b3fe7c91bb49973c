/*
 * Group operations keyed by numeric ids. A group may take an optional parent group id, which is
 * null when omitted, and devices are added to or removed from groups by id.
 */
using FenlaRo.SDK.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Groups.Client.
    /// </summary>
    public interface IGroupClient
    {
        Task<IEnumerable<GroupCarrier>> GetGroupsAsync();
        Task<GroupCarrier> NewGroupAsync(string name, int? parentGroupId = null);
        Task DeleteGroup(int groupId);
        Task UpdateGroupAsync(int groupId, string groupName, int? parentGroupId);
        Task AddDeviceToGroup(int groupId, int deviceId);
        Task RemoveDeviceFromGroup(int groupId, int deviceId);
    }
}
