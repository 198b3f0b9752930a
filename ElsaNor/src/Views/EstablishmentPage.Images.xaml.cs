/*
 * Builds the data templates for the establishment page's image lists: gallery images that run the
 * view model's OpenGalleryCommand when tapped, and fixed-size item images whose layout size
 * changes go to CachedImage_SizeChanged. Both bind each item through a converter fetched by
 * FindResource.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using FFImageLoading.Forms;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        DataTemplate CreateGalleryImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage();
                // The item itself is the binding path, and the converter parameter is "1" on
                // phones and "0.5" on any other idiom.
                image.SetBinding(CachedImage.SourceProperty, new Binding(".",
                    converter: FindResource<IValueConverter>("BynderUrlConverter"),
                    converterParameter: Device.Idiom == TargetIdiom.Phone ? "1" : "0.5"));
                image.Style = FindResource<Style>("BynderImage");
                image.Aspect = Aspect.AspectFill;

                var tapGesture = new TapGestureRecognizer();
                // Using the named element as source makes the command resolve against that
                // element's BindingContext rather than the image's item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.OpenGalleryCommand", source: FindByName("EstablishmentPageViewModel")));
                image.GestureRecognizers.Add(tapGesture);
                return image;
            });
        }

        DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();
                // Only phones and tablets get a size request; other idioms keep default sizing.
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    layout.WidthRequest = 250;
                    layout.HeightRequest = 175;
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    layout.WidthRequest = 350;
                    layout.HeightRequest = 245;
                }
                layout.SizeChanged += CachedImage_SizeChanged;

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding(".",
                    converter: FindResource<IValueConverter>("BynderUrlConverter")));
                layout.Children.Add(image);
                return layout;
            });
        }

        /// <summary>
        /// Page resources win over application resources, and a stored value of the wrong type
        /// fails the cast.
        /// </summary>
        T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
