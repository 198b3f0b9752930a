/*
 * Builds the code-defined item template for the home page's push content, with each item's
 * background coming from its Image through a converter and a title and call-to-action button
 * stacked at the bottom. Styles and the converter are looked up by key, page resources first, then
 * application resources. Tapping an item runs homeContent's command with that item.
 */
using Xamarin.Forms;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Account;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
	public partial class HomePage : BaseContentPage
	{
		private object FindResource(string key)
		{
			object value;
			// A key missing from both dictionaries returns null, so the casts below give a null
			// style or converter rather than throwing.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}

		private DataTemplate CreateHomePushItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var itemView = new BackgroundImageView
				{
					Style = (Style)FindResource("HomePushItemLayout")
				};
				itemView.SetBinding(BackgroundImageView.BackgroundImageProperty, new Binding("Image")
				{
					Converter = (IValueConverter)FindResource("BynderPushCMSConverter")
				});

				var tapGesture = new TapGestureRecognizer();
				// "." binds the whole item, so the tapped item becomes the command parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				// With homeContent as Source, the path resolves against that element's
				// BindingContext, not the item's.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ContentCMSTappedCommand")
				{
					Source = homeContent
				});
				itemView.GestureRecognizers.Add(tapGesture);

				var contentStack = new StackLayout
				{
					Margin = new Thickness(0, 0, 0, 29)
				};
				// X of 0.5 centres it, Y of 1 anchors it to the bottom, width is 95%, and a height
				// of -1 lets the stack size itself.
				AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0.5, 1, 0.95, -1));
				AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

				var titleLabel = new Label
				{
					Style = (Style)FindResource("HomePushItemTitle")
				};
				titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
				contentStack.Children.Add(titleLabel);

				// InputTransparent lets taps pass through to the item's tap gesture.
				var ctaButton = new Button
				{
					InputTransparent = true,
					Style = (Style)FindResource("HomePushItemCtaText")
				};
				ctaButton.SetBinding(Button.TextProperty, new Binding("Cta"));
				contentStack.Children.Add(ctaButton);

				itemView.Children.Add(contentStack);
				return itemView;
			});
		}
	}
}
