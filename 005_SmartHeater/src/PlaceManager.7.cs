using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Exceptions;
using FenlaRo.SDK.Services;
using Humanizer;
using Humanizer.Localisation;
using NControl.Mvvm;
using Newtonsoft.Json;
using SmartHeater.Localization;
using SmartHeater.Messages;
using SmartHeater.Models.WeekPrograms;
using SmartHeater.Services;
using Xamarin.Forms;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
        private async Task<ZoneDayProgram> CreateDefaultProgramForZone(string zoneId, string name)
        {
            var program = ZoneDayProgram.Create(zoneId, name, new DayProgram(name,
                new List<DayProgramEntry>
                {
                    new DayProgramEntry("00:00", 18.0),
                    new DayProgramEntry("08:00", 22.0)
                }));


            await _weekProgramService.AddOrUpdateZoneDayProgramAsync(program);
            return program;
        }

        /// <summary>
        /// Despite the name, this also deletes the place week program when no group uses it.
        /// </summary>
        private async Task<bool> CanDeleteDayProgram(string programId)
        {
            foreach (var group in await _groupRepository.GetItemsAsync())
            {
                // Any group whose selected week program id contains programId blocks the delete;
                // only the first such group is named, and nothing is deleted.
                if (group.SelectedWeekProgramId.Contains(programId))
                {
                    await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                        string.Format(Strings.ErrorCouldNotDeleteWeekProgramUsed, group.Name), Strings.ButtonOk, null);
                    return false;
                }
            }

            await _weekProgramService.DeletePlaceWeekProgramAsync(programId);
            return true;
        }

        /// <summary>
        /// Deletes the zone day program only if no zone week program lists it; otherwise the
        /// message names the first place program found that uses it.
        /// </summary>
        private async Task<bool> CanDeleteDayProgramEntry(string dayProgramIdToDelete)
        {
            foreach (var program in await _weekProgramService.GetAllZoneWeekPrograms())
            {
                foreach (var dayProgramId in program.DayPrograms)
                {
                    if (!dayProgramId.Equals(dayProgramIdToDelete))
                        continue;

                    var placeProgram = await _weekProgramService.GetPlaceWeekProgramAsync(program.PlaceWeekProgramId);

                    await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                        string.Format(Strings.ErrorCouldNotDeleteDayProgramPartOf, placeProgram.Name), Strings.ButtonOk, null);
                    return false;
                }
            }

            await _weekProgramService.DeleteZoneDayProgramAsync(dayProgramIdToDelete);

            return true;
        }

        private async Task SetProgram(ZoneWeekProgram program, RoomInfoModel room)
        {
            var applyName = await _weekProgramService.GetProgramNameAsync(program.PlaceWeekProgramId);

            var group = await _groupRepository.GetItemByIdAsync(room.GroupId.ToString());
            group.SelectedWeekProgramId = program.Id;
            group.SelectedWeekProgramName = applyName;
            await _groupRepository.UpdateAsync(group);
            room.CurrentWeekProgramId = program.Id;

            var heaters = (await _heaterRepository.GetItemsAsync(d => d.ParentId == room.GroupId)).ToList();
            var sendTasks = new List<Task>();
            foreach (var heater in heaters.ToList())
            {
                // Only heaters in Active, Overridden or Waiting mode get the new program; the rest
                // keep their old one.
                if (heater.Mode != HeaterMode.Active && heater.Mode != HeaterMode.Overridden &&
                    heater.Mode != HeaterMode.Waiting)
                    continue;

                heater.CurrentWeekProgramName = applyName;
                heater.CurrentWeekProgramId = program.Id;
                // Each heater is marked Waiting and saved before its send starts.
                heater.Mode = HeaterMode.Waiting;
                await _heaterRepository.UpdateAsync(heater);
                sendTasks.Add(SendProgramToHeaterAsync(new HeaterInfoModel(heater)));
            }

            // Group modes are replaced only when something was sent; with no eligible heaters they
            // stay as they were.
            if (sendTasks.Count > 0)
            {
                group.Modes = new List<HeaterMode>();
                ((List<HeaterMode>)group.Modes).Add(HeaterMode.Waiting);

                await _groupRepository.UpdateAsync(group);
            }

            // If any send fails, this rethrows and the recalculation and group update are skipped.
            await Task.WhenAll(sendTasks.ToArray());

            await RequestUpdateCalculations(room.GroupId);
            SendGroupUpdate(group);
        }
    }
}
