/*
 * Builds the room list's item template: each room control sits above a price list that is bound to
 * the item's RoomsAvailabled collection and is visible only while IsDetailsVisible is true.
 */
using Xamarin.Forms;

using ElsaNor.Controls;
using ElsaNor.Models;
using ElsaNor.ViewModels;
using ElsaNor.Views.Templates;
using ElsaNor.Controls.Calendar;

namespace ElsaNor.Views
{
	public partial class RoomsListPage : BaseContentPage
	{
		private static DataTemplate CreateRoomTemplate ()
		{
			// The factory runs once per item, so each row gets its own controls.
			return new DataTemplate (() => {
				var layout = new StackLayout ();

				var room = new RoomControl ();
				room.SetValue (StackLayout.SpacingProperty, 16d);
				layout.Children.Add (room);

				var prices = new StackLayout ();
				prices.SetBinding (BindableLayout.ItemsSourceProperty, "RoomsAvailabled");
				prices.SetBinding (VisualElement.IsVisibleProperty, "IsDetailsVisible");
				BindableLayout.SetItemTemplate (prices, new DataTemplate (() => {
					var price = new RoomPriceControl ();
					price.SetValue (View.MarginProperty, new Thickness (0d, 10d, 0d, 0d));
					return price;
				}));
				layout.Children.Add (prices);

				return layout;
			});
		}
	}
}
