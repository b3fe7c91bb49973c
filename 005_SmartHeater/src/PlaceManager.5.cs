using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Helpers;
using Localization.Globalization;
using Newtonsoft.Json;
using SmartHeater.Models;
using SmartHeater.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SmartHeater
{
	public sealed partial class PlaceManager
	{
		async Task<DayModel> GetZoneProgram(string id)
		{
			ZoneDayProgram model = await _weekProgramService.GetZoneDayProgramAsync(id);

			return new DayModel(model);
		}

		public async Task RequestUpdateCalculations()
		{
			CanRefresh = false;
			// Blocks refreshing until refreshTimeDelay passes; returning false runs the timer
			// callback once.
			Device.StartTimer(
				TimeSpan.FromMilliseconds(refreshTimeDelay),
				() =>
				{
					CanRefresh = true;
					return false; //only once event
				});

			// Remote groups and devices are requested before the local groups are read and
			// recalculated.
			await FenlaRoManager.Current.GetGroupsAsync();
			await FenlaRoManager.Current.GetDevicesAsync();

			IEnumerable<BrasaviaGroupModel> groups = await _groupRepository.GetItemsAsync();
			foreach (BrasaviaGroupModel group in groups)
			{
				await RequestUpdateCalculations(group.GroupId);
			}
		}

		public async Task SetTargetTemperature(RoomInfoModel room, double target, IEnumerable<HeaterInfoModel> heaters)
		{
			room.TargetTemperature = target;
			BrasaviaGroupModel group = await _groupRepository.GetItemByIdAsync(room.GroupId.ToString());
			group.TargetTemperature = target;
			await _groupRepository.UpdateAsync(group);
			// Two passes: every applicable heater is marked Waiting and saved before any target is
			// sent to a device.
			foreach (HeaterInfoModel heater in heaters)
			{
				if (heater.HeaterMode == HeaterMode.Inapliable)
					continue;
				heater.HeaterMode = HeaterMode.Waiting;
				HeaterModel model = await _heaterRepository.GetItemByIdAsync(heater.Id);
				model.Mode = HeaterMode.Waiting;
				await _heaterRepository.UpdateAsync(model);
			}
			Extensions.getNextMessageId();
			foreach (HeaterInfoModel heater in heaters)
			{
				if (heater.HeaterMode == HeaterMode.Inapliable)
					continue;
				await _heaterService.SetTargetTemperatureAsync(heater.ToModel(), target);
			}
		}

		async Task EnableStatusNotificationsAsync(DeviceModel heaterDevice, int seconds, bool ignoreTimestamps = true)
		{
			if (FenlaRoManager.Current.IsInitialized && FenlaRoManager.Current.IsInternetAvailable)
			{
				HeaterModel model = await _heaterRepository.GetItemByIdAsync(heaterDevice.UserDeviceId.ToString());

				DateTimeOffset now = GetCurrentTime();
				DateTimeOffset? lastEnableReguest = null;
				_localEnableTimes.TryGetValue(model.Id, out lastEnableReguest);

				if (model != null && (ignoreTimestamps || model.NotificationsEnabledUntil < now) && model.State == DeviceState.Online)
				{
					if (!ignoreTimestamps && lastEnableReguest.HasValue && lastEnableReguest > now)
						return;
					Logging.Log(LogLevel.Debug, this, () => $"Enable Status for device {model.Name} : {model.Id}");
					await FenlaRoManager.Current.CallDeviceMethodAsync(heaterDevice, "com.beha.heater", "enable_notify", seconds);
					// TryAdd keeps the first time recorded for a heater; later enables do not
					// replace it.
					_localEnableTimes.TryAdd(model.Id, now);

					model.NotificationsEnabledUntil = now + TimeSpan.FromSeconds(seconds);

					// Renews 30 seconds before expiry; with seconds = 300 it re-enables after 270
					// s while notifications last until now + 300 s.
					Device.StartTimer(
						TimeSpan.FromSeconds(seconds - 30),
						() => {
							Logging.Log(LogLevel.Debug, this, () => $"30 seconds left. Enable Status for device {model.Name} again");
							// The timer callback must return a bool synchronously, so the renewal
							// runs on its own task with ignoreTimestamps left true.
							Task.Factory.StartNew(async () => { await EnableStatusNotificationsAsync(heaterDevice, seconds); });
							return false; // do not repeat
						});
					await _heaterRepository.UpdateAsync(model);
					await HardReload();
				}
			}
		}

		public async Task SetPlaceWeekProgram(PlaceInfoModel place, string placeWeekProgramId)
		{
			// SingleOrDefault throws when two programs share the id; no match reaches the
			// exception below.
			PlaceWeekProgram program = place.WeekPrograms.SingleOrDefault(x => x.Id == placeWeekProgramId);

			if (program == null)
				throw new Exception(string.Format("{0} does not contain program : {1}", place.Name, placeWeekProgramId));
			List<BrasaviaGroupModel> groups = new List<BrasaviaGroupModel>();

			IEnumerable<BrasaviaGroupModel> placeRooms = await _groupRepository.GetItemsAsync();
			foreach (BrasaviaGroupModel group in placeRooms)
			{
				if (group.PlaceId == place.Id)
				{
					groups.Add(group);
					group.WeekProgramId = placeWeekProgramId;
					await _roomSettingsService.UpdatePermamentSetting(group);
					await _groupRepository.UpdateAsync(group);

					IEnumerable<HeaterModel> heaters = (await _heaterRepository.GetItemsAsync()).Where(x => x.GroupId == group.GroupId);
					foreach (HeaterModel h in heaters)
					{
						// Inapliable heaters get no profile, as with target temperatures.
						if (h.Mode == HeaterMode.Inapliable)
							continue;

						await _heaterService.SetProfileAsync(h);
					}
				}
			}

			// Reloads once, after every room of the place is updated.
			await HardReload();
		}
	}
}
