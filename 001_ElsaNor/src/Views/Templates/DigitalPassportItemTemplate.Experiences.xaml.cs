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
			internal object[] parentValues;
			internal DigitalPassportItemTemplate root;

			internal object LoadDataTemplate()
			{
				// Builds one experience row as a 3-row, 2-column grid: the date and the optional
				// night count stack in column 0, the delete icon sits in column 1, and the
				// separator spans the bottom row.
				Grid result = new Grid();
				NameScope namescope1 = new NameScope();
				// Each row gets its own name scope, so names registered inside it cannot clash
				// with those of sibling rows.
				NameScope.SetNameScope(result, namescope1);
				result.RowSpacing = 5.0;
				result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
				result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
				result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				Label label1 = new Label();
				label1.FontSize = (double)FindResource("FontSizeSmall");
				label1.SetBinding(Label.TextProperty, new Binding("ExperienceDateText"));
				result.Children.Add(label1);

				Label label2 = new Label();
				Grid.SetRow(label2, 1);
				label2.FontSize = (double)FindResource("FontSizeSmall");
				label2.SetBinding(Label.TextProperty, new Binding("ExperienceNbNightsText"));
				// The night-count row collapses when the text is null or empty, and the Auto row
				// height shrinks to nothing.
				label2.SetBinding(VisualElement.IsVisibleProperty, new Binding("ExperienceNbNightsText",
					converter: (IValueConverter)FindResource("StringNotNullOrEmptyBoolConverter")));
				result.Children.Add(label2);

				FFImageLoading.Svg.Forms.SvgCachedImage svgCachedImage1 = new FFImageLoading.Svg.Forms.SvgCachedImage();
				Grid.SetColumn(svgCachedImage1, 1);
				// The icon spans the date and nights rows, and its Start alignment keeps it level
				// with the date.
				Grid.SetRowSpan(svgCachedImage1, 2);
				svgCachedImage1.VerticalOptions = LayoutOptions.Start;
				svgCachedImage1.HeightRequest = 15.0;
				svgCachedImage1.ReplaceStringMap = (Dictionary<string, string>)FindResource("SvgFillToColorSecondary");
				svgCachedImage1.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.trash.svg");
				svgCachedImage1.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisplayDeleteButton"));

				TapGestureRecognizer tapGestureRecognizer1 = new TapGestureRecognizer();
				// The command is looked up on the container's BindingContext rather than the row's
				// item, while the row's Id is passed as the parameter.
				tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteExperienceCommand",
					source: FindByName("experienceItemsContainer")));
				tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Id"));
				svgCachedImage1.GestureRecognizers.Add(tapGestureRecognizer1);
				result.Children.Add(svgCachedImage1);

				BoxView boxView1 = new BoxView();
				Grid.SetRow(boxView1, 2);
				Grid.SetColumnSpan(boxView1, 2);
				boxView1.Color = (Xamarin.Forms.Color)FindResource("ColorLightGrey");
				boxView1.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsBorderVisible",
					source: FindByName("digitalPassportItem")));
				result.Children.Add(boxView1);

				return result;
			}

			/// <summary>
			/// Searches the parent elements and dictionaries first, nearest first, and only then
			/// the application resources, which throw on a missing key.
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
					if (parent is BindableObject bindable && NameScope.GetNameScope(bindable)?.FindByName(name) is object element)
						return element;
				}
				// A missing container name fails while the row is being built, not later at
				// binding time.
				throw new KeyNotFoundException(name);
			}
		}
	}
}
