/*
 * Builds the visual tree for one tile in code. It uses a two-column grid, with an image bound to
 * the tile's icon name on the right and a centered stack of title and description labels on the
 * left. Styles and the URL converter are found by key in each element of parentValues, then in
 * application resources.
 */
using FFImageLoading.Forms;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views
{
	public partial class BeSpokePage : BaseContentPage
	{
		private sealed partial class TileTemplate
		{
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				Grid grid = new Grid();
				grid.ColumnSpacing = 20.0;
				// Two equal star columns split the width evenly: 400 wide minus 20 spacing gives
				// 190 per column.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				CachedImage image = new CachedImage();
				Grid.SetColumn(image, 1);
				// An unfound key gives a null converter, so IconName binds unconverted.
				IValueConverter urlConverter = FindResource("BynderUrlConverter") as IValueConverter;
				image.SetBinding(CachedImage.SourceProperty, new Binding(nameof(TileViewModel.IconName), BindingMode.Default, urlConverter));
				image.Style = FindResource("BeSpokeVisual") as Style;
				grid.Children.Add(image);

				StackLayout textLayout = new StackLayout();
				textLayout.VerticalOptions = LayoutOptions.Center;
				textLayout.Spacing = 16.0;

				Label titleLabel = new Label();
				titleLabel.Style = FindResource("BeSpokeTitle") as Style;
				titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(TileViewModel.Title)));
				textLayout.Children.Add(titleLabel);

				Label descriptionLabel = new Label();
				descriptionLabel.Style = FindResource("BeSpokeDescription") as Style;
				descriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(TileViewModel.Description)));
				textLayout.Children.Add(descriptionLabel);

				grid.Children.Add(textLayout);
				return grid;
			}

			private object FindResource(string key)
			{
				object value;
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						VisualElement element = parent as VisualElement;
						// The first element holding the key wins, and later elements are not
						// checked.
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
						{
							return value;
						}
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return value;
				}
				// Callers cast with as, so a missing key leaves a null Style or converter instead
				// of throwing.
				return null;
			}
		}
	}
}
