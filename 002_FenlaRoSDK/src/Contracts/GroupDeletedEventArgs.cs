using System;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
	/// Raised after a group is removed; carries the removed group's model.
	/// </summary>
	public class GroupDeletedEventArgs : EventArgs
	{
		public GroupModel Group { get; private set; }

		public GroupDeletedEventArgs(GroupModel model)
		{
			Group = model;
		}
	}
}
