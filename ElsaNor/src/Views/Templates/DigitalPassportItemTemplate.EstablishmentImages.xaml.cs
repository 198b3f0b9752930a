/*
 * Builds a data template that shows each bound item as a cached image and runs a command when it
 * is tapped. The image source and style come from resources that FindResource looks up by key. It
 * searches this layout and its parents first, then the application resources, so resources held by
 * ancestors are only found once this layout has a parent.
 */
using FFImageLoading.Forms;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Templates
{
    public partial class DigitalPassportItemTemplate : StackLayout
    {
        internal DataTemplate CreateEstablishmentImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage();

                // The "." path binds the whole item; the converter gets "1" on phones and "0.5"
                // otherwise.
                image.SetBinding(
                    CachedImage.SourceProperty,
                    new Binding(
                        ".",
                        converter: FindResource("BynderUrlConverter") as IValueConverter,
                        converterParameter: Device.Idiom == TargetIdiom.Phone ? "1" : "0.5"));

                image.Style = FindResource("BynderImage") as Style;

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The command comes from the nearest ancestor whose binding context is a
                // DigitalPassportItemViewModel, not from the image item.
                tapGestureRecognizer.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding(
                        "SeeEstablishmentCommand",
                        source: new RelativeBindingSource(
                            RelativeBindingSourceMode.FindAncestorBindingContext,
                            typeof(DigitalPassportItemViewModel))));
                image.GestureRecognizers.Add(tapGestureRecognizer);

                return image;
            });
        }

        private object FindResource(string key)
        {
            // The nearest element that defines the key wins; elements that are not VisualElements
            // are skipped.
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visualElement
                    && visualElement.Resources != null
                    && visualElement.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var applicationValue))
            {
                return applicationValue;
            }

            // A missing key gives null, so the converter or style cast above is null too.
            return null;
        }
    }
}
