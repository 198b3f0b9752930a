/*
 * Builds in code the data template for the family-member list on this page, with every bound path
 * resolved against the family item that the template is bound to. Each item is a fixed-height
 * Frame holding an AbsoluteLayout, which stacks a member view, a new-member view and a delete
 * button. The two views toggle on the item's IconVisible flag through a binding and its inverse,
 * so one of them shows at a time. Data triggers on the item's Type change the border colour, hide
 * the delete button and fill the relation caption. Tap gestures bind to commands on
 * familyItemContainer's binding context and pass the tapped item as the parameter.
 */
using System.Collections.Generic;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;

namespace ElsaNor.Views.Account.UserInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutMeAndMyFamilyPage : BaseContentPage
    {
        private DataTemplate CreateFamilyItemTemplate()
        {
            // Passing the factory method rather than a built view makes the template build a fresh
            // view tree for every item.
            return new DataTemplate(CreateFamilyItemView);
        }

        private View CreateFamilyItemView()
        {
            var frame = new Frame
            {
                Padding = 0,
                BorderColor = FindResource<Color>("ColorSecondary"),
                MinimumHeightRequest = 150,
                HeightRequest = 150
            };
            // Placeholder items of type New get a grey border in place of the secondary colour,
            // and the setter reverts when Type changes.
            var newItemTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("Type"), Value = FamilyItemType.New };
            newItemTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = FindResource<Color>("ColorGrey") });
            frame.Triggers.Add(newItemTrigger);

            var layout = new AbsoluteLayout();
            // Children are added in z-order, so the delete button, added last, draws above both
            // centred stacks in its top-right corner.
            layout.Children.Add(CreateMemberView());
            layout.Children.Add(CreateNewMemberView());
            layout.Children.Add(CreateDeleteButton());
            frame.Content = layout;
            return frame;
        }

        private View CreateMemberView()
        {
            // This stack shows only while IconVisible is true; CreateNewMemberView binds the
            // inverse, so the two never show together.
            var stack = CreateFamilyItemStack(new Binding("IconVisible"));
            stack.Children.Add(CreateMemberNumber());

            var nameLabel = new Label
            {
                Style = FindResource<Style>("textUser"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            nameLabel.SetBinding(Label.TextProperty, "Fullname");
            stack.Children.Add(nameLabel);

            // The caption stays hidden unless Type is Child or Partner, in which case a trigger
            // sets both its text and its visibility; any other type leaves it blank and hidden.
            var relationLabel = new Label
            {
                IsVisible = false,
                Style = FindResource<Style>("textUser")
            };
            relationLabel.Triggers.Add(CreateRelationTrigger(FamilyItemType.Child, "FamilyMyChild"));
            relationLabel.Triggers.Add(CreateRelationTrigger(FamilyItemType.Partner, "FamilyMyPartner"));
            stack.Children.Add(relationLabel);

            var editGrid = new Grid { Style = FindResource<Style>("UserCta") };
            editGrid.SetBinding(VisualElement.IsVisibleProperty, "IconVisible");
            editGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            editGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            editGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The 2-unit second row sits under the label, and the icon spans both rows.
            editGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

            var editIcon = new SvgCachedImage
            {
                HeightRequest = 20,
                ReplaceStringMap = FindResource<Dictionary<string, string>>("SvgFillToColorPrimary"),
                Source = LoadImageSource("resource://ElsaNor.Resources.svg.edit.svg")
            };
            Grid.SetRowSpan(editIcon, 2);
            editGrid.Children.Add(editIcon);

            var editLabel = CreateEditLabel();
            Grid.SetColumn(editLabel, 1);
            editGrid.Children.Add(editLabel);

            stack.Children.Add(editGrid);
            return stack;
        }

        private View CreateNewMemberView()
        {
            // ReverseBoolConverter flips IconVisible, so this stack is visible exactly when the
            // member stack is hidden.
            var stack = CreateFamilyItemStack(new Binding("IconVisible", converter: FindResource<IValueConverter>("ReverseBoolConverter")));

            // The 35-unit top padding pushes the number and the add label down inside the 130-unit
            // stack.
            var content = new StackLayout { Padding = new Thickness(0, 35, 0, 0) };
            content.Children.Add(CreateMemberNumber());
            content.Children.Add(CreateEditLabel());

            stack.Children.Add(content);
            return stack;
        }

        private View CreateDeleteButton()
        {
            var button = new Grid();
            // With only position proportional, (1, 0) pins the button to the top-right corner
            // while its size stays a fixed 40 by 40.
            AbsoluteLayout.SetLayoutBounds(button, new Rectangle(1, 0, 40, 40));
            AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.PositionProportional);

            // Placeholder items of type New cannot be deleted, so the button is hidden for them.
            var newItemTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("Type"), Value = FamilyItemType.New };
            newItemTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            button.Triggers.Add(newItemTrigger);

            button.GestureRecognizers.Add(CreateMemberCommandTap("BindingContext.DeleteMemberCommand"));

            button.Children.Add(new SvgCachedImage
            {
                AutomationId = "Delete",
                HeightRequest = 20,
                Margin = new Thickness(10),
                ReplaceStringMap = FindResource<Dictionary<string, string>>("SvgFillToColorSecondary"),
                Source = LoadImageSource("resource://ElsaNor.Resources.svg.trash.svg")
            });
            return button;
        }

        private StackLayout CreateFamilyItemStack(Binding visibilityBinding)
        {
            // The 130-unit height fits inside the 150-unit frame set in CreateFamilyItemView.
            var stack = new StackLayout
            {
                MinimumHeightRequest = 130,
                HeightRequest = 130,
                Spacing = 8,
                Padding = new Thickness(0, 20)
            };
            stack.SetBinding(VisualElement.IsVisibleProperty, visibilityBinding);
            // Position (0.5, 0.5) centres the stack, width 0.9 is 90 percent of the layout, and
            // height -1 lets the stack size itself.
            AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(0.5, 0.5, 0.9, -1));
            AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            // Both the member and new-member stacks route taps to the same edit command.
            stack.GestureRecognizers.Add(CreateMemberCommandTap("BindingContext.EditMemberCommand"));
            return stack;
        }

        private TapGestureRecognizer CreateMemberCommandTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // The item's own binding context is the family member, so the command is looked up on
            // familyItemContainer's binding context instead.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: familyItemContainer));
            // The "." path passes the whole bound item as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            return tap;
        }

        private View CreateMemberNumber()
        {
            var numberLabel = new Label { Style = FindResource<Style>("memberNumberLabel") };
            // The circle shows the item's Index value as text.
            numberLabel.SetBinding(Label.TextProperty, "Index");

            return new CircleFrame
            {
                WidthRequest = 30,
                HeightRequest = 30,
                Style = FindResource<Style>("memberNumber"),
                Content = numberLabel
            };
        }

        private Label CreateEditLabel()
        {
            var label = new Label
            {
                Margin = new Thickness(0, 6, 0, 0),
                Style = FindResource<Style>("UnderlineLabel"),
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = (string)Localize("AboutMePageMyFamilyMemberEditButtonText", true),
                HorizontalOptions = LayoutOptions.Center
            };

            // When this trigger matches, the label switches from the uppercased edit text to the
            // add text and wraps instead of truncating.
            var newItemTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Type"), Value = "New" };
            newItemTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Localize("AboutMePageMyFamilyMemberAddButtonText", true) });
            newItemTrigger.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            label.Triggers.Add(newItemTrigger);
            return label;
        }

        private static DataTrigger CreateRelationTrigger(FamilyItemType type, string textKey)
        {
            // Each trigger sets both the text and the visibility, and both revert to the defaults
            // when Type stops matching.
            var trigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Type"), Value = type };
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Localize(textKey) });
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        private static object Localize(string key, bool toUpper = false)
        {
            // Runs the XAML translate extension directly so code-built views get the same
            // localized strings as markup.
            return new TranslateExtension { Text = key, ToUpper = toUpper }.ProvideValue(null);
        }

        private static ImageSource LoadImageSource(string path)
        {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(path);
        }

        private T FindResource<T>(string key)
        {
            // Page resources win over application resources; a key found in neither falls through
            // to the application dictionary indexer, which throws for a missing key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
