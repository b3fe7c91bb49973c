/*
 * Lets the user rename a group's parent and its children, and delete children, sending each change
 * to the backend. InitializeAsync stores the passed group in GroupToEdit, derives ParentName and
 * CanEditParent from it, and fills EditChildren with one EditModel per child for the view to edit.
 * SaveCommandAsync compares the edited names against GroupToEdit and sends only the names that are
 * non-empty and changed, then dismisses the screen. DeleteCommandAsync handles a
 * RequestedDeleteMessage by finding the child with the same Id, asking for confirmation and
 * deleting according to the child's type. IsBusy and IsBusyText are shared busy state, set around
 * each backend call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
	public class EditViewModel : BaseViewModel<GroupEditModel>
	{
		public override async Task InitializeAsync(GroupEditModel parameter)
		{
			await base.InitializeAsync(parameter);

			GroupToEdit = parameter;
            // With no parent, the uppercased places header is shown, and CanEditParent becomes
            // false so that TryUpdateParentName never reads the null parent.
            ParentName = (GroupToEdit.Parent != null) ? GroupToEdit.Parent.Name : Strings.HeaderPlacesView.ToUpper();
			CanEditParent = GroupToEdit.Parent != null;

			// The view edits these EditModel objects, not GroupToEdit.Children;
			// TryUpdateChildrenNames later matches them back to the children by Id.
			EditChildren.AddRange(ConvertToEditModel(GroupToEdit.Children));
		}

		readonly ILoggingService _logger;

		public EditViewModel(ILoggingService logger)
		{
			_logger = logger;
		}

		public GroupEditModel GroupToEdit
		{
			get { return GetValue<GroupEditModel>(); }
			set { SetValue<GroupEditModel>(value); }
		}

		public string ParentName
		{
			get { return GetValue<string>(); }
			set { SetValue<string>(value); }
		}

		public bool CanEditParent
		{
			get { return GetValue<bool>(); }
			set { SetValue<bool>(value); }
		}

		public ObservableCollectionWithAddRange<EditModel> EditChildren
		{
			get { return GetValue(() => new ObservableCollectionWithAddRange<EditModel>()); }
		}

		[OnMessage(typeof(RequestedDeleteMessage))]
		public AsyncCommandBase DeleteCommandAsync
		{
			get
			{
				return GetOrCreateCommandAsync<RequestedDeleteMessage>(async (message) =>
				{
					// The child is found by Id; if none matches, or its type is none of the three
					// handled below, nothing happens.
					var changedItem = GroupToEdit.Children.FirstOrDefault(arg => arg.Id == message.Model.Id);
					if (changedItem is PlaceInfoModel)
					{
						await DeletePlace(changedItem as PlaceInfoModel, message.Model);
					}
					else if (changedItem is RoomInfoModel)
					{
						await DeleteRoom(changedItem as RoomInfoModel, message.Model);
					}
					else if (changedItem is HeaterInfoModel)
					{
						await DeleteHeater(changedItem as HeaterInfoModel, message.Model);
					}
				});
			}
		}

		[OnMessage(typeof(BackButtonInvokedMessage))]
		public ICommand OnBackButtonPressed
		{
			get
			{
				return GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
				{
					// Acts only when the back press comes from an EditView page, and closes only
					// when CloseCommand allows it.
					if (arg.CurrentPage is EditView && CloseCommand.CanExecute(null))
					{
						CloseCommand.Execute(null);
					}
				});
			}
		}

		public AsyncCommandBase SaveCommandAsync
		{
			get
			{
				return GetOrCreateCommandAsync(async (arg) =>
				{
					try
					{
						try
						{
							// The parent is saved first, then the children. An exception from
							// either stops the remaining updates, but requests already sent are
							// not undone.
							await TryUpdateParentName();
							await TryUpdateChildrenNames();
						}
						catch (Exception e)
						{
							// For a group without a parent, the log falls back to the edited
							// ParentName.
							_logger.Log(LogLevel.Error, this, () => string.Format("Could not save changes to group {0}: {1}", GroupToEdit.Parent?.Name ?? ParentName, e.Message));
							await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, e.Message, Strings.ButtonOk);
						}
					}
					finally
					{
						IsBusy = false;
						// Runs whether or not saving succeeded, so the screen always closes; a
						// failure is shown first.
						await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
					}
				});
			}
		}

		IEnumerable<EditModel> ConvertToEditModel(IEnumerable<BaseInfoModel> children)
		{
			var result = new List<EditModel>();
			foreach (var child in children)
			{
				result.Add(new EditModel(child));
			}
			return result;
		}

		async Task TryUpdateParentName()
		{
			var parent = GroupToEdit.Parent;
			// Skips when there is no parent, the new name is empty, or it is unchanged.
			// CanEditParent is checked first, so parent.Name is never read when parent is null.
			if (CanEditParent && !string.IsNullOrEmpty(ParentName) && ParentName != parent.Name)
			{
				IsBusyText = Strings.LabelUpdating;
				IsBusy = true;
				parent.Name = ParentName;
				// A parent is converted either as a place or as a room, and both are saved through
				// UpdateGroupNameAsync.
				var parentModel = (parent is PlaceInfoModel) ? (parent as PlaceInfoModel).ToModel() : (parent as RoomInfoModel).ToModel();
				await FenlaRoManager.Current.UpdateGroupNameAsync(parentModel);
			}
		}

		async Task TryUpdateChildrenNames()
		{
			IsBusyText = Strings.LabelUpdating;
			IsBusy = true;
			foreach (var child in EditChildren)
			{
				// Matches the edited row to its child by Id; SingleOrDefault throws if two
				// children share an Id.
				var updated = GroupToEdit.Children.SingleOrDefault(c => c.Id == child.Id);
				// An empty name is ignored, so a cleared field keeps the old name. For example,
				// "Kitchen" to "" sends nothing, while "Kitchen" to "Galley" sends one request.
				if (!string.IsNullOrEmpty(child.Name) && child.Name != updated.Name)
				{
					updated.Name = child.Name;
					// Rooms and places are renamed as groups, and heaters are renamed as devices.
					if (updated is RoomInfoModel)
					{
						await TryUpdateRoom(updated as RoomInfoModel);
					}
					else if (updated is HeaterInfoModel)
					{
						await TryUpdateHeater(updated as HeaterInfoModel);
					}
					else if (updated is PlaceInfoModel)
					{
						await TryUpdatePlace(updated as PlaceInfoModel);
					}
				}
			}
		}

		async Task TryUpdatePlace(PlaceInfoModel place)
		{
			await FenlaRoManager.Current.UpdateGroupNameAsync(place.ToModel());
		}
		async Task TryUpdateRoom(RoomInfoModel room)
		{
			await FenlaRoManager.Current.UpdateGroupNameAsync(room.ToModel());
		}

		async Task TryUpdateHeater(HeaterInfoModel heater)
		{
			await FenlaRoManager.Current.UpdateDeviceNameAsync(heater.ToModel());
		}

		async Task DeleteHeater(HeaterInfoModel heater, EditModel localModel)
		{
			var result = await MvvmApp.Current.Presenter.ShowMessageAsync(
				string.Format(Strings.QuestionDelete, heater.Name), string.Format(Strings.LabelDeleteHeaterInfo, heater.Name), Strings.ButtonYes, Strings.ButtonNo);
			if (result)
			{
				IsBusy = true;
				IsBusyText = Strings.ProgressDeletingDevice;
				try
				{
					// The exception is kept and shown after the inner try. The row stays in
					// EditChildren on failure because Remove only runs after DeleteDeviceAsync
					// returns.
					Exception ex = null;
					try
					{
						await FenlaRoManager.Current.DeleteDeviceAsync(heater.ToModel());
						EditChildren.Remove(localModel);
					}
					catch (Exception e)
					{
						ex = e;
					}

					if (ex != null)
					{
						IsBusy = false;
						await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
							ex.Message);
					}
				}
				finally
				{
					// The finally block clears the busy flag on every path, including when showing
					// the error message fails.
					IsBusy = false;
				}
			}
		}

		async Task DeletePlace(PlaceInfoModel model, EditModel localModel)
		{
			var result = await MvvmApp.Current.Presenter.ShowMessageAsync(
				string.Format(Strings.QuestionDelete, model.Name), string.Format(Strings.LabelDeletePlaceInfo, model.NumberOfRooms, model.NumberOfHeaters), Strings.ButtonYes, Strings.ButtonNo);
			if (!result)
				return;

			try
			{
				IsBusy = true;
				// The cascade delete runs first, and the row is removed from EditChildren only
				// after it completes.
				await PlaceManager.Current.CascadeDeletePlaceAsync(model);
				EditChildren.Remove(localModel);
				IsBusy = false;
			}
			catch (InternetNotAvailableException ex)
			{
				IsBusy = false;
				// A missing connection is rethrown to the command after the busy flag is cleared.
				// Any other error is logged and replaced by a generic "could not delete" message.
				throw ex;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				PlaceManager.Current.Logging.Log(FenlaRo.SDK.Contracts.LogLevel.Error, this, () => ex.Message);
				await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
					Strings.ErrorCouldNotDeletePlace, Strings.ButtonOk);
			}
		}

		async Task DeleteRoom(RoomInfoModel model, EditModel localModel)
		{
			var result = await MvvmApp.Current.Presenter.ShowMessageAsync(
				string.Format(Strings.QuestionDelete, model.Name), string.Format(Strings.LabelDeleteRoomInfo, model.NumberOfHeaters), Strings.ButtonYes, Strings.ButtonNo);
			if (!result)
				return;

			try
			{
				IsBusy = true;
				// Unlike CascadeDeletePlaceAsync, which takes the info model itself, the room is
				// passed as ToModel().
				await PlaceManager.Current.CascadeDeleteRoomAsync(model.ToModel());
				EditChildren.Remove(localModel);
				IsBusy = false;
			}
			catch (InternetNotAvailableException ex)
			{
				IsBusy = false;
				throw ex;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				PlaceManager.Current.Logging.Log(FenlaRo.SDK.Contracts.LogLevel.Error, this, () => ex.Message);
				await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
					Strings.ErrorCouldNotDeleteRoom, Strings.ButtonOk);
			}
		}
	}
}
