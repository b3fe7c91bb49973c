/*
 * Contract implemented by TimeSeriesClient: a property's value history for one device between two
 * times, selected by token, product key, device id, interface and property.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Time Series client.
    /// </summary>
    public interface ITimeSeriesClient
    {
        Task<IEnumerable<PropertyHistoryCarrier>> GetTimeSeriesAsync(
            string token, 
            string productKey, 
            int deviceId, 
            string interfaceName, 
            string propertyName, 
            DateTime start, 
            DateTime end);
    }
}
