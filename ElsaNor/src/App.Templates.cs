/*
 * Builds in code the two control templates that the app's pages use. The first is a full page with
 * a navigation bar, the content, a busy overlay, a no-connection banner, an interstitial, a dialog
 * and a tab bar; the second is a lighter modal page with a navigation bar, a close button and a
 * busy overlay. Every view reaches its page through TemplateBinding, mostly on paths under
 * BindingContext, so the page's view model drives titles, commands and visibility. Visibility is
 * switched by DataTriggers and one MultiTrigger whose setters are undone when their condition
 * stops matching, so the value an element is given before its trigger is its state while the
 * condition is off. Colours, the font size and the SVG colour maps are read from Resources by key
 * and cast to their expected types, so a key that is absent, or a value of another type, throws
 * while the template is being built.
 */
using System;
using System.Collections.Generic;
using ElsaNor.Controls;
using ElsaNor.Controls.Main;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace ElsaNor
{
    /// <summary>
    /// The page templates: LoadPageTemplate (the "MainTemplate") and CreateModalPageTemplate
    /// (the "ModalTemplate"), with their helpers, as they stood in App.2.xaml.cs and
    /// App.3.xaml.cs. Both read resources, so they run only after InitializeComponent and
    /// AddSvgTransfoResources.
    /// </summary>
    public partial class App
    {
        ///
        /// PAGE TEMPLATE
        /// 
        internal View LoadPageTemplate()
        {
            // The root stacks three rows from top to bottom: the navigation bar, a content area
            // that expands to fill the remaining height, and the tab bar. Its background follows
            // the templated page's own BackgroundColor.
            var root = new StackLayout();
            // Each call builds a new root, so each page built from this template adds its own
            // subscription to Handle_SizeChanged.
            root.SizeChanged += Handle_SizeChanged;
            root.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("BackgroundColor"));

            var navigationBar = new NavigationBar
            {
                Padding = new Thickness(13, 0),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
            };
            // Paths under "BindingContext." resolve against the page that uses the template, so
            // each one reads a property of that page's view model.
            navigationBar.SetBinding(NavigationBar.ShowNavigationProperty, new TemplateBinding("BindingContext.ShowNavigation"));
            navigationBar.SetValue(NavigationBar.BackIconSizeProperty, new Size(24, -1));
            navigationBar.SetBinding(NavigationBar.BackIconReplacementProperty, new TemplateBinding("BindingContext.NavigationIconReplacement"));
            // The back icon is an embedded SVG resource that is set once rather than bound, so
            // every page gets the same file.
            navigationBar.SetValue(NavigationBar.BackIconSourceProperty, "resource://ElsaNor.Resources.svg.arrow_left.svg");
            // Back goes through the view model's GoBackNavigationCommand, whereas the modal
            // template uses CloseModalNavigationCommand.
            navigationBar.SetBinding(NavigationBar.BackCommandProperty, new TemplateBinding("BindingContext.GoBackNavigationCommand"));
            navigationBar.SetBinding(NavigationBar.TitleProperty, new TemplateBinding("BindingContext.PageTitle"));
            navigationBar.FontSize = (double)Resources["FontSizeSmall"];
            navigationBar.SetBinding(NavigationBar.TitleColorProperty, new TemplateBinding("BindingContext.NavigationColor"));
            root.Children.Add(navigationBar);

            // Children added later are drawn over earlier ones. The layers therefore stack from
            // the content up through the overlay, the busy block, the no-connection banner and the
            // interstitial, with the dialog on top.
            var contentLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            var contentPresenter = new ContentPresenter();
            // With All flags, the bounds (0, 0, 1, 1) are fractions of the layout, so this layer
            // and every other full-cover layer fills the whole content area whatever its size.
            AbsoluteLayout.SetLayoutFlags(contentPresenter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(contentPresenter, new Rectangle(0, 0, 1, 1));
            contentPresenter.SetBinding(ContentPresenter.ContentProperty, new TemplateBinding("Content"));
            contentLayout.Children.Add(contentPresenter);

            var overlay = new Frame();
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            // The opacity is bound to the view model's OverlayOpacity, whereas the modal template
            // fixes it at 0.85.
            overlay.SetBinding(VisualElement.OpacityProperty, new TemplateBinding("BindingContext.OverlayOpacity"));
            overlay.BackgroundColor = (Color)Resources["ColorWhite"];
            // Hidden by default and shown only while IsBusy matches "True". When it stops
            // matching, the trigger's setter is undone and IsVisible returns to false.
            overlay.IsVisible = false;
            overlay.Triggers.Add(CreateVisibilityTrigger(typeof(Frame), "BindingContext.IsBusy", "True", true));
            contentLayout.Children.Add(overlay);

            var busyLayout = new StackLayout
            {
                Spacing = 50,
                IsVisible = false,
            };
            AbsoluteLayout.SetLayoutFlags(busyLayout, AbsoluteLayoutFlags.PositionProportional);
            // PositionProportional with (0.5, 0.5) and AutoSize centres the block at its own
            // measured size. For example, in a 400-wide area a 100-wide block gets x = (400 - 100)
            // * 0.5 = 150.
            AbsoluteLayout.SetLayoutBounds(busyLayout, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            busyLayout.Triggers.Add(CreateVisibilityTrigger(typeof(StackLayout), "BindingContext.IsBusy", "True", true));

            var logo = new SvgCachedImage
            {
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Before rendering, the SVG text has each key of the SvgFillToColorPrimary map
            // replaced by its value.
            logo.ReplaceStringMap = (Dictionary<string, string>)Resources["SvgFillToColorPrimary"];
            logo.Source = ResourceImage("resource://ElsaNor.Resources.svg.logo.svg");
            busyLayout.Children.Add(logo);

            var activityIndicator = new ActivityIndicator();
            activityIndicator.Color = (Color)Resources["ColorPrimary"];
            // The indicator starts stopped and disabled. The trigger below turns both on while
            // IsBusy matches "True", and undoing its setters stops the indicator again once the
            // page is no longer busy.
            activityIndicator.IsRunning = false;
            activityIndicator.IsEnabled = false;
            var busyTrigger = new DataTrigger(typeof(ActivityIndicator))
            {
                Binding = new TemplateBinding("BindingContext.IsBusy"),
                Value = "True",
            };
            busyTrigger.Setters.Add(new Setter { Property = ActivityIndicator.IsRunningProperty, Value = true });
            busyTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
            activityIndicator.Triggers.Add(busyTrigger);
            busyLayout.Children.Add(activityIndicator);
            contentLayout.Children.Add(busyLayout);

            var noConnectionLayout = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(noConnectionLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            // The bounds (0, 1, 1, AutoSize), with position and width proportional, pin the banner
            // to the bottom at full width and its own height. For example, in an area 600 high
            // with a banner 80 high, y = (600 - 80) * 1 = 520.
            AbsoluteLayout.SetLayoutBounds(noConnectionLayout, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            noConnectionLayout.IsVisible = false;
            noConnectionLayout.BackgroundColor = (Color)Resources["ColorTabBar"];
            noConnectionLayout.Spacing = 10;
            // The banner stays hidden unless the view model's NoConnection matches the trigger
            // value.
            noConnectionLayout.Triggers.Add(CreateVisibilityTrigger(typeof(StackLayout), "BindingContext.NoConnection", "true", true));

            var noConnectionSeparator = new BoxView { HeightRequest = 1 };
            noConnectionSeparator.Color = (Color)Resources["ColorLightGrey"];
            noConnectionLayout.Children.Add(noConnectionSeparator);

            var noConnectionTitle = new Label();
            noConnectionTitle.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.NoConnectionTitleText"));
            noConnectionTitle.TextColor = Color.Red;
            noConnectionTitle.Margin = new Thickness(20, 0, 20, 0);
            noConnectionLayout.Children.Add(noConnectionTitle);

            var noConnectionDetail = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 10),
                Orientation = StackOrientation.Horizontal,
            };
            var noConnectionText = new Label();
            noConnectionText.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.NoConnectionText"));
            noConnectionDetail.Children.Add(noConnectionText);

            // The sync icon sits at the end of the horizontal row, aligned to its top, beside the
            // message text.
            var syncIcon = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 24,
                WidthRequest = 24,
            };
            syncIcon.ReplaceStringMap = (Dictionary<string, string>)Resources["SvgFillToColorSecondary"];
            syncIcon.Source = ResourceImage("resource://ElsaNor.Resources.svg.sync.svg");
            noConnectionDetail.Children.Add(syncIcon);
            noConnectionLayout.Children.Add(noConnectionDetail);
            contentLayout.Children.Add(noConnectionLayout);

            var interstitialGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(interstitialGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(interstitialGrid, new Rectangle(0, 0, 1, 1));
            interstitialGrid.BackgroundColor = (Color)Resources["ColorWhite"];
            interstitialGrid.IsVisible = false;

            // A MultiTrigger applies its setters only while every condition holds. The grid shows
            // when Interstitial, passed through the NotNullBoolConverter resource, matches "true"
            // and ShowDialog also matches "true"; if either stops holding, the grid hides again.
            var interstitialTrigger = new MultiTrigger(typeof(Grid));
            interstitialTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new TemplateBinding("BindingContext.Interstitial", converter: (IValueConverter)Resources["NotNullBoolConverter"]),
                Value = "true",
            });
            interstitialTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new TemplateBinding("BindingContext.ShowDialog"),
                Value = "true",
            });
            interstitialTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            interstitialGrid.Triggers.Add(interstitialTrigger);

            // A 24 by 24 cell at the top left holds the close icon, and the second row and second
            // column take the remaining space.
            interstitialGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            interstitialGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            interstitialGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            interstitialGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var closeIcon = new SvgCachedImage();
            Grid.SetRow(closeIcon, 0);
            Grid.SetColumn(closeIcon, 0);
            closeIcon.ReplaceStringMap = (Dictionary<string, string>)Resources["SvgFillToColorGrey"];
            closeIcon.Source = ResourceImage("resource://ElsaNor.Resources.svg.close.svg");
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.CloseInterstitialCommand"));
            closeIcon.GestureRecognizers.Add(closeTap);
            interstitialGrid.Children.Add(closeIcon);

            var interstitialImage = new CachedImage();
            Grid.SetRow(interstitialImage, 1);
            Grid.SetColumn(interstitialImage, 0);
            // Spanning both columns of the second row gives the image the full width below the
            // close icon, and AspectFit scales it to fit without cropping.
            Grid.SetColumnSpan(interstitialImage, 2);
            interstitialImage.Aspect = Aspect.AspectFit;
            // UI tests can find the image by the AutomationId "interstitial".
            interstitialImage.AutomationId = "interstitial";
            // The image source and its tap command both come from the Interstitial object, so a
            // tap on the image runs that object's InterstitialCommand, while the close icon runs
            // the view model's own CloseInterstitialCommand.
            interstitialImage.SetBinding(CachedImage.SourceProperty, new TemplateBinding("BindingContext.Interstitial.ImageUrl"));
            var interstitialTap = new TapGestureRecognizer();
            interstitialTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.Interstitial.InterstitialCommand"));
            interstitialImage.GestureRecognizers.Add(interstitialTap);
            interstitialGrid.Children.Add(interstitialImage);
            contentLayout.Children.Add(interstitialGrid);

            var dialogLayout = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(dialogLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(dialogLayout, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            // The dialog is anchored at the bottom at full width, like the banner. Its IsVisible
            // is bound straight to ShowDialog rather than set by a trigger, and it is added last,
            // so it draws over the interstitial that shows with it.
            dialogLayout.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.ShowDialog"));
            var dialog = new CustomDialog();
            // The dialog's BindingContext becomes the view model's Dialog object, so the dialog's
            // own bindings resolve against that object.
            dialog.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext.Dialog"));
            dialogLayout.Children.Add(dialog);
            contentLayout.Children.Add(dialogLayout);

            root.Children.Add(contentLayout);

            var tabBarLayout = new StackLayout();
            tabBarLayout.BackgroundColor = (Color)Resources["ColorTabBar"];
            // Unlike the other triggers, this one hides: the tab bar shows by default and is
            // hidden while SelectedTabbedBarItem matches "NoTabbedBar".
            tabBarLayout.Triggers.Add(CreateVisibilityTrigger(typeof(StackLayout), "BindingContext.SelectedTabbedBarItem", "NoTabbedBar", false));

            var tabBarSeparator = new BoxView { HeightRequest = 1 };
            tabBarSeparator.Color = (Color)Resources["ColorLightGrey"];
            tabBarLayout.Children.Add(tabBarSeparator);

            var tabbedBar = new TabbedBar { Margin = new Thickness(0, 5) };
            // The TabbedBar receives the whole view model as its binding context.
            tabbedBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
            tabBarLayout.Children.Add(tabbedBar);

            root.Children.Add(tabBarLayout);

            return root;
        }

        /// <summary>
        /// Builds a DataTrigger on the given template path that sets IsVisible to isVisible while
        /// the bound value matches value; outside that, the element keeps its own IsVisible. Each
        /// caller passes the type of the element that the trigger is added to.
        /// </summary>
        private static DataTrigger CreateVisibilityTrigger(Type targetType, string path, string value, bool isVisible)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new TemplateBinding(path),
                Value = value,
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        private static ImageSource ResourceImage(string source)
        {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source);
        }

        #region Templates
        private View CreateModalPageTemplate()
        {
            // The page layer fills the whole root, and the close button, the busy overlay and the
            // busy block follow it in that order, so each draws over the ones before it.
            AbsoluteLayout rootLayout = new AbsoluteLayout { BackgroundColor = Color.Transparent };

            // Navigation bar and page content
            StackLayout pageLayout = new StackLayout { BackgroundColor = Color.Transparent };
            AbsoluteLayout.SetLayoutFlags(pageLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(pageLayout, new Rectangle(0, 0, 1, 1));

            NavigationBar navigationBar = new NavigationBar();
            // The padding of 13, 13, 27, 13 and the FillAndExpand horizontal options set this bar
            // apart from the page template's navigation bar, which only has 13 units of horizontal
            // padding.
            navigationBar.SetValue(Layout.PaddingProperty, new Thickness(13, 13, 27, 13));
            navigationBar.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            navigationBar.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            navigationBar.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            navigationBar.SetBinding(NavigationBar.ShowNavigationProperty, new TemplateBinding("BindingContext.ShowNavigation"));
            navigationBar.SetValue(NavigationBar.BackIconSizeProperty, new Size(24, -1));
            navigationBar.SetBinding(NavigationBar.BackIconReplacementProperty, new TemplateBinding("BindingContext.NavigationIconReplacement"));
            navigationBar.SetValue(NavigationBar.BackIconSourceProperty, "resource://ElsaNor.Resources.svg.arrow_left.svg");
            // Back runs CloseModalNavigationCommand, the same command as the close button below.
            navigationBar.SetBinding(NavigationBar.BackCommandProperty, new TemplateBinding("BindingContext.CloseModalNavigationCommand"));
            // The title comes from the page's own Title rather than from the view model's
            // PageTitle.
            navigationBar.SetBinding(NavigationBar.TitleProperty, new TemplateBinding("Title"));
            navigationBar.FontSize = (double)this.Resources["FontSizeSmall"];
            navigationBar.SetBinding(NavigationBar.TitleColorProperty, new TemplateBinding("BindingContext.NavigationColor"));
            pageLayout.Children.Add(navigationBar);

            ContentPresenter contentPresenter = new ContentPresenter { BackgroundColor = Color.Transparent };
            contentPresenter.SetBinding(ContentPresenter.ContentProperty, new TemplateBinding("Content"));
            contentPresenter.VerticalOptions = LayoutOptions.FillAndExpand;
            pageLayout.Children.Add(contentPresenter);
            rootLayout.Children.Add(pageLayout);

            // Close button, shown when the page has no title
            SvgCachedImage closeImage = new SvgCachedImage();
            AbsoluteLayout.SetLayoutFlags(closeImage, AbsoluteLayoutFlags.None);
            // Flags of None make the bounds absolute: a 40 by 40 button placed 24 units from the
            // top-left corner, whatever the modal's size.
            AbsoluteLayout.SetLayoutBounds(closeImage, new Rectangle(24, 24, 40, 40));
            closeImage.ReplaceStringMap = (Dictionary<string, string>)this.Resources["SvgFillToColorGrey"];
            closeImage.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.close.svg");
            closeImage.IsVisible = false;
            // Hidden by default and shown only while the page's Title matches the trigger's Value.
            DataTrigger closeImageTrigger = new DataTrigger(typeof(SvgCachedImage)) { Binding = new TemplateBinding("Title"), Value = "" };
            closeImageTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            closeImage.Triggers.Add(closeImageTrigger);
            TapGestureRecognizer closeTapGesture = new TapGestureRecognizer();
            closeTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.CloseModalNavigationCommand"));
            closeImage.GestureRecognizers.Add(closeTapGesture);
            rootLayout.Children.Add(closeImage);

            // Busy overlay
            Frame busyFrame = new Frame();
            AbsoluteLayout.SetLayoutFlags(busyFrame, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(busyFrame, new Rectangle(0, 0, 1, 1));
            // Opacity is fixed at 0.85 here, whereas the page template binds it. HasShadow false
            // keeps the Frame from drawing a shadow.
            busyFrame.Opacity = 0.85;
            busyFrame.HasShadow = false;
            busyFrame.BackgroundColor = (Color)this.Resources["ColorWhite"];
            busyFrame.IsVisible = false;
            DataTrigger busyFrameTrigger = new DataTrigger(typeof(Frame)) { Binding = new TemplateBinding("BindingContext.IsBusy"), Value = "True" };
            busyFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            busyFrame.Triggers.Add(busyFrameTrigger);
            // Added after the close button, so while the page is busy the overlay covers the close
            // button as well.
            rootLayout.Children.Add(busyFrame);

            StackLayout busyLayout = new StackLayout { Spacing = 50, IsVisible = false };
            AbsoluteLayout.SetLayoutFlags(busyLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(busyLayout, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            DataTrigger busyLayoutTrigger = new DataTrigger(typeof(StackLayout)) { Binding = new TemplateBinding("BindingContext.IsBusy"), Value = "True" };
            busyLayoutTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            busyLayout.Triggers.Add(busyLayoutTrigger);

            SvgCachedImage logoImage = new SvgCachedImage
            {
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            logoImage.ReplaceStringMap = (Dictionary<string, string>)this.Resources["SvgFillToColorPrimary"];
            logoImage.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.logo.svg");
            busyLayout.Children.Add(logoImage);

            ActivityIndicator busyIndicator = new ActivityIndicator();
            busyIndicator.Color = (Color)this.Resources["ColorPrimary"];
            busyIndicator.IsRunning = false;
            busyIndicator.IsEnabled = false;
            DataTrigger busyIndicatorTrigger = new DataTrigger(typeof(ActivityIndicator)) { Binding = new TemplateBinding("BindingContext.IsBusy"), Value = "True" };
            busyIndicatorTrigger.Setters.Add(new Setter { Property = ActivityIndicator.IsRunningProperty, Value = true });
            busyIndicatorTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
            busyIndicator.Triggers.Add(busyIndicatorTrigger);
            busyLayout.Children.Add(busyIndicator);
            // Added last, so the logo and the spinner sit above the white overlay.
            rootLayout.Children.Add(busyLayout);

            return rootLayout;
        }
        #endregion
    }
}
