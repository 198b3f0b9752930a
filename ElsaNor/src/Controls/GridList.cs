/*
 * Lays out one view per item of a bound collection in a grid with a set number of equal-width
 * columns, filling rows left to right. Setting ItemsSource or ItemTemplate rebuilds all item views
 * through SetItems, and any change raised by an observable source does the same. RearangeViews
 * then gives each child its cell from its index. Changing ColumnCount rebuilds the column
 * definitions and re-places the existing children. Each item view gets a tap recognizer that
 * forwards its item to TappedCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Specialized;

namespace ElsaNor.Controls
{
    public class GridList : ContentView
    {
        /// <summary>
        /// The spacing values here and below are copied onto the inner grid only when RearangeViews
        /// runs, so changing them alone does not re-lay out the children.
        /// </summary>
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create("RowSpacing", typeof(double), typeof(GridList), 0.0);
        public double RowSpacing {
            get { return (double)GetValue(RowSpacingProperty); }
            set { SetValue(RowSpacingProperty, value); }
        }

        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create("ColumnSpacing", typeof(double), typeof(GridList), 0.0);
        public double ColumnSpacing
        {
            get { return (double)GetValue(ColumnSpacingProperty); }
            set { SetValue(ColumnSpacingProperty, value); }
        }

        /// <summary>
        /// Callback fires on later sets only, so the constructor calls ResetLayout itself to create
        /// the default single column.
        /// </summary>
        public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create("ColumnCount", typeof(int), typeof(GridList), 1,
                                                                              propertyChanged: (bindable, oldValue, newValue) => ((GridList)bindable).ResetLayout());
        public int ColumnCount {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        /// <summary>
        /// The handler is moved from the old collection to the new one so that changes to a
        /// replaced collection no longer rebuild this view. Views are rebuilt before the new
        /// subscription is made.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable<object>), typeof(GridList), null, BindingMode.OneWay,
                                                                                   propertyChanged: (bindable, oldValue, newValue) => 
                                                                                   {
                                                                                       var view = (GridList)bindable;
                                                                                       if (oldValue is INotifyCollectionChanged oldCollection)
                                                                                       {
                                                                                           oldCollection.CollectionChanged -= view.HandleNotifyCollectionChangedEventHandler;
                                                                                       }
                                                                                       view.ResetLayout();
                                                                                       view.SetItems();
                                                                                       if (newValue is INotifyCollectionChanged newCollection)
                                                                                       {
                                                                                           newCollection.CollectionChanged += view.HandleNotifyCollectionChangedEventHandler;
                                                                                       }
                                                                                   });
        public IEnumerable<object> ItemsSource {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(GridList), null, BindingMode.OneWay,
                                                                                    propertyChanged: (bindable, oldValue, newValue) => ((GridList)bindable).SetItems());
        public DataTemplate ItemTemplate {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create("TappedCommand", typeof(ICommand), typeof(GridList), null, BindingMode.OneWay);
        public ICommand TappedCommand {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        /// <summary>
        /// The grid is created once in the constructor and stays the control's Content; every item
        /// view is a child of it.
        /// </summary>
        private readonly Grid _container;
        private readonly ICommand _innerSelectedCommand;
        bool isRendered;

        public GridList()
        {
            // TappedCommand is read when a tap executes, so a command bound after the item views
            // were built is still used.
            _innerSelectedCommand = new Command<object>(item =>
            {
                if (TappedCommand != null && TappedCommand.CanExecute(item)) TappedCommand.Execute(item);
            });
            Content = (_container = new Grid());
            ResetLayout();
        }

        /// <summary>
        /// Rebuilds the columns only when the count differs from the current definitions. A
        /// ColumnCount of zero or less leaves no columns, and RearangeViews then returns without
        /// placing anything.
        /// </summary>
        private void ResetLayout()
        {
            if (_container != null && ColumnCount != _container.ColumnDefinitions.Count)
            {
                _container.ColumnDefinitions.Clear();

                for (int i = 0; i < ColumnCount; i++)
                {
                    _container.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }
                if (_container.Children.Count > 0)
                {
                    RearangeViews();
                }
            }
        }

        private void RearangeViews()
        {
            if (_container == null || _container.ColumnDefinitions.Count == 0) return;
            _container.RowSpacing = RowSpacing;
            _container.ColumnSpacing = ColumnSpacing;

            // Rows are rebuilt from scratch on each pass, so a shrinking item list drops its extra
            // rows.
            _container.RowDefinitions.Clear();

            for (int i = 0; i < _container.Children.Count; i++)
            {
                // With 2 columns and 5 children, index 4 gives column 0 and row 2. Rows 0, 1 and 2
                // are each added the first time their row index is reached, so three auto-height
                // rows result.
                var column = i % _container.ColumnDefinitions.Count;
                var row = i / _container.ColumnDefinitions.Count;

                if (row == _container.RowDefinitions.Count)
                {
                    _container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                }

                Grid.SetRow(_container.Children[i], row);
                Grid.SetColumn(_container.Children[i], column);
            }
            // Puts the grid back as Content if something else was assigned to Content.
            if (Content != _container) Content = _container;
        }

        /// <summary>
        /// Clears all children and creates a fresh view for every item, so each add, remove or move
        /// in the source rebuilds the whole grid.
        /// </summary>
        private void SetItems()
        {
            _container.Children.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            var enumerator = ItemsSource.GetEnumerator();

            int i = 0;
            while (enumerator.MoveNext())
            {
                var itemView = GetItemView(enumerator.Current);
                // Items without a view are skipped without leaving a gap, so later items move up
                // into the earlier cells.
                if (itemView != null) _container.Children.Add(itemView);
                i++;
            }
            RearangeViews();
        }

        private View GetItemView(object item)
        {
            // Returns null when there is no template or its content is not a View.
            var element = ItemTemplate?.CreateContent() as View;
            if (element == null) return null;

            element.BindingContext = item;
            // The item is passed as the command parameter, so TappedCommand receives the data item
            // and not the view.
            element.GestureRecognizers.Add(new TapGestureRecognizer { Command = _innerSelectedCommand, CommandParameter = item });
            element.SizeChanged += View_SizeChanged;

            return element;
        }
        /// <summary>
        /// Ignores the change details and rebuilds all item views.
        /// </summary>
        void HandleNotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetItems();
        }

        void View_SizeChanged(object sender, EventArgs e)
        {
            if (ItemsSource == null)
            {
                return;
            }

            // Count() enumerates the source on each size change of any item view. The flag is set
            // once the number of children matches the number of items, and it is not reset in this
            // class.
            if (_container.Children.Count == ItemsSource.Count() && !isRendered)
            {
                isRendered = true;
            }
        }
    }
}
