/*
 * Draws a row of tabs, one per ItemsSource element, in a Grid whose columns alternate item cells
 * with thin separator cells, between a top and a bottom border row. Assigning ItemsSource rebuilds
 * the grid definitions, creates one view per item from ItemTemplate and picks a plain Grid or a
 * horizontal ScrollView as the host. A tap on an item view goes through an internal command to
 * ApplySelectedView, which recolors the border boxes and switches visual states, and then writes
 * SelectedIndex, which runs SelectedChangedCommand. Writing SelectedIndex from outside reaches the
 * same selection logic through its property-changed callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElsaNor.Extensions;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class TabControl : ContentView
    {
        #region Properties

        /// <summary>
        /// Changing the source is the only trigger for a rebuild; the other layout properties and
        /// ItemTemplate are read only during that rebuild, so they should be set before
        /// ItemsSource.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IEnumerable<object>),
            typeof(TabControl),
            null,
            BindingMode.OneWay,
            null,
            (b, o, n) => ((TabControl)b).ResetGridDefinitions());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate),
            typeof(DataTemplate),
            typeof(TabControl),
            null);

        /// <summary>
        /// Defaults to 0; the callback indexes into the views built for the current ItemsSource, so
        /// it expects those views to exist and the index to be in range.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex),
            typeof(int),
            typeof(TabControl),
            0,
            BindingMode.OneWay,
            propertyChanged: SelectedIndexChanged);

        /// <summary>
        /// Absolute thickness shared by the top and bottom border rows and by every separator
        /// column.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(
            nameof(BorderWidth),
            typeof(float),
            typeof(TabControl),
            1f);

        public static readonly BindableProperty ItemRowDefinitionProperty = BindableProperty.Create(
            nameof(ItemRowDefinition),
            typeof(GridLength),
            typeof(TabControl),
            new GridLength(1, GridUnitType.Star));

        /// <summary>
        /// A non-star width switches the host to a horizontal ScrollView, because fixed or auto
        /// columns can exceed the available width.
        /// </summary>
        public static readonly BindableProperty ItemColumnDefinitionProperty = BindableProperty.Create(
            nameof(ItemColumnDefinition),
            typeof(GridLength),
            typeof(TabControl),
            new GridLength(1, GridUnitType.Star));

        /// <summary>
        /// Minimum number of item slots; slots beyond the item count get columns but only a bottom
        /// border box.
        /// </summary>
        public static readonly BindableProperty ForcedNbOfColumnsDefinitionProperty = BindableProperty.Create(
            nameof(ForcedNbOfColumnsDefinition),
            typeof(int),
            typeof(TabControl),
            0);

		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            nameof(BorderColor),
            typeof(Color),
            typeof(TabControl));

		public static readonly BindableProperty SelectedItemColorProperty = BindableProperty.Create(
            nameof(SelectedBorderColor),
            typeof(Color),
            typeof(TabControl));

		/// <summary>
		/// Executed with the new index whenever SelectedIndex is assigned through its CLR setter.
		/// </summary>
		public static readonly BindableProperty SelectedChangedCommandProperty = BindableProperty.Create(
            nameof(SelectedChangedCommand),
            typeof(Command),
            typeof(TabControl));

		public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            // Bindings call SetValue directly, so the command runs only when code assigns this
            // property, as InternalTappedAction does.
            set
            {
                SetValue(SelectedIndexProperty, value);
                SelectedChangedCommand?.Execute(value);
            }
        }

        public float BorderWidth
        {
            get => (float)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public GridLength ItemRowDefinition
        {
            get => (GridLength) GetValue(ItemRowDefinitionProperty);
            set => SetValue(ItemRowDefinitionProperty, value);
        }

        public GridLength ItemColumnDefinition
        {
            get => (GridLength) GetValue(ItemColumnDefinitionProperty);
            set => SetValue(ItemColumnDefinitionProperty, value);
        }

        public int ForcedNbOfColumnsDefinition
        {
            get => (int)GetValue(ForcedNbOfColumnsDefinitionProperty);
            set => SetValue(ForcedNbOfColumnsDefinitionProperty, value);
        }

        public Color BorderColor
        {
            get => (Color) GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color SelectedBorderColor
        {
            get => (Color) GetValue(SelectedItemColorProperty);
            set => SetValue(SelectedItemColorProperty, value);
        }

        public Command SelectedChangedCommand
        {
            get => (Command)GetValue(SelectedChangedCommandProperty);
            set => SetValue(SelectedChangedCommandProperty, value);
        }

        #endregion

        private readonly Grid _gridContainer;
        private readonly Command<View> _internalTappedCommand;
        /// <summary>
        /// Item views in ItemsSource order, so a tapped view maps back to its index and an index
        /// maps to its view.
        /// </summary>
        private View[] _tabViews;
        /// <summary>
        /// Guards ApplySelectedView against repeating work for the view that is already selected.
        /// </summary>
        private View _lastTappedView;

        public TabControl()
        {
            _internalTappedCommand = new Command<View>(InternalTappedAction);
            _gridContainer = new Grid();
            // ItemsSource is still null here, so this only clears the new grid.
            ResetGridDefinitions();
        }

        private void UpdateContainer()
        {
            // Star columns share the available width and always fit, so only other widths need
            // scrolling.
            if (!ItemColumnDefinition.IsStar)
            {
                // Reuses an existing ScrollView, which already wraps the same grid.
                if (!(Content is ScrollView))
                {
                    Content = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Content = _gridContainer
                    };
                }
            }
            else
            {
                if (Content != _gridContainer)
                    Content = _gridContainer;
            }
        }

        /// <summary>
        /// Builds 2·max(count, ForcedNbOfColumnsDefinition) − 1 columns, e.g. 3 items and no forced
        /// count give item, border, item, border, item = 5 columns.
        /// </summary>
        private void ResetGridDefinitions()
        {
            if (_gridContainer == null)
                return;

            _gridContainer.ColumnDefinitions.Clear();
            _gridContainer.RowDefinitions.Clear();
            _gridContainer.Children.Clear();

            // Count() enumerates the source; a null source yields 0 and leaves the grid empty
            // without touching Content.
            int count = ItemsSource?.Count() ?? 0;

            if (count > 0)
            {
                int i = 0;
                GridLength borderLengthDefinition = new GridLength(BorderWidth);

                for (; i < count; i++)
                {
                    _gridContainer.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = ItemColumnDefinition
                    });
                    _gridContainer.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = borderLengthDefinition
                    });
                }

                // Continues from i = count, so it only pads when the forced count exceeds the item
                // count.
                for (; i < ForcedNbOfColumnsDefinition; i++)
                {
					_gridContainer.ColumnDefinitions.Add(new ColumnDefinition
					{
						Width = ItemColumnDefinition
					});
					_gridContainer.ColumnDefinitions.Add(new ColumnDefinition
					{
						Width = borderLengthDefinition
					});
				}

				// Drops the trailing separator so borders only sit between slots.
				_gridContainer.ColumnDefinitions.RemoveAt(_gridContainer.ColumnDefinitions.Count - 1);

				_gridContainer.RowDefinitions.Add(new RowDefinition
				{
					Height = borderLengthDefinition
				});
				_gridContainer.RowDefinitions.Add(new RowDefinition
				{
					Height = ItemRowDefinition
				});
				_gridContainer.RowDefinitions.Add(new RowDefinition
				{
					Height = borderLengthDefinition
				});

				// Children are added after the definitions so every column and row index they use
				// exists.
				ResetItems();

				UpdateContainer();
			}
        }

        private void ResetItems()
        {
            int columnIndex = 0;
            // Avoids a copy when the source is already a List.
            var items = ItemsSource as List<object> ?? ItemsSource.ToList();

            _gridContainer.Children.Clear();
            _tabViews = new View[items.Count];

            for (int i = 0; i < items.Count; i++)
            {
				_gridContainer.Children.Add(new BoxView { Color = BorderColor }, columnIndex, 0);
				_gridContainer.Children.Add(new BoxView { Color = BorderColor }, columnIndex, 2);

                View view = GetItemView(items[i]);
                _gridContainer.Children.Add(view, columnIndex, 1);
                _tabViews[i] = view;
                columnIndex++;

                // Adds a separator after each item except the last, unless forced padding slots
                // follow.
                if (i < items.Count - 1 || i < ForcedNbOfColumnsDefinition - 1)
                {
					_gridContainer.Children.Add(new BoxView { Color = BorderColor }, columnIndex, 0);
					_gridContainer.Children.Add(new BoxView { Color = BorderColor }, columnIndex, 1);
					_gridContainer.Children.Add(new BoxView { Color = BorderColor }, columnIndex, 2);
                    columnIndex++;
                }
            }

			// Padding slots after the last item get only a bottom border box.
			for (; columnIndex < _gridContainer.ColumnDefinitions.Count; columnIndex++)
			{
				_gridContainer.Children.Add(new BoxView { Color = BorderColor }, columnIndex, 2);
			}

            // A rebuild marks the first tab selected without writing SelectedIndex.
            ApplySelectedView(_tabViews[0]);
        }

        /// <summary>
        /// Gives the tapped column a top border in SelectedBorderColor and an open bottom, colors
        /// both neighboring separator columns and the whole bottom row in SelectedBorderColor, and
        /// leaves the other boxes in BorderColor; e.g. for column 2, columns 1 and 3 are
        /// highlighted and column 4's top stays BorderColor.
        /// </summary>
        private void ApplySelectedView(View tappedView)
        {
            if (tappedView == _lastTappedView)
                return;

            _lastTappedView = tappedView;

            int columnIndex = Grid.GetColumn(tappedView);

            foreach (View child in _gridContainer.Children)
            {
                if (child == tappedView)
                {
                    child.GoToStateRecursive("Selected");
                    continue;
                }

                if (child is BoxView borderBox)
                {
                    int colBox = Grid.GetColumn(borderBox);

                    if (colBox == columnIndex)
                    {
                        if (Grid.GetRow(borderBox) == 0)
                            borderBox.Color = SelectedBorderColor;
                        else
                            borderBox.Color = Color.Transparent;

                        continue;
                    }

                    int rowBox = Grid.GetRow(borderBox);

                    if (rowBox == 2)
                    {
                        borderBox.Color = SelectedBorderColor;
                        continue;
                    }

                    if (Math.Abs(columnIndex - colBox) == 1)
                    {
                        borderBox.Color = SelectedBorderColor;
                        continue;
                    }

                    borderBox.Color = BorderColor;
                    continue;
                }

                // Any other item view returns to the Normal visual state, along with its
                // descendants.
                child.GoToStateRecursive("Normal");
            }
        }

        private View GetItemView(object item)
        {
            // A fresh view per item, bound to that item as its BindingContext.
            var view = ItemTemplate.CreateContent() as View;
            view.BindingContext = item;
            view.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = _internalTappedCommand,
                CommandParameter = view
            });
            return view;
        }

        private void InternalTappedAction(View tappedView)
        {
            ApplySelectedView(tappedView);
            // This triggers SelectedIndexChanged, which returns early because the view is already
            // the last tapped one, and then runs SelectedChangedCommand.
            SelectedIndex = Array.IndexOf(_tabViews, tappedView);
        }

        /// <summary>
        /// BindableProperty raises this only when the value actually changes.
        /// </summary>
        private static void SelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var tabControl = ((TabControl)bindable);
            tabControl.ApplySelectedView(tabControl._tabViews[(int)newValue]);
        }
    }
}
