using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK;
using Newtonsoft.Json;
using FenlaRo.SDK.Contracts;
using Humanizer;
using SmartHeater.Images;
using SmartHeater.Items;
using SmartHeater.Models;
using SmartHeater.Models.WeekPrograms;
using SmartHeater.Pages.ManageCO2;
using SmartHeater.Pages.ManageDevices;
using SmartHeater.Services;
using SmartHeater.Settings;
using Xamarin.Forms;
using Localization;
using SmartHeater.Navigation;
using SmartHeater.Pages.Dashboard;
using SmartHeater.Pages.Main;
using SmartHeater.Widgets;
using SimpleInjector;
using SmartHeater.Items.Edit;

namespace SmartHeater
{
	public sealed partial class PlaceManager
	{
		public async Task DeleteGroup(PlaceInfoModel placeToDelete)
		{
			// Checked before any delete call, so without internet nothing is removed.
			if (!FenlaRoManager.Current.IsInternetAvailable)
				throw new FenlaRo.SDK.Clients.InternetNotAvailableException();
			
			var groups = await FenlaRoManager.Current.GetCachedGroupsAsync();
			// Children go first: sub-rooms whose Parent is this place, then its devices, then its
			// week programs, and the group itself last.
			foreach (var group in groups.Where(g => g.Parent == placeToDelete.Id))
			{
				await CascadeDeleteRoomAync(group);
			}

			var devices = await FenlaRoManager.Current.GetCachedDevicesAsync();
			foreach (var device in devices.Where(m => m.Group == placeToDelete.Id))
			{
				await FenlaRoManager.Current.DeleteDeviceAsync(device);
			}

			await _weekProgramService.DeleteAllPlaceProgramForZone(placeToDelete.Id);

			await FenlaRoManager.Current.DeleteGroupAsync(placeToDelete.ToModel());
		}

		private async Task SendSetUpProgramForHeater(HeaterInfoModel heater)
		{
			var program = await _weekProgramService.GetZoneWeekProgramAsync(heater.CurrentWeekProgramId);
			// Without a stored program or its format nothing is sent to the heater, only a warning
			// is logged.
			if (program == null)
			{
				Logging.Log(LogLevel.Warning,this,() =>$"Could not send program to {heater.Name}, no program exists");
				return;
			}

			var programFormat = await _weekProgramService.GetWeekProgramFormatAsync(program);
			if (programFormat == null)
			{
				Logging.Log(LogLevel.Warning,this,() =>$"Could not format porgram {program.Id} for {heater.Name}");
				return;
			}

			// Placeholder program "1": all seven days share one DayProgram with a single 00:01
			// entry at 0 degrees, tagged "Work".
			double progrmaTemperature = 0;
			string programTag = "Work";
			var progrmaEntries = new List<DayProgramEntry>();
			progrmaEntries.Add(new DayProgramEntry("00:01", progrmaTemperature));

			var programDay = new DayProgram(programTag, progrmaEntries);

			var workProgram = new WeekProgram("1", heater.CurrentWeekProgramName,
				new DayProgram[]
				{
					programDay,
					programDay,
					programDay,
					programDay,
					programDay,
					programDay,
					programDay
				});
			await _heaterService.SetWeekProgramAsync(heater.ToModel(), workProgram);
			// The real program is always sent second, so it replaces the placeholder and is what
			// the heater keeps.
			await _heaterService.SetWeekProgramAsync(heater.ToModel(), programFormat);
		}

		public async Task<WeekProgramInfoModel> GetWeekProgramsAsync(WeekProgramInfoModel model)
		{
			var dayEntries = new List<ZoneDayProgram> ();
			var program = await _weekProgramService.GetZoneWeekProgramAsync (model.Id);

			// Days are fetched one at a time in DayPrograms order, so DayEntries keeps the stored
			// weekday order.
			foreach (var day in program.DayPrograms) {

				var dayEntry = await _weekProgramService.GetZoneDayProgramAsync (day);

				dayEntries.Add (dayEntry);
			}

			// The passed model is filled in and returned, not copied.
			model.DayEntries = dayEntries;
						
			return model;
		}

		public async Task<BrasaviaGroupModel> AddPlace(string name)
		{
			// If no group comes back, nothing is stored and null is returned.
			var newGroup = await FenlaRoManager.Current.AddNewGroup(name, null);
			if (newGroup != null)
			{
				var createdPlace = new BrasaviaGroupModel(newGroup);

				await _groupRepository.InsertAsync(createdPlace);
				SendGroupUpdate(createdPlace);
				return createdPlace;
			}

			return null;
		}

		public async Task<BrasaviaGroupModel> AddPlace(string name, PlaceInfoModel place)
		{
			var newGroup = await FenlaRoManager.Current.AddNewGroup(name, place.ToModel());
			if (newGroup != null)
			{
				var createdPlace = new BrasaviaGroupModel(newGroup);

				await _groupRepository.InsertAsync(createdPlace);
				SendGroupUpdate(createdPlace);
				// A sub-place also makes its parent ask for recalculation.
				await RequestUpdateCalculations(createdPlace.ParentId);

				return createdPlace;
			}

			return null;
		}

		public async Task Initialize()
		{
			if (_isInitialized)
			{
				// Only acts once initialized: pauses the SDK, then detaches every handler so cloud
				// updates stop reaching this manager.
				await FenlaRoManager.Current.OnPausedAsync();

				FenlaRoManager.Current.GroupUpdated -= GroupUpdated;
				FenlaRoManager.Current.GroupsUpdated -= GroupsUpdated;
				FenlaRoManager.Current.GroupDeleted -= GroupDeleted;
				FenlaRoManager.Current.DeviceUpdated -= DeviceUpdated;
				FenlaRoManager.Current.DeviceDeleted -= DeviceDeleted;
				FenlaRoManager.Current.DeviceDataSubscribed -= DeviceSubscribed;
				FenlaRoManager.Current.NotificationStatusChanged -= OnNotificationStatusChanged;
			}
		}

		public async Task Resume()
		{
			if (_isInitialized)
			{
				// Handlers are attached before resuming, so updates raised by the resume are not
				// missed.
				FenlaRoManager.Current.GroupUpdated += GroupUpdated;
				FenlaRoManager.Current.GroupsUpdated += GroupsUpdated;
				FenlaRoManager.Current.GroupDeleted += GroupDeleted;
				FenlaRoManager.Current.DeviceUpdated += DeviceUpdated;
				FenlaRoManager.Current.DeviceDeleted += DeviceDeleted;
				FenlaRoManager.Current.DeviceDataSubscribed += DeviceSubscribed;
				FenlaRoManager.Current.NotificationStatusChanged += OnNotificationStatusChanged;

				await FenlaRoManager.Current.OnResumedAsync();
			}
		}
	}
}
