/*
 * Fetches one device property's time series between two dates through the injected client. It
 * turns each returned point into a DevicePropertyModel named after that property. The work runs on
 * the thread pool, and a WebException triggers retries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using Polly;

namespace FenlaRo.SDK.Services
{
    public class TimeSeriesService : ITimeSeriesService
    {
        private readonly ITimeSeriesClient _timeSeriesClient;

        public TimeSeriesService(ITimeSeriesClient timeSeriesClient)
        {
            _timeSeriesClient = timeSeriesClient;
        }


        public Task<IEnumerable<DevicePropertyModel>> GetTimeSeriesAsync(DeviceModel device, string interfaceName, string propertyName, DateTime start, DateTime end)
        {
            return Task.Run<IEnumerable<DevicePropertyModel>>(async () =>
            {
                // Allows three retries after the first try, waiting 2^attempt seconds between
                // them: 2, 4, then 8 seconds. That makes up to four calls and 14 seconds of
                // waiting. Other exceptions, or a fourth WebException, reach the caller.
                var retryPolicy = Policy.Handle<WebException>()
                    .WaitAndRetryAsync(
                         3, // number of retries
                         retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));


                // The device supplies its token, product key and user device id for each attempt.
                var result = await retryPolicy.ExecuteAsync(() => _timeSeriesClient.GetTimeSeriesAsync(device.Token, device.ProductKey, device.UserDeviceId, interfaceName, propertyName, start, end));

                var values = new List<DevicePropertyModel>();

                // An empty result yields an empty list. Every item keeps its value and timestamp
                // unchanged.
                foreach (var item in result)
                {
                    values.Add(new DevicePropertyModel
                    {
                        Name = propertyName,
                        Value = item.Value,
                        Timestamp = item.TimeStamp
                    });
                }
                return values;
            });
        }
    }
}
