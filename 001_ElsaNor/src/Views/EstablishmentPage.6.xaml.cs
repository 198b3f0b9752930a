using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Globalization;
using ElsaNor.Services.Establishment;
using ElsaNor.ViewModels;
using FFImageLoading.Forms;

namespace ElsaNor.Views
{
    [XamlFilePath("Views/EstablishmentPage.xaml")]
    public partial class EstablishmentPage : BaseContentPage
    {
        public EstablishmentPage()
        {
            InitializeComponent();
            SetBindings();
        }

        void SetBindings()
        {
            _OBT_Name.Label = Language.Get(LanguageKey.Establishment_Phone);
            _OBT_Website.Label = Language.Get(LanguageKey.Establishment_Website);
            _OBT_Directions.Label = Language.Get(LanguageKey.Establishment_Directions);
            _OBT_Share.Label = Language.Get(LanguageKey.Establishment_Share);
        }

        /// <summary>
        /// Chooses the fit by comparing how much the picture must shrink on each axis. With a
        /// 1000×500 picture in a 250×175 frame, the width ratio is 4 and the height ratio about
        /// 2.86, so the picture is relatively wider than the frame and gets AspectFill.
        /// </summary>
        async void CachedImage_SizeChanged(object sender, System.EventArgs e)
        {
            var cachedImage = (CachedImage)sender;
            var image = await cachedImage.GetImageInformationAsync().ConfigureAwait(false);
            var widthRatio = image.Width / cachedImage.Width;
            var heightRatio = image.Height / cachedImage.Height;
            if (widthRatio > heightRatio)
            {
                cachedImage.Aspect = Aspect.AspectFill;
            }
            else
            {
                cachedImage.Aspect = Aspect.AspectFit;            
            }
        }

        DataTemplate CreateGalleryImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage();
                image.SetBinding(CachedImage.SourceProperty, new Binding(".",
                    converter: FindResource<IValueConverter>("BynderUrlConverter"),
                    converterParameter: Device.Idiom == TargetIdiom.Phone ? "1" : "0.5"));
                image.Style = FindResource<Style>("BynderImage");
                image.Aspect = Aspect.AspectFill;

                var tapGesture = new TapGestureRecognizer();
                // The tap binds to the named page element's BindingContext, because the template's
                // own context is the single image item, which has no OpenGalleryCommand.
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
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    // Both phone and tablet sizes keep the same 10:7 frame. Other idioms get no
                    // size request.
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
        /// Page resources come before application resources. A key missing from both makes the
        /// indexer throw.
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

    public partial class OffersTemplateSelector : DataTemplateSelector
    {
        public OffersTemplateSelector()
        {

        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var offerItem = (OfferItemViewModel)item;
            // The plain layout is used only when an offer has neither a booking command nor a
            // price. Either one alone gets the full template.
            if (offerItem.CheckAvailabilityCommand == null && string.IsNullOrWhiteSpace(offerItem.PriceFromFormatted))
            {
                return _OfferNoPriceTemplate;
            }
            return _OfferTemplate;
        }
    }
}
