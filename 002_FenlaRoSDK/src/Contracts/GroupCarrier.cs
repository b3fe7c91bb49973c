/*
 * Data contract for a group on the wire; it extends BaseRequestCarrier with an id, a name, member
 * device ids and an optional parent id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using FenlaRo.SDK.Clients;

namespace FenlaRo.SDK.Contracts
{
	[DataContract]
	public class GroupCarrier : BaseRequestCarrier
	{
		[DataMember (Name = "id")] public int GroupId { get; set; }

		[DataMember (Name = "name")] public string GroupName { get; set; }

		[DataMember (Name = "devices")] public List<int> Devices { get; set; }

		/// <summary>
		/// Nullable, so a missing parentId stays null instead of becoming 0.
		/// </summary>
		[DataMember (Name = "parentId")] public int? ParentId { get; set; }
	}
}
