/*
 * Builds the per-item template for the page's tiles: a stack of a title label, a cached image and
 * a description, bound to a TileViewModel's Title, IconName and Description, with styles and the
 * URL converter looked up in page resources, then in application resources.
 */
using System;

using FFImageLoading.Forms;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
	public partial class BeSpokePage : BaseContentPage
	{
		private DataTemplate CreateTileTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout { Spacing = 10d };

				var titleLabel = new Label
				{
					Style = (Style)FindResource("BeSpokeTitle")
				};
				titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(TileViewModel.Title)));
				layout.Children.Add(titleLabel);

				var visual = new CachedImage();
				// If the converter key is missing, Converter is null and IconName binds
				// unconverted.
				visual.SetBinding(CachedImage.SourceProperty, new Binding(nameof(TileViewModel.IconName))
				{
					Converter = (IValueConverter)FindResource("BynderUrlConverter")
				});
				visual.Style = (Style)FindResource("BeSpokeVisual");
				layout.Children.Add(visual);

				var descriptionLabel = new Label
				{
					Margin = new Thickness(20d, 10d, 20d, 0d),
					Style = (Style)FindResource("BeSpokeDescription")
				};
				descriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(TileViewModel.Description)));
				layout.Children.Add(descriptionLabel);

				return layout;
			});
		}

		/// <summary>
		/// Page resources win over application ones; a missing key yields null rather than
		/// throwing.
		/// </summary>
		private object FindResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
