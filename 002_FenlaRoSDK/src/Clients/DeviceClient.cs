/*
 * Wraps the device endpoints of a remote API. Each public method first awaits an authentication
 * check, then sends exactly one GET, PUT, DELETE or POST through request helpers inherited from
 * the base client. Each path is built from "devices/" plus a device name or numeric id. The
 * authentication service is this class's only own field and is used only by the check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Clients
{
    public class DeviceClient : BaseClient, IDeviceClient
    {
        private readonly IAuthenticationService _authenticationService;

        public DeviceClient(IAPIClientProvider clientProvider, IReachabilityProvider reachabilityProvider, ILoggingService loggingService, IPreferenceService preferenceService, IAuthenticationService authenticationService)
            : base(clientProvider, reachabilityProvider, loggingService, preferenceService)
        {
            _authenticationService = authenticationService;
        }

        public async Task<System.Collections.Generic.IEnumerable<SDK.Contracts.DeviceCarrier>> GetDevices()
        {
            await EnsureAuthenticationAsync();

            var devicesResponse = await GetRequestAsync<DeviceCarrier[]>("devices");
            return devicesResponse.AsEnumerable();
        }

        public async Task<SDK.Contracts.DeviceCarrier> NewDevice(string name)
        {
            await EnsureAuthenticationAsync();

            // The new device's name travels only in the path, and the request body is an empty
            // string.
            return await PutRequestAsync<DeviceCarrier>("devices/" + name, "");
        }

        public async Task DeleteDevice(int deviceId)
        {
            await EnsureAuthenticationAsync();

            await DeleteRequestAsync<BaseResponseCarrier>("devices/" + deviceId);
        }

        public async Task<SDK.Contracts.DeviceDataCarrier> GetDeviceWithDataAsync(int deviceId)
        {
            await EnsureAuthenticationAsync();

            return await GetRequestAsync<DeviceDataCarrier>("devices/" + deviceId);
        }

        public async Task SendMessage(int deviceId, string message)
        {
            await EnsureAuthenticationAsync();

            // The message must be JSON text. It is parsed into an object so the request carries it
            // as structured data rather than as a quoted string.
            var data = new DeviceUpdateDataValueCarrier()
            {
                Data = JsonSerializer.Deserialize<object>(message)
            };

            await PostRequestAsync<DeviceUpdateDataValueCarrier, EmptyDataCarrier>("devices/" + deviceId.ToString(), data);
        }

        public async Task UpdateDeviceAsync(int deviceId, string deviceName)
        {
            await EnsureAuthenticationAsync();

            var data = new DeviceUpdateNameCarrier()
            {
                Name = deviceName
            };

            // Renaming goes to a "v2/devices/" path, unlike every other call here.
            await PostRequestAsync<DeviceUpdateNameCarrier, EmptyDataCarrier>("v2/devices/" + deviceId.ToString(), data);
        }

        /// <summary>
        /// Only an error code above zero counts as failure, so zero or a negative code lets the
        /// request proceed. Throwing stops the caller before any request is sent.
        /// </summary>
        private async Task EnsureAuthenticationAsync()
        {
            var authStatus = await _authenticationService.TryGetIsAuthenticatedAsync();

            if (authStatus.ErrorCode > 0)
            {
                throw new NotAuthorizedException(authStatus.ErrorCode, authStatus.ErrorMessage);
            }
        }
    }
}
