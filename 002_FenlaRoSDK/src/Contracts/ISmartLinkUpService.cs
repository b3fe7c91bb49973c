/*
 * Result and state enums for the SmartLinkUp process, and a service that starts it for a device
 * token and network details, can stop it, and reports state changes through an event.
 */
using FenlaRo.SDK.Contracts;
using System.Threading.Tasks;
using System;

namespace FenlaRo.SDK.Contracts
{
	public enum SmartLinkUpResult
    {
        Success = 0,
        Cancelled,
        Timeout,
        Failed,
        InstanceIsRunning,
    }

    public enum SmartLinkUpState
    {
        Idle = 0,
        Broadcasting,
        PassingToken,
        Cancelling,
    }
}

namespace FenlaRo.SDK
{
    public interface ISmartLinkUpService : IService
    {
        event EventHandler<SmartLinkUpStateChangedEventArgs> StateChanged;

        /// <summary>
        /// If not given, timeZone is 0, dstZone is NONE and TimeoutMilliseconds is -1.
        /// </summary>
        Task<SmartLinkUpResultCarrier> StartSmartLinkUpAsync(string deviceToken, string Ssid, string Bssid, string Password, string HostAddress, bool IsSSidHidden = false, int timeZone = 0, DayLightSavingTimeZone dstZone = DayLightSavingTimeZone.NONE, int TimeoutMilliseconds = -1);
        Task<bool> StopSmartLinkUpAsync();
    }
}
