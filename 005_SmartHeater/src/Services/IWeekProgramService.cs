using System.Collections.Generic;
using System.Threading.Tasks;
using SmartHeater.Models.WeekPrograms;

namespace SmartHeater.Services
{
	/// <summary>
	/// The stored week programs: place programs of a place, zone programs of a room or heater that
	/// follow a place program, and the day programs a zone program is made of.
	/// </summary>
	public interface IWeekProgramService
	{
		Task<IEnumerable<PlaceWeekProgram>> CreateDefaultPlaceWeekProgramsAsync(string zoneId);
		Task<IEnumerable<ZoneWeekProgram>> CreateInitialZoneWeeksAsync(string zoneId, string parentZoneId);
		Task AddOrUpdatePlaceWeekProgramAsync(PlaceWeekProgram program);
		Task<PlaceWeekProgram> GetPlaceWeekProgramAsync(string id);
		Task DeletePlaceWeekProgramAsync(string id);
		Task<IEnumerable<PlaceWeekProgram>> GetPlaceWeekProgramsAsync(string zoneId);
		Task<string> GetProgramNameAsync(string placeWeekProgramId);

		Task<ZoneWeekProgram> GetZoneWeekProgramAsync(string id);
		Task<IEnumerable<ZoneWeekProgram>> GetZoneWeekProgramsAsync(string zoneId);
		Task<ZoneWeekProgram> GetZoneWeekProgramAsync(string zoneId, string placeWeekProgramId);
		Task AddOrUpdateZoneWeekProgramAsync(ZoneWeekProgram program);
		Task<IEnumerable<ZoneWeekProgram>> GetAllZoneWeekPrograms();

		Task<ZoneDayProgram> GetZoneDayProgramAsync(string id);

		/// <summary>
		/// The day programs of the zone whose id is given.
		/// </summary>
		Task<IEnumerable<ZoneDayProgram>> GetZoneDaysProgramsAsync(string id);
		Task AddOrUpdateZoneDayProgramAsync(ZoneDayProgram program);
		Task DeleteZoneDayProgramAsync(string id);
		Task<WeekProgram> GetWeekProgramFormatAsync(ZoneWeekProgram program);

		Task DeleteCompleteZone(string zoneId);
		Task DeleteAllPlaceProgramForZone(string zoneId);
	}
}
