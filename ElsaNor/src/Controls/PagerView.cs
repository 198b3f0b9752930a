/*
 * Draws a horizontal row of page-indicator dots, one rounded Frame per entry in ItemSource, and
 * highlights the dot at CurrentPosition. Assigning ItemSource, or any change raised by a
 * collection that implements INotifyCollectionChanged, rebuilds the whole row. The rebuild then
 * queues UpdateCurrentPosition on the main thread. A change to CurrentPosition calls
 * UpdateCurrentPosition directly. That method recolors the old and new dots and animates the dot
 * scales. When there are more items than MaximumVisible, it also scrolls the inner ScrollView so
 * that a window of MaximumVisible dots around the current one stays in view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class PagerView : ContentView
    {
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(ICollection), typeof(PagerView), propertyChanged: OnItemSourceChanged);
        /// <summary>
        /// The async handler is not awaited by the property setter, so the setter returns before
        /// the animations finish. Both the old and the new value are passed so that only those two
        /// dots are recolored.
        /// </summary>
        public static readonly BindableProperty CurrentPositionProperty = BindableProperty.Create("CurrentPosition", typeof(int), typeof(PagerView), 0, propertyChanged: async (b, o, n) => await ((PagerView)b).UpdateCurrentPosition((int)o, (int)n));
        /// <summary>
        /// This property and the size, spacing, radius, scale and color properties below have no
        /// change handler. They are read only during a rebuild or a position update, so changing
        /// one of them alone does not redraw dots that already exist.
        /// </summary>
        public static readonly BindableProperty MaximumVisibleProperty = BindableProperty.Create("MaximumVisible", typeof(int), typeof(PagerView), 3);
        public static readonly BindableProperty ScaleNextPrevItemProperty = BindableProperty.Create("ScaleNextPrevItem", typeof(double), typeof(PagerView), 0.6);
        public static readonly BindableProperty ScaleVisibleItemProperty = BindableProperty.Create("ScaleVisibleItem", typeof(double), typeof(PagerView), 1.0);
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create("ItemSize", typeof(double), typeof(PagerView), 10.0);
        public static readonly BindableProperty ItemRadiusProperty = BindableProperty.Create("ItemRadius", typeof(float), typeof(PagerView), 5.0f);
        public static readonly BindableProperty ItemColorProperty = BindableProperty.Create("ItemColor", typeof(Color), typeof(PagerView), Color.Default);
        public static readonly BindableProperty SelectedItemColorProperty = BindableProperty.Create("SelectedItemColor", typeof(Color), typeof(PagerView), Color.Black);
        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create("ItemSpacing", typeof(double), typeof(PagerView), 5.0);

        /// <summary>
        /// Input-transparent, so the user cannot scroll it; only UpdateCurrentPosition moves it.
        /// </summary>
        readonly ScrollView _scrollView;
        readonly Grid _container;

        /// <summary>
        /// Detaches from the old collection before attaching to the new one, so that only the
        /// current collection's changes trigger rebuilds. A collection without
        /// INotifyCollectionChanged updates the dots only when it is reassigned.
        /// </summary>
        static void OnItemSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var pgv = (PagerView)bindable;
            if (oldValue is INotifyCollectionChanged o)
                o.CollectionChanged -= pgv.NotifyCollectionChanged_CollectionChanged;
            if (newValue is INotifyCollectionChanged n)
                n.CollectionChanged += pgv.NotifyCollectionChanged_CollectionChanged;
            pgv.ResetGridDefinitionAndItems();
        }

        /// <summary>
        /// Every kind of change (add, remove, reset, move) rebuilds all dots rather than patching
        /// the grid.
        /// </summary>
        void NotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetGridDefinitionAndItems();
        }

        public ICollection ItemSource
        {
            get { return (ICollection)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public int CurrentPosition
        {
            get { return (int)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        public int MaximumVisible
        {
            get { return (int)GetValue(MaximumVisibleProperty); }
            set { SetValue(MaximumVisibleProperty, value); }
        }

        public double ScaleNextPrevItem
        {
            get { return (double)GetValue(ScaleNextPrevItemProperty); }
            set { SetValue(ScaleNextPrevItemProperty, value); }
        }

        public double ScaleVisibleItem
        {
            get { return (double)GetValue(ScaleVisibleItemProperty); }
            set { SetValue(ScaleVisibleItemProperty, value); }
        }

        public double ItemSize
        {
            get { return (double)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        public float ItemRadius
        {
            get { return (float)GetValue(ItemRadiusProperty); }
            set { SetValue(ItemRadiusProperty, value); }
        }

        public Color ItemColor
        {
            get { return (Color)GetValue(ItemColorProperty); }
            set { SetValue(ItemColorProperty, value); }
        }

        public Color SelectedItemColor
        {
            get { return (Color)GetValue(SelectedItemColorProperty); }
            set { SetValue(SelectedItemColorProperty, value); }
        }

        public double ItemSpacing
        {
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        public PagerView()
        {
            _container = new Grid();

            _scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Center,
                Content = _container,
                InputTransparent = true
            };

            Content = _scrollView;

            // ItemSource is still null at this point, so this call hides the control until items
            // are bound.
            ResetGridDefinitionAndItems();
        }

        /// <summary>
        /// Clears the grid before the empty check, so a collection that drops to zero items leaves
        /// no stale dots behind.
        /// </summary>
        void ResetGridDefinitionAndItems()
        {
            _container.ColumnDefinitions.Clear();
            _container.RowDefinitions.Clear();
            _container.Children.Clear();

            if ((ItemSource?.Count ?? 0) == 0)
            {
                IsVisible = false;
                return;
            }

            IsVisible = true;

            // Half a spacing of padding on each side plus the column gaps makes each dot take
            // exactly ItemSize + ItemSpacing. For example, with defaults of 10 and 5 and ten
            // items, the width is 3 × 15 = 45, which is 2.5 + 10 + 5 + 10 + 5 + 10 + 2.5.
            _container.Padding = new Thickness(ItemSpacing / 2, 0);
            _scrollView.WidthRequest = Math.Min(ItemSource.Count, MaximumVisible) * (ItemSize + ItemSpacing);
            _container.ColumnSpacing = ItemSpacing;

            _container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(this.ItemSize, GridUnitType.Absolute) });

            int colCount = 0;
            foreach (var item in ItemSource)
            {
                _container.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(this.ItemSize, GridUnitType.Absolute) });

                var frame = new Frame
                {
                    CornerRadius = this.ItemRadius,
                    BackgroundColor = this.ItemColor,
                    Scale = this.ScaleVisibleItem
                };

                // The column index matches the enumeration order, so Children[i] is the dot for
                // position i.
                _container.Children.Add(frame, colCount++, 0);
            }

            // Deferred to the main-thread queue instead of awaited, so the rebuild stays
            // synchronous. The value -1 means there is no previous dot to reset.
            Device.BeginInvokeOnMainThread(async () => 
            {
                await UpdateCurrentPosition(-1, this.CurrentPosition);
            });
        }

        /// <summary>
        /// Colors are set at once; the scale and scroll animations run together and are awaited as
        /// a group.
        /// </summary>
        async Task UpdateCurrentPosition(int previousPosition, int newPosition)
        {
            var animationsTask = new List<Task>();

            // Out-of-range positions, including -1 and positions beyond a shrunken collection, are
            // skipped rather than indexed.
            if(previousPosition >= 0 && previousPosition < _container.Children.Count)
                _container.Children[previousPosition].BackgroundColor = this.ItemColor;
            if(newPosition >= 0 && newPosition < _container.Children.Count)
                _container.Children[newPosition].BackgroundColor = this.SelectedItemColor;

            // Windowing happens only when not all dots fit in the visible width.
            if (_container.Children.Count > this.MaximumVisible)
            {
                // The window is centered on newPosition and clamped to the end. For example, with
                // 10 dots, MaximumVisible 3 and position 5, first = min(5 - 1, 7) = 4 and last =
                // 6. At position 0, first = -1 but last = max(0, -1) + 2 = 2.
                double first = Math.Min(newPosition - Math.Floor(this.MaximumVisible / 2d), _container.Children.Count - this.MaximumVisible);
                double last = Math.Max(0, first) + this.MaximumVisible - 1;

                for (int i = 0; i < _container.Children.Count; i++)
                {
                    // The checks run in order: dots outside the window shrink to nothing, then the
                    // window edges, then the selected dot. An edge that is also the selected dot
                    // gets ScaleNextPrevItem.
                    if (i < first || i > last)
                    {
                        animationsTask.Add(_container.Children[i].ScaleTo(0));
                    }
                    else if (i == first || i == last)
                    {
                        animationsTask.Add(_container.Children[i].ScaleTo(this.ScaleNextPrevItem));
                    }
                    else if (i == newPosition)
                    {
                        animationsTask.Add(_container.Children[i].ScaleTo(1));
                    }
                    else
                    {
                        animationsTask.Add(_container.Children[i].ScaleTo(this.ScaleVisibleItem));
                    }
                }

                // Column i starts at ItemSpacing/2 + i × (ItemSize + ItemSpacing), so this offset
                // lines up column "first" with the left edge of the viewport. A negative first
                // clamps the offset to 0.
                double positionAtScroll = Math.Max(0, first * (this.ItemSize + this.ItemSpacing));
                animationsTask.Add(_scrollView.ScrollToAsync(positionAtScroll, 0, true));
            }
            else if(this.ScaleVisibleItem != 1)
            {
                if(previousPosition >= 0 && previousPosition < _container.Children.Count)
                    animationsTask.Add(_container.Children[previousPosition].ScaleTo(this.ScaleVisibleItem));
                if(newPosition >= 0 && newPosition < _container.Children.Count)
                    animationsTask.Add(_container.Children[newPosition].ScaleTo(1));
            }

            // A position change that needs no animation completes without awaiting anything.
            if (animationsTask.Count > 0)
                await Task.WhenAll(animationsTask);
        }
    }
}
