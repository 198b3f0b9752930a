/*
 * Builds the row template for a results list in code. Each row has an icon bound to the item's
 * Type, a title and a subtitle bound to Title and SubTitle, and a fixed arrow image. Styles,
 * colours and the converter are looked up by key through FindResource.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
	[XamlFilePath("Views/SearchDestinationPage.xaml")]
	public partial class SearchDestinationPage : BaseContentPage
	{
		private DataTemplate CreateEstablishmentResultTemplate()
		{
			// The factory runs for each cell the list creates, so every row gets its own views,
			// and FindResource is called again for each one.
			return new DataTemplate(() =>
			{
				var content = new StackLayout
				{
					Style = (Style)FindResource("resultItemContent")
				};

				var typeImage = new SvgCachedImage
				{
					WidthRequest = 25d,
					HeightRequest = 25d,
					VerticalOptions = LayoutOptions.Center
				};
				// Type is not an image itself; the converter turns it into the icon source.
				typeImage.SetBinding(CachedImage.SourceProperty, new Binding("Type", converter: (IValueConverter)FindResource("ResourceSvgConverter")));
				content.Children.Add(typeImage);

				var texts = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center
				};

				// With MaxLines 1 and tail truncation, long text is cut with an ellipsis instead
				// of wrapping, which keeps each row one line tall.
				var titleLabel = new Label
				{
					Margin = new Thickness(0d, 0d, 0d, 3d),
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 1,
					TextColor = (Color)FindResource("ColorSecondary")
				};
				titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
				texts.Children.Add(titleLabel);

				var subTitleLabel = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 1,
					TextColor = (Color)FindResource("ColorSecondary")
				};
				subTitleLabel.SetBinding(Label.TextProperty, new Binding("SubTitle"));
				texts.Children.Add(subTitleLabel);

				content.Children.Add(texts);

				// The arrow source is a fixed embedded resource, not a binding, so it is the same
				// on every row.
				var arrowImage = new SvgCachedImage
				{
					WidthRequest = 25d,
					HeightRequest = 25d,
					Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.arrow_right.svg"),
					VerticalOptions = LayoutOptions.Center
				};
				content.Children.Add(arrowImage);

				return new ViewCell
				{
					View = content
				};
			});
		}
	}
}
