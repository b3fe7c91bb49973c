/*
 * Builds the heater edit screen as layers in one grid: a background, a stack with a toolbar, a
 * header, place and room pickers and re-link and delete buttons, and a bottom bar of save and
 * cancel buttons. Every control is wired to EditHeaterViewModel through bindings or its commands.
 * A small message type carrying a WeekProgramInfoModel is also declared here.
 */
using System;
using Xamarin.Forms;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
	public class EditHeaterView : BaseContentsView<EditHeaterViewModel>
	{
		public EditHeaterView()
		{
			// The page's navigation bar is hidden, so going back relies on the MiniToolbar's back
			// button and the Cancel sub-button, which both use CloseCommand.
			NavigationPage.SetHasNavigationBar(this, false); 
		}

		/// <summary>
		/// Commands are copied from ViewModel into the controls once, when they are created, so
		/// replacing a command object on the view model later does not reach these controls.
		/// </summary>
		protected override View CreateContents()
		{
			var contents = new AppMainGrid();
			contents.Children.Add(new AppBackground());

			var vstack = new VerticalStackLayout();
			vstack.Children.Add(new MiniToolbar
			{
				HasBackButton = true,
				HasMenuButton = true,
				BackCommand = ViewModel.CloseCommand
			});

			// The header title follows the view model's Name, shown upper-case through
			// ToUpperConverter.
			vstack.Children.Add(new HeaderControl
            {
				HasEdit = true, 
				HasMenu = false
			}.BindTo(HeaderControl.TitleProperty,
					 NameOf(vm => vm.Name),
					 new ToUpperConverter()));
			
			// Neither child gets a row or column, so both sit in cell 0,0 and the 100-high shadow
			// gradient lies behind the top of the stack.
			vstack.Children.Add(new Grid
				{
					Children =
					{
						new WhiteShadowGradient{ HeightRequest = 100 },
						new VerticalStackLayout
						{
							Spacing = SizeConstants.DefaultBigSpacing * 2,
							VerticalOptions = LayoutOptions.StartAndExpand,
							Padding = SizeConstants.WizardPadding,
							Children =
							{
								new Picker()
								{
									// Both pickers show each item's Name, bind their choice to
									// SelectedPlace or SelectedRoom, and are shown only while
									// IsHeater is true.
									Title = Strings.TitleMoveToPlace,
									TextColor = ColorConstants.TextColor,  
									ItemDisplayBinding = new Binding("Name")
								}.BindTo(Picker.ItemsSourceProperty,
										 NameOf(vm => vm.Places)).BindTo(Picker.SelectedItemProperty, 
				    									NameOf(vm => vm.SelectedPlace)).BindTo(IsVisibleProperty,
				                                                                 NameOf(vm => vm.IsHeater)),


								new Picker()
								{
									Title = Strings.TitleMoveToRoom,
									TextColor = ColorConstants.TextColor,
									ItemDisplayBinding = new Binding("Name")
								}.BindTo(Picker.ItemsSourceProperty,
										 NameOf(vm => vm.Rooms)).BindTo(Picker.SelectedItemProperty, 
				    									NameOf(vm => vm.SelectedRoom)).BindTo(IsVisibleProperty,
				                                                                 NameOf(vm => vm.IsHeater)),
 
				                new AppButtonWithoutBorder
				                {
				                    Text = Strings.ButtonReLinkUp,
				                    TextColor= ColorConstants.BlueTextColor,
				                    Command = ViewModel.ReLinkUpCommandAsync
				                },

				                new AppButtonWithoutBorder
				                {
				                    Text = Strings.ButtonDelete,
				                    TextColor = ColorConstants.RedBorderColor,
				                    Command = ViewModel.DeleteCommandAsync
				                }
							}
						}
					}
				});

			contents.Children.Add(vstack);
			// Added after the stack, so the bottom-aligned save and cancel bar is drawn above it.
			contents.Children.Add(CreateSubButtons());

			return contents;
		}

		/// <summary>
		/// Two equal star columns split the width in half, with Save in column 0 and Cancel in
		/// column 1.
		/// </summary>
		private Grid CreateSubButtons()
		{
			return new Grid
			{
				Margin = 0,
				Padding = 0,
				VerticalOptions = LayoutOptions.End,
				MinimumHeightRequest = SizeConstants.SubButtonHeight,
				ColumnSpacing = 0, 
				ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
				Children =
                    {
                        { new SubButton { Text = Strings.ButtonSave.ToUpper(), Command = ViewModel.SaveCommandAsync }, 0, 0 },
                        { new SubButton { Text = Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand }, 1, 0 },
                    }
			};
		}
	}

	/// <summary>
	/// Carries the week program to edit as the payload of a message.
	/// </summary>
	public class EditProgramInvokedMessage
	{
		public WeekProgramInfoModel Program
		{
			get;
			set;
		}

		public EditProgramInvokedMessage(WeekProgramInfoModel program)
		{
			Program = program;
		}
	}

}
