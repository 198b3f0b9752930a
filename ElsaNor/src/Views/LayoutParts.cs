using ElsaNor.Globalization;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    /// <summary>
    /// Pieces shared by the pages whose content is built in code (their Layout files).
    /// </summary>
    internal static class LayoutParts
    {
        internal static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Sets a tab's StackLayout visible or hidden while the view model's SeletectedTab is tab.
        /// </summary>
        internal static DataTrigger CreateTabTrigger(int tab, bool isVisible)
        {
            var trigger = new DataTrigger(typeof(StackLayout)) { Binding = new Binding("SeletectedTab"), Value = tab };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        /// <summary>
        /// A message in the application colour colorKey, shown while visiblePath is true.
        /// </summary>
        internal static Label CreateMessage(string textPath, string visiblePath, string colorKey)
        {
            var label = new Label { TextColor = (Color)Application.Current.Resources[colorKey] };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }

        /// <summary>
        /// The consent box and its text; a tap on the row runs the command, which ticks the box.
        /// </summary>
        internal static StackLayout CreateConsentRow(string checkedPath, string textPath, string commandPath)
        {
            var box = new CheckBox { InputTransparent = true };
            box.SetBinding(CheckBox.IsCheckedProperty, checkedPath, BindingMode.OneWay);
            var text = new Label();
            text.SetBinding(Label.TextProperty, textPath);
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { box, text } };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            row.GestureRecognizers.Add(tap);
            return row;
        }
    }
}
