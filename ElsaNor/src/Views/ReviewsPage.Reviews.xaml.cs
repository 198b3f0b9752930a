/*
 * Builds in code the list cell for one review: a header row with a star rating and a title, then a
 * subtitle made of date, name and location, then the comment, then a shaded block for the owner's
 * reply. Every element binds to a property of the cell's binding context. Styles, colors and
 * converters are looked up by key through FindTemplateResource. CreateReviewItemCell builds a new
 * cell on each call.
 */
using ElsaNor.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReviewsPage : BaseContentPage
	{
		/// <summary>
		/// Returns null when neither the page nor the application has the key. Callers cast the
		/// result straight to Style, Color or IValueConverter.
		/// </summary>
		private object FindTemplateResource (string key)
		{
			// Page resources are checked first, so a page entry overrides an application entry
			// with the same key.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			return null;
		}

		private ViewCell CreateReviewItemCell ()
		{
			var content = new StackLayout
			{
				Margin = new Thickness (20, 15, 0, 10),
				Spacing = 10
			};

			var header = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 10
			};

			var rating = new RatingControl
			{
				MinimumWidthRequest = 82,
				WidthRequest = 82,
				VerticalOptions = LayoutOptions.Center
			};
			rating.SetValue (RatingControl.RowHeightProperty, 18);
			rating.SetValue (RatingControl.EmptyImageProperty, "resource://ElsaNor.Resources.svg.rating_trip_empty.svg");
			rating.SetValue (RatingControl.FillImageProperty, "resource://ElsaNor.Resources.svg.rating_trip_full.svg");
			rating.SetBinding (RatingControl.RatingProperty, "Rating");
			rating.SetValue (RatingControl.ColSpacingProperty, 3);
			// Visibility binds to the same Rating value, passed through the NotNullBoolConverter
			// resource.
			rating.SetBinding (VisualElement.IsVisibleProperty,
				new Binding ("Rating", converter: (IValueConverter)FindTemplateResource ("NotNullBoolConverter")));
			header.Children.Add (rating);

			var title = new Label
			{
				Style = (Style)FindTemplateResource ("ReviewTitleText")
			};
			title.SetBinding (Label.TextProperty, "CommentTitle");
			header.Children.Add (title);
			content.Children.Add (header);

			var subtitle = new Label
			{
				Style = (Style)FindTemplateResource ("ReviewSubtitleText")
			};
			var subtitleText = new FormattedString ();
			var dateSpan = new Span ();
			// "{0:d}" gives the short date pattern of the current culture.
			dateSpan.SetBinding (Span.TextProperty, new Binding ("ReviewDate", stringFormat: "{0:d}"));
			subtitleText.Spans.Add (dateSpan);
			var nameSpan = new Span ();
			// The leading space here and the ", " before the location join the three spans into
			// one line, such as "date Name, City". The order of the Spans.Add calls sets the order
			// of the pieces.
			nameSpan.SetBinding (Span.TextProperty, new Binding ("Fullname", stringFormat: " {0}"));
			subtitleText.Spans.Add (nameSpan);
			var locationSpan = new Span ();
			locationSpan.SetBinding (Span.TextProperty, new Binding ("Location", stringFormat: ", {0}"));
			subtitleText.Spans.Add (locationSpan);
			subtitle.FormattedText = subtitleText;
			content.Children.Add (subtitle);

			var comment = new Label
			{
				Style = (Style)FindTemplateResource ("ReviewCommentText")
			};
			comment.SetBinding (Label.TextProperty, "Comment");
			content.Children.Add (comment);

			var ownerBlock = new StackLayout
			{
				Margin = new Thickness (10, 5, 0, 0),
				BackgroundColor = (Color)FindTemplateResource ("ColorLightGrey")
			};
			// The reply block is shown only when OwnerComment passes the
			// StringNotNullOrEmptyBoolConverter resource.
			ownerBlock.SetBinding (VisualElement.IsVisibleProperty,
				new Binding ("OwnerComment", converter: (IValueConverter)FindTemplateResource ("StringNotNullOrEmptyBoolConverter")));
			// A horizontal layout puts the 5-wide accent BoxView to the left of the reply text as
			// a colored stripe.
			ownerBlock.Orientation = StackOrientation.Horizontal;

			var accent = new BoxView
			{
				WidthRequest = 5,
				Color = (Color)FindTemplateResource ("ColorSecondary")
			};
			ownerBlock.Children.Add (accent);

			var ownerText = new StackLayout
			{
				Margin = new Thickness (10),
				Spacing = 5
			};

			var ownerTitle = new Label ();
			ownerTitle.SetBinding (Label.TextProperty, "OwnerTitle");
			ownerText.Children.Add (ownerTitle);

			var ownerComment = new Label
			{
				Style = (Style)FindTemplateResource ("ReviewCommentText")
			};
			ownerComment.SetBinding (Label.TextProperty, "OwnerComment");
			ownerText.Children.Add (ownerComment);

			ownerBlock.Children.Add (ownerText);
			content.Children.Add (ownerBlock);

			// Each call builds a new tree of controls, so no two cells share a control.
			return new ViewCell { View = content };
		}
	}
}
