/*
 * Mirrors a bound WorldMapViewModel's Pins onto MyMap: binding subscribes to the collection,
 * replays a Reset for existing pins, then copies each later change and calls MyMap.PinsChanged().
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using ElsaNor.Controls;
using ElsaNor.ViewModels;


namespace ElsaNor.Views
{
    public partial class MapPage : BaseContentPage
    {
        public MapPage()
        {
            InitializeComponent();
        }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if(BindingContext is WorldMapViewModel viewModel)
			{
				viewModel.Pins.CollectionChanged += Pins_CollectionChanged;
				// The subscription only reports later changes, so a synthetic Reset loads pins
				// already present.
				Pins_CollectionChanged(viewModel.Pins, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				this.MyMap.Clustering = true;
			}
		}
		void Pins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			bool removePins = false;
			// A Reset whose sender is not an IList<Pin> falls to the else branch, where null item
			// lists copy nothing.
			if(e.Action == NotifyCollectionChangedAction.Reset && sender is IList<Pin> pins)
			{
				this.MyMap.Pins.Clear();
				foreach (var p in pins)
					this.MyMap.Pins.Add(p);

				removePins = true;
			}
			else
			{
				// A Replace carries both lists, so both blocks run.
				if(e.NewItems != null)
				{
					foreach (var itemNewPin in e.NewItems)
						if (itemNewPin is Pin pin)
							this.MyMap.Pins.Add(pin);
					
					removePins = true;
				}
				if(e.OldItems != null)
				{
					foreach (var itemOldPin in e.OldItems)
						if (itemOldPin is Pin pin)
							this.MyMap.Pins.Remove(pin);

					removePins = true;
				}
			}

			// Called once per event, after all adds and removes.
			if(removePins)
				this.MyMap.PinsChanged();
		}
    }
}
