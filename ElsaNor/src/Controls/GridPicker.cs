/*
 * Lays out the items of a bindable collection in a Grid with a fixed number of columns and draws
 * BoxView separators between them; a tap toggles an item's selection and recolors the separators
 * around it. Property-changed callbacks route each change to an update: spacing, row height and
 * border color edit the existing grid in place, while ColumnCount and ItemsSource rebuild it
 * through ResetColumnDefinitions and ResetItems. The grid alternates content and separator tracks,
 * so items sit in even columns of odd rows and every even row is a border row. Selection is kept
 * as the generated item views in _selectedItems, and taps are forwarded to TappedCommand with the
 * item's binding context.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using ElsaNor.Extensions;

namespace ElsaNor.Controls
{
    public class GridPicker : ContentView
    {
        /// <summary>
        /// No change callback is registered, so setting SelectColor does not recolor separators
        /// that are already highlighted; the new color is used from the next tap on. While it
        /// equals this property's default value, SetItemState recolors nothing.
        /// </summary>
        public static readonly BindableProperty SelectColorProperty = BindableProperty.Create(propertyName: nameof(SelectColor),
                                                                                               returnType: typeof(Color),
                                                                                               declaringType: typeof(GridPicker),
                                                                                               propertyChanged: default(BindableProperty.BindingPropertyChangedDelegate));



        /// <summary>
        /// Changing the border color repaints every BoxView in the grid through UpdateBordersColor,
        /// including separators currently showing SelectColor.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(propertyName: nameof(BorderColor),
                                                                                              returnType: typeof(Color),
                                                                                              declaringType: typeof(GridPicker),
                                                                                              propertyChanged: (bindable, oldValue, newValue) =>
                                                                                              {
                                                                                                  GridPicker gridPicker = (GridPicker)bindable;
                                                                                                  gridPicker.UpdateBordersColor();
                                                                                              });


        public Color SelectColor { get => (Color)GetValue(SelectColorProperty); set => SetValue(SelectColorProperty, value); }



        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }



        /// <summary>
        /// Zero or less (the default is -1) makes content rows share the available height as star
        /// rows; a positive value gives each content row that absolute height.
        /// </summary>
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(propertyName: nameof(RowHeight),
                                                                                            returnType: typeof(double),
                                                                                            declaringType: typeof(GridPicker),
                                                                                            defaultValue: -1.0,
                                                                                            propertyChanged: (bindable, oldValue, newValue) =>
                                                                                            {
                                                                                                GridPicker gridPicker = (GridPicker)bindable;
                                                                                                gridPicker.UpdateRowHeight();
                                                                                            });


        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }



        /// <summary>
        /// Height of the border rows, which are the even rows; applied in place by
        /// UpdateRowSpacing, and SetItemState only recolors the borders above and below an item
        /// when this is above zero.
        /// </summary>
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(propertyName: nameof(RowSpacing),
                                                                                             returnType: typeof(double),
                                                                                             declaringType: typeof(GridPicker),
                                                                                             defaultValue: 1.0,
                                                                                             propertyChanged: (bindable, oldValue, newValue) =>
                                                                                             {
                                                                                                 GridPicker gridPicker = (GridPicker)bindable;
                                                                                                 gridPicker.UpdateRowSpacing();
                                                                                             });


        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }



        /// <summary>
        /// Width of the spacing columns, which are the odd columns; SetItemState only recolors the
        /// separators left and right of an item when this is above zero.
        /// </summary>
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(propertyName: nameof(ColumnSpacing),
                                                                                                returnType: typeof(double),
                                                                                                declaringType: typeof(GridPicker),
                                                                                                defaultValue: 1.0,
                                                                                                propertyChanged: (bindable, oldValue, newValue) =>
                                                                                                {
                                                                                                    GridPicker gridPicker = (GridPicker)bindable;
                                                                                                    gridPicker.UpdateColumnSpacing();
                                                                                                });


        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }



        /// <summary>
        /// Number of item columns; changing it rebuilds the column definitions and, when positive,
        /// every item view. For example 3 gives five grid columns: item, spacing, item, spacing,
        /// item.
        /// </summary>
        public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create(propertyName: nameof(ColumnCount),
                                                                                              returnType: typeof(int),
                                                                                              declaringType: typeof(GridPicker),
                                                                                              defaultValue: 1,
                                                                                              propertyChanged: (bindable, oldValue, newValue) =>
                                                                                              {
                                                                                                  GridPicker gridPicker = (GridPicker)bindable;
                                                                                                  gridPicker.ResetColumnDefinitions();
                                                                                              });


        public int ColumnCount { get => (int)GetValue(ColumnCountProperty); set => SetValue(ColumnCountProperty, value); }



        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(propertyName: nameof(ItemsSource),
                                                                                              returnType: typeof(IEnumerable<object>),
                                                                                              declaringType: typeof(GridPicker),
                                                                                              propertyChanged: (bindable, oldValue, newValue) =>
                                                                                              {
                                                                                                  GridPicker gridPicker = (GridPicker)bindable;

                                                                                                  // The collection-changed subscription moves from the
                                                                                                  // old source to the new one, with a full rebuild in
                                                                                                  // between, so a replaced collection no longer
                                                                                                  // triggers rebuilds.
                                                                                                  if (oldValue is INotifyCollectionChanged oldCollection)
                                                                                                  {
                                                                                                      oldCollection.CollectionChanged -= gridPicker.HandleNotifyCollectionChangedEventHandler;
                                                                                                  }

                                                                                                  gridPicker.ResetItems();

                                                                                                  if (newValue is INotifyCollectionChanged newCollection)
                                                                                                  {
                                                                                                      newCollection.CollectionChanged += gridPicker.HandleNotifyCollectionChangedEventHandler;
                                                                                                  }
                                                                                              });
       


        public IEnumerable<object> ItemsSource { get => (IEnumerable<object>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }



        /// <summary>
        /// Must be set, and must create a View, before any item is laid out, because GetItemView
        /// uses its result without a null check.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(propertyName: nameof(ItemTemplate),
                                                                                               returnType: typeof(DataTemplate),
                                                                                               declaringType: typeof(GridPicker));



        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }



        /// <summary>
        /// Executed on every tap of an item, whether the tap selects or deselects it, with the
        /// tapped view's BindingContext as parameter.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(propertyName: nameof(TappedCommand),
                                                                                                returnType: typeof(ICommand),
                                                                                                declaringType: typeof(GridPicker));



        public ICommand TappedCommand { get => (ICommand)GetValue(TappedCommandProperty); set => SetValue(TappedCommandProperty, value); }



        /// <summary>
        /// The Grid that is this view's Content; it holds the item views and all separator
        /// BoxViews.
        /// </summary>
        private readonly Grid _container;
        /// <summary>
        /// One command shared by the tap recognizers of all item views; each recognizer passes its
        /// own view as the parameter.
        /// </summary>
        private readonly ICommand _innerSelectedCommand;
        /// <summary>
        /// Holds selected item views rather than data items, so selection checks and neighbour
        /// lookups compare view references.
        /// </summary>
        private readonly IList<object> _selectedItems;



        /// <summary>
        /// ResetColumnDefinitions runs only after _container exists; with the default ColumnCount
        /// of 1 the grid starts with one star column, and since ItemsSource is still null,
        /// ResetItems only clears.
        /// </summary>
        public GridPicker()
        {
            _selectedItems = new List<object>();
            _innerSelectedCommand = new Command<View>(SelectedAction);
            Content = _container = new Grid();
            ResetColumnDefinitions();
        }



        /// <summary>
        /// Passes a visual state name on to the inner grid through the GoToStateRecursive
        /// extension.
        /// </summary>
        public void GoToState(string state)
        {
            _container.GoToStateRecursive(state);
        }



        /// <summary>
        /// Toggles the tapped view in _selectedItems, recolors its neighbouring separators, then
        /// passes its binding context to TappedCommand if CanExecute allows.
        /// </summary>
        private void SelectedAction(View view)
        {
            // Views with a null BindingContext are ignored entirely: no selection change and no
            // command.
            if (view?.BindingContext == null)
            {
                return;
            }

            if (_selectedItems.Contains(view))
            {
                _selectedItems.Remove(view);
                SetItemState(view, false);
            }
            else
            {
                _selectedItems.Add(view);
                SetItemState(view, true);
            }

            object binding = view.BindingContext;

            if (TappedCommand != null && TappedCommand.CanExecute(binding))
            {
                TappedCommand.Execute(binding);
            }
        }



        private void UpdateRowHeight()
        {
            // These null guards in the update methods return when a call comes before the
            // constructor has assigned _container.
            if (_container == null)
            {
                return;
            }

            for (int i = 0; i < _container.RowDefinitions.Count; i++)
            {
                // Content rows are the odd ones (1, 3, 5…); the even rows are border rows.
                if (i % 2 == 1)
                {
                    // Same rule as AddNewContentLine: a positive RowHeight gives an absolute
                    // height, otherwise a 1* star row; definitions are replaced, not edited.
                    _container.RowDefinitions[i] = new RowDefinition { Height = RowHeight > 0 ? new GridLength(RowHeight, GridUnitType.Absolute) : new GridLength(1, GridUnitType.Star) };
                }
            }
        }



        /// <summary>
        /// Assigns BorderColor to every BoxView child; a template whose root is itself a BoxView
        /// would be recolored too.
        /// </summary>
        private void UpdateBordersColor()
        {
            if (_container == null)
            {
                return;
            }

            for (int i = 0; i < _container.Children.Count; i++)
            {
                View child = _container.Children[i];

                if (child is BoxView boxView)
                {
                    boxView.Color = BorderColor;
                }
            }
        }



        /// <summary>
        /// Only the odd columns, the spacing columns between item columns, are resized; item
        /// columns stay star-sized.
        /// </summary>
        private void UpdateColumnSpacing()
        {
            if (_container == null)
            {
                return;
            }

            for (int i = 0; i < _container.ColumnDefinitions.Count; i++)
            {
                if (i % 2 == 1)
                {
                    _container.ColumnDefinitions[i] = new ColumnDefinition { Width = new GridLength(ColumnSpacing, GridUnitType.Absolute) };
                }
            }
        }



        /// <summary>
        /// Only the even rows, the border rows laid down by AddNewBorderLine, are resized.
        /// </summary>
        private void UpdateRowSpacing()
        {
            if (_container == null)
            {
                return;
            }

            for (int i = 0; i < _container.RowDefinitions.Count; i++)
            {
                if (i % 2 == 0)
                {
                    _container.RowDefinitions[i] = new RowDefinition { Height = new GridLength(RowSpacing, GridUnitType.Absolute) };
                }
            }
        }



        /// <summary>
        /// Rebuilds the columns as ColumnCount star columns, each followed by a spacing column,
        /// then drops the trailing spacing column, so n item columns become 2n-1 definitions.
        /// </summary>
        private void ResetColumnDefinitions()
        {
            if (_container == null)
            {
                return;
            }

            _container.ColumnDefinitions.Clear();

            // With a zero or negative ColumnCount the grid keeps no columns and ResetItems is not
            // called, so existing children and rows stay in place.
            if (ColumnCount > 0)
            {
                for (int i = 0; i < ColumnCount; i++)
                {
                    _container.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    _container.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ColumnSpacing, GridUnitType.Absolute) });
                }

                _container.ColumnDefinitions.RemoveAt(_container.ColumnDefinitions.Count - 1);

                // Items are laid out again because their cell positions depend on the column
                // definitions.
                ResetItems();
            }
        }



        /// <summary>
        /// Clears and rebuilds every row and child from ItemsSource, filling rows left to right;
        /// each content row follows a border row, and one more border row closes the grid.
        /// </summary>
        private void ResetItems()
        {
            // Returns before clearing when there are no columns, since no item could be placed.
            if (_container == null || _container.ColumnDefinitions.Count == 0)
            {
                return;
            }

            _container.Children.Clear();
            _container.RowDefinitions.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            // Starting at the column count forces the first item to open a row. Trace with
            // ColumnCount 3 (5 grid columns) and 4 items: border row 0; row 1 holds items at
            // columns 0, 2, 4 with separators at 1 and 3; the fourth item opens border row 2 and
            // content row 3 at column 0, with a separator at column 1; border row 4 closes the
            // grid.
            int currentColumn = _container.ColumnDefinitions.Count;
            int currentRow = -1;

            foreach (object item in ItemsSource)
            {
                if (currentColumn >= _container.ColumnDefinitions.Count)
                {
                    AddNewBorderLine();
                    AddNewContentLine();
                    currentRow += 2;
                    currentColumn = 0;
                }

                currentColumn = AddNewItem(currentColumn, currentRow, item);
            }

            // currentRow stays -1 when ItemsSource is empty, so no closing border row is added;
            // any item makes it at least 1.
            if (currentRow > 0)
            {
                AddNewBorderLine();
            }
        }



        /// <summary>
        /// Places the item view at the given cell and, unless that is the last grid column, a
        /// separator BoxView in the next column; returns the column for the following item, which
        /// equals ColumnDefinitions.Count once the row is full.
        /// </summary>
        private int AddNewItem(int currentColumn, int currentRow, object currentItem)
        {
            View view = GetItemView(currentItem);
            _container.Children.Add(view, currentColumn, currentRow);

            currentColumn++;

            if (currentColumn < _container.ColumnDefinitions.Count)
            {
                _container.Children.Add(new BoxView { Color = BorderColor }, currentColumn, currentRow);
                currentColumn++;
            }

            return currentColumn;
        }



        /// <summary>
        /// Content row height follows RowHeight: absolute when positive, otherwise an equal star
        /// share of the height.
        /// </summary>
        private void AddNewContentLine()
        {
            if (RowHeight > 0)
            {
                _container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RowHeight, GridUnitType.Absolute) });
            }
            else
            {
                _container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
        }



        /// <summary>
        /// Appends a border row of height RowSpacing and fills each of its columns, spacing columns
        /// included, with a BoxView, so SetItemState finds a border cell above and below each item.
        /// </summary>
        private void AddNewBorderLine()
        {
            _container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RowSpacing, GridUnitType.Absolute) });

            int row = _container.RowDefinitions.Count - 1;

            for (int i = 0; i < _container.ColumnDefinitions.Count; i++)
            {
                _container.Children.Add(new BoxView { Color = BorderColor }, i, row);
            }
        }



        /// <summary>
        /// Colors the separators around an item: SelectColor when selecting; when deselecting, a
        /// separator keeps SelectColor only if the item two cells away on its far side is still
        /// selected. For an item at column 2, row 3, the left separator is column 1 with its
        /// neighbour at column 0, and the top border is row 2 with the item above at row 1.
        /// </summary>
        private void SetItemState(View view, bool selected)
        {
            int row = Grid.GetRow(view);
            int column = Grid.GetColumn(view);

            // Selection membership has already been updated by the caller, so returning here
            // leaves _selectedItems changed but every border color as it was.
            if ((Color)SelectColorProperty.DefaultValue == SelectColor)
            {
                return;
            }

            if (ColumnSpacing > 0)
            {
                // Here borderTop and borderBottom hold the separators in the spacing columns to
                // the left and right of the item; at the left edge column - 1 has no child, so
                // nothing is recolored.
                if (GetView(column - 1, row) is BoxView borderTop)
                {
                    // At the end of a partial row, or any edge, GetView returns null for the empty
                    // far cell, so Contains is false and the separator falls back to BorderColor.
                    borderTop.Color = selected ? SelectColor : _selectedItems.Contains(GetView(column - 2, row)) ? SelectColor : BorderColor;
                }

                if (GetView(column + 1, row) is BoxView borderBottom)
                {
                    borderBottom.Color = selected ? SelectColor : _selectedItems.Contains(GetView(column + 2, row)) ? SelectColor : BorderColor;
                }
            } 

            // Only the border-row cells in the item's own column are recolored; the corner cells
            // in spacing columns of those rows keep their color.
            if (RowSpacing > 0)
            {
                if (GetView(column, row - 1) is BoxView borderTop)
                {
                    borderTop.Color = selected ? SelectColor : _selectedItems.Contains(GetView(column, row - 2)) ? SelectColor : BorderColor;
                }

                if (GetView(column, row + 1) is BoxView borderBottom)
                {
                    borderBottom.Color = selected ? SelectColor : _selectedItems.Contains(GetView(column, row + 2)) ? SelectColor : BorderColor;
                }
            }
        }



        /// <summary>
        /// Linear scan returning the first child placed at the cell, or null when none is; the
        /// layout puts one child in each filled cell, so the first match is that cell's view.
        /// </summary>
        private View GetView(int column, int row)
        {
            for (int i = 0; i < _container.Children.Count; i++)
            {
                if (Grid.GetRow(_container.Children[i]) == row && Grid.GetColumn(_container.Children[i]) == column)
                {
                    return _container.Children[i];
                }
            }

            return null;
        }



        /// <summary>
        /// Creates the view for one item from ItemTemplate, binds it to the item and attaches a tap
        /// recognizer that sends the view itself to SelectedAction.
        /// </summary>
        private View GetItemView(object item)
        {
            // If ItemTemplate is null, or creates something other than a View, a
            // NullReferenceException is thrown here or on the next line.
            View view = ItemTemplate.CreateContent() as View;

            view.BindingContext = item;
            view.GestureRecognizers.Add(new TapGestureRecognizer { Command = _innerSelectedCommand, CommandParameter = view });

            return view;
        }



        /// <summary>
        /// Any collection change, whatever its action, rebuilds the whole grid, so every item view
        /// is recreated with BorderColor separators.
        /// </summary>
        private void HandleNotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetItems();
        }
    }
}
