using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FenlaRo.SDK.Contracts;
using SmartHeater.Services.Interfaces;
using System.Threading.Tasks;
using SmartHeater.Services.Models;
using SmartHeater.Services.Settings;
using SmartHeater.Services.ViewModels.Settings;
using SmartHeater.Services.StateMachine;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
        public async Task SetProgramOnPlace(PlaceInfoModel place, string placeWeekProgramId)
        {
            var result = await _weekProgramService.GetPlaceWeekProgramAsync(placeWeekProgramId);
            if (result == null)
            {
                Logging.Log(LogLevel.Warning, this, () => $"Week program not found!");
                return;
            }

            var group = await _groupRepository.GetItemByIdAsync(place.GroupId.ToString());
            group.SelectedWeekProgramId = placeWeekProgramId;
            // The group's stored name comes from the place model, while standalone heaters get the
            // name of the fetched program.
            group.SelectedWeekProgramName = place.CurrentWeekProgramName;
            group.Modes = new List<HeaterMode>
            {
                HeaterMode.Waiting
            };
            await _groupRepository.UpdateAsync(group);

            place.CurrentWeekProgramId = placeWeekProgramId;

            var groups = (await _groupRepository.GetItemsAsync(ro => ro.ParentId == place.GroupId))
                .ToList();

            var heaters = (await _heaterRepository.GetItemsAsync(d => d.ParentId == place.GroupId))
                .ToList();

            var tasks = new List<Task>();

            for (int i = 0; i < groups.Count(); i++)
            {
                tasks.Add(SetProgramOnRoom(new RoomInfoModel(groups[i]), placeWeekProgramId));
            }

            tasks.AddRange(SetProgramOnAllIndependentHeaters(heaters, placeWeekProgramId, result.Name));

            // Every room and heater update must finish before recalculation so it sees the new
            // schedules.
            await Task.WhenAll(tasks.ToArray());
            await RequestUpdateCalculations(group.GroupId);
            SendGroupUpdate(group);
        }

        public async Task SetProgramOnRoom(RoomInfoModel room, string placeWeekProgramId)
        {
            var zoneWeek = await _weekProgramService.GetZoneWeekProgramAsync(room.Id, placeWeekProgramId);

            if (zoneWeek == null)
            {
                // With no zone week for this program, the room's initial set is created and the
                // one linked to this program is picked. Requires room.PlaceId to have a value.
                zoneWeek = (await _weekProgramService.CreateInitialZoneWeeksAsync(room.Id, room.PlaceId.Value.ToString()))
                    .FirstOrDefault(p => p.PlaceWeekProgramId == placeWeekProgramId);
            }

            await SetProgramOnRoom(room, zoneWeek);
        }

        async Task SetProgramOnRoom(RoomInfoModel room)
        {
            var zoneWeek = await _weekProgramService.GetZoneWeekProgramAsync(room.CurrentWeekProgramId);
            await SetProgramOnRoom(room, zoneWeek);
        }

        public async Task<PlaceWeekProgram> CreatePlaceWeekProgram(string name, BaseInfoModel place)
        {
            var placeWeekProgram = PlaceWeekProgram.Create(name, place.Id);

            // The place program is saved before any zone week refers to its Id.
            await _weekProgramService.AddOrUpdatePlaceWeekProgramAsync(placeWeekProgram);

            var groups = await GetBrasaviaGroupsAsync(place.GroupId);
            foreach (var item in groups)
            {
                var dayPrograms = await _weekProgramService.GetZoneDaysProgramsAsync(item.Id);

                // A missing or empty day list ends the whole loop, so later rooms get no zone
                // week.
                if (dayPrograms == null || dayPrograms.Count() == 0)
                    break;

                var evening = dayPrograms.FirstOrDefault(p => p.Name == "DefaultDayNameWork");
                var morning = dayPrograms.FirstOrDefault(p => p.Name == "DefaultDayNameHome");

                // When a named day program is missing, the first one stands in.
                if (evening == null && dayPrograms.Count() > 0)
                {
                    evening = dayPrograms.First();
                }

                if (morning == null && dayPrograms.Count() > 0)
                {
                    morning = dayPrograms.First();
                }

                // The first five day slots get the work program and the last two the home program;
                // evening holds "DefaultDayNameWork", morning "DefaultDayNameHome".
                var zone = ZoneWeekProgram.Create(
                    name,
                    item.Id,
                    placeWeekProgram.Id,
                    evening.Id, evening.Id, evening.Id, evening.Id,
                    evening.Id, morning.Id, morning.Id);

                await _weekProgramService.AddOrUpdateZoneWeekProgramAsync(zone);
            }

            return placeWeekProgram;
        }
    }
}
