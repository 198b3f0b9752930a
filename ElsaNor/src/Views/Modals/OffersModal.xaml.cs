/*
 * Modal page whose code-behind loads its XAML and, whenever a stack layout is resized, hands that
 * layout to the offers carousel's SetHeightIfHigher.
 */
using System;
using ElsaNor.Utils;
using ElsaNor.ViewModels;
using ElsaNor.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersModal : BaseContentPage
    {
        public OffersModal()
        {
            // This assigns the OffersCarousel field that the size handler uses.
            InitializeComponent();
        }

        private void OffersCarousel_SizeChanged(object sender, EventArgs e)
        {
            // Senders that are not a StackLayout are ignored.
            if (sender is StackLayout CarouselLayout)
            {
                OffersCarousel.SetHeightIfHigher(CarouselLayout);
            }
        }
    }
}
