using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SmartHeater.Services;
using Humanizer;
using FenlaRo.SDK.Contracts;
using NControl.Abstractions;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
		async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(PlaceInfoModel model)
        {
            // GroupId.Value throws when GroupId is null.
            var weekPrograms = await _weekProgramService.GetPlaceWeekProgramsAsync(model.GroupId.Value.ToString());

            if (weekPrograms.Count() == 0)
            {
                weekPrograms = await _weekProgramService.CreateDefaultPlaceWeekProgramsAsync(model.GroupId.Value.ToString());
            }

            // Only makes sure each group has zone programs. Those are not part of the result,
            // which lists the place programs with the flag false.
            var list = await GetBrasaviaGroupsAsync(model.GroupId);
            foreach (var item in list)
            {
                var zones = await _weekProgramService.GetZoneWeekProgramsAsync(item.Id);
                if (zones.Count() == 0)
                {
                    await _weekProgramService.CreateInitialZoneWeeksAsync(item.Id, model.Id);
                }
            }

            var weekProgramsInfo = new List<WeekProgramInfoModel>();
            foreach (var p in weekPrograms)
                weekProgramsInfo.Add(new WeekProgramInfoModel(p.Id, p.Name, false, p.Id, p.ZoneId));

            return weekProgramsInfo;
        }

        async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(PlaceInfoModel place, BaseInfoModel model)
        {
            var weekPrograms = await _weekProgramService.GetPlaceWeekProgramsAsync(place.Id);
            if (weekPrograms.Count() == 0)
            {
                weekPrograms = await _weekProgramService.CreateDefaultPlaceWeekProgramsAsync(place.Id);
            }

            var zonePrograms = await _weekProgramService.GetZoneWeekProgramsAsync(model.Id);
            if (zonePrograms.Count() == 0)
            {
                zonePrograms = await _weekProgramService.CreateInitialZoneWeeksAsync(model.Id, place.Id);
            }

            var weekProgramsInfo = new List<WeekProgramInfoModel>();
            foreach (var program in weekPrograms)
            {
                try
                {
                    // FirstOrDefault yields null when no zone program points at this place
                    // program. Then zone.Id throws, the catch logs it and the program is left out,
                    // so the result can be shorter than the place list.
                    var zone = zonePrograms.FirstOrDefault(p => p.PlaceWeekProgramId == program.Id);
                    weekProgramsInfo.Add(new WeekProgramInfoModel(program.Id, program.Name, true, zone.Id, zone.ZoneId));
                }
                catch (Exception)
                {
                    Logging.Log(LogLevel.Trace, this,
                        () => $"Error getting Zone Program for  {program.Name} : {program.Id}");
                }
            }

            return weekProgramsInfo;
        }

		async Task<BaseInfoModel> GetParent(BaseInfoModel child)
        {
            // A place has no parent. For a heater, a group without ParentId is a place and any
            // other group is a room; other types give null.
            if (child is PlaceInfoModel)
                return null;

            BrasaviaGroupModel g = null;
            if (child is RoomInfoModel)
            {
                var roomModel = child as RoomInfoModel;
                g = await _groupRepository.GetItemByIdAsync(roomModel.PlaceId.Value.ToString());
                return new PlaceInfoModel(g);
            }

            if (child is HeaterInfoModel)
            {
                var heaterModel = child as HeaterInfoModel;
                g = await _groupRepository.GetItemByIdAsync(heaterModel.GroupId.Value.ToString());
                if (g.ParentId == null)
                {
                    return new PlaceInfoModel(g);
                }
                else
                {
                    return new RoomInfoModel(g);
                }
            }
            return null;
        }

        async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(HeaterInfoModel model)
        {
            var parent = await GetParent(model);
            // Heaters inside a room get no programs.
            if (parent is RoomInfoModel) // schedule not supported
                return new List<WeekProgramInfoModel>();

            var parentPlace = parent as PlaceInfoModel;
            return await GetWeekPrograms(model, parentPlace);
        }

		async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(RoomInfoModel model)
        {
            var parent = await GetParent(model);
            var parentPlace = parent as PlaceInfoModel;
            return await GetWeekPrograms(model, parentPlace);
        }

        async Task UpdateCalculations(int? groupId)
        {
            try
            {
                var groupToUpdate = new BrasaviaGroupModel();
                double selectedWeekProgramTemp = 20;
                var selectedWeekProgramTime = DateTime.MinValue;
                double lastWeekProgramTemp = 20;
                var weekProgramsNames = new List<string>();
                var temeraturesList = new List<double?>();

                var list = await _groupRepository.GetAsync();
                foreach (var status in list)
                {
                    await _groupRepository.UpdateGroupItemAsync(status);
                }

                // Read again so the group reflects the per-item updates above.
                list = await _groupRepository.GetAsync();
                // First throws when no group has this id; the outer catch logs it and nothing is
                // saved.
                groupToUpdate = list.First(p => p.Id == groupId.ToString());

                var heaters = await _heaterService.GetDeviceByGroupIdAsync(groupToUpdate.Id);
                foreach (var heater in heaters)
                {
                    // float.Epsilon is about 1.4e-45, so this is in effect an exact match. Because
                    // of the break, only the first matching heater is recorded.
                    if (Math.Abs(heater.TargetTemperature - groupToUpdate.SelectedWeekProgramTemp) < float.Epsilon)
                    {
                        Logging.Log(LogLevel.Trace, this,
                            ()=> $"following selected program, {heater.CurrentWeekProgramId} {heater.CurrentWeekProgramName} {groupToUpdate.SelectedWeekProgramName}");
                        selectedWeekProgramTime = heater.CurrentWeekProgramTime ?? DateTime.MinValue;
                        weekProgramsNames.Add(groupToUpdate.SelectedWeekProgramName ?? TrackingText);
                        temeraturesList.Add(groupToUpdate.SelectedWeekProgramTemp);
                        break;
                    }
                }

                foreach (var heater in heaters)
                {
                    Logging.Log(LogLevel.Trace, this, ()=>"heater.TargetTemperature " + heater.TargetTemperature);
                    // selectedWeekProgramTemp stays 20 throughout this method, so a heater
                    // targeting 21 counts here as following a different program.
                    if (Math.Abs(heater.TargetTemperature - selectedWeekProgramTemp) > float.Epsilon)
                    {
                        Logging.Log(LogLevel.Trace, this,
                            ()=> $"following different program, {heater.CurrentWeekProgramId} {heater.CurrentWeekProgramName} {groupToUpdate.SelectedWeekProgramName}");
                        // A heater targeting below 20, or with no program time, clears everything
                        // gathered so far, including the entry from the first loop. With targets
                        // 22 then 18 the lists end as [18].
                        if ((heater.TargetTemperature < selectedWeekProgramTemp) || (heater.CurrentWeekProgramTime == null))
                        {
                            weekProgramsNames.Clear();
                            temeraturesList.Clear();
                        }

                        if (heater.CurrentWeekProgramTime != null)
                        {
                            weekProgramsNames.Add(heater.CurrentWeekProgramName ?? TrackingText);
                            temeraturesList.Add(heater.TargetTemperature);
                        }
                    }

                    if ((heater.Temperature != null) && (heater.Humidity != null))
                    {
                        // These sums add onto whatever values the fetched group already holds.
                        // Heaters lacking either reading add nothing and are not counted.
                        groupToUpdate.CalculatedTemperature += heater.Temperature.Value;
                        groupToUpdate.CalculatedHumidity += heater.Humidity.Value;
                        ++groupToUpdate.Count;
                        // Keeps the lowest measured temperature among heaters targeting above 21.
                        // It starts at 20 so it can only fall; a reading of 18.5 gives 18.5.
                        if (heater.TargetTemperature > selectedWeekProgramTemp + 1.0)
                        {
                            if (heater.Temperature.Value < lastWeekProgramTemp)
                                lastWeekProgramTemp = heater.Temperature.Value;
                        }
                    }
                }

                groupToUpdate.RoomTemperatureLowest = selectedWeekProgramTemp;
                if (lastWeekProgramTemp < 0)
                    groupToUpdate.LastSelectedWeekProgramTemp = null;
                else
                    groupToUpdate.LastSelectedWeekProgramTemp = lastWeekProgramTemp;

                // Also taken when the matching heater had no program time. The group's name is
                // added as it is, without the TrackingText substitute.
                if ((weekProgramsNames.Count == 0) && (selectedWeekProgramTime == DateTime.MinValue))
                {
                    weekProgramsNames.Add(groupToUpdate.SelectedWeekProgramName);
                    temeraturesList.Add(groupToUpdate.SelectedWeekProgramTemp);
                }

                groupToUpdate.RoomTemperatures = temeraturesList;
                groupToUpdate.RoomWeekProgramNames = weekProgramsNames;

                try
                {
                    // A failed save is logged and not rethrown.
                    await _groupRepository.UpdateAsync(groupToUpdate);
                }
                catch (Exception ex)
                {
                    Logging.Log(LogLevel.Error, this, ()=>"RequestUpdateCalculations - Could not Update Group Async: " + ex);
                }
            }
            catch (Exception e)
            {
                Logging.Log(LogLevel.Error, this, ()=>$"{e.Message}{Environment.NewLine}{e.InnerException?.Message}");
            }
        }
    }
}
