/*
 * Event arguments carrying a sequence of updated group models, stored by reference without
 * copying.
 */
using System;
using System.Collections.Generic;

namespace FenlaRo.SDK.Contracts
{
	public class GroupsUpdatedEventArgs : EventArgs
	{
		public IEnumerable<GroupModel> UpdatedGroups { get; private set; }

		public GroupsUpdatedEventArgs(IEnumerable<GroupModel> updatedGroups)
		{
			UpdatedGroups = updatedGroups;
		}
	}
}
