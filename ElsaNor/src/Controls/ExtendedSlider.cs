/*
 * Displays a strip of templated item views that slides inside a clipping container, with an
 * optional title above it and optional SVG pagination bullets below it. Setting ItemsSource
 * flattens one level of nested sequences into _internalFlatItemSource, and SetItems then rebuilds
 * every item view and bullet and selects the first item. Tapping an unselected item, swiping, or
 * assigning SelectedItem each updates SelectedIndex first and then calls ScrollToSelectedItem.
 * That method animates the strip, fades the items, swaps the bullet appearance, writes
 * SelectedItem back and raises SelectedItemChanged. Tapping the item that is already selected
 * raises ItemTapped and runs ItemTappedCommand instead.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    /// <summary>
    /// Children of this vertical stack are, in order: the title label while TitleText is non-empty,
    /// the _slider viewport, and the bullets layout while bullets are shown.
    /// </summary>
    public class ExtendedSlider : StackLayout
    {
        /// <summary>
        /// Inserted at index 0 only while TitleText is non-empty, and styled through TitleStyle.
        /// </summary>
        private readonly Label _title;
        /// <summary>
        /// Holds one view per flattened item; scrolling moves this whole layout with TranslateTo
        /// rather than scrolling inside a view.
        /// </summary>
        private readonly StackLayout _itemsStackLayout;
        /// <summary>
        /// Null whenever bullets are hidden or BulletImage is empty; InitBulletLayout creates it
        /// when needed and appends it as the last child.
        /// </summary>
        public StackLayout _bulletsLayout;
        /// <summary>
        /// Viewport that hosts the item strip; its width and height bound how far
        /// ScrollToSelectedItem may translate the strip, and its HeightRequest follows
        /// ItemsHeightRequest.
        /// </summary>
        public AbsoluteLayout _slider;
        /// <summary>
        /// Flattened copy of ItemsSource: an element that is itself an IEnumerable&lt;object&gt;
        /// adds its own elements, and any other element adds itself. Index i here matches child i
        /// of _itemsStackLayout and bullet i.
        /// </summary>
        private List<object> _internalFlatItemSource;

        #region Events

        /// <summary>
        /// Raised after each completed scroll, with the newly selected view as sender and a
        /// TappedEventArgs whose Parameter is the selected item.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Raised only when the item that is already selected is tapped, before ItemTappedCommand
        /// runs.
        /// </summary>
        public event EventHandler ItemTapped;

        #endregion

        #region Member Variables        

        /// <summary>
        /// Afficher la pagination
        /// </summary>
        public bool ShowBullets
        {
            get => (bool)GetValue(ShowBulletsProperty);
            set => SetValue(ShowBulletsProperty, value);
        }

        /// <summary>
        /// List des items
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Item selectionner
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Index de l'item selectionner
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// Command au click sur un item
        /// </summary>
        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        /// <summary>
        /// Taille des points de pagination
        /// </summary>
        public Size BulletSize { get; set; } = new Size(9, 9);

        /// <summary>
        /// Scale du point selectionner
        /// </summary>
        public double BulletSelectedScale { get; set; } = 1;

        /// <summary>
        /// Delay de transition entre les item
        /// </summary>
        public uint TransitionLength { get; set; } = 150;

        /// <summary>
        /// Template des items
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Image des point de pagination
        /// </summary>
        public string BulletImage
        {
            get => (string)GetValue(BulletImageProperty);
            set => SetValue(BulletImageProperty, value);
        }

        /// <summary>
        /// Replacement des points selectionner
        /// </summary>
        public Dictionary<string, string> BulletSelectedReplacement
        {
            get => (Dictionary<string, string>)GetValue(BulletSelectedReplacementProperty);
            set => SetValue(BulletSelectedReplacementProperty, value);
        }

        /// <summary>
        /// Replacement des points
        /// </summary>
        public Dictionary<string, string> BulletReplacement
        {
            get => (Dictionary<string, string>)GetValue(BulletReplacementProperty);
            set => SetValue(BulletReplacementProperty, value);
        }

        /// <summary>
        /// Largeur des elements
        /// </summary>
        public double ItemsWidthRequest
        {
            get => (double)GetValue(ItemsWidthRequestProperty);
            set => SetValue(ItemsWidthRequestProperty, value);
        }

        /// <summary>
        /// Hauteur des items
        /// </summary>
        public double ItemsHeightRequest
        {
            get => (double)GetValue(ItemsHeightRequestProperty);
            set => SetValue(ItemsHeightRequestProperty, value);
        }

        /// <summary>
        /// Marges entre les items
        /// </summary>
        public double ItemsSpacing
        {
            get => (double)GetValue(ItemsSpacingProperty);
            set => SetValue(ItemsSpacingProperty, value);
        }

        /// <summary>
        /// Opacity des elements non selectionner
        /// </summary>
        public double ItemOpacity
        {
            get => (double)GetValue(ItemOpacityProperty);
            set => SetValue(ItemOpacityProperty, value);
        }

        /// <summary>
        /// Titre du composant
        /// </summary>
        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        /// <summary>
        /// Style du titre
        /// </summary>
        public Style TitleStyle
        {
            get => (Style)GetValue(TitleStyleProperty);
            set => SetValue(TitleStyleProperty, value);
        }

        #endregion

        #region Constructors

        public ExtendedSlider()
        {
            // The strip extends past the control and is moved with negative translations, so
            // clipping keeps items outside the viewport hidden.
            IsClippedToBounds = true;

            Orientation = StackOrientation.Vertical;

            _itemsStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // ItemsHeightRequest still holds its default of -1 here, so the height stays automatic
            // until that property is set and its change callback updates it.
            _slider = new AbsoluteLayout
            {
                HeightRequest = ItemsHeightRequest
            };

            // A size of -1 in both dimensions with no proportional flags lets the strip take its
            // own measured size, which may exceed the viewport.
            _slider.Children.Add(_itemsStackLayout, new Rectangle(0d, 0d, -1, -1), AbsoluteLayoutFlags.None);

            _title = new Label();

            Children.Add(_slider);

            // ShowBullets defaults to false, so this call returns without adding anything until
            // the bullet properties are set.
            InitBulletLayout();

            // Registers the two swipe recognizers for the strip's orientation; without this call,
            // swiping does nothing.
            UpdateOrientation();
        }
        #endregion

        #region methods

        /// <summary>
        /// Initialise la collection d'item
        /// </summary>
        protected virtual void SetItems()
        {
            // Every view is rebuilt from scratch. The bullet children are cleared too, so
            // InitBulletLayout below sees a count mismatch and recreates them.
            _itemsStackLayout.Children.Clear();

            _bulletsLayout?.Children.Clear();

            if (_internalFlatItemSource == null)
            {
                // A null ItemsSource leaves the control empty, and SelectedIndex keeps its
                // previous value in that case.
                return;
            }

            // Resets the selection to the first item without scrolling; SelectedItem is not
            // reassigned here.
            SelectedIndex = 0;

            // A duration of 0 snaps the strip back to the origin so the first item is in view.
            _itemsStackLayout.TranslateTo(0, 0, 0);
            _itemsStackLayout.Spacing = ItemsSpacing;

            var first = _internalFlatItemSource.FirstOrDefault();

            foreach (var item in _internalFlatItemSource)
            {
                // This is reference equality, so if the same instance appears more than once, each
                // occurrence is built as selected.
                var selected = item == first;

                var itemView = GetItemView(item, selected);

                // Each closure captures its own view, so ItemClicked finds the item's current
                // index from its position in the strip.
                var recognizer = new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        await ItemClicked(itemView);
                    })
                };

                itemView.GestureRecognizers.Add(recognizer);

                _itemsStackLayout.Children.Add(itemView);
            }

            // Runs after the views are built so the bullet count matches the new flattened item
            // count; a single item gets no bullets.
            InitBulletLayout();
        }

        /// <summary>
        /// Cree une nouvelle instance de l'element
        /// </summary>
        /// <param name="item"></param>
        /// <param name="selected"></param>
        /// <returns>the element</returns>
        protected virtual View GetItemView(object item, bool selected)
        {
            // A DataTemplateSelector picks a template for each item, while a plain DataTemplate is
            // used as is. ItemTemplate is dereferenced without a null check, so it needs a value
            // before items are set.
            var template = ItemTemplate is DataTemplateSelector dataTemplateSelector ? dataTemplateSelector.SelectTemplate(item, this) : ItemTemplate;
            var itemView = template.CreateContent();

            if (!(itemView is View view))
            {
                // Content that is not a View, such as a cell produced by a ViewCell template,
                // yields null.
                return null;
            }

            // The default of -1 leaves the template's own width in place; a value of zero or more
            // overrides it.
            if (ItemsWidthRequest > -1)
            {
                view.WidthRequest = ItemsWidthRequest;
            }

            view.BindingContext = item;

            if (!selected)
            {
                // A negative ItemOpacity turns off dimming, both here and in the fades of
                // ScrollToSelectedItem.
                if (ItemOpacity >= 0)
                {
                    view.Opacity = ItemOpacity;
                }
                // EnableChildren changes only the descendants, not the view itself, which carries
                // the tap recognizer.
                if (itemView is Layout layout)
                {
                    EnableChildren(layout, false);
                }
            }
            else
            {
                if (itemView is Layout layout)
                {
                    EnableChildren(layout, true);
                }
            }

            return view;
        }

        /// <summary>
        /// Initialise les bullets de pagination
        /// </summary>
        private void InitBulletLayout()
        {
            // Hiding the bullets or clearing BulletImage removes the layout and drops it, so
            // enabling them again later rebuilds the layout from nothing.
            if (!ShowBullets || string.IsNullOrEmpty(BulletImage))
            {
                if (_bulletsLayout != null)
                {
                    Children.Remove(_bulletsLayout);
                    _bulletsLayout = null;
                }
                return;
            }

            if (_bulletsLayout == null)
            {
                // Created once and reused; its children are rebuilt below whenever the item count
                // changes.
                _bulletsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 9,
                    Margin = new Thickness(0, 10, 0, 0),
                };
            }

            var numItems = _internalFlatItemSource?.Count() ?? 0;
            // Rebuilding is skipped for a single item and when the bullet count already matches;
            // in the second case the existing bullets keep their current maps and scales. With
            // zero items and an empty layout the counts match, so the layout is not added.
            if (numItems == 1 || numItems == _bulletsLayout.Children.Count)
            {
                return;
            }

            _bulletsLayout.Children.Clear();

            for (var i = 0; i < numItems; i++)
            {
                var selected = i == SelectedIndex;
                var children = _bulletsLayout.Children;

                // Every bullet requests the enlarged size, and unselected bullets are shrunk back
                // through Scale. With BulletSize 9x9 and BulletSelectedScale 2, each bullet
                // requests 18x18; the selected one draws at scale 1 and the others at 0.5, about
                // 9. The selected bullet uses BulletSelectedReplacement as its SVG replacement
                // map, and the others use BulletReplacement.
                var item = new SvgCachedImage
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    ReplaceStringMap = selected
                        ? BulletSelectedReplacement
                        : BulletReplacement,
                    Source = BulletImage,
                    HeightRequest = BulletSize.Height * BulletSelectedScale,
                    WidthRequest = BulletSize.Width * BulletSelectedScale,
                    Scale = selected ? 1 : 1 / BulletSelectedScale
                };

                children.Add(item);
            }

            // Appended after the slider, so the bullets sit below the items.
            if (!Children.Contains(_bulletsLayout))
            {
                Children.Add(_bulletsLayout);
            }
        }

        /// <summary>
        /// Update les swipe gesture
        /// </summary>
        private void UpdateOrientation()
        {
            // Clearing first keeps repeated calls from stacking duplicate recognizers. Both
            // recognizers share Gesture_Swiped, which tells them apart by e.Direction. The strip
            // is created horizontal, which gives Left and Right.
            _itemsStackLayout.GestureRecognizers.Clear();
            var gesture = new SwipeGestureRecognizer
            {
                Direction = _itemsStackLayout.Orientation == StackOrientation.Horizontal
                ? SwipeDirection.Left
                : SwipeDirection.Up
            };
            gesture.Swiped += Gesture_Swiped;
            _itemsStackLayout.GestureRecognizers.Add(gesture);

            gesture = new SwipeGestureRecognizer
            {
                Direction = _itemsStackLayout.Orientation == StackOrientation.Horizontal
                ? SwipeDirection.Right
                : SwipeDirection.Down
            };
            gesture.Swiped += Gesture_Swiped;
            _itemsStackLayout.GestureRecognizers.Add(gesture);
        }

        /// <summary>
        /// Update du titre
        /// </summary>
        private void UpdateTitleText()
        {
            // A null or empty title removes the label; Remove does nothing when the label is
            // already absent.
            if (string.IsNullOrEmpty(TitleText))
            {
                Children.Remove(_title);
                return;
            }

            _title.Text = TitleText;
            if (!Children.Contains(_title))
            {
                // Index 0 keeps the title above the slider and the bullets.
                Children.Insert(0, _title);
            }
        }

        /// <summary>
        /// Mise a jour de l'item selectionner
        /// </summary>
        /// <param name="oldValue"></param>
        private async Task UpdateSelectedItem(object oldValue)
        {
            // Runs from the SelectedItem change callback. IndexOf compares with Equals and returns
            // the first match, and an item it cannot find leaves the selection unchanged. When
            // ScrollToSelectedItem assigns SelectedItem at its end, this method runs again, but
            // the index already matches, so it does not scroll a second time.
            if (_internalFlatItemSource == null || oldValue == SelectedItem)
            {
                return;
            }

            var previousIndex = SelectedIndex;
            var indexOf = _internalFlatItemSource.IndexOf(SelectedItem);
            if (indexOf != -1 && previousIndex != indexOf)
            {
                // SelectedIndex must change before the scroll, because ScrollToSelectedItem reads
                // the target from it and receives the old index as its argument.
                SelectedIndex = indexOf;
                await ScrollToSelectedItem(previousIndex);
            }
        }

        /// <summary>
        /// Scroll vers l'item selectionner
        /// </summary>
        private async Task ScrollToSelectedItem(int oldIndex)
        {
            // Callers set SelectedIndex to the target before calling and pass the previous index.
            // Equal values mean there is nothing to animate, as when a swipe goes past either end.
            if (oldIndex == SelectedIndex)
            {
                return;
            }

            if (ShowBullets)
            {
                // The bullet swap and its scale animations start without being awaited, so they
                // run alongside the strip animation.
                UpdateSelectedBullet(oldIndex);
            }
            var endPointX = 0d;
            var endPointY = 0d;

            var itemRange = _itemsStackLayout.Children.Take(SelectedIndex);

            if (_itemsStackLayout.Orientation == StackOrientation.Horizontal)
            {
                // The offset is the widths plus horizontal margins of all preceding items, plus
                // one spacing for each preceding item. Example: with three items 100 wide and a
                // spacing of 5, selecting index 2 gives -(200 + 10) = -210.
                endPointX = -(itemRange.Sum(c => c.Width + c.Margin.HorizontalThickness) + (SelectedIndex * _itemsStackLayout.Spacing));
                endPointY = 0;

                // Clamps the offset between 0 and the farthest translation that still fills the
                // viewport, which is the strip width minus the viewport width, margins included.
                // Continuing the example, a 310-wide strip in a 150-wide slider gives a limit of
                // -160, so the strip moves to -160. A strip narrower than the viewport stays at 0.
                endPointX = Math.Min(0, Math.Max(-(_itemsStackLayout.Width + _itemsStackLayout.Margin.HorizontalThickness - (_slider.Width + _slider.Margin.HorizontalThickness)), endPointX));
            }
            else
            {
                endPointX = 0;
                // Same computation along the vertical axis, for a vertical strip.
                endPointY = -(itemRange.Sum(c => c.Height + c.Margin.VerticalThickness) + (SelectedIndex * _itemsStackLayout.Spacing));

                endPointY = Math.Min(0, Math.Max(-(_itemsStackLayout.Height + _itemsStackLayout.Margin.VerticalThickness - (_slider.Height + _slider.Margin.VerticalThickness)), endPointY));
            }

            // An old index of -1 means there is no previous item to fade out or disable.
            if (oldIndex != -1)
            {
                if (ItemOpacity >= 0)
                {
                    // The fades and the translation run together and are awaited, so the enable
                    // and disable steps and the event below happen after the animation ends.
                    await Task.WhenAll(
                        _itemsStackLayout.Children[SelectedIndex].FadeTo(1d, TransitionLength),
                        _itemsStackLayout.Children[oldIndex].FadeTo(ItemOpacity, TransitionLength),
                        _itemsStackLayout.TranslateTo(endPointX, endPointY, TransitionLength));
                }
                else
                {
                    await _itemsStackLayout.TranslateTo(endPointX, endPointY, TransitionLength);
                }

                // Controls inside the previous item are disabled only after it has faded out.
                if ((_itemsStackLayout.Children[oldIndex]) is Layout oldLayout)
                {
                    EnableChildren(oldLayout, false);
                }
            }
            else
            {
                await Task.WhenAll(
                    _itemsStackLayout.Children[SelectedIndex].FadeTo(1d, TransitionLength),
                    _itemsStackLayout.TranslateTo(endPointX, endPointY, TransitionLength));
            }

            if ((_itemsStackLayout.Children[SelectedIndex]) is Layout layout)
            {
                EnableChildren(layout, true);
            }

            // Writing SelectedItem back keeps a two-way binding in step with taps and swipes; the
            // resulting callback finds the index unchanged and does not scroll.
            SelectedItem = _internalFlatItemSource.ElementAt(SelectedIndex);

            // The sender is the selected item view, not this control.
            SelectedItemChanged?.Invoke(_itemsStackLayout.Children[SelectedIndex], new TappedEventArgs(SelectedItem));
        }

        /// <summary>
        /// Active les item
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="enable"></param>
        private void EnableChildren(Layout layout, bool enable)
        {
            // Recurses through nested layouts, so every descendant gets the same IsEnabled value.
            // The foreach casts each child to VisualElement.
            foreach (VisualElement item in layout.Children)
            {
                item.IsEnabled = enable;

                if (item is Layout childLayout)
                {
                    EnableChildren(childLayout, enable);
                }
            }
        }

        /// <summary>
        /// Met a jour l'element selectionner
        /// </summary>
        /// <param name="oldIndex"></param>
        private void UpdateSelectedBullet(int oldIndex)
        {
            // The index checks cover bullets that are absent or fewer than the items, as when a
            // single item produced no bullets.
            if (_bulletsLayout == null)
            {
                return;
            }

            if (oldIndex > -1 && oldIndex < _bulletsLayout.Children.Count)
            {
                // The map is swapped on the current source and ReloadImage redraws the bullet;
                // ScaleTo then shrinks it back to the unselected scale without being awaited.
                var oldBullet = (SvgCachedImage)_bulletsLayout.Children[oldIndex];
                (oldBullet.Source as SvgImageSource).ReplaceStringMap = BulletReplacement;
                oldBullet.ReloadImage();
                oldBullet.ScaleTo(1 / BulletSelectedScale, TransitionLength);
            }

            if (SelectedIndex > -1 && SelectedIndex < _bulletsLayout.Children.Count)
            {
                // The new bullet gets the selected map and grows back to scale 1.
                var newBullet = (SvgCachedImage)_bulletsLayout.Children[SelectedIndex];
                (newBullet.Source as SvgImageSource).ReplaceStringMap = BulletSelectedReplacement;
                newBullet.ReloadImage();
                newBullet.ScaleTo(1, TransitionLength);
            }
        }

        /// <summary>
        /// On Item clicked
        /// </summary>
        /// <param name="sender"></param>
        private async Task ItemClicked(View sender)
        {
            // A view's position in the strip equals its item's index in _internalFlatItemSource,
            // because SetItems filled both in the same order.
            var newIndex = _itemsStackLayout.Children.IndexOf(sender);
            if (newIndex == SelectedIndex)
            {
                // A tap on the current item is an activation, not a selection change: ItemTapped
                // fires first, then ItemTappedCommand runs if CanExecute allows it, and both
                // receive the flattened item.
                var selected = _internalFlatItemSource.ElementAt(newIndex);

                ItemTapped?.Invoke(sender, new TappedEventArgs(selected));
                if (ItemTappedCommand != null && ItemTappedCommand.CanExecute(selected))
                {
                    ItemTappedCommand.Execute(selected);
                }
            }
            else
            {
                // Otherwise the tap selects that item and scrolls to it, which is the same path a
                // swipe takes.
                var oldIndex = SelectedIndex;
                SelectedIndex = newIndex;
                await ScrollToSelectedItem(oldIndex);
            }
        }

        /// <summary>
        /// Handles both swipe recognizers. Left or Up advances by one and Right or Down goes back
        /// by one, stopping at the ends. At an end the index stays the same and
        /// ScrollToSelectedItem returns at once.
        /// </summary>
        public async void Gesture_Swiped(object sender, SwipedEventArgs e)
        {
            var direction = e.Direction;

            var oldIndex = SelectedIndex;

            if (direction == SwipeDirection.Left || direction == SwipeDirection.Up)
            {
                if (_internalFlatItemSource != null && SelectedIndex < _internalFlatItemSource.Count() - 1)
                {
                    SelectedIndex++;
                }
            }

            if (direction == SwipeDirection.Right || direction == SwipeDirection.Down)
            {
                if (SelectedIndex > 0)
                {
                    SelectedIndex--;
                }
            }

            await ScrollToSelectedItem(oldIndex);
        }

        /// <summary>
        /// Any change to an observable ItemsSource rebuilds the flattened list and every view,
        /// resetting the selection to the first item; the event's details are not used. Only the
        /// outer collection is subscribed, so changes inside nested collections do not reach this
        /// handler.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _internalFlatItemSource = ItemsSource.SelectMany(item => item is IEnumerable<object> items ? items.Select(i => i) : new List<object> { item }).ToList();
            SetItems();
        }

        #endregion

        #region Bindables

        /// <summary>
        /// Two-way; its change callback drives the selection from outside. The property system does
        /// not await the async lambda, so the scroll finishes after the setter returns.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
                BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ExtendedSlider), null, BindingMode.TwoWay, null, async (b, o, n) => await((ExtendedSlider)b).UpdateSelectedItem(o));

        /// <summary>
        /// Has no change callback, so setting SelectedIndex alone moves nothing; code here sets it
        /// and then calls ScrollToSelectedItem.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
             BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ExtendedSlider), 0, BindingMode.TwoWay);

        /// <summary>
        /// Flattens the items and rebuilds the views, then moves the CollectionChanged subscription
        /// from the old collection to the new one, so the old collection no longer triggers
        /// rebuilds.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
                BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<object>), typeof(ExtendedSlider), null, BindingMode.OneWay, null, (b, o, n) =>
                {
                    var slider = (ExtendedSlider)b;

                    slider._internalFlatItemSource = slider.ItemsSource?.SelectMany(item => item is IEnumerable<object> items ? items.Select(i => i) : new List<object> { item }).ToList();
                    slider.SetItems();

                    if (o is INotifyCollectionChanged oldObservableCollection)
                    {
                        oldObservableCollection.CollectionChanged -= slider.ItemsSource_CollectionChanged;
                    }

                    if (n is INotifyCollectionChanged newObservableCollection)
                    {
                        newObservableCollection.CollectionChanged += slider.ItemsSource_CollectionChanged;
                    }
                });

        /// <summary>
        /// Has no callback, so a new template takes effect only at the next rebuild from
        /// ItemsSource.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ExtendedSlider), null, BindingMode.OneWay);

        /// <summary>
        /// This property and the three bullet image properties each re-run InitBulletLayout, which
        /// adds, removes or rebuilds the bullets.
        /// </summary>
        public static readonly BindableProperty ShowBulletsProperty =
            BindableProperty.Create(nameof(ShowBullets), typeof(bool), typeof(ExtendedSlider), false, BindingMode.OneWay, null, (b, o, n) => ((ExtendedSlider)b).InitBulletLayout());

        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(ExtendedSlider), null, BindingMode.OneWay);

        public static readonly BindableProperty BulletImageProperty =
            BindableProperty.Create(nameof(BulletImage), typeof(string), typeof(ExtendedSlider), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
            {
                var slider = (ExtendedSlider)bindable;
                slider.InitBulletLayout();
            });

        public static readonly BindableProperty BulletSelectedReplacementProperty =
            BindableProperty.Create(nameof(BulletSelectedReplacement), typeof(Dictionary<string, string>), typeof(ExtendedSlider), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
            {
                var slider = (ExtendedSlider)bindable;
                slider.InitBulletLayout();
            });

        public static readonly BindableProperty BulletReplacementProperty =
            BindableProperty.Create(nameof(BulletReplacement), typeof(Dictionary<string, string>), typeof(ExtendedSlider), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
            {
                var slider = (ExtendedSlider)bindable;
                slider.InitBulletLayout();
            });

        /// <summary>
        /// The default of -1 keeps each template's own width; see GetItemView.
        /// </summary>
        public static readonly BindableProperty ItemsWidthRequestProperty =
            BindableProperty.Create(nameof(ItemsWidthRequest), typeof(double), typeof(ExtendedSlider), -1.0, BindingMode.OneWay);

        /// <summary>
        /// Forwarded to the viewport's height; -1 leaves the height automatic.
        /// </summary>
        public static readonly BindableProperty ItemsHeightRequestProperty =
            BindableProperty.Create(nameof(ItemsHeightRequest), typeof(double), typeof(ExtendedSlider), -1.0, BindingMode.OneWay, null, (b, o, n) => ((ExtendedSlider)b)._slider.HeightRequest = (double)n);

        /// <summary>
        /// Applied to the strip at once, and again by SetItems at each rebuild.
        /// </summary>
        public static readonly BindableProperty ItemsSpacingProperty =
            BindableProperty.Create(nameof(ItemsSpacing), typeof(double), typeof(ExtendedSlider), 5.0, BindingMode.OneWay, null, (b, o, n) => ((ExtendedSlider)b)._itemsStackLayout.Spacing = (double)n);

        /// <summary>
        /// The default dims unselected items to a quarter of full opacity; a negative value
        /// disables dimming.
        /// </summary>
        public static readonly BindableProperty ItemOpacityProperty =
            BindableProperty.Create(nameof(ItemOpacity), typeof(double), typeof(ExtendedSlider), 0.25, BindingMode.OneWay);

        /// <summary>
        /// Adds, updates or removes the title label.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(ExtendedSlider), null, BindingMode.OneWay, null, (b, o, n) => ((ExtendedSlider)b).UpdateTitleText());

        /// <summary>
        /// The value is cast with as, so a null style clears the label's style.
        /// </summary>
        public static readonly BindableProperty TitleStyleProperty =
            BindableProperty.Create(nameof(TitleStyle), typeof(Style), typeof(ExtendedSlider), null, BindingMode.OneWay, null, (b, o, n) => ((ExtendedSlider)b)._title.Style = n as Style);

        #endregion
    }
}
