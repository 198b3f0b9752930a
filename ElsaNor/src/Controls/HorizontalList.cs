namespace ElsaNor.Controls
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Windows.Input;
    using global::Xamarin.Forms;

    /// <summary>
    /// Defines the <see cref="HorizontalList" />.
    /// </summary>
    public class HorizontalList : ScrollView
    {
        /// <summary>
        /// Defines the SelectedCommandProperty.
        /// </summary>
        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create("SelectedCommand", typeof(ICommand), typeof(HorizontalList));

        /// <summary>
        /// Defines the ItemsSourceProperty.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable<object>), typeof(HorizontalList), null, BindingMode.TwoWay, propertyChanged: ItemsSourceChanged);

        /// <summary>
        /// Defines the SelectedItemProperty.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(HorizontalList), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// Defines the HeaderTemplateProperty.
        /// </summary>
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create("HeaderTemplate", typeof(DataTemplate), typeof(HorizontalList));

        /// <summary>
        /// Defines the ItemTemplateProperty.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(HorizontalList));

        /// <summary>
        /// Defines the LoadingTemplateProperty.
        /// </summary>
        public static readonly BindableProperty LoadingTemplateProperty = BindableProperty.Create("LoadingTemplate", typeof(DataTemplate), typeof(HorizontalList), propertyChanged: (BindableObject sender, object oldValue, object newValue) =>
        {
            var horizontalList = (HorizontalList)sender;
            // The view is created from the new template and appended at once. A null template, or
            // content that is not a View, leaves no loading view.
            if ((horizontalList._loadingView = (newValue as DataTemplate)?.CreateContent() as View) != null)
            {
                horizontalList._itemsStackLayout.Children.Add(horizontalList._loadingView);
            }
        }, propertyChanging: (BindableObject sender, object oldValue, object newValue) =>
        {
            // PropertyChanging removes the old loading view before PropertyChanged adds the new
            // one, so at most one is in the layout.
            var horizontalList = (HorizontalList)sender;
            if (horizontalList._loadingView != null)
            {
                horizontalList._itemsStackLayout.Children.Remove(horizontalList._loadingView);
            }
        });

        /// <summary>
        /// Defines the _itemsStackLayout.
        /// </summary>
        private readonly StackLayout _itemsStackLayout;

        /// <summary>
        /// Defines the _innerSelectedCommand.
        /// </summary>
        private ICommand _innerSelectedCommand;

        /// <summary>
        /// Defines the _loadingView.
        /// </summary>
        private View _loadingView;

        /// <summary>
        /// Defines the PagePosition.
        /// </summary>
        private int PagePosition = 0;

        /// <summary>
        /// Gets or sets the PageSize.
        /// </summary>
        public int PageSize { get; set; } = 20;

        /// <summary>
        /// Defines the SelectedItemChanged.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Gets or sets the Spacing.
        /// </summary>
        public double Spacing { get; set; }

        /// <summary>
        /// Gets or sets the SelectedCommand.
        /// </summary>
        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ItemsSource.
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedItem.
        /// </summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HeaderTemplate.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ItemTemplate.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the LoadingTemplate.
        /// </summary>
        public DataTemplate LoadingTemplate
        {
            get { return (DataTemplate)GetValue(LoadingTemplateProperty); }
            set { SetValue(LoadingTemplateProperty, value); }
        }

        /// <summary>
        /// The ItemsSourceChanged.
        /// </summary>
        /// <param name="bindable">The bindable<see cref="BindableObject"/>.</param>
        /// <param name="oldValue">The oldValue<see cref="object"/>.</param>
        /// <param name="newValue">The newValue<see cref="object"/>.</param>
        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var horizontalListView = (HorizontalList)bindable;
            if (newValue is IEnumerable<object> list)
            {
                // A new source selects its first item, or null when it is empty. Setting the
                // source to null leaves the selection as it was, and SetItems then clears the
                // views.
                horizontalListView.SelectedItem = list?.FirstOrDefault();
            }
            horizontalListView.SetItems();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalList"/> class.
        /// </summary>
        public HorizontalList()
        {
            // Padding, Spacing and Orientation are read at construction, so they hold their
            // defaults here. Padding is never reapplied later.
            _itemsStackLayout = new StackLayout
            {
                Padding = this.Padding,
                Spacing = Spacing,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = Orientation == ScrollOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical,
            };
            Content = _itemsStackLayout;
        }

        /// <summary>
        /// The SetItems.
        /// </summary>
        protected virtual void SetItems()
        {
            _itemsStackLayout.Children.Clear();
            _itemsStackLayout.Spacing = Spacing;
            // Spacing and Orientation are reapplied here because the constructor reads them before
            // any value is set. Changes to them take effect only at the next rebuild.
            _itemsStackLayout.Orientation = Orientation == ScrollOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
            // A new command is built on each rebuild. A tap maps the view back to its item through
            // its BindingContext, which GetItemView sets.
            _innerSelectedCommand = new Command<View>(view =>
            {
                SelectedItem = view.BindingContext;
            });
            // Paging restarts from the first page whenever the source is replaced.
            PagePosition = 0;
            LoadNextItems();
        }

        /// <summary>
        /// The GetItemView.
        /// </summary>
        /// <param name="item">The item<see cref="object"/>.</param>
        /// <returns>The <see cref="View"/>.</returns>
        protected virtual View GetItemView(object item)
        {
            var view = ItemTemplate.CreateContent() as View;
            if (view == null)
                return null;

            view.BindingContext = item;
            var tgr = new TapGestureRecognizer
            {
                Command = _innerSelectedCommand,
                CommandParameter = view,
            };
            view.GestureRecognizers.Add(tgr);
            return view;
        }

        /// <summary>
        /// The LoadNextItems.
        /// </summary>
        private void LoadNextItems()
        {
            // Detach first so the handler is never attached twice. It is re-attached below only
            // while items remain, so scrolling stops loading once the source is exhausted.
            Scrolled -= scrollView_Scrolled;
            if (ItemsSource == null)
                return;
            // The post-increment skips by the current page and then advances it. The first call
            // skips 0 and takes 20; the next call skips 20.
            using (var enumerator = ItemsSource.Skip(PagePosition++ * PageSize).Take(PageSize).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var view = GetItemView(enumerator.Current);
                    if (view != null)
                        _itemsStackLayout.Children.Add(view);
                }
            }

            // Removing the loading view and re-adding it below keeps it as the last child, after
            // the items just added.
            if (_loadingView != null)
            {
                _itemsStackLayout.Children.Remove(_loadingView);
            }

            // More items remain when the source holds more than the pages shown so far. For
            // example, with 45 items and a page size of 20, after the second page 45 > 40, so
            // scrolling stays hooked. After the third page 45 > 60 is false. This enumerates the
            // whole source on every page.
            if (ItemsSource.Count() > PagePosition * PageSize)
            {
                if (_loadingView != null)
                {
                    _itemsStackLayout.Children.Add(_loadingView);
                }
                Scrolled += scrollView_Scrolled;
            }
        }

        /// <summary>
        /// The scrollView_Scrolled.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="ScrolledEventArgs"/>.</param>
        private void scrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scrollView = sender as ScrollView;
            if (Orientation == ScrollOrientation.Vertical)
            {
                // Content size minus viewport size is the largest possible offset, so the next
                // page loads only once the user reaches the end.
                if (scrollView.ContentSize.Height - scrollView.Height <= e.ScrollY)
                {
                    LoadNextItems();
                }
            }
            else if (scrollView.ContentSize.Width - scrollView.Width <= e.ScrollX)
            {
                LoadNextItems();
            }
        }

        /// <summary>
        /// The OnSelectedItemChanged.
        /// </summary>
        /// <param name="bindable">The bindable<see cref="BindableObject"/>.</param>
        /// <param name="oldValue">The oldValue<see cref="object"/>.</param>
        /// <param name="newValue">The newValue<see cref="object"/>.</param>
        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Equality here is by reference. Selecting the same non-null item again raises
            // nothing, while a null-to-null change still raises the event and command.
            if (newValue == oldValue && newValue != null)
                return;

            var horizontalListView = (HorizontalList)bindable;

            // The event fires on every accepted change. The command runs only when it exists and
            // CanExecute returns true for the new item.
            horizontalListView.SelectedItemChanged?.Invoke(horizontalListView, EventArgs.Empty);
            if ((horizontalListView.SelectedCommand?.CanExecute(newValue) ?? false))
            {
                horizontalListView.SelectedCommand?.Execute(newValue);
            }
        }
    }
}
