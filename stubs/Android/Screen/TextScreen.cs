// Part of the Android stand-in: shows the running Xamarin.Forms app as text and reads typed lines.
// InitPlatform does what Forms.Init does on a phone (platform services, device info, registrar);
// Run starts the app, runs its main-thread queue and prints the current page after each typed line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElsaNor.Stubs.Screen
{
    public static class TextScreen
    {
        private const string Usage = "unknown command; use tap TEXT, type FIELD TEXT, pick FIELD ITEM, return FIELD, scroll, back, show, quit";
        private static readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
        private static readonly AutoResetEvent _posted = new AutoResetEvent(false);
        private static readonly List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> _timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        private static readonly List<Line> _lines = new List<Line>();
        private static readonly Dictionary<Element, Action> _itemTaps = new Dictionary<Element, Action>();
        private static readonly Dictionary<Line, Action> _lineTaps = new Dictionary<Line, Action>();
        private static readonly ConditionalWeakTable<ItemsView, List<KeyValuePair<object, View>>> _itemViews = new ConditionalWeakTable<ItemsView, List<KeyValuePair<object, View>>>();
        private static readonly ConditionalWeakTable<VisualElement, object> _shown = new ConditionalWeakTable<VisualElement, object>();
        private static TextWriter _output = Console.Out;
        private static Action<VisualElement> _onShown;
        private static Application _app;
        private static Page _leaf;
        private static string _title;
        private static int _loopThread;
        private static int _pending;
        private static bool _quit;
        private static bool _bullet;
        private static bool _notified;

        private sealed record Line(int Depth, string Kind, string Text, Element Element);

        /// <summary>What Forms.Init does on Android: platform services, a phone-sized screen, the registrar.</summary>
        public static void InitPlatform(Type[] handlerAttributeTypes)
        {
            _loopThread = Environment.CurrentManagedThreadId;
            LoadReferences(Assembly.GetEntryAssembly(), new HashSet<string>());
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            // The idiom here is always Phone. On Android, Forms.Init picks Tablet instead when the
            // device's smallest screen width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertyStore());
            // Also initialises DependencyService from the [assembly: Dependency] attributes.
            Registrar.RegisterAll(handlerAttributeTypes);
            System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new NetworkActivity());
        }

        /// <summary>Starts the app, prints its screen and runs typed lines until "quit" or the end of input.</summary>
        public static void Run(Application app, TextReader input, TextWriter output, Action<VisualElement> onShown)
        {
            _app = app;
            _output = output;
            _onShown = onShown;
            _loopThread = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
            Application.Current = app;
            Guard(app.SendStart);
            Show();
            var lines = new BlockingCollection<string>();
            Task.Run(() =>
            {
                for (string read; (read = input.ReadLine()) != null;)
                {
                    lines.Add(read.Trim());
                }
                lines.CompleteAdding();
            });
            while (!_quit && !lines.IsCompleted)
            {
                Drain();
                if (lines.TryTake(out string line, 50) && line.Length > 0)
                {
                    Handle(line);
                }
            }
            Guard(app.SendSleep);
            Drain();
            output.Flush();
        }

        #region Commands
        private static void Handle(string line)
        {
            _output.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (verb == "quit")
            {
                _quit = true;
                return;
            }
            bool show = true;
            try
            {
                Collect();
                show = verb switch
                {
                    "show" => true,
                    "tap" => Tap(rest),
                    "type" => TypeText(rest),
                    "return" => Return(rest),
                    "scroll" => Scroll(),
                    "pick" => Pick(rest),
                    "back" => Back(),
                    _ => Say(Usage),
                };
            }
            catch (Exception ex)
            {
                Report(ex);
            }
            if (show)
            {
                Show();
            }
        }

        /// <summary>The first shown element whose text is the text (or the n-th for "TEXT #n", as the screen numbers
        /// repeated texts), else the first whose text contains it: its own action, a tapped span, else the nearest
        /// tap gesture or list item up the tree.</summary>
        private static bool Tap(string text)
        {
            Match nth = Regex.Match(text, @"^(.+) #(\d+)$");
            Line line = nth.Success ? _lines.Where(l => l.Text == nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1) : null;
            text = line != null ? nth.Groups[1].Value : text;
            line ??= text.Length == 0 ? null : _lines.FirstOrDefault(l => l.Text == text) ?? _lines.FirstOrDefault(l => l.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
            if (line == null || line.Element is VisualElement { IsEnabled: false })
            {
                return Say(line == null ? $"nothing shown contains \"{text}\"" : $"\"{line.Text}\" is disabled");
            }
            Action action = _lineTaps.GetValueOrDefault(line) ?? line.Element switch
            {
                // An input-transparent button lets the tap through to what holds it.
                Button { InputTransparent: false } button => ((IButtonController)button).SendClicked,
                ImageButton imageButton => ((IButtonController)imageButton).SendClicked,
                Switch toggle => () => toggle.IsToggled = !toggle.IsToggled,
                CheckBox box => () => box.IsChecked = !box.IsChecked,
                MenuItem item => ((IMenuItemController)item).Activate,
                Label { FormattedText: not null } label => label.FormattedText.Spans
                    .Where(s => s.Text?.Contains(text, StringComparison.OrdinalIgnoreCase) == true)
                    .Select(TapOf).Where(t => t != null).Select(t => (Action)(() => t.SendTapped(label))).FirstOrDefault(),
                _ => null,
            };
            // A text-less button laid over the element in the same grid cell takes the tap, as on a screen.
            if (action == null && line.Element is View shown && shown.Parent is Grid grid)
            {
                action = grid.Children.SkipWhile(c => c != shown).OfType<Button>()
                    .Where(b => b.IsVisible && b.IsEnabled && string.IsNullOrEmpty(b.Text) && Grid.GetRow(b) == Grid.GetRow(shown) && Grid.GetColumn(b) == Grid.GetColumn(shown))
                    .Select(b => (Action)((IButtonController)b).SendClicked).FirstOrDefault();
            }
            for (Element up = line.Element; action == null && up != null && !(up is Page); up = up.Parent)
            {
                action = up is View view && TapOf(view) is TapGestureRecognizer tap ? () => tap.SendTapped(view) : _itemTaps.GetValueOrDefault(up);
            }
            if (action == null)
            {
                return Say($"\"{line.Text}\" does nothing when tapped");
            }
            action();
            return true;
        }

        private static TapGestureRecognizer TapOf(IGestureRecognizers element) => element.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        /// <summary>A tap on the element reaches a tap gesture on it or on what holds it.</summary>
        private static bool Tapped(Element element)
        {
            for (Element up = element; up != null && !(up is Page); up = up.Parent)
            {
                if (up is View view && TapOf(view) != null)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool TypeText(string rest)
        {
            (Element field, string value) = FindField(rest, e => e is InputView);
            if (field == null)
            {
                return Say($"no entry or editor matches \"{rest}\"");
            }
            ((InputView)field).Text = value;
            return true;
        }

        /// <summary>The keyboard's Return key in an entry: it completes the entry (Completed, then ReturnCommand).</summary>
        private static bool Return(string rest)
        {
            (Element field, _) = FindField(rest, e => e is Entry);
            if (field == null)
            {
                return Say($"no entry matches \"{rest}\"");
            }
            ((Entry)field).SendCompleted();
            return true;
        }

        /// <summary>As a finger scrolling the shown lists to their end: each list that has a threshold (0 or more)
        /// reaches it, as on Android.</summary>
        private static bool Scroll()
        {
            foreach (ItemsView items in _itemTaps.Keys.Select(k => k.Parent).OfType<ItemsView>().Where(i => i.RemainingItemsThreshold >= 0).Distinct().ToList())
            {
                items.SendRemainingItemsThresholdReached();
            }
            return true;
        }

        private static bool Pick(string rest)
        {
            (Element field, string value) = FindField(rest, e => e is Picker || e is DatePicker);
            if (field is DatePicker datePicker)
            {
                datePicker.Date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                return true;
            }
            int index = (field as Picker)?.Items.ToList().FindIndex(i => i?.Contains(value, StringComparison.OrdinalIgnoreCase) == true) ?? -1;
            if (index < 0)
            {
                return Say(field == null ? $"no picker matches \"{rest}\"" : $"\"{Name(field)}\" has no item \"{value}\"");
            }
            ((Picker)field).SelectedIndex = index;
            return true;
        }

        /// <summary>As the Android back key: the shown page may handle it (a NavigationPage pops), else the top modal closes.</summary>
        private static bool Back()
        {
            Page top = Top();
            if (top == null || top.SendBackButtonPressed())
            {
                return true;
            }
            if (top == _app.MainPage)
            {
                return Say("nothing to go back to");
            }
            _ = _app.MainPage.Navigation.PopModalAsync();
            return true;
        }

        /// <summary>The shown field whose name starts the text (longest name wins), else the first whose name
        /// contains the first word; the value is what follows.</summary>
        private static (Element Field, string Value) FindField(string rest, Func<Element, bool> kind)
        {
            List<Element> fields = _lines.Select(l => l.Element).Where(e => e != null && kind(e)).ToList();
            var named = fields.SelectMany(f => Names(f).Append(LabelAbove(f)).Where(n => !string.IsNullOrEmpty(n)).Select(n => (Field: f, Name: n)))
                .Where(f => rest.StartsWith(f.Name, StringComparison.OrdinalIgnoreCase) && (rest.Length == f.Name.Length || rest[f.Name.Length] == ' '))
                .OrderByDescending(f => f.Name.Length).FirstOrDefault();
            if (named.Field != null)
            {
                return (named.Field, rest.Substring(named.Name.Length).Trim());
            }
            int space = rest.IndexOf(' ');
            string word = space < 0 ? rest : rest.Substring(0, space);
            Element field = fields.FirstOrDefault(f => word.Length > 0 && Names(f).Any(n => n.Contains(word, StringComparison.OrdinalIgnoreCase)));
            return (field, space < 0 ? "" : rest.Substring(space + 1).Trim());
        }

        /// <summary>The label shown just above a field: a person reads it as the field's name.</summary>
        private static string LabelAbove(Element field)
        {
            int index = _lines.FindIndex(l => l.Element == field);
            return index > 0 && _lines[index - 1].Element is Label ? _lines[index - 1].Text : null;
        }

        private static IEnumerable<string> Names(Element element) =>
            new[] { (element as InputView)?.Placeholder, (element as Picker)?.Title, element.AutomationId, element.StyleId, BoundName(element) }.Where(n => !string.IsNullOrEmpty(n));

        /// <summary>A date picker goes by the property its date is bound to, an image by that of its source (not
        /// its item itself, "."): a name where the page gives none.</summary>
        private static string BoundName(Element element) => element switch
        {
            DatePicker datePicker => BoundPath(datePicker, DatePicker.DateProperty),
            Image image => BoundPath(image, Image.SourceProperty) is string path && path != "." ? path : null,
            FFImageLoading.Forms.CachedImage image => BoundPath(image, FFImageLoading.Forms.CachedImage.SourceProperty) is string path && path != "." ? path : null,
            _ => null,
        };

        /// <summary>The path a property is bound to: a Binding's path, or the parts a compiled binding (XAML with
        /// x:DataType) keeps the names of.</summary>
        private static string BoundPath(BindableObject bindable, BindableProperty property)
        {
            object context = typeof(BindableObject).GetMethod("GetContext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bindable, new object[] { property });
            object binding = context?.GetType().GetField("Binding").GetValue(context);
            var parts = binding?.GetType().GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(binding) as Array;
            return (binding as Binding)?.Path ?? (parts == null ? null : string.Join(".", parts.Cast<object>().Select(p => p.GetType().GetProperty("PropertyName").GetValue(p))));
        }

        private static string Name(Element element) => Names(element).FirstOrDefault();

        private static bool Say(string message)
        {
            _output.WriteLine("? " + message);
            return false;
        }
        #endregion

        #region Main-thread loop
        private static void Enqueue(Action action)
        {
            _queue.Enqueue(action);
            _posted.Set();
        }

        private static void AddTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_timers)
            {
                _timers.Add((DateTime.UtcNow + interval, interval, callback));
            }
        }

        /// <summary>Runs queued work and due timers; returns how many queued actions ran.</summary>
        private static int Drain()
        {
            int count = RunQueue();
            List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> due;
            lock (_timers)
            {
                due = _timers.Where(t => t.Due <= DateTime.UtcNow).ToList();
                _timers.RemoveAll(due.Contains);
            }
            foreach (var timer in due)
            {
                Guard(() =>
                {
                    if (timer.Callback())
                    {
                        AddTimer(timer.Interval, timer.Callback);
                    }
                });
            }
            return count + RunQueue();
        }

        private static int RunQueue()
        {
            int count = 0;
            for (; _queue.TryDequeue(out Action action); count++)
            {
                Guard(action);
            }
            return count;
        }

        /// <summary>Runs main-thread work until it has been quiet for 100 ms with no async handler running
        /// and no page busy, for 5 s at most, so answers from the network land before printing.</summary>
        private static void Settle()
        {
            DateTime end = DateTime.UtcNow.AddSeconds(5);
            for (int quiet = 0; quiet < 2 && DateTime.UtcNow < end; _posted.WaitOne(50))
            {
                bool busy = Drain() > 0 || Volatile.Read(ref _pending) > 0 || Chain().Any(p => p.IsBusy);
                quiet = busy ? 0 : quiet + 1;
            }
            Drain();
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        private static void Report(Exception ex)
        {
            while ((ex is TargetInvocationException || ex is AggregateException) && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            _output.WriteLine($"! {ex.GetType().Name}: {ex.Message}");
            Console.Error.WriteLine(ex);
        }
        #endregion

        #region Screen
        private static Page Top()
        {
            IReadOnlyList<Page> modals = _app?.MainPage?.Navigation.ModalStack;
            return modals?.Count > 0 ? modals[modals.Count - 1] : _app?.MainPage;
        }

        /// <summary>The shown page and the pages it shows inside it, down to the leaf.</summary>
        private static List<Page> Chain()
        {
            var chain = new List<Page>();
            for (Page page = Top(); page != null; page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (page as IPageContainer<Page>)?.CurrentPage)
            {
                chain.Add(page);
            }
            return chain;
        }

        private static void Show()
        {
            Settle();
            for (int i = 0; i < 5 && UpdateAppearing(); i++)
            {
                Settle();
            }
            Guard(() =>
            {
                if (Collect())
                {
                    Collect();
                }
            });
            _output.WriteLine("== " + _title);
            _lines.Select((l, i) => new string(' ', 2 * l.Depth) + l.Kind + l.Text + Number(i)).ToList().ForEach(_output.WriteLine);
            _output.Flush();
        }

        /// <summary>A text shown again is numbered from its second showing on ("RESTAURANTS #2"), so a tap can reach it.</summary>
        private static string Number(int index)
        {
            int nth = _lines.Take(index).Count(l => l.Text == _lines[index].Text) + 1;
            return nth > 1 && _lines[index].Text.Length > 0 ? $" #{nth}" : "";
        }

        /// <summary>Sends Disappearing to the page that left and Appearing to the pages now shown, as the platform does.</summary>
        private static bool UpdateAppearing()
        {
            List<Page> chain = Chain();
            Page gone = _leaf;
            _leaf = chain.LastOrDefault();
            if (gone == _leaf)
            {
                return false;
            }
            Guard(() => gone?.SendDisappearing());
            chain.ForEach(p => Guard(p.SendAppearing));
            return true;
        }

        /// <summary>Lists the shown elements; returns true when some were shown for the first time.</summary>
        private static bool Collect()
        {
            _lines.Clear();
            _itemTaps.Clear();
            _lineTaps.Clear();
            _notified = false;
            List<Page> chain = Chain();
            chain.ForEach(Notify);
            Page leaf = chain.LastOrDefault();
            _title = string.IsNullOrEmpty(leaf?.Title) ? leaf?.GetType().Name : leaf.Title;
            if (leaf != null)
            {
                leaf.ToolbarItems.ToList().ForEach(t => Add(1, "[Toolbar] ", t.Text, t));
                ((IElementController)leaf).LogicalChildren.ToList().ForEach(c => Walk(c, 1));
            }
            return _notified;
        }

        /// <summary>Tells the caller (who makes the renderers) about each element the first time it is shown.</summary>
        private static void Notify(VisualElement element)
        {
            if (_onShown != null && !_shown.TryGetValue(element, out _))
            {
                _shown.Add(element, null);
                _notified = true;
                Guard(() => _onShown(element));
            }
        }

        private static void Walk(Element element, int depth)
        {
            if (element is VisualElement visual)
            {
                // An element laid out at zero size (as a closed calendar panel in an AbsoluteLayout) is not on screen.
                if (!visual.IsVisible || visual.Parent is AbsoluteLayout && AbsoluteLayout.GetLayoutBounds(visual) is { Width: 0 } or { Height: 0 })
                {
                    return;
                }
                Notify(visual);
            }
            (string Kind, string Text)? shown = element switch
            {
                Label label => (null, LabelText(label)),
                Button button => ("[Button] ", button.Text ?? Name(button) ?? (button.ImageSource != null ? "image button" : null)),
                ImageButton imageButton => ("[ImageButton] ", Name(imageButton) ?? (imageButton.Source as FileImageSource)?.File ?? "image button"),
                View { AutomationId: not null } picture when (picture is Image || picture is FFImageLoading.Forms.CachedImage) && Tapped(picture) => ("[Image] ", picture.AutomationId),
                View picture when (picture is Image || picture is FFImageLoading.Forms.CachedImage) && TapOf(picture) != null && Name(picture) != null => ("[Image] ", Field(picture, Address(picture))),
                Entry { IsPassword: true, Text.Length: > 0 } entry => ("[Entry] ", Field(entry, "***")),
                InputView input => (input is Editor ? "[Editor] " : input is SearchBar ? "[Search] " : "[Entry] ", Field(input, input.Text)),
                Switch toggle => ("[Switch] ", $"{Name(toggle)} {Box(toggle.IsToggled)}"),
                CheckBox box => ("[CheckBox] ", $"{Name(box)} {Box(box.IsChecked)}"),
                Picker picker => ("[Picker] ", Field(picker, picker.Items.ElementAtOrDefault(picker.SelectedIndex))),
                DatePicker datePicker => ("[Date] ", Field(datePicker, $"{datePicker.Date:yyyy-MM-dd}")),
                WebView web => ("[Web] ", (web.Source as UrlWebViewSource)?.Url ?? "(html)"),
                _ => null,
            };
            if (shown != null)
            {
                Add(depth, shown.Value.Kind, shown.Value.Text, element);
            }
            else if (element is Xamarin.Forms.Maps.Map map)
            {
                WalkMap(map, depth);
            }
            else if (element is ListView list)
            {
                WalkListView(list, depth);
            }
            else if (element is ItemsView items)
            {
                WalkItemsView(items, depth);
            }
            else
            {
                bool bindable = BindableLayout.GetItemsSource(element) != null;
                foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
                {
                    WalkItem(child, bindable ? depth + 1 : depth, bindable);
                }
            }
        }

        /// <summary>Walks one child; an item of a list starts with "- ".</summary>
        private static void WalkItem(Element element, int depth, bool item)
        {
            _bullet |= item;
            Walk(element, depth);
            _bullet &= !item;
        }

        /// <summary>A map: its pins. A tap clicks the pin's marker on the native map, as on a phone (its listener,
        /// else its info window opens), or the marker's info window when that is open.</summary>
        private static void WalkMap(Xamarin.Forms.Maps.Map map, int depth)
        {
            Xamarin.Forms.Maps.Android.MapRenderer.NativeMaps.TryGetValue(map, out var native);
            foreach (var pin in map.Pins.ToList())
            {
                Add(depth + 1, "[Pin] ", $"{pin.Label} {pin.Address}", map);
                var marker = native?.Markers.FirstOrDefault(m => Equals(m.Id, pin.MarkerId));
                _lineTaps[_lines[^1]] = () =>
                {
                    if (marker?.IsInfoWindowShown == true)
                    {
                        native.InfoWindowClickListener?.OnInfoWindowClick(marker);
                    }
                    else if (marker != null && native.MarkerClickListener?.OnMarkerClick(marker) != true)
                    {
                        marker.ShowInfoWindow();
                    }
                };
            }
        }

        private static void WalkListView(ListView list, int depth)
        {
            WalkExtra(list.HeaderElement, depth);
            for (int i = 0; i < list.TemplatedItems.Count; i++)
            {
                (Cell cell, int index) = (list.TemplatedItems[i], i);
                _itemTaps[cell] = () => list.NotifyRowTapped(index, cell);
                if (cell is ViewCell { View: not null } viewCell)
                {
                    WalkItem(viewCell.View, depth + 1, true);
                }
                else if (cell is TextCell textCell)
                {
                    _bullet = true;
                    Add(depth + 1, null, $"{textCell.Text} {textCell.Detail}", textCell);
                    _bullet = false;
                }
            }
            WalkExtra(list.FooterElement, depth);
        }

        /// <summary>CollectionView and CarouselView: one view per item from its template, kept while the item stays.</summary>
        private static void WalkItemsView(ItemsView items, int depth)
        {
            // As on Android, a header, footer or empty view joins the list and takes its binding context.
            foreach (object extra in new[] { (items as StructuredItemsView)?.Header, (items as StructuredItemsView)?.Footer, items.EmptyView })
            {
                if (extra is View { Parent: null } view)
                {
                    items.AddLogicalChild(view);
                }
            }
            WalkExtra((items as StructuredItemsView)?.Header, depth);
            List<object> source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                WalkExtra(items.EmptyView, depth);
            }
            List<KeyValuePair<object, View>> kept = _itemViews.GetValue(items, _ => new List<KeyValuePair<object, View>>());
            var views = new List<KeyValuePair<object, View>>();
            foreach (object item in source)
            {
                int found = kept.FindIndex(p => Equals(p.Key, item));
                views.Add(new KeyValuePair<object, View>(item, found >= 0 ? kept[found].Value : CreateItemView(items, item)));
                if (found >= 0)
                {
                    kept.RemoveAt(found);
                }
                _itemTaps[views[^1].Value] = () => Select(items, item);
                WalkItem(views[^1].Value, depth + 1, true);
            }
            kept.ForEach(p => items.RemoveLogicalChild(p.Value));
            kept.Clear();
            kept.AddRange(views);
            WalkExtra((items as StructuredItemsView)?.Footer, depth);
        }

        private static View CreateItemView(ItemsView items, object item)
        {
            DataTemplate template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            object content = template?.CreateContent();
            View view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            items.AddLogicalChild(view);
            return view;
        }

        private static void Select(ItemsView items, object item)
        {
            if (items is CarouselView carousel)
            {
                carousel.CurrentItem = item;
            }
            else if (items is SelectableItemsView { SelectionMode: SelectionMode.Single } single)
            {
                single.SelectedItem = item;
            }
            else if (items is SelectableItemsView { SelectionMode: SelectionMode.Multiple } multiple && !multiple.SelectedItems.Remove(item))
            {
                multiple.SelectedItems.Add(item);
            }
        }

        /// <summary>A header, footer or empty view: a view or text.</summary>
        private static void WalkExtra(object extra, int depth)
        {
            if (extra is Element element)
            {
                Walk(element, depth);
            }
            else
            {
                Add(depth, null, extra?.ToString(), null);
            }
        }

        private static string LabelText(Label label)
        {
            string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            if (label.TextType == TextType.Html && text != null)
            {
                text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", " "));
            }
            return label.UpdateFormsText(text, label.TextTransform);
        }

        /// <summary>Where an image's picture comes from: its address or file.</summary>
        private static string Address(View picture) => ((picture as Image)?.Source ?? (picture as FFImageLoading.Forms.CachedImage)?.Source) switch
        {
            UriImageSource uri => uri.Uri?.OriginalString,
            FileImageSource file => file.File,
            _ => null,
        };

        private static string Field(Element field, string value) => Name(field) == null ? value : $"{Name(field)}: {value}";

        private static string Box(bool on) => on ? "[x]" : "[ ]";

        private static void Add(int depth, string kind, string text, Element element)
        {
            text = Regex.Replace(text ?? "", @"\s+", " ").Trim();
            if (text.Length > 0 || kind != null)
            {
                _lines.Add(new Line(depth, (_bullet ? "- " : "") + kind, text, element));
                _bullet = false;
            }
        }
        #endregion

        #region Platform
        /// <summary>Loads the app's own assemblies, so the registrar finds their attributes as on a phone.</summary>
        private static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            foreach (AssemblyName name in assembly?.GetReferencedAssemblies() ?? Array.Empty<AssemblyName>())
            {
                if (seen.Add(name.Name) && !name.Name.StartsWith("System") && !name.Name.StartsWith("Microsoft") && name.Name != "netstandard" && name.Name != "mscorlib")
                {
                    try
                    {
                        LoadReferences(Assembly.Load(name), seen);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>Runs continuations on the loop, and counts the async-void handlers still running.</summary>
        private sealed class LoopContext : SynchronizationContext
        {
            /// <summary>
            /// Android posts work to its main looper; here the work joins the queue that Drain runs
            /// between typed lines. Continuations therefore run only while Run or Settle is
            /// draining.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state) => Enqueue(() => callback(state));

            public override void OperationStarted() => Interlocked.Increment(ref _pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref _pending);
            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Counts the HTTP requests under way, so the screen waits for their answers as it
        /// waits for async handlers.</summary>
        private sealed class NetworkActivity : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key.EndsWith(".Start", StringComparison.Ordinal))
                {
                    Interlocked.Increment(ref _pending);
                }
                else if (value.Key.EndsWith(".Stop", StringComparison.Ordinal))
                {
                    Interlocked.Decrement(ref _pending);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        private sealed class PlatformServices : IPlatformServices
        {
            private static readonly HttpClient _http = new HttpClient();

            public bool IsInvokeRequired => Environment.CurrentManagedThreadId != _loopThread;
            /// <summary>
            /// Always Light. On Android the theme follows the device's night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => Enqueue(action);
            /// <summary>
            /// Ticks never come from this ticker. On Android, the ticker drives animation frames
            /// from a ValueAnimator.
            /// </summary>
            public Ticker CreateTicker() => new StillTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>
            /// A fixed table of sizes, with targetElementType and useOldSizes ignored. On Android
            /// the size depends on the element type and the device's settings. For example, Medium
            /// gives 16 for a Label and a Button alike, and an unlisted size such as Default gives
            /// 14.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small or NamedSize.Caption => 12,
                NamedSize.Medium => 16,
                NamedSize.Subtitle => 18,
                NamedSize.Large => 20,
                NamedSize.Title => 24,
                NamedSize.Header => 32,
                _ => 14,
            };

            /// <summary>
            /// Every name gives Color.Default here, so no system colour is ever found.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => _http.GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();
            /// <summary>
            /// Starts no activity. The address is only printed as a line of the screen text.
            /// </summary>
            public void OpenUriAction(Uri uri) => _output.WriteLine($"(opened: {uri})");
            public void StartTimer(TimeSpan interval, Func<bool> callback) => AddTimer(interval, callback);
            /// <summary>
            /// Only sets the flag. Run's loop then ends, sends Sleep and drains once more, where
            /// Android would finish the activity.
            /// </summary>
            public void QuitApplication() => _quit = true;

            /// <summary>
            /// Every view measures as at most 360 wide and exactly 40 high, whatever its content.
            /// Android measures the native view. For example, a width constraint of 1000 gives 360
            /// by 40, and one of 200 gives 200 by 40.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 360), 40));
        }

        /// <summary>Animations end at once, as on a phone with animations switched off.</summary>
        private sealed class StillTicker : Ticker
        {
            public override bool SystemEnabled => false;

            /// <summary>
            /// Starts nothing, so no frame callbacks reach the animations.
            /// </summary>
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        private sealed class PhoneInfo : DeviceInfo
        {
            public PhoneInfo()
            {
                // The orientation stays Portrait, because nothing here ever rotates it.
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            /// <summary>
            /// A fixed 360 by 640 screen with a scaling factor of 1, so pixel and scaled sizes
            /// agree. A phone would report its own metrics and density.
            /// </summary>
            public override Size PixelScreenSize => new Size(360, 640);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 1;
        }

        /// <summary>Application asks for the system styles (Device.Styles); the app uses none of them.</summary>
        private sealed class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// Each call gives a new empty dictionary, so no system style resolves.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Keeps Application.Properties in the app's storage folder.</summary>
        private sealed class PropertyStore : IDeserializer
        {
            private const string FileName = "PropertyStore.forms";
            private static readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public async Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                var storage = new FolderStorage();
                if (!await storage.GetFileExistsAsync(FileName))
                {
                    // No stored properties gives null, which leaves Application.Properties to
                    // start empty.
                    return null;
                }
                using Stream stream = await storage.OpenFileAsync(FileName, FileMode.Open, FileAccess.Read);
                return (IDictionary<string, object>)_serializer.ReadObject(stream);
            }

            public async Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using Stream stream = await new FolderStorage().OpenFileAsync(FileName, FileMode.Create, FileAccess.Write);
                // Copies into a plain Dictionary, which is the type the serializer was made for,
                // whatever dictionary type the caller passes.
                _serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            }
        }

        /// <summary>The app's storage: a folder under the user's local application data.</summary>
        private sealed class FolderStorage : IIsolatedStorageFile
        {
            /// <summary>
            /// Files live under the user's local application data folder. They are shared by every
            /// run on this machine and outlive the process, unlike an app's private storage on a
            /// phone.
            /// </summary>
            private readonly string _root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElsaNor", "IsolatedStorage");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(_root, path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(_root, path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(_root, path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(_root, path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                // Only the root folder is created. A path with subfolders needs
                // CreateDirectoryAsync first, or the FileStream throws.
                Directory.CreateDirectory(_root);
                return Task.FromResult<Stream>(new FileStream(Path.Combine(_root, path), mode, access, share));
            }
        }
        #endregion
    }
}
