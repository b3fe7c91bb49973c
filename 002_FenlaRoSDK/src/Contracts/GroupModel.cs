/*
 * Repository record for a group; UpdateFromModel fills it from a GroupCarrier and stores the
 * numeric group id as the string Id, so 42 becomes "42".
 */
using System.Collections.Generic;

namespace FenlaRo.SDK.Contracts
{
	public class GroupModel : RepositoryModel
	{
		public GroupModel()
		{
			DeviceIds = new List<int>();
		}

		/// <summary>
		/// A null carrier leaves DeviceIds null, unlike the parameterless constructor, which starts
		/// it as an empty list.
		/// </summary>
		public GroupModel(GroupCarrier group)
		{
			if (group != null)
			{
				UpdateFromModel(group);
			}
		}

		public void UpdateFromModel(GroupCarrier group)
		{
			Id = group.GroupId.ToString();
			GroupId = group.GroupId;
			GroupName = group.GroupName;
			// The carrier's list is shared, not copied.
			DeviceIds = group.Devices;

			// A missing parent (a top-level group) clears any earlier ParentId.
			ParentId = group.ParentId;
		}

		public int GroupId { get; set; }
		public string GroupName { get; set; }
		public List<int> DeviceIds { get; set; }
		public int? ParentId { get; set; }
	}
}
