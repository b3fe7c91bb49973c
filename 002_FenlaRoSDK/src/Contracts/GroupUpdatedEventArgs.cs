/*
 * Event arguments holding one updated GroupModel, fixed at construction.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class GroupUpdatedEventArgs : EventArgs
	{
		public GroupModel UpdatedGroup { get; private set; }

		public GroupUpdatedEventArgs (GroupModel updatedGroup)
		{
			UpdatedGroup = updatedGroup;
		}
	}
}
