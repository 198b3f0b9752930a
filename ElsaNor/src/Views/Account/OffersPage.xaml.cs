/*
 * Scrolls the offers page when its view model raises property changes: a tab change returns the
 * scroll to the top, and a true BackToTop flag scrolls to the header, then clears the flag.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public partial class OffersPage : BaseContentPage
    {
        public OffersPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Subscribes only when the new context is an OffersViewModel; other contexts get no
            // handler.
            if (BindingContext is ViewModels.OffersViewModel model)
                model.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = BindingContext as ViewModels.OffersViewModel;
            if (viewModel == null)
                return;
            // Names are matched as literal strings, so they must equal what the view model raises,
            // "SeletectedTab" included.
            if (e.PropertyName == "SeletectedTab")
            {
                InvokeOnMainThread(async () =>
                {
                    Scroll.ScrollTo(0, 0, ScrollToPosition.MakeVisible, false);
                });
            }
            else if (e.PropertyName == "BackToTop" && viewModel.BackToTop)
            {
                // Resetting the flag means the next scroll request needs BackToTop set to true
                // again.
                viewModel.BackToTop = false;
                InvokeOnMainThread(async () => Scroll.ScrollTo(Scroll.Header, null, ScrollToPosition.MakeVisible, false));
            }
        }
        void OffersCarousel_SizeChanged(object sender, System.EventArgs e)
        {
        }
    }
}
