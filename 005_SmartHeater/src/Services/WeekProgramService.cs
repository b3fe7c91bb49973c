/*
 * Manages heating schedules on three levels, each held in its own repository: place week programs
 * belonging to a zone, zone week programs that point to one place week program and list
 * day-program ids, and zone day programs holding time and temperature entries.
 * CreateDefaultPlaceWeekProgramsAsync sets up a parent zone, and CreateInitialZoneWeeksAsync then
 * builds a child zone's week programs from the parent's place programs by matching their fixed
 * default names. Every save goes through an add-or-update method that looks the item up by Id and
 * then inserts or updates it. Deleting a place program first deletes the zone week programs that
 * reference it, while whole-zone cleanup is split between DeleteCompleteZone and
 * DeleteAllPlaceProgramForZone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using SmartHeater.Models.WeekPrograms;

namespace SmartHeater.Services
{
	/// <summary>
	/// Holds no cached program data; every call reads from or writes to the injected repositories,
	/// so their contents are the only shared state.
	/// </summary>
	public class WeekProgramService : IWeekProgramService
	{
		#region Fields

		private ILoggingService _logger;
		private IAsyncRepository<PlaceWeekProgram> _placePrograms;
		private IAsyncRepository<ZoneWeekProgram> _zonePrograms;
		private IAsyncRepository<ZoneDayProgram> _zoneDayPrograms;

		#endregion

		#region Construction

		public WeekProgramService(ILoggingService logger,
			IAsyncRepository<PlaceWeekProgram> placePrograms,
			IAsyncRepository<ZoneWeekProgram> zonePrograms, 
			IAsyncRepository<ZoneDayProgram> zoneDayPrograms)
		{
			_logger = logger;
			_placePrograms = placePrograms;
			_zonePrograms = zonePrograms;
			_zoneDayPrograms = zoneDayPrograms;
		}

		#endregion

		#region IWeekProgramService implementation

		#region Place Week Programs

		/// <summary>
		/// Builds the Work, Home and Away place week programs for the given zone and saves them one
		/// after another. Their name strings are the keys that CreateInitialZoneWeeksAsync later
		/// matches, so renaming them here breaks that lookup.
		/// </summary>
		public async Task<IEnumerable<PlaceWeekProgram>> CreateDefaultPlaceWeekProgramsAsync(string zoneId)
		{
			var defaults = new List<PlaceWeekProgram>
			{
				PlaceWeekProgram.Create("DefaultWeekNameWork", zoneId),
				PlaceWeekProgram.Create("DefaultWeekNameHome", zoneId),
				PlaceWeekProgram.Create("DefaultWeekNameAway", zoneId)
			};

			foreach (var d in defaults)
				await AddOrUpdatePlaceWeekProgramAsync(d);
			
			_logger.Log(LogLevel.Verbose, this, () => $"Crated PlaceProgramWeks for Group:{zoneId}");
			
			return defaults;
		}

		/// <summary>
		/// Builds three day programs for a zone and saves them. Each entry pairs a "HH:mm" start
		/// time with a temperature value, listed in ascending time order. For example, the work day
		/// holds 18 from 00:00, 22 from 06:00, 18 from 08:00 and 22 from 13:00.
		/// </summary>
		public async Task<IEnumerable<ZoneDayProgram>> CreateDefaultDayProgramsAsync(string zoneId)
		{
			var defaultDayPrograms = new List<ZoneDayProgram>
			{
				ZoneDayProgram.Create
				(
					zoneId,
					"DefaultDayNameWork", 
					new DayProgram("DefaultDayNameWork", new List<DayProgramEntry>
					{
						new DayProgramEntry("00:00", 18),
						new DayProgramEntry("06:00", 22),
						new DayProgramEntry("08:00", 18),
						new DayProgramEntry("13:00", 22)
					})
				),
				ZoneDayProgram.Create
				(
					zoneId,
					"DefaultDayNameHome",
					new DayProgram("DefaultDayNameHome", new List<DayProgramEntry>
					{
						new DayProgramEntry("00:00", 18),
						new DayProgramEntry("08:00", 22),
					})
				),
				ZoneDayProgram.Create
				(
					zoneId,
					"DefaultDayNameAway", 
					new DayProgram("DefaultDayNameAway", new List<DayProgramEntry>
					{
						new DayProgramEntry("00:00", 5),
					})
				)
			};

			foreach (var defaultDayProgram in defaultDayPrograms)
				await AddOrUpdateZoneDayProgramAsync(defaultDayProgram);

			return defaultDayPrograms;
		}

		/// <summary>
		/// Creates one zone week program for each place week program of parentZoneId and links it
		/// by the place program's Id. Each one gets seven day-program ids taken from this zone's
		/// day programs.
		/// </summary>
		public async Task<IEnumerable<ZoneWeekProgram>> CreateInitialZoneWeeksAsync(string zoneId, string parentZoneId)
		{
			// The place programs are read from the parent zone, while the day programs and the new
			// week programs belong to zoneId.
			var placePrograms = await _placePrograms.GetItemsAsync(p => p.ZoneId == parentZoneId);

			var work = placePrograms.FirstOrDefault(p => p.Name == "DefaultWeekNameWork");
			var home = placePrograms.FirstOrDefault(p => p.Name == "DefaultWeekNameHome");
			var away = placePrograms.FirstOrDefault(p => p.Name == "DefaultWeekNameAway");

			// Reuses the zone's existing day programs. The three defaults are created only when
			// the zone has none.
			var zonePrograms = await GetZoneDaysProgramsAsync(zoneId);

			if (zonePrograms == null || zonePrograms.Count() == 0)
			{
				zonePrograms = await CreateDefaultDayProgramsAsync(zoneId);
			}

			// These name lookups find something only when the zone's day programs carry the
			// default day names.
			var defaultWork = zonePrograms.FirstOrDefault(p => p.Name == "DefaultDayNameWork");
			var defaultHome = zonePrograms.FirstOrDefault(p => p.Name == "DefaultDayNameHome");
			var defaultAway = zonePrograms.FirstOrDefault(p => p.Name == "DefaultDayNameAway");
			
			var defaultZonePrograms = new List<ZoneWeekProgram>();

			// Work week: five entries of the work day followed by two entries of the home day,
			// seven ids in total.
			if(work != null)
				defaultZonePrograms.Add(
					ZoneWeekProgram.Create(work.Name, zoneId, work.Id, new[]
					{
					defaultWork.Id,defaultWork.Id,defaultWork.Id,defaultWork.Id,defaultWork.Id,defaultHome.Id,defaultHome.Id			
					})
				);

			if(home != null)
				defaultZonePrograms.Add(
					ZoneWeekProgram.Create(home.Name, zoneId, home.Id, new[]
					{
					defaultHome.Id,defaultHome.Id,defaultHome.Id,defaultHome.Id,defaultHome.Id,defaultHome.Id,defaultHome.Id
					})
				);

			if(away != null)
				defaultZonePrograms.Add(
					ZoneWeekProgram.Create(away.Name, zoneId, away.Id, new[]
					{
					defaultAway.Id,defaultAway.Id,defaultAway.Id,defaultAway.Id,defaultAway.Id,defaultAway.Id,defaultAway.Id
					})
				);

			// Any other place program of the parent, such as one added later, also gets a zone
			// week program using the same five-work, two-home pattern.
			foreach (var p in placePrograms)
			{
				if (!p.Name.Equals("DefaultWeekNameWork") &&
					!p.Name.Equals("DefaultWeekNameHome") &&
					!p.Name.Equals("DefaultWeekNameAway"))
				{
					defaultZonePrograms.Add(ZoneWeekProgram.Create(p.Name, zoneId, p.Id, new[]
					{
					defaultWork.Id,defaultWork.Id,defaultWork.Id,defaultWork.Id,defaultWork.Id,defaultHome.Id,defaultHome.Id
					}));

				}
			}

			// Saved through the upsert, so a program whose Id already exists is updated instead of
			// duplicated.
			foreach (var p in defaultZonePrograms)
				await AddOrUpdateZoneWeekProgramAsync(p);

			return defaultZonePrograms;
		}

		/// <summary>
		/// Chooses between insert and update by reading the item by Id first. This costs one read
		/// and one write for each save.
		/// </summary>
		public async Task AddOrUpdatePlaceWeekProgramAsync(PlaceWeekProgram program)
		{
			var existing = await _placePrograms.GetItemByIdAsync(program.Id);

			if (existing == null)
			{
				await _placePrograms.InsertAsync(program);
				_logger.Log(LogLevel.Verbose, this, () => $"Inserted PlaceWeekProgram {program.Name} {program.Id}");
			}
			else 
			{
				await _placePrograms.UpdateAsync(program);
				_logger.Log(LogLevel.Verbose, this, () => $"Updated PlaceWeekProgram {program.Id}");
			}
		}

		public Task<PlaceWeekProgram> GetPlaceWeekProgramAsync(string id)
		{
			return _placePrograms.GetItemByIdAsync(id);
		}

		/// <summary>
		/// Deletes the zone week programs that reference this place program before deleting the
		/// place program itself. When the Id is unknown, it only logs a warning and does not throw.
		/// </summary>
		public async Task DeletePlaceWeekProgramAsync(string id)
		{
			var existing = await _placePrograms.GetItemByIdAsync(id);

			if (existing != null)
			{
				// The matching ids are collected fully before any delete runs, so the query result
				// is never enumerated while items are being removed.
				var ids = new List<string>();
				foreach (var p in await _zonePrograms.GetItemsAsync(p => p.PlaceWeekProgramId == id))
					ids.Add(p.Id);

				foreach (var i in ids)
					await DeleteZoneWeekProgramAsync(i);

				_logger.Log(LogLevel.Verbose, this, () => $"Deleting PlaceWeekProgram {existing.Id}...");

				await _placePrograms.DeleteAsync(existing);

				_logger.Log(LogLevel.Verbose, this, () => $"Deleted PlaceWeekProgram {existing.Id}");
			}
			else
			{
				_logger.Log(LogLevel.Warning, this, () => $"Could not delete PlaceWeekProgram {id}, not existing");
			}
		}

		public async Task<IEnumerable<PlaceWeekProgram>> GetPlaceWeekProgramsAsync(string zoneId)
		{
			return await _placePrograms.GetItemsAsync(p => p.ZoneId == zoneId);
		}
		
		/// <summary>
		/// Returns string.Empty rather than null when no place program has this id.
		/// GetWeekProgramFormatAsync relies on this for the week name.
		/// </summary>
		public async Task<string> GetProgramNameAsync(string placeWeekProgramId)
		{
			var program = await _placePrograms.GetItemByIdAsync(placeWeekProgramId);

			if (program != null)
			{
				return program.Name;
			}

			return string.Empty;
		}

		#endregion

		#region Zone Week Programs

		public Task<ZoneWeekProgram> GetZoneWeekProgramAsync(string id)
		{
			return _zonePrograms.GetItemByIdAsync(id);
		}

		public Task<IEnumerable<ZoneWeekProgram>> GetZoneWeekProgramsAsync(string zoneId)
		{
			return _zonePrograms.GetItemsAsync(p => p.ZoneId == zoneId);
		}

		/// <summary>
		/// When several zone programs match both keys, only the first one returned by the
		/// repository is used. Returns null when none match.
		/// </summary>
		public async Task<ZoneWeekProgram> GetZoneWeekProgramAsync(string zoneId, string placeWeekProgramId)
		{
			var programs = await _zonePrograms.GetItemsAsync(
				p => p.ZoneId == zoneId && p.PlaceWeekProgramId == placeWeekProgramId);

			return programs.FirstOrDefault();
		}
		
		/// <summary>
		/// Same lookup-then-insert-or-update rule as the place version.
		/// </summary>
		public async Task AddOrUpdateZoneWeekProgramAsync(ZoneWeekProgram program)
		{
			var existing = await _zonePrograms.GetItemByIdAsync(program.Id);

			if (existing == null)
			{
				await _zonePrograms.InsertAsync(program);
				_logger.Log(LogLevel.Verbose, this, () => $"Inserted ZoneWeekProgram {program.Id}");
			}
			else
			{
				await _zonePrograms.UpdateAsync(program);
				_logger.Log(LogLevel.Verbose, this, () => $"Updated ZoneWeekProgram {program.Id}");
			} 
		}

		/// <summary>
		/// An unknown id is logged as a warning and otherwise ignored.
		/// </summary>
		public async Task DeleteZoneWeekProgramAsync(string id)
		{
			var existing = await _zonePrograms.GetItemByIdAsync(id);

			if (existing != null)
			{
				await _zonePrograms.DeleteAsync(existing);
				_logger.Log(LogLevel.Verbose, this, () => $"Deleted ZoneWeekProgram {existing.Id}");
			}
			else
			{
				_logger.Log(LogLevel.Warning, this, () => $"Could not delete ZoneWeekProgram {id}, not existing");
			}
		}

		public Task<IEnumerable<ZoneWeekProgram>> GetAllZoneWeekPrograms()
		{
			return _zonePrograms.GetItemsAsync();
		}

		#endregion 

		#region Zone Day Programs

		/// <summary>
		/// Resolves each day id in the stored order, one repository read per id. An id with no day
		/// program adds a null entry to the list.
		/// </summary>
		public async Task<IEnumerable<ZoneDayProgram>> GetZoneDaysProgramsAsync(ZoneWeekProgram weekProgram)
		{
			var result = new List<ZoneDayProgram>();

			foreach (var progDay in weekProgram.DayPrograms)
			{
				result.Add(await GetZoneDayProgramAsync(progDay));
			}
			
			return result;
		}

		public Task<ZoneDayProgram> GetZoneDayProgramAsync(string id)
		{
			return _zoneDayPrograms.GetItemByIdAsync(id);
		}

		public Task<IEnumerable<ZoneDayProgram>> GetZoneDaysProgramsAsync(string zoneId)
		{
			return _zoneDayPrograms.GetItemsAsync(d => d.ZoneId == zoneId);
		}

		public async Task AddOrUpdateZoneDayProgramAsync(ZoneDayProgram program)
		{
			var existing = await _zoneDayPrograms.GetItemByIdAsync(program.Id);

			if (existing == null)
			{
				await _zoneDayPrograms.InsertAsync(program);
				_logger.Log(LogLevel.Verbose, this, () => $"Inserted ZoneDayProgram {program.Id}");
			}
			else
			{
				await _zoneDayPrograms.UpdateAsync(program);
				_logger.Log(LogLevel.Verbose, this, () => $"Updated ZoneDayProgram {program.Id}");
			}
		}

		public async Task DeleteZoneDayProgramAsync(string id)
		{
			var existing = await _zoneDayPrograms.GetItemByIdAsync(id);

			if (existing != null)
			{
				await _zoneDayPrograms.DeleteAsync(existing);
				_logger.Log(LogLevel.Verbose, this, () => $"Deleted ZoneDayProgram {existing.Id}");
			}
			else
			{
				_logger.Log(LogLevel.Warning, this, () => $"Could not delete ZoneDayProgram {id}, not existing");
			}
		}

		/// <summary>
		/// Turns a stored zone week program into a WeekProgram that keeps the day order. It throws
		/// NullReferenceException as soon as any referenced day program is missing, so nothing
		/// partial is returned.
		/// </summary>
		public async Task<WeekProgram> GetWeekProgramFormatAsync(ZoneWeekProgram program)
		{
			var name = await GetProgramNameAsync(program.PlaceWeekProgramId);

			var days = new List<DayProgram>();
			foreach (var d in program.DayPrograms)
			{
				var dp = await GetZoneDayProgramAsync(d);

				if (dp == null)
					throw new NullReferenceException($"No DayZoneProgram with ID {d}");

				days.Add(dp.GetDayProgram());
			}

			return new WeekProgram(program.Id, name, days);
		}

		#endregion

		/// <summary>
		/// Removes every day program and week program of the zone. The zone's place week programs
		/// are kept and are removed by DeleteAllPlaceProgramForZone.
		/// </summary>
		public async Task DeleteCompleteZone(string zoneId)
		{
			var dayPrograms = await _zoneDayPrograms.GetItemsAsync(d => d.ZoneId == zoneId);

			// ToList fixes the query result into a list before deleting, so a lazily evaluated
			// sequence is not re-run while items are being removed.
			dayPrograms = dayPrograms.ToList();

			foreach (var d in dayPrograms)
				await _zoneDayPrograms.DeleteAsync(d);

			var weekPrograms = await _zonePrograms.GetItemsAsync(w => w.ZoneId == zoneId);
			weekPrograms = weekPrograms.ToList();

			foreach (var w in weekPrograms)
				await _zonePrograms.DeleteAsync(w);

			_logger.Log(LogLevel.Verbose, this, () => $"All Week and day programs for Zone: {zoneId} was deleted");
		}

		/// <summary>
		/// Deletes the zone's place week programs directly through the repository. This does not go
		/// through DeletePlaceWeekProgramAsync, so referencing zone week programs are not removed
		/// here.
		/// </summary>
		public async Task DeleteAllPlaceProgramForZone(string zoneId)
		{
			IEnumerable<PlaceWeekProgram> places = await _placePrograms.GetItemsAsync(p => p.ZoneId == zoneId);
			places = places.ToList();

			foreach (var p in places)
				await _placePrograms.DeleteAsync(p);
			
			_logger.Log(LogLevel.Verbose, this, () => $"All PlaceWeeks for Zone : {zoneId} was deleted");
		}

		#endregion
	}
}
