/*
 * Runs a splash intro for the home page, then reveals its content once the view model has finished
 * initializing. On first appearance it starts the view model's initialization without awaiting it
 * and plays a staged logo and loader animation at the same time. When the animation ends, it
 * either fades out immediately or subscribes to PropertyChanged until IsInitialized turns true.
 * FinalizeLoader then restores the tab bar and dialog, re-enables touch input and loads
 * interstitial content. Layout bounds are recomputed from the allocated height.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Utils;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class HomePage : BaseContentPage
    {
        /// <summary>
        /// Guards OnAppearing so the intro and initialization run only on the first appearance.
        /// </summary>
        private bool alreadyLoaded;

        /// <summary>
        /// Lets OnSizeAllocated skip recalculating positions when only the width changes.
        /// </summary>
        private double lastHeightAllocated;

        private string lastBackgroundUri;

        public HomePage()
        {
            InitializeComponent();
            BuildTemplateView();
            // Blocks touches during the intro; FinalizeLoader sets it back to false.
            InputTransparent = true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (lastHeightAllocated != height)
            {
                lastHeightAllocated = height;

                // Places the logo relative to the page height; for example, a height of 800 gives
                // (800 - 80) / 2 - 50 = 310.
                logo.TranslationY = (Height - 80) / 2 - 50;

                AbsoluteLayout.SetLayoutBounds(backgroundImage, new Rectangle(0, 0, Width, Height));

                // The layout bounds put the 80x84 logo horizontally centered, 60 from the top,
                // with the offset above added through TranslationY.
                AbsoluteLayout.SetLayoutBounds(logo, new Rectangle((Width - 80) / 2, 60, 80, 84));
                AbsoluteLayout.SetLayoutBounds(loaderBaseline, new Rectangle(0, Height / 2, Width, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutBounds(loaderBusyIndicator, new Rectangle((Width - 50) / 2, (Height / 2) + 100, 50, 50));
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!alreadyLoaded)
            {
                alreadyLoaded = true;

                if (BindingContext is HomeViewModel viewmodel)
                {
                    // Not awaited, so initialization runs concurrently with the animation below.
                    viewmodel.InitializeAsync().SafeFireAndForget();
                }

                await AnimateApearing();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is HomeViewModel viewmodel)
            {
                // Hides the tab bar and dialog while the splash plays; FinalizeLoader shows them
                // again.
                viewmodel.SelectedTabbedBarItem = TabbedBarItems.NoTabbedBar;
                viewmodel.ShowDialog = false;
            }
        }

        private async Task AnimateApearing()
        {
            await Task.Delay(500);

            // Each stage lasts as long as its longest task, so the Task.Delay sets a minimum
            // duration (3000 ms here).
            await Task.WhenAll(
                logo.ScaleTo(1.3, 500, Easing.SpringOut),
                logo.FadeTo(1, 750, Easing.CubicOut),
                Task.Delay(3000));

            await Task.WhenAll(
                logo.ScaleTo(1.1, 750, Easing.CubicOut),
                logo.TranslateTo(0, logo.TranslationY - 80, 750, Easing.CubicOut),
                loaderBusyIndicator.FadeTo(1, 250, Easing.CubicOut),
                Task.Delay(1250));

            await Task.WhenAll(
                loaderBaseline.TranslateTo(0, 0, 750, Easing.CubicOut),
                loaderBaseline.FadeTo(0.8, 500, Easing.CubicOut),
                Task.Delay(2000));

            // If initialization already finished, the page fades out now; otherwise the fade waits
            // for the IsInitialized change.
            if (BindingContext is HomeViewModel viewmodel)
            {
                if (viewmodel.IsInitialized)
                {
                    await AnimateDesapearing();
                }
                else
                {
                    viewmodel.PropertyChanged += OnViewmodelInitialized;
                }
            }
        }

        private async Task AnimateDesapearing()
        {
            await Task.WhenAll(
                logo.ScaleTo(1, 750, Easing.CubicOut),
                logo.TranslateTo(0, 0, 750, Easing.CubicOut),
                loaderBaseline.FadeTo(0, 500, Easing.CubicOut),
                loaderBaseline.TranslateTo(0, 15, 750, Easing.CubicOut));

            // Shown before its fade-in so the FadeTo below is visible.
            homeContent.IsVisible = true;

            await Task.WhenAll(
                loaderBaseline.FadeTo(0, 250, Easing.CubicOut),
                loaderBusyIndicator.FadeTo(0, 250, Easing.CubicOut),
                homeContent.FadeTo(1, 750, Easing.CubicOut));

            FinalizeLoader();
        }

        private void FinalizeLoader()
        {
            if (BindingContext is HomeViewModel viewmodel)
            {
                viewmodel.SelectedTabbedBarItem = TabbedBarItems.Search;
                viewmodel.ShowDialog = true;
            }

            loaderBaseline.IsVisible = false;
            loaderBusyIndicator.IsVisible = false;
            InputTransparent = false;

            var bindedViewModel = BindingContext;

            if (bindedViewModel is HomeViewModel viewModel)
            {
                // LoadInterstitialContent is queued on the main thread and not awaited by
                // FinalizeLoader.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await viewModel.LoadInterstitialContent();
                });
            }
        }

        private void OnViewmodelInitialized(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when IsInitialized itself becomes true; unsubscribing first ensures the
            // fade-out runs only once.
            if (e.PropertyName == nameof(HomeViewModel.IsInitialized) && sender is HomeViewModel viewmodel && viewmodel.IsInitialized)
            {
                viewmodel.PropertyChanged -= OnViewmodelInitialized;

                Device.BeginInvokeOnMainThread(async () => await AnimateDesapearing());
            }
        }

        private void PushSlider_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView collection_view && collection_view.BindingContext is HomeViewModel viewmodel)
            {
                // Tracks the centered item, so SliderPosition follows the middle card.
                viewmodel.SliderPosition = e.CenterItemIndex;
            }
        }

        private void pushArticles_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView collection_view && collection_view.BindingContext is MagazineHomeViewModel viewmodel)
            {
                // Uses the first visible index rather than the centered one, unlike the slider
                // handler.
                viewmodel.MagPosition = e.FirstVisibleItemIndex;
            }
        }
    }
}
