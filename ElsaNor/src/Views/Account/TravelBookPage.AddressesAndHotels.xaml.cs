/*
 * Builds, in code, the item templates for the travel book's address and hotel lists, taking style
 * values from FindResource, which looks in the page's own resources before the application's. The
 * address template's factory runs for each item a list creates and yields a fixed-width stack of
 * four labels bound by property name to the item's TravelBookAddressViewModel properties. The
 * hotel template only wraps HotelItemTemplate with zero margin.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ElsaNor.Converters;
using ElsaNor.Effects;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Views.Templates;
using Xamarin.Essentials;
using ElsaNor.Models;
using ElsaNor.Helpers;
using ElsaNor.Services;

namespace ElsaNor.Views.Account
{
    public partial class TravelBookPage : BaseContentPage
    {

        private TravelBookDetailsViewModel _vm;
        private object FindResource(string key)
        {
            // Page-level entries win over app-wide ones with the same key, and the null check
            // covers a page that has no dictionary of its own.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateAddressTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(20, 0),
                    Spacing = 6
                };
                // The handler is attached inside the factory, so each generated layout gets its
                // own subscription for size changes.
                layout.SizeChanged += Addresses_SizeChanged;
                layout.WidthRequest = 250;

                var nameLabel = new Label
                {
                    Margin = new Thickness(0, 16, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = (double)FindResource("FontSizeBig"),
                    FontFamily = "Nobel",
                    CharacterSpacing = 1.5
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(TravelBookAddressViewModel.Name));
                layout.Children.Add(nameLabel);

                var address1Label = new Label
                {
                    TextColor = (Color)FindResource("ColorPrimary")
                };
                address1Label.SetBinding(Label.TextProperty, nameof(TravelBookAddressViewModel.Address1));
                layout.Children.Add(address1Label);

                var address2Label = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = (Color)FindResource("ColorPrimary")
                };
                address2Label.SetBinding(Label.TextProperty, nameof(TravelBookAddressViewModel.Address2));
                layout.Children.Add(address2Label);

                var address3Label = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = (Color)FindResource("ColorPrimary")
                };
                address3Label.SetBinding(Label.TextProperty, nameof(TravelBookAddressViewModel.Address3));
                layout.Children.Add(address3Label);

                return layout;
            });
        }

        private DataTemplate CreateHotelTemplate()
        {
            // A new HotelItemTemplate is built for each item, and the zero margin replaces
            // whatever margin it would otherwise have.
            return new DataTemplate(() => new HotelItemTemplate
            {
                Margin = new Thickness(0)
            });
        }
    }
}
