/*
 * Lays out the items of a bound collection in ColumnCount side-by-side columns, dealing them
 * round-robin and building each item's view from ItemTemplate. Setting ItemsSource, or any change
 * raised by an observable source, clears and rebuilds every child. Changes to columns, spacing,
 * orientation or template alone do not trigger a rebuild. Column widths are recomputed on each
 * size change from the current width, and a tap on any item view is forwarded with that item to
 * TappedCommand.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class BasicList : StackLayout
    {
        #region bindable properties

        public static readonly BindableProperty ColumnSpacingProperty =
                BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(BasicList),
            0.0, BindingMode.TwoWay);

        public double ColumnSpacing
        {
            get => (double)GetValue(ColumnSpacingProperty);
            set => SetValue(ColumnSpacingProperty, value);
        }

        /// <summary>
        /// Hides the StackLayout property: the outer layout stays horizontal to hold the columns,
        /// and this value sets the direction items stack inside each column.
        /// </summary>
        public new static readonly BindableProperty OrientationProperty =
                BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(BasicList),
            StackOrientation.Vertical, BindingMode.TwoWay);

        public new StackOrientation Orientation
        {
            get => (StackOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public static readonly BindableProperty RowSpacingProperty =
            BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(BasicList), 
                0.0, BindingMode.TwoWay);

        public double RowSpacing
        {
            get { return (double)GetValue(RowSpacingProperty); }
            set { SetValue(RowSpacingProperty, value); }
        }

        public static readonly BindableProperty ColumnCountProperty =
            BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(BasicList), 
                1, BindingMode.TwoWay);

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<object>), typeof(BasicList),
                null, BindingMode.TwoWay, propertyChanged: ItemsSourceChanged);

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(BasicList), 
                null, BindingMode.TwoWay);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(BasicList), null, BindingMode.TwoWay);

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// Detaches from the old collection before rebuilding, so a replaced source no longer
        /// triggers rebuilds; ResetChildren attaches to the new one.
        /// </summary>
        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is BasicList list && oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= list.HandleItemsCollectionChanged;
            }
            (bindable as BasicList)?.ResetChildren();
        }

        #endregion

        private readonly ICommand _innerSelectedCommand;

        public BasicList()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            // Sets the inherited property, not the hiding one, so the columns are placed next to
            // each other.
            base.Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
            SizeChanged += Handle_SizeChanged;
            // Shared by every item's tap recognizer; a null TappedCommand, or one whose CanExecute
            // returns false, makes the tap do nothing.
            _innerSelectedCommand = new Command<object>(item =>
            {
                if (TappedCommand != null && TappedCommand.CanExecute(item))
                {
                    TappedCommand.Execute(item);
                }
            });
        }

        ~BasicList()
        {
            SizeChanged -= Handle_SizeChanged;
        }

        private void Handle_SizeChanged(object sender, System.EventArgs e)
        {
            foreach (View child in Children)
            {
                // Children here are the column stacks. Example: width 320, ColumnSpacing 10 and
                // ColumnCount 3 give (320 - 20) / 3 = 100 per column.
                child.WidthRequest = (Width - (ColumnSpacing * (ColumnCount - 1))) / ColumnCount;
            }
        }

        private void ResetChildren()
        {
            Children.Clear();

            // A null source hides the list; an empty one is also hidden, through Any below.
            if (ItemsSource == null)
            {
                IsVisible = false;
                return;
            }
            IsVisible = ItemsSource.Any();
            if (ColumnCount > 1)
            {
                Spacing = ColumnSpacing;
            }

            var stackLayouts = new List<StackLayout>();
            // ColumnCount must be at least 1, because the modulo below throws for zero once there
            // is an item.
            for (int i = 0; i < ColumnCount; i++)
            {
                stackLayouts.Add(new StackLayout
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = Orientation,
                    Spacing = RowSpacing
                });
            }

            var c = ItemsSource.Count();
            for (int i = 0; i < c; i++)
            {
                // Item i goes to column i % ColumnCount, so 5 items in 3 columns give columns {0,
                // 3}, {1, 4} and {2}.
                stackLayouts[i % ColumnCount].Children.Add(GetItemView(ItemsSource.ElementAt(i)));
            }

            for (int i = 0; i < stackLayouts.Count; i++)
            {
                Children.Add(stackLayouts[i]);
            }

            // Before the first layout Width is not positive, and the later SizeChanged event sets
            // the widths instead.
            if (Width > 0)
            {
                Handle_SizeChanged(this, System.EventArgs.Empty);
            }

            if (ItemsSource is INotifyCollectionChanged notifyCollection)
            {
                // Removing first keeps exactly one handler attached, since this method runs again
                // on every collection change of the same source.
                notifyCollection.CollectionChanged -= HandleItemsCollectionChanged;
                notifyCollection.CollectionChanged += HandleItemsCollectionChanged;
            }
        }

        private void HandleItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetChildren();
        }

        /// <summary>
        /// ItemTemplate must be set and must produce a View, or the next lines throw. Subclasses
        /// can override this to build item views another way.
        /// </summary>
        protected virtual View GetItemView(object item)
        {
            var content = ItemTemplate.CreateContent() as View;
            content.BindingContext = item;
            content.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = _innerSelectedCommand,
                CommandParameter = item
            });
            return content;
        }
    }
}
