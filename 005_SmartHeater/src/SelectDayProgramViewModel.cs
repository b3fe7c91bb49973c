/*
 * Lets the user choose which day program fills one day slot of a week program, and manages the
 * list of day programs available for it. InitializeAsync loads the programs offered for the given
 * week program and wraps each in a DayModel. It marks the one whose Id matches the week's entry at
 * SelectedIndex. Message-bound commands append newly added programs, remove deleted ones and open
 * the editor. SaveCommand writes the chosen program into that slot, saves the week program,
 * dismisses the view and then publishes a change message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

using NControl.Mvvm;

using Xamarin.Forms;

using SmartHeater.Models.WeekPrograms;
using System.Linq;

namespace SmartHeater {
	/// <summary>
	/// Bindable copy of a ZoneDayProgram; ToModel builds a new ZoneDayProgram from the current Id,
	/// ZoneId, Name and Entries.
	/// </summary>
	public class DayModel : BaseModel {
		public DayModel (ZoneDayProgram day, int dayIndex) {
			DayIndex = dayIndex;
			UpdateFromModel (day);
		}

		/// <summary>
		/// Every refresh sets CanEdit to true and CanDelete to false, so a delete mode shown on
		/// this item is cleared.
		/// </summary>
		public void UpdateFromModel (ZoneDayProgram model) {
			Id = model.Id;
			ZoneId = model.ZoneId;
			Name = model.Name;
			Entries = model.GetDayProgram ().Entries;
			CanEdit = true;
			CanDelete = false;
		}

		public ZoneDayProgram ToModel () {
			var model = new ZoneDayProgram {
				Id = Id, ZoneId = ZoneId, Name = Name
			};
			model.SetDayProgram (new DayProgram (Name, Entries));

			return model;
		}

		public string Id {
			get { return GetValue<string> (); }
			set { SetValue (value); }
		}

		public string ZoneId {
			get { return GetValue<string> (); }
			set { SetValue (value); }
		}

		public string Name {
			get { return GetValue<string> (); }
			set { SetValue (value); }
		}

		public int DayIndex {
			get { return GetValue<int> (); }
			set { SetValue (value); }
		}

		public bool IsSelected {
			get { return GetValue<bool> (); }
			set { SetValue (value); }
		}

		public bool CanEdit {
			get { return GetValue<bool> (); }
			set { SetValue (value); }
		}
		public bool CanDelete {
			get { return GetValue<bool> (); }
			set { SetValue (value); }
		}

		public List<DayProgramEntry> Entries {
			get { return GetValue<List<DayProgramEntry>> (); }
			set { SetValue (value); }
		}
	}

	public class SelectDayProgramViewModel : BaseViewModel<WeekProgramInfoModel> {
		public SelectDayProgramViewModel () {
		}

		public async override Task InitializeAsync (WeekProgramInfoModel parameter) {
			await base.InitializeAsync ();
			Program = parameter;
			var allAvailablePrograms = await PlaceManager.Current.GetAvailableDayPrograms (Program);
			foreach (var program in allAvailablePrograms) {
				// DayIndex is the list count before the add, so the first program gets 0, the
				// second 1, and so on.
				var day = new DayModel (program, DayPrograms.Count);
				// SelectedIndex must be a valid position in DayEntries, or ElementAt throws; if no
				// Id matches, SelectedDay stays null and SaveCommand cannot run.
				if (day.Id == Program.DayEntries.ElementAt (Program.SelectedIndex).Id) {
					day.IsSelected = true;
					SelectedDay = day;
				}
				DayPrograms.Add (day);
			}
		}

		public WeekProgramInfoModel Program {
			get { return GetValue<WeekProgramInfoModel> (); }
			set { SetValue (value); }
		}

		public DayModel SelectedDay {
			get { return GetValue<DayModel> (); }
			set { SetValue (value); }
		}

		public ObservableCollectionWithAddRange<DayModel> DayPrograms {
			get { return GetValue (() => new ObservableCollectionWithAddRange<DayModel> ()); }
		}

		public bool IsDeleting {
			get { return GetValue (() => false); }
			set { SetValue (value); }
		}

		[OnMessage (typeof (EditDayProgramMessage))]
		public AsyncCommandBase OnEditProgramRequested {
			get { return GetOrCreateCommandAsync<EditDayProgramMessage> (async message => await MvvmApp.Current.Presenter.ShowViewModelAsync<EditDayProgramViewModel> (message.Program, true)); }
		}

		[OnMessage (typeof (BackButtonInvokedMessage))]
		public ICommand OnBackButtonPressed {
			get { return GetOrCreateCommand<BackButtonInvokedMessage> (arg => {
				if (arg.CurrentPage is SelectDayProgramView && CloseCommand.CanExecute (null)) {
					CloseCommand.Execute (null);
				}
			}); }
		}

		[OnMessage (typeof (AddDayProgramToListMessage))]
		public AsyncCommandBase OnAddDayProgramRequested {
			get {
				return GetOrCreateCommandAsync<AddDayProgramToListMessage> (async message => {
					await Task.Delay (100);
					// Using the current count as the index gives the appended item the next
					// position, e.g. 3 when three programs are listed.
					DayPrograms.Add (new DayModel (message.Program, DayPrograms.Count ()));
				});
			}
		}

		[OnMessage (typeof (DeleteDayProgramInvokedMessage))]
		public AsyncCommandBase OnDeleteProgramRequested {
			get {
				return GetOrCreateCommandAsync<DeleteDayProgramInvokedMessage> (async message => {
					// The local list changes only when the delete call returns true; otherwise
					// IsDeleting is left as it was.
					if (await PlaceManager.Current.DeleteDayProgram (message.Program.Id)) {
						DayModel removeModel = null;
						// Clears every selection and turns off CanDelete on the other items;
						// removal waits until after the loop because changing the collection
						// during foreach would break the enumeration.
						foreach (var program in DayPrograms) {
							if (program.Id == message.Program.Id) {
								removeModel = program;
							} else {
								program.CanDelete = false;
							}
							program.IsSelected = false;
						}
						if (removeModel != null) {
							DayPrograms.Remove (removeModel);
						}
						// Reference comparison clears the selection only when the removed item was
						// the selected one.
						if (SelectedDay == removeModel) {
							SelectedDay = null;
						}
						IsDeleting = false;
					}
				});
			}
		}

		public Command<DayModel> ProgramSelectedCommand {
			get {
				// Keeps at most one item selected by clearing all flags before marking the tapped
				// day.
				return GetOrCreateCommand<DayModel> (day => {
					foreach (var d in DayPrograms) {
						d.IsSelected = false;
					}
					day.IsSelected = true;
					SelectedDay = day;
				});
			}
		}

		[DependsOn ("SelectedDay")]
		public AsyncCommandBase SaveCommand {
			get {
				return GetOrCreateCommandAsync (async arg => {
					// Copies the entries, replaces the slot at SelectedIndex and assigns the new
					// list back, so DayEntries receives a fresh list rather than being edited in
					// place.
					var newProgram = Program.DayEntries.ToList ();
					var dayIndex = Program.SelectedIndex;
					newProgram [dayIndex] = SelectedDay.ToModel ();
					Program.DayEntries = newProgram;

					await PlaceManager.Current.UpdateWeekProgram (Program);
					await MvvmApp.Current.Presenter.DismissViewModelAsync (PresentationMode);

					// Published only after the save and the dismissal have both completed.
					MvvmApp.Current.MessageHub.Publish (new WeekProgramChangedMessage (Program));
				}, arg => SelectedDay != null);
			}
		}


		public AsyncCommandBase AddDayProgramCommand {
			get {
				return GetOrCreateCommandAsync (async arg => {
					await MvvmApp.Current.Presenter.ShowViewModelAsync<AddDayProgramViewModel> (Program.ZoneId, true);
				});
			}
		}

		public ICommand EnableDeleteProgramCommand {
			get {
				return GetOrCreateCommand (obj => {
					// Flips delete mode and sets every item's CanDelete to the new value.
					IsDeleting = !IsDeleting;
					foreach (var program in DayPrograms) {
						program.CanDelete = IsDeleting;
					}
				});
			}
		}
	}
}
