/*
 * Enums for notification connection status and for SDK states, from starting through to updating
 * data from the cloud.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;


namespace FenlaRo.SDK
{
    public enum NotificationStatus
    {
        Disconnected,
        Connected,
        Reconnected,
        ConnectionSlow,
        Error,
    }

    public enum SDKState
    {
        Starting,
        Initialized,
        LoadingDevices,
        UpdatingDevicesFromCloud,
        UpdatingDataFromCloud
    }
}
