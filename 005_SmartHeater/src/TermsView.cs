/*
 * Builds a page with two buttons that switch a web view between terms and privacy content, and
 * reject and accept buttons below it. All behaviour lives in TermsViewModel commands. The view
 * binds the text colour of each button and the web view source to view-model properties.
 */
using System;
using Xamarin.Forms;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
	public class TermsView : BaseContentsView<TermsViewModel>
	{
		public TermsView ()
		{   
			// The navigation bar is hidden, so the page has no back button.
			NavigationPage.SetHasNavigationBar (this, false);
		}

		/// <summary>
		/// Commands are read from ViewModel once, here, rather than bound. ViewModel must therefore
		/// be set already, and a command replaced later is not picked up.
		/// </summary>
		protected override View CreateContents ()
		{	
			var terms = new AppButtonWithoutBorder {
				HeightRequest = SizeConstants.IconSize * 3,
				Text = Strings.TermsConditions,
				Command = ViewModel.ShowTermsConditionsCommand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontFamily = Fonts.Standard
			}.BindTo (
				Button.TextColorProperty,
				NameOf(vm => vm.TermsConditionsButtonColor)
			);

			var privacy = new AppButtonWithoutBorder {
				HeightRequest = SizeConstants.IconSize * 3,
				Text = Strings.PrivacyPolicy,
				Command = ViewModel.ShowPrivacyPolicyCommand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontFamily = Fonts.Standard
			}.BindTo (
				Button.TextColorProperty,
				NameOf(vm => vm.PrivacyPolicyButtonColor)
			);

			var buttonSet = new Grid {
				HeightRequest = SizeConstants.IconSize * 3,
				Padding = SizeConstants.DefaultPadding,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ColumnDefinitions = { 
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
				}
			};
			// Each button takes one of two equal-width columns.
			Grid.SetColumn (terms, 0);
			Grid.SetColumn (privacy, 1);
			buttonSet.Children.Add (terms);
			buttonSet.Children.Add (privacy);

			var stack = new VerticalStackLayout {
				Children = {
					buttonSet,
					new WebView {
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand
					}.BindTo (WebView.SourceProperty, NameOf(vm => vm.CurrentContent)),
					new HorizontalStackLayout {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Margin = new Thickness (0),
						Padding = new Thickness (0),
						Spacing = 0,
						Children = {
							new SubButton {
								// ToUpperInvariant uppercases the same way regardless of the
								// device culture.
								Text = Strings.ButtonReject.ToUpperInvariant(),
								Command = ViewModel.RejectTermsCommand,
								HorizontalOptions = LayoutOptions.FillAndExpand
							},
							new SubButton {
								Text = Strings.ButtonAccept.ToUpperInvariant(),
								Command = ViewModel.AcceptTermsCommand,
								HorizontalOptions = LayoutOptions.FillAndExpand
							}
						}
					}
				},
			};

			return stack;
		}
	}
}
