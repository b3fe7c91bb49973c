/*
 * Model-level history query that takes a DeviceModel and returns values over a time range as
 * DevicePropertyModel items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Time series service.
    /// </summary>
    public interface ITimeSeriesService : IService
    {
        Task<IEnumerable<DevicePropertyModel>> GetTimeSeriesAsync(DeviceModel device, string interfaceName, string propertyName, System.DateTime start, DateTime end);
    }
}
