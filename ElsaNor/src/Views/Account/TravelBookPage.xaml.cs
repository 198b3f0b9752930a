/*
 * Keeps an overlaid element pinned on a scrolling travel book page and passes carousel positions
 * to the view model. Size and scroll events are wired only while the page is visible, and they
 * feed PlaceStickyElement. That method offsets the element by how far the anchor container's
 * measured position lies below the current scroll offset. When the element resizes, the
 * container's top padding grows so the element does not cover the container's content. Each
 * carousel's Scrolled handler copies the centred item index into its own view model property, and
 * each SizeChanged handler passes an item layout to that carousel's sizing helpers.
 */
using Xamarin.Forms;
using ElsaNor.Models;
using ElsaNor.Utils;
using ElsaNor.ViewModels;
using System;
using ElsaNor.Services;
using Unity;
using ElsaNor.Controls;
using System.ComponentModel;

namespace ElsaNor.Views.Account
{
    public partial class TravelBookPage : BaseContentPage
    {
        /// <summary>
        /// Vertical screen coordinate of the anchor container, read from Item2 of
        /// GetScreenCoordinates. It stays zero until the scroll container first reports a size.
        /// </summary>
        private double stickyPosition;
        /// <summary>
        /// Captured once after InitializeComponent, so the padding recomputed on each resize of the
        /// sticky element starts from the XAML value instead of adding up.
        /// </summary>
        private readonly double stickyContainerOriginalPaddingTop;

        public TravelBookPage()
        {
            InitializeComponent();
            stickyContainerOriginalPaddingTop = stickyContainer.Padding.Top;
            InitializeSelectionCommands();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is TravelBookViewModel viewModel)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is TravelBookViewModel viewModel && e.PropertyName == nameof(viewModel.SelectedIndex))
            {
                // A change of the selected tab resets the horizontal filters strip to its start
                // without animation, run on the main thread.
                InvokeOnMainThread(async () => await FiltersScroll.ScrollToAsync(0, 0, false));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // These subscriptions are paired with removals in OnDisappearing, so a hidden page
            // stops reacting to layout and scroll events.
            stickyElement.SizeChanged += StickeyElement_SizeChanged;
            ScrollContainer.SizeChanged += ScrollContainer_SizeChanged;
            Scroll.Scrolled += Scroll_Scrolled;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            stickyElement.SizeChanged -= StickeyElement_SizeChanged;
            Scroll.Scrolled -= Scroll_Scrolled;
            ScrollContainer.SizeChanged -= ScrollContainer_SizeChanged;
        }

        private void ScrollContainer_SizeChanged(object sender, EventArgs e)
        {
            // The anchor is re-measured on each resize of the scroll container, and the element is
            // placed at once rather than waiting for the next scroll.
            stickyPosition = stickyContainer.GetScreenCoordinates().Item2;
            PlaceStickyElement(Scroll);
        }

        private void Scroll_Scrolled(object sender, ScrolledEventArgs e)
        {
            PlaceStickyElement((ScrollView)sender);
        }

        private void PlaceStickyElement(ScrollView scrollView)
        {
            var scrollViewPosition = scrollView.ScrollY;

            // Example: with stickyPosition 300 and ScrollY 120, the element moves down 180 and
            // follows the container. At ScrollY 400 the container has passed the top, so the
            // offset is 0 and the element stays pinned.
            if (scrollViewPosition < stickyPosition)
            {
                stickyElement.TranslationY = stickyPosition - scrollViewPosition;
            }
            else
            {
                stickyElement.TranslationY = 0;
            }
        }

        private void StickeyElement_SizeChanged(object sender, EventArgs e)
        {
            // Example: an original top padding of 10, an element height of 50 and a spacing of 6
            // give a top padding of 66, leaving room under the overlaid element. Side and bottom
            // padding are kept as they are.
            stickyContainer.Padding = new Thickness(
                    stickyContainer.Padding.Left,
                    stickyContainerOriginalPaddingTop + ((VisualElement)sender).Height + stickyContainer.Spacing,
                    stickyContainer.Padding.Right,
                    stickyContainer.Padding.Bottom
                );
        }

        /// <summary>
        /// Only StackLayout senders are handled; any other sender is ignored.
        /// </summary>
        private void BePrepared_SizeChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                BePrepared.SetHeightIfHigher(stackLayout);
                BePrepared.SetWidthFromItem(stackLayout);
            }
        }

        /// <summary>
        /// Only CollectionView senders update the view model, and nothing is written unless the
        /// binding context is a TravelBookViewModel.
        /// </summary>
        private void BePrepared_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView)
            {
                if (BindingContext is TravelBookViewModel viewModel)
                {
                    viewModel.BePreparedIndex = e.CenterItemIndex;
                }
            }
        }

        /// <summary>
        /// Same pattern for the experiences carousel, writing ExperiencesIndex.
        /// </summary>
        private void experiences_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView)
            {
                if (BindingContext is TravelBookViewModel viewModel)
                {
                    viewModel.ExperiencesIndex = e.CenterItemIndex;
                }
            }
        }

        /// <summary>
        /// Item layouts of the experiences carousel go to its height and width helpers, as for
        /// BePrepared.
        /// </summary>
        private void Experiences_SizeChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                experiences.SetHeightIfHigher(stackLayout);
                experiences.SetWidthFromItem(stackLayout);
            }
        }

        /// <summary>
        /// Same pattern for the activities carousel, writing ActivitiesIndex.
        /// </summary>
        private void Activities_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView)
            {
                if (BindingContext is TravelBookViewModel viewModel)
                {
                    viewModel.ActivitiesIndex = e.CenterItemIndex;
                }
            }
        }

        private void Activities_SizeChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                Activities.SetHeightIfHigher(stackLayout);
                Activities.SetWidthFromItem(stackLayout);
            }
        }

        /// <summary>
        /// Same pattern for the addresses carousel, writing AddressesIndex.
        /// </summary>
        private void Addresses_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView)
            {
                if (BindingContext is TravelBookViewModel viewModel)
                {
                    viewModel.AddressesIndex = e.CenterItemIndex;
                }
            }
        }

        /// <summary>
        /// Only StackLayout item layouts reach the addresses carousel's sizing helpers.
        /// </summary>
        private void Addresses_SizeChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                Addresses.SetHeightIfHigher(stackLayout);
                Addresses.SetWidthFromItem(stackLayout);
            }
        }
    }
}
