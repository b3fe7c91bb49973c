/*
 * Stores a zone's day program as a JSON string on a repository model. Create, GetDayProgram and
 * SetDayProgram convert between it and DayProgram using Json.NET.
 */
using System;
using FenlaRo.SDK.Contracts;
using SmartHeater.Models.WeekPrograms;
using Newtonsoft.Json;

namespace SmartHeater
{
	public class ZoneDayProgram: RepositoryModel
	{

		public ZoneDayProgram(){
		}

		public static ZoneDayProgram Create(string zoneId, string name, DayProgram program)
		{
			return new ZoneDayProgram{
				Id = Guid.NewGuid().ToString(),
				ZoneId = zoneId,
				Name = name,
				DayProgramJson = JsonConvert.SerializeObject(program)
			};
		}

		public string ZoneId { get; set; }
		public string Name { get; set; }

		public string DayProgramJson { get; set; }

		public DayProgram GetDayProgram()
		{
			// Each call returns a new object, so changes to it must be written back with
			// SetDayProgram.
			return JsonConvert.DeserializeObject<DayProgram>(DayProgramJson);
		}

		public void SetDayProgram(DayProgram day)
		{
			DayProgramJson = JsonConvert.SerializeObject(day);
		}
	}
}
