/*
 * Header grid that stacks a bold info line above a bold name line, drawn over a CellGradient
 * background. The Name and Info bindable properties forward each new value into the matching label
 * through their change callbacks. The getters read back from the labels, so the labels are where
 * the text lives. An empty Info hides its line, leaving only the name.
 */
using Xamarin.Forms;

namespace SmartHeater
{
	public class CellHeader : Grid
	{
		private readonly AppLabelLarge _nameLabel;
		private readonly AppLabel _infoLabel;

		/// <summary>
		/// The change callback copies the new value into Name, which writes it straight into the
		/// name label.
		/// </summary>
		public static BindableProperty NameProperty =
			BindableProperty.Create(
				"Name",
				typeof(string),
				typeof(CellHeader),
				string.Empty,
				BindingMode.Default,
				propertyChanged: (bindable, oldValue, newValue) => {
					((CellHeader)bindable).Name = (string)newValue;
				});

		public static BindableProperty InfoProperty =
			BindableProperty.Create(
				"Info",
				typeof(string),
				typeof(CellHeader),
				string.Empty,
				BindingMode.Default,
				propertyChanged: (bindable, oldValue, newValue) => {
					((CellHeader)bindable).Info = (string)newValue;
				});

		public CellHeader()
		{
			_nameLabel = new AppLabelLarge
			{
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Start,
				TextColor = ColorConstants.BlueTextColor,
				Margin = 0
			};
			_infoLabel = new AppLabel
			{
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Start,
				TextColor = ColorConstants.LightBlueTextColor,
				Margin = 0,
				IsVisible = false
			};
			// Added first so the gradient sits beneath the text stack, since later children in the
			// same Grid cell draw on top.
			Children.Add(new CellGradient());
			Children.Add(
				new VerticalStackLayout
				{
					Padding = 0,
					Spacing = 0,
					Margin = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DefaultPadding / 2),
					Children = {
						_infoLabel,
						_nameLabel
					}
				});
		}

		public string Name
		{
			get
			{
				return _nameLabel.Text;
			}
			set
			{
				_nameLabel.Text = value;
			}
		}

		public string Info
		{
			get
			{
				return _infoLabel.Text;
			}
			set
			{
				_infoLabel.Text = value;
				// Null or empty text hides the info label so it takes no space. It starts hidden
				// because the default is empty and change callbacks do not run for defaults.
				_infoLabel.IsVisible = !string.IsNullOrEmpty(value);
			}
		}
	}
}
