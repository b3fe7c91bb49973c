namespace SmartHeater
{
	/// <summary>
	/// Carries the place, room or heater that was deleted.
	/// </summary>
	public class GroupOrDeviceDeletedMessage
	{
		public BaseInfoModel Model { get; private set; }

		public GroupOrDeviceDeletedMessage(BaseInfoModel model)
		{
			Model = model;
		}
	}
}
