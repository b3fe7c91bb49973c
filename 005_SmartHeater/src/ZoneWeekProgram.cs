/*
 * Record linking a zone to a place week program and to the ids of its day programs.
 */
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	public class ZoneWeekProgram : RepositoryModel
	{
		public ZoneWeekProgram ()
		{
		}

		public static ZoneWeekProgram Create(string name, string zoneId, string placeWeekProgramId, params string[] dayIds)
		{

			return new ZoneWeekProgram {
				Id = zoneId+placeWeekProgramId,
				ZoneId = zoneId,
				PlaceWeekProgramId = placeWeekProgramId,
				DayPrograms = dayIds
			};
		}

		public string ZoneId { get; set; }
		public string PlaceWeekProgramId { get; set; }

		public string[] DayPrograms { get; set; }

	}
}
