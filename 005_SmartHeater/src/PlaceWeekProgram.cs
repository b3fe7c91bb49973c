/*
 * Stored record naming a week program for a zone, where Create assigns a fresh GUID string as its
 * Id.
 */
using System;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	public class PlaceWeekProgram : RepositoryModel
	{
		public PlaceWeekProgram ()
		{
		}

		public static PlaceWeekProgram Create(string name, string zoneId)
		{
			
			return new PlaceWeekProgram {
				Id = Guid.NewGuid().ToString(),
				ZoneId = zoneId,
				Name = name
			};
		}

		public string ZoneId { get; set; }
		public string Name { get; set; }

	}
}
