/*
 * Back button and centred title bar built from a stack layout, with each child added or removed as
 * its properties change. The constructor creates the icon frame and title label but adds neither.
 * Setting a non-empty Title or BackIconSource inserts the matching child, and clearing it removes
 * that child again. So the on-screen order of title and icon follows which was first set
 * non-empty. Every add or remove, and every ShowNavigation change, recomputes visibility, which is
 * false when navigation is switched off or the bar has no children.
 */
using FFImageLoading.Svg.Forms;
using ElsaNor.Extensions;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class NavigationBar : StackLayout
    {
        readonly Label _titleLabel;
        readonly SvgCachedImage _backIcon;
        readonly Frame _backContainer;

        //Bindings
        public static readonly BindableProperty BackIconSourceProperty = BindableProperty.Create(nameof(BackIconSource), typeof(string), typeof(NavigationBar), propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable).UpdateIcon());
        public string BackIconSource
        {
            get { return (string)GetValue(BackIconSourceProperty); }
            set { SetValue(BackIconSourceProperty, value); }
        }

        /// <summary>
        /// FFImageLoading string-replacement map applied to the SVG text before it is drawn;
        /// changing it redraws through UpdateIcon.
        /// </summary>
        public static readonly BindableProperty BackIconReplacementProperty = BindableProperty.Create(nameof(BackIconReplacement), typeof(Dictionary<string, string>), typeof(NavigationBar), propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable).UpdateIcon());
        public Dictionary<string, string> BackIconReplacement
        {
            get { return (Dictionary<string, string>)GetValue(BackIconReplacementProperty); }
            set { SetValue(BackIconReplacementProperty, value); }
        }

        /// <summary>
        /// Source, replacement map and size all call UpdateIcon, so they can be set in any order.
        /// The last change applies the full current state. With no size set, the size is 0 by 0.
        /// </summary>
        public static readonly BindableProperty BackIconSizeProperty = BindableProperty.Create(nameof(BackIconSize), typeof(Size), typeof(NavigationBar), propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable).UpdateIcon());
        public Size BackIconSize
        {
            get { return (Size)GetValue(BackIconSizeProperty); }
            set { SetValue(BackIconSizeProperty, value); }
        }

        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(NavigationBar), propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable).UpdateCommand());
        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar), propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable).UpdateTitle(newValue as string));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The change callback writes straight to the label. Xamarin does not fire it for the
        /// default value, so the label keeps its own font size until FontSize is set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(NavigationBar), Font.Default.FontSize, propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable)._titleLabel.FontSize = (double)newValue);
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// As with FontSize, the label keeps its own colour until TitleColor is assigned.
        /// </summary>
        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(NavigationBar), Color.Default, propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable)._titleLabel.TextColor = (Color)newValue);
        public Color TitleColor
        {
            get { return (Color)GetValue(TitleColorProperty); }
            set { SetValue(TitleColorProperty, value); }
        }

        public static readonly BindableProperty ShowNavigationProperty = BindableProperty.Create(nameof(ShowNavigation), typeof(bool), typeof(NavigationBar), true, propertyChanged: (bindable, oldValue, newValue) => ((NavigationBar)bindable).UpdateVisible());
        public bool ShowNavigation
        {
            get { return (bool)GetValue(ShowNavigationProperty); }
            set { SetValue(ShowNavigationProperty, value); }
        }

        public NavigationBar()
        {
            // Aspect-fit keeps the SVG's proportions inside whatever width and height BackIconSize
            // requests.
            _backIcon = new SvgCachedImage()
            {
                Aspect = Aspect.AspectFit
            };

            // The 13 padding on each side makes the tap area 26 wider than the icon, which
            // UpdateIcon relies on for the title margin.
            _backContainer = new Frame()
            {
                Padding = 13,
                Content = _backIcon,
                BorderColor = Color.Transparent
            };
            _titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
        }

        /// <summary>
        /// Null or empty titles remove the label rather than showing it blank. Otherwise the text
        /// is updated in place, and the label is added only the first time.
        /// </summary>
        void UpdateTitle(string title)
        {
            // Checked before any change so the label is never added twice or removed when absent.
            var hasTitle = Children.Contains(_titleLabel);
            if (string.IsNullOrEmpty(title))
            {
                if (hasTitle)
                {
                    Children.Remove(_titleLabel);
                    UpdateVisible();
                }

                return;
            }

            _titleLabel.Text = title;
            if (!hasTitle)
            {
                Children.Add(_titleLabel);
                UpdateVisible();
            }
        }

        /// <summary>
        /// Mirrors UpdateTitle for the back-icon frame. An empty source removes the frame but
        /// leaves the size, map and title margin as they were.
        /// </summary>
        void UpdateIcon()
        {
            var hasIcon = Children.Contains(_backContainer);
            if (string.IsNullOrEmpty(BackIconSource))
            {
                if (hasIcon)
                {
                    Children.Remove(_backContainer);
                    UpdateVisible();
                }

                return;
            }

            // The right margin equals the frame's full width, icon width plus 13 padding per side.
            // For example, a 24-wide icon gives 24 + 26 = 50.
            _titleLabel.Margin = new Thickness(0, 0, BackIconSize.Width + 26, 0);
            _backIcon.WidthRequest = BackIconSize.Width;
            _backIcon.HeightRequest = BackIconSize.Height;
            _backIcon.ReplaceStringMap = BackIconReplacement;
            _backIcon.Source = BackIconSource;
            if (!hasIcon)
            {
                Children.Add(_backContainer);
                UpdateVisible();
            }
        }

        /// <summary>
        /// Both conditions are needed: a bar with no title and no icon hides even when
        /// ShowNavigation is true.
        /// </summary>
        void UpdateVisible()
        {
            IsVisible = ShowNavigation && Children.Count > 0;
        }

        void UpdateCommand()
        {
            // Clearing first means a rebound command replaces the old tap handler instead of
            // stacking a second one. A null command leaves the frame with no tap handling.
            _backContainer.GestureRecognizers.Clear();
            if (BackCommand != null)
            {
                _backContainer.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = BackCommand
                });
            }
        }
    }
}
