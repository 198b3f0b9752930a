/*
 * Builds the data template for magazine category headers: each item becomes a two-row grid with
 * its label on top and a thin bar below whose color follows the item's selection state.
 */
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

#region Usings

using System.Runtime.CompilerServices;

using ElsaNor.Effects;
using ElsaNor.Models;
using Xamarin.Forms.Xaml;
using ElsaNor.DataSelectors;
using ZXing;

#endregion

namespace ElsaNor.Views {
	public partial class HomePage : BaseContentPage {
		#region Templates

		private DataTemplate CreateMagazineCategoryTemplate() {
			return new DataTemplate(() => {
				var grid = new Grid {
					Style = FindStaticResource<Style>("MagazineHeaderCategTextBox")
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// This fixed two-unit row holds the selection bar under the label.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

				var label = new Label {
					Style = FindStaticResource<Style>("MagazineHeaderCategText")
				};
				label.SetBinding(Label.TextProperty, "Label");
				label.Effects.Add(new UpperCaseEffect());
				grid.Children.Add(label);

				var selectionBar = new BoxView();
				Grid.SetRow(selectionBar, 1);
				// The bar color comes from passing the item's Selected value through the
				// converter.
				selectionBar.SetBinding(BoxView.ColorProperty, new Binding("Selected", converter: FindStaticResource<IValueConverter>("LabelSelectedConverter")));
				grid.Children.Add(selectionBar);

				return grid;
			});
		}

		/// <summary>
		/// Page resources are searched before application resources, so a page entry shadows an
		/// application one with the same key; returns null if the key is absent from both or the
		/// value is not a T.
		/// </summary>
		private T FindStaticResource<T>(string key) where T : class {
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value as T;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as T;
			return null;
		}

		#endregion
	}
}
