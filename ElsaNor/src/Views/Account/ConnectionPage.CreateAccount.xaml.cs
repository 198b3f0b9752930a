/*
 * Builds the account-creation section of the connection page in code rather than XAML. Every
 * control binds by property name to members of ConnectionViewModel, and those bindings resolve
 * against whatever BindingContext the returned view inherits. The country picker always shows. The
 * consent rows, message labels and create button sit in an inner layout that stays hidden until
 * the view model reports a selected country. The order of the Children.Add calls sets the
 * top-to-bottom order on screen.
 */
using System;
using System.Runtime.CompilerServices;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConnectionPage : BaseContentPage
	{
		/// <summary>
		/// Returns a fresh control tree on each call and keeps no references to its controls, so
		/// all state lives in the bound view model.
		/// </summary>
		private View CreateAccountSection()
		{
			var countryPicker = new Picker();
			// Picker's SelectedItem binds two-way by default, so picking an entry from Countries
			// writes it back to SelectedCountry.
			countryPicker.SetBinding(Picker.ItemsSourceProperty, nameof(ConnectionViewModel.Countries));
			countryPicker.SetBinding(Picker.SelectedItemProperty, nameof(ConnectionViewModel.SelectedCountry));
			countryPicker.SetBinding(Picker.TitleProperty, nameof(ConnectionViewModel.CountryLabel));
			// Shows each country by its Label property rather than its ToString result.
			countryPicker.ItemDisplayBinding = new Binding(nameof(ElsaNor.Models.Country.Label));

			var formLayout = new StackLayout();
			// Hides the whole form, including the create button, until IsCountrySelected is true.
			formLayout.SetBinding(IsVisibleProperty, nameof(ConnectionViewModel.IsCountrySelected));

			var requiredFieldLabel = new Label();
			// Uses the same flag as the form, so the required-field hint appears and disappears
			// with it.
			requiredFieldLabel.SetBinding(IsVisibleProperty, nameof(ConnectionViewModel.IsCountrySelected));
			requiredFieldLabel.SetBinding(Label.TextProperty, nameof(ConnectionViewModel.RequiredFieldLabel));

			var programmeTap = new TapGestureRecognizer();
			programmeTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ConnectionViewModel.CGUProgrammeCommand));

			var conditions1Span = new Span();
			conditions1Span.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.SubmitConditions1));

			var programmeSpan = new Span();
			programmeSpan.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.SubmitConditionsCGUProgramme));
			// Only this span and the hospital span carry tap recognizers, so only those two pieces
			// of the sentence open their terms through commands.
			programmeSpan.GestureRecognizers.Add(programmeTap);

			var conditions2Span = new Span();
			conditions2Span.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.SubmitConditions2));

			var conditions3Span = new Span();
			conditions3Span.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.SubmitConditions3));

			var hospTap = new TapGestureRecognizer();
			hospTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ConnectionViewModel.CGUHospCommand));

			var conditions4Span = new Span();
			conditions4Span.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.SubmitConditions4));

			var hospSpan = new Span();
			hospSpan.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.SubmitConditionsCGUHosp));
			hospSpan.GestureRecognizers.Add(hospTap);

			// Span order makes up the sentence: conditions 1, the programme link, conditions 2, 3
			// and 4, then the hospital link. Reordering these adds changes the wording.
			var conditionsText = new FormattedString();
			conditionsText.Spans.Add(conditions1Span);
			conditionsText.Spans.Add(programmeSpan);
			conditionsText.Spans.Add(conditions2Span);
			conditionsText.Spans.Add(conditions3Span);
			conditionsText.Spans.Add(conditions4Span);
			conditionsText.Spans.Add(hospSpan);

			var termsCheckBox = new CheckBox();
			// CheckBox.IsChecked binds two-way by default, so ticking the box updates
			// AcceptedTermsOfUse.
			termsCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ConnectionViewModel.AcceptedTermsOfUse));

			var termsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			termsLayout.Children.Add(termsCheckBox);
			termsLayout.Children.Add(new Label { FormattedText = conditionsText });

			var newsletterLabel = new Label();
			newsletterLabel.SetBinding(Label.TextProperty, nameof(ConnectionViewModel.CreateAccountCGUNewsletter));

			var newsletterCheckBox = new CheckBox();
			newsletterCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ConnectionViewModel.AcceptedNewsletter));

			var newsletterTermsSpan = new Span();
			newsletterTermsSpan.SetBinding(Span.TextProperty, nameof(ConnectionViewModel.CreateAccountCGUNewsletterSeeTerms));

			var newsletterTap = new TapGestureRecognizer();
			newsletterTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ConnectionViewModel.CGUNewletterCommand));
			newsletterTermsSpan.GestureRecognizers.Add(newsletterTap);

			// The newsletter terms link gets its own label, added below the newsletter row rather
			// than inside it.
			var newsletterTermsText = new FormattedString();
			newsletterTermsText.Spans.Add(newsletterTermsSpan);

			var newsletterLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			newsletterLayout.Children.Add(newsletterCheckBox);
			newsletterLayout.Children.Add(newsletterLabel);

			var messageLabel = new Label();
			messageLabel.SetBinding(Label.TextProperty, nameof(ConnectionViewModel.Message));

			var bottomMessageLabel = new Label();
			bottomMessageLabel.SetBinding(Label.TextProperty, nameof(ConnectionViewModel.Message));

			var createAccountButton = new Button();
			// The button's enabled state follows the bound command's CanExecute.
			createAccountButton.SetBinding(Button.CommandProperty, nameof(ConnectionViewModel.CreateAccountCommand));
			createAccountButton.SetBinding(Button.TextProperty, nameof(ConnectionViewModel.CreateAccountButton));

			formLayout.Children.Add(termsLayout);
			formLayout.Children.Add(newsletterLayout);
			formLayout.Children.Add(new Label { FormattedText = newsletterTermsText });
			formLayout.Children.Add(messageLabel);
			formLayout.Children.Add(bottomMessageLabel);
			formLayout.Children.Add(createAccountButton);

			// Stacks the picker, the required-field hint and the form, in that order.
			var section = new StackLayout();
			section.Children.Add(countryPicker);
			section.Children.Add(requiredFieldLabel);
			section.Children.Add(formLayout);
			return section;
		}
	}
}
