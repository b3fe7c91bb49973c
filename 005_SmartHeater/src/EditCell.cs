/*
 * Provides a list cell showing an item's name in uppercase, with a delete button, an edit button
 * and a divider line. The binding context is cast to EditModel and stored in Item, which the
 * delete button publishes in a RequestedDeleteMessage on the app's message hub. The edit button
 * toggles between a label and an entry in the same grid cell, both bound to Name through an
 * uppercase converter. EditModel copies Id and Name from a BaseInfoModel.
 */
using Xamarin.Forms;
using NControl.Mvvm;

namespace SmartHeater
{
	public class EditCell : ViewCell
	{
		public EditCell ()
		{
			BindingContextChanged += (sender, e) =>
			{
				// A direct cast throws for any context that is not an EditModel, while a null
				// context gives a null Item.
				Item = (EditModel)BindingContext;
			};

			deleteButton = new SvgIconButton
			{
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = SizeConstants.IconSizeMedium,
				HorizontalOptions = LayoutOptions.Center,
				MinimumHeightRequest = SizeConstants.IconSizeMedium,	
				SvgResource = ResourceLoader.GetResourcePath ("DeleteIcon", "svg"),
				TapCommand = new Command (obj => {
					// The message carries whatever Item holds at the moment of the tap.
					MvvmApp.Current.MessageHub.Publish(new RequestedDeleteMessage(Item));
				})
			};

			editButton = new SvgIconButton{
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = SizeConstants.ToolbarLogoHeight,
				HorizontalOptions = LayoutOptions.End,
				MinimumHeightRequest = SizeConstants.ToolbarLogoHeight,	
				SvgResource = ResourceLoader.GetResourcePath ("Pencil", "svg"),
				TapCommand = new Command (() => {
					// Here focused means the label is showing. A tap then hides the label, shows
					// the entry and focuses it, and the next tap reverses this.
					var focused = editLabel.IsVisible;
					editLabel.IsVisible = !focused;
					editEntry.IsVisible = focused;
					if (focused) {
						editEntry.Focus();
					}
				})
			};

			editLabel = new AppLabel {
				TextColor = ColorConstants.BlueTextColor,
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation
			}
			.BindTo (Label.TextProperty, "Name", new ToUpperConverter ());

			editEntry = new AppEntry {
				TextColor = ColorConstants.BlueTextColor,
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Entry)),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				IsVisible = false
			}.BindTo (Entry.TextProperty, "Name", new ToUpperConverter());

			var line = new BoxView {
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = ColorConstants.BorderColor,
				HeightRequest = SizeConstants.DefaultBorderSize
			};

			// The rows split height 2:1 between the controls and the divider, and the columns
			// split width 1:6:1.
			var grid = new Grid {
				MinimumHeightRequest = SizeConstants.HeaderHeight,
				Padding = new Thickness (SizeConstants.DefaultPadding),
				RowDefinitions = {
					new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				}
				
			};
			grid.Children.Add (deleteButton, 0 ,0);
			grid.Children.Add (editLabel, 1, 0);
			// The label and entry share column 1 of row 0, so only their visibility decides which
			// one shows.
			grid.Children.Add (editEntry, 1, 0);
			grid.Children.Add (editButton, 2, 0);
			grid.Children.Add (line, 0, 1);
			// The divider spans all three columns of the lower row.
			Grid.SetColumnSpan (line, 3);

			this.View = grid;
		}

		public EditModel Item {
			get { return (EditModel)GetValue (ItemProperty); }
			set { SetValue (ItemProperty, value); }
		}

		public static BindableProperty ItemProperty = BindableProperty.Create ("Item", typeof(EditModel), typeof(EditCell), null, 
			                                              BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
				var cell = (EditCell)bindable;
				cell.Item = (EditModel)newValue;
			});
		readonly SvgIconButton deleteButton;
		readonly SvgIconButton editButton;
		readonly AppLabel editLabel;
		readonly AppEntry editEntry;

	}

	public class EditModel : BaseModel
	{
		public EditModel(BaseInfoModel model)
		{
			UpdateFromModel (model);
		}

		/// <summary>
		/// This can be called again to refresh an existing EditModel from a newer model.
		/// </summary>
		public void UpdateFromModel(BaseInfoModel model)
		{
			Id = model.Id;
			Name = model.Name;
		}

		public string Id {
			get { return GetValue<string> ("Id"); }
			set { SetValue (value, "Id"); }
		}

		public string Name {
			get { return GetValue<string> ("Name"); }
			set { SetValue (value, "Name"); }
		}
	}

	public class RequestedDeleteMessage 
	{
		public EditModel Model {get; private set;}

		public RequestedDeleteMessage(EditModel model)
		{
			Model = model;
		}
	}
}
