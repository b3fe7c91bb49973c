/*
 * Manages device groups through a remote service: listing, creating, renaming or re-parenting, and
 * deleting groups, and adding devices to or removing them from groups. Every public method first
 * awaits EnsureAuthenticationAsync, which throws before any request is sent if authentication
 * reports a positive error code. It then calls an HTTP helper inherited from BaseServiceClient
 * with a path built from the group and device ids. Only the list and create calls return data; the
 * other calls discard the reply.
 */
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace FenlaRo.SDK.Clients
{
    public class GroupClient : BaseServiceClient, IGroupClient
    {
        private readonly IAuthenticationService _authenticationService;

        public GroupClient(IAPIClientProvider clientProvider, IReachabilityProvider reachabilityProvider, ILoggingService loggingService, IPreferenceService preferenceService, IAuthenticationService authenticationService) :
            base(clientProvider, reachabilityProvider, loggingService, preferenceService)
        {
            _authenticationService = authenticationService;
        }

        public async Task AddDeviceToGroup(int groupId, int deviceId)
        {

            await EnsureAuthenticationAsync();

            // The body is an empty string, because the path alone identifies the pairing; for
            // example, group 4 and device 9 give "groups/4/devices/9".
            await PutRequestAsync<BaseResponse>("groups/" + groupId + "/devices/" + deviceId, "");
        }

        public async Task DeleteGroup(int groupId)
        {
            await EnsureAuthenticationAsync();

            await DeleteRequestAsync<BaseResponseCarrier>("groups/" + groupId);
        }

        public async Task RemoveDeviceFromGroup(int groupId, int deviceId)
        {
            await EnsureAuthenticationAsync();

            await DeleteRequestAsync<BaseResponseCarrier>("groups/" + groupId + "/devices/" + deviceId);
        }

        public async Task UpdateGroupAsync(int groupId, string groupName, int? parentId = null)
        {
            await EnsureAuthenticationAsync();

            var group = new GroupCarrier() { GroupId = groupId, GroupName = groupName, ParentId = parentId };
            // Posts the whole group, including its own id, to that group's path; the reply is read
            // as an EmptyDataCarrier and ignored.
            await PostRequestAsync<GroupCarrier, EmptyDataCarrier>("groups/" + groupId, group);

        }

        public async Task<IEnumerable<GroupCarrier>> GetGroupsAsync()
        {
            await EnsureAuthenticationAsync();

            var groups = await GetRequestAsync<GroupCarrier[]>("groups");
            // AsEnumerable returns the same array typed as a sequence, without copying it.
            return groups.AsEnumerable();
        }

        public async Task<GroupCarrier> NewGroupAsync(string name, int? parentGroupId = null)
        {
            await EnsureAuthenticationAsync();

            // Unlike UpdateGroupAsync, this method serializes the group to a string itself and
            // leaves GroupId unset; the path "groups/" ends with a slash.
            var request = JsonSerializer.Serialize(new GroupCarrier { GroupName = name, ParentId = parentGroupId });

            return await PutRequestAsync<GroupCarrier>("groups/", request);
        }
        /// <summary>
        /// Any ErrorCode above zero becomes a NotAuthorizedException carrying that code and
        /// message, while zero or negative codes let the caller continue.
        /// </summary>
        async Task EnsureAuthenticationAsync()
        {
            var authentication = await _authenticationService.TryGetIsAuthenticatedAsync();
            if (authentication.ErrorCode > 0)
            {
                throw new NotAuthorizedException(authentication.ErrorCode, authentication.ErrorMessage);
            }
        }

    }
}
