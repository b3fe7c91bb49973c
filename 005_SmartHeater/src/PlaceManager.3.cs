using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using SmartHeater.Logging;
using SmartHeater.Services;
using Xamarin.Forms;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
        /// <summary>
        /// Inserts or updates the local heater keyed by UserDeviceId. A null device does nothing,
        /// and errors are logged rather than rethrown.
        /// </summary>
        async Task UpdateHeaterAsync(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
        {
            try
            {
                if (device != null)
                {
                    var heaterToUpdate = await _heaterRepository.GetItemByIdAsync(device.UserDeviceId.ToString());
                    if (heaterToUpdate != null)
                    {
                        heaterToUpdate.UpdateFromModel(device, properties);
                        await _heaterRepository.UpdateAsync(heaterToUpdate);
                    }
                    else
                    {
                        heaterToUpdate = new HeaterModel(device, properties);
                        await _heaterRepository.InsertAsync(heaterToUpdate);
                    }

                    // Zone calculations are refreshed before the event, so screens that handle it
                    // read updated values.
                    await RequestUpdateCalculations(device.GroupId);
                    // Handlers update screens, so the event is raised on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HeaterUpdated?.Invoke(this, new HeatUpdatedEventArgs(heaterToUpdate));
                    });
                }
            }
            catch (Exception ex)
            {
                Logging.Log(LogLevel.Error, this, () => "UpdateHeaterAsync - Could not Update Heater Async: " + ex.ToString());
            }
        }

        async Task DeleteHeaterAsync(DeviceModel device)
        {
            var heaterToDelete = await _heaterRepository.GetItemByIdAsync(device.UserDeviceId.ToString());
            if (heaterToDelete != null)
            {
                await _heaterRepository.DeleteAsync(heaterToDelete);
                // The heater's own weekly program is removed along with its record.
                await _weekProgramService.DeleteCompleteZone(heaterToDelete.Id);
                
                await RequestUpdateCalculations(heaterToDelete.ParentId);
                Device.BeginInvokeOnMainThread(() =>
                {
                    HeaterDeleted?.Invoke(this, new HeaterDeletedEventArgs(heaterToDelete));
                });
            }
        }

        async Task UpdateGroupAsync(GroupModel group)
        {
            try
            {
                if (group != null)
                {
                    var groupToUpdate = await _groupRepository.GetItemByIdAsync(group.GroupId.ToString());
                    if (groupToUpdate != null)
                    {
                        groupToUpdate.UpdateFromModel(group);
                        await _groupRepository.UpdateAsync(groupToUpdate);
                    }
                    else
                    {
                        groupToUpdate = new BrasaviaGroupModel(group);
                        await _groupRepository.InsertAsync(groupToUpdate);
                    }
                    
                    SendGroupUpdate(groupToUpdate);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(LogLevel.Error, this, () => "UpdateGroupAsync - Could not Update Group Async: " + ex.ToString());
            }
        }


        async Task DeleteGroupAsync(GroupModel group)
        {
            var groupToDelete = await _groupRepository.GetItemByIdAsync(group.GroupId.ToString());
            if (groupToDelete != null)
            {
                await _groupRepository.DeleteAsync(groupToDelete);
                // A group without ParentId is a home, so every place program for it goes; a zone
                // with a parent drops only its own program.
                if (!groupToDelete.ParentId.HasValue)
                    await _weekProgramService.DeleteAllPlaceProgramForZone(groupToDelete.ZoneId);
                else
                    await _weekProgramService.DeleteCompleteZone(groupToDelete.ZoneId);

                // Only a zone has a parent whose calculations need refreshing; a home raises
                // HouseDeleted instead.
                if(groupToDelete.ParentId.HasValue)
                {
                    await RequestUpdateCalculations(groupToDelete.ParentId);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ZoneDeleted?.Invoke(this, new ZoneDeletedEventArgs(groupToDelete));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HouseDeleted?.Invoke(this, new HouseDeletedEventArgs(groupToDelete));
                    });
                }
                
            }
        }

        /// <summary>
        /// Needs internet and throws InternetNotAvailableException without it. Heaters in the zone
        /// are deleted from the cloud before the group itself.
        /// </summary>
        public async Task DeleteGroupAndHeaters(GroupModel zone)
        {
            if (!FenlaRoManager.Current.IsInternetAvailable) { throw new InternetNotAvailableException(); } ;
            var devices = await FenlaRoManager.Current.GetCachedDevicesAsync();

            foreach (var heater in devices.Where(heater => heater.GroupId == zone.GroupId))
                await FenlaRoManager.Current.DeleteDeviceAsync(heater);

            await FenlaRoManager.Current.DeleteGroupAsync(zone);
        }

        /// <summary>
        /// Deletes child zones with their heaters first, then heaters placed directly in the home,
        /// and the home group last.
        /// </summary>
        public async Task DeletePlaceAndAllChildItems(PlaceInfoModel placeToDelete)
        {
            if (!FenlaRoManager.Current.IsInternetAvailable) { throw new InternetNotAvailableException(); };
            var zones = await FenlaRoManager.Current.GetCachedGroupsAsync();

            foreach (var place in zones.Where(place => place.ParentId == placeToDelete.GroupId))
                await DeleteGroupAndHeaters(place);

            var devices = await FenlaRoManager.Current.GetCachedDevicesAsync();
            foreach (var heater in devices.Where(heater => heater.GroupId == placeToDelete.GroupId))
                await FenlaRoManager.Current.DeleteDeviceAsync(heater);

            // The home is found in the same group list read at the start; if it is absent, nothing
            // more is deleted.
            var zone = zones.FirstOrDefault(place => place.GroupId == placeToDelete.GroupId);
            if (zone != null)
                await FenlaRoManager.Current.DeleteGroupAsync(zone);
        }


    }
}
