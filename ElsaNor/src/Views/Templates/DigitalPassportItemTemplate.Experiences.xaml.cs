/*
 * Builds in code the visual tree for one experience row: a grid with a date label, a nights label,
 * a trash icon and a separator line. Resources and named elements are looked up through
 * parentValues, in array order. Bindings without a source resolve against the row's own binding
 * context, while the delete command and the separator's visibility bind to named ancestors.
 */
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Templates
{
	public partial class DigitalPassportItemTemplate : StackLayout
	{
		private sealed partial class ExperienceRowTemplate
		{
			/// <summary>
			/// Searched in order by FindResource and FindByName. It must be set before
			/// LoadDataTemplate runs, or their foreach loops throw on null.
			/// </summary>
			internal object[] parentValues;
			internal DigitalPassportItemTemplate root;

			internal object LoadDataTemplate()
			{
				Grid result = new Grid();
				NameScope nameScope = new NameScope();
				NameScope.SetNameScope(result, nameScope);
				result.RowSpacing = 5.0;
				// Row 0 is a fixed 15 units for the date, row 1 sizes to the nights label, and row
				// 2 is a 2-unit separator line.
				result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
				result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
				result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				Label dateLabel = new Label();
				dateLabel.FontSize = (double)FindResource("FontSizeSmall");
				dateLabel.SetBinding(Label.TextProperty, new Binding("ExperienceDateText"));
				result.Children.Add(dateLabel);

				Label nightsLabel = new Label();
				Grid.SetRow(nightsLabel, 1);
				nightsLabel.FontSize = (double)FindResource("FontSizeSmall");
				nightsLabel.SetBinding(Label.TextProperty, new Binding("ExperienceNbNightsText"));
				nightsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ExperienceNbNightsText",
					converter: (IValueConverter)FindResource("StringNotNullOrEmptyBoolConverter")));
				result.Children.Add(nightsLabel);

				FFImageLoading.Svg.Forms.SvgCachedImage deleteIcon = new FFImageLoading.Svg.Forms.SvgCachedImage();
				Grid.SetColumn(deleteIcon, 1);
				// Spans rows 0 and 1 beside both labels; Start alignment and a 15-unit height keep
				// it level with the date row.
				Grid.SetRowSpan(deleteIcon, 2);
				deleteIcon.VerticalOptions = LayoutOptions.Start;
				deleteIcon.HeightRequest = 15.0;
				deleteIcon.ReplaceStringMap = (Dictionary<string, string>)FindResource("SvgFillToColorSecondary");
				deleteIcon.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.trash.svg");
				deleteIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisplayDeleteButton"));

				TapGestureRecognizer deleteTap = new TapGestureRecognizer();
				// Binds to the container's binding context, so every row reaches the same command,
				// passing its own Id. FindByName throws KeyNotFoundException if no parent scope
				// holds the name.
				deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteExperienceCommand",
					source: FindByName("experienceItemsContainer")));
				deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Id"));
				deleteIcon.GestureRecognizers.Add(deleteTap);
				result.Children.Add(deleteIcon);

				BoxView separator = new BoxView();
				Grid.SetRow(separator, 2);
				Grid.SetColumnSpan(separator, 2);
				separator.Color = (Xamarin.Forms.Color)FindResource("ColorLightGrey");
				separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsBorderVisible",
					source: FindByName("digitalPassportItem")));
				result.Children.Add(separator);

				return result;
			}

			/// <summary>
			/// The first parent holding the key wins; only when none does is the application
			/// dictionary used, whose indexer throws on a missing key.
			/// </summary>
			object FindResource(string key)
			{
				foreach (object parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
						return value;
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object entry))
						return entry;
				}
				return Application.Current.Resources[key];
			}

			object FindByName(string name)
			{
				foreach (object parent in parentValues)
				{
					// Parents without a name scope are skipped.
					if (parent is BindableObject bindable && NameScope.GetNameScope(bindable)?.FindByName(name) is object element)
						return element;
				}
				throw new KeyNotFoundException(name);
			}
		}
	}
}
