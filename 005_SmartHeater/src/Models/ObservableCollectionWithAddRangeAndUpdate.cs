using NControl.Mvvm;

namespace SmartHeater
{
	/// <summary>
	/// The list the view models keep their rows in: NControl's ObservableCollectionWithAddRange,
	/// whose AddRange and ReplaceRange add or replace many rows with one Reset. The rows update
	/// themselves through their own PropertyChanged, so the collection adds nothing to that.
	/// </summary>
	public class ObservableCollectionWithAddRangeAndUpdate<T> : ObservableCollectionWithAddRange<T>
	{
	}
}
