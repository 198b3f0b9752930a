/*
 * Builds the card for one digital passport entry, binding images, favorite toggle, rating,
 * experience rows, actions and personal notes to the item's binding context. Styles and converters
 * go into local Resources first, because later lookups depend on them.
 */
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Templates
{
    public partial class DigitalPassportItemTemplate : StackLayout
    {
        public DigitalPassportItemTemplate()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            digitalPassportItem = this;
            // The experience rows find both containers by name, as in a compiled XAML name scope.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName(nameof(digitalPassportItem), this);
            bool isPhone = Device.Idiom == TargetIdiom.Phone;

            var stringNotNullOrEmptyBoolConverter = new StringNotNullOrEmptyBoolConverter();
            var reviewVisibleConverter = new ReviewVisibleConverter();
            var reverseBoolConverter = new ReverseBoolConverter();
            Resources.Add("StringNotNullOrEmptyBoolConverter", stringNotNullOrEmptyBoolConverter);
            Resources.Add("ReviewVisibleConverter", reviewVisibleConverter);
            Resources.Add("ReverseBoolConverter", reverseBoolConverter);

            Resources.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation }
                }
            });

            Resources.Add("UnderlineLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = GetResource("ColorPrimary") },
                    new Setter { Property = Label.FontSizeProperty, Value = GetResource("FontSizeSmaller") },
                    new Setter { Property = Label.CharacterSpacingProperty, Value = 2.4 },
                    new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8, 0, 0) }
                }
            });

            Resources.Add("PersonalNotes", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.LineHeightProperty, Value = GetResource("LineHeightSmall") }
                }
            });

            // Establishment
            var establishment = new StackLayout();
            var establishmentTap = new TapGestureRecognizer();
            establishmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "SeeEstablishmentCommand");
            establishment.GestureRecognizers.Add(establishmentTap);

            var imagesLayout = new AbsoluteLayout
            {
                HeightRequest = isPhone ? 210 : 275
            };

            var imagesCarousel = new CarouselView();
            AbsoluteLayout.SetLayoutBounds(imagesCarousel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(imagesCarousel, AbsoluteLayoutFlags.All);
            imagesCarousel.SetBinding(ItemsView.ItemsSourceProperty, "Images");
            var imagesTap = new TapGestureRecognizer();
            imagesTap.SetBinding(TapGestureRecognizer.CommandProperty, "SeeEstablishmentCommand");
            imagesCarousel.GestureRecognizers.Add(imagesTap);
            imagesCarousel.ItemTemplate = CreateEstablishmentImageTemplate();
            imagesLayout.Children.Add(imagesCarousel);

            var favoriteButton = new Button
            {
                Margin = new Thickness(0, 16, 0, 0),
                Padding = new Thickness(10),
                CornerRadius = 0,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutBounds(favoriteButton, new Rectangle(1, 0, 40, 56));
            AbsoluteLayout.SetLayoutFlags(favoriteButton, AbsoluteLayoutFlags.PositionProportional);
            favoriteButton.SetBinding(Button.CommandProperty, "SwitchFavoriteCommand");
            favoriteButton.ImageSource = (ImageSource)GetResource("NotAFavoriteIcon");
            favoriteButton.Triggers.Add(new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsFavorite"),
                Value = "True",
                Setters =
                {
                    new Setter { Property = Button.ImageSourceProperty, Value = GetResource("FavoriteIcon") }
                }
            });
            imagesLayout.Children.Add(favoriteButton);
            establishment.Children.Add(imagesLayout);

            var subTitleGrid = new Grid
            {
                Margin = new Thickness(0, 15, 0, 5),
                ColumnSpacing = 5
            };
            subTitleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            subTitleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            subTitleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

            var subTitleLabel = new Label();
            subTitleLabel.SetBinding(Label.TextProperty, "SubTitle");
            subTitleLabel.TextColor = (Color)GetResource("ColorPrimary");
            subTitleGrid.Children.Add(subTitleLabel);

            var deleteImage = new SvgCachedImage
            {
                AutomationId = "Delete",
                HeightRequest = 15
            };
            Grid.SetColumn(deleteImage, 1);
            deleteImage.ReplaceStringMap = (Dictionary<string, string>)GetResource("SvgFillToColorSecondary");
            deleteImage.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.trash.svg");
            deleteImage.SetBinding(IsVisibleProperty, "DisplayDeleteButton");
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteExperienceCommand");
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "FirstExperienceId");
            deleteImage.GestureRecognizers.Add(deleteTap);
            subTitleGrid.Children.Add(deleteImage);
            establishment.Children.Add(subTitleGrid);

            var titleGrid = new Grid();
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(26) });

            var titleLabel = new Label
            {
                FontFamily = "Nobel",
                FontSize = (double)GetResource("FontSizeBig")
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleGrid.Children.Add(titleLabel);

            var localisationLabel = new Label
            {
                FontFamily = "Times",
                FontSize = (double)GetResource("FontSizeSmall")
            };
            Grid.SetRow(localisationLabel, 1);
            localisationLabel.SetBinding(Label.TextProperty, "Localisation");
            localisationLabel.TextColor = (Color)GetResource("ColorSecondary");
            titleGrid.Children.Add(localisationLabel);
            establishment.Children.Add(titleGrid);

            var reviewGrid = new Grid
            {
                ColumnSpacing = 4
            };
            reviewGrid.SetBinding(IsVisibleProperty, new Binding("Rate", converter: reviewVisibleConverter));
            reviewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18) });
            reviewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var reviewLabel = new Label
            {
                FontSize = (double)GetResource("FontSizeTiny"),
                Text = Translate("HotelGarvaBexReview"),
                TextColor = (Color)GetResource("ColorSecondary"),
                VerticalTextAlignment = TextAlignment.Center
            };
            reviewGrid.Children.Add(reviewLabel);

            var rating = new RatingControl();
            Grid.SetColumn(rating, 1);
            rating.SetValue(RatingControl.ColSpacingProperty, 2);
            rating.SetValue(RatingControl.EmptyImageProperty, "resource://ElsaNor.Resources.svg.logo.svg");
            rating.SetValue(RatingControl.EmptyImageReplacementProperty, GetResource("SvgFillToColorLightGrey"));
            rating.SetValue(RatingControl.FillImageProperty, "resource://ElsaNor.Resources.svg.logo.svg");
            rating.SetValue(RatingControl.FillImageReplacementProperty, GetResource("SvgFillToColorPrimary"));
            rating.SetBinding(RatingControl.RatingProperty, "Rate");
            rating.SetValue(RatingControl.RowHeightProperty, 18);
            reviewGrid.Children.Add(rating);
            establishment.Children.Add(reviewGrid);
            Children.Add(establishment);

            // Experiences
            var experiences = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 20)
            };
            experienceItemsContainer = experiences;
            nameScope.RegisterName(nameof(experienceItemsContainer), experiences);

            var experienceItems = new StackLayout
            {
                Spacing = 10
            };
            experienceItems.SetBinding(BindableLayout.ItemsSourceProperty, "VisibleExperiences");
            BindableLayout.SetItemTemplate(experienceItems, new DataTemplate(new ExperienceRowTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate));
            experiences.Children.Add(experienceItems);

            var seeMoreLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)GetResource("UnderlineLabel")
            };
            seeMoreLabel.SetBinding(Label.TextProperty, "SeeMoreExperiencesText");
            seeMoreLabel.SetBinding(IsVisibleProperty, new Binding("SeeMoreExperiencesText", converter: stringNotNullOrEmptyBoolConverter));
            var seeMoreTap = new TapGestureRecognizer();
            seeMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, "SeeMoreExperiencesCommand");
            seeMoreLabel.GestureRecognizers.Add(seeMoreTap);
            experiences.Children.Add(seeMoreLabel);
            Children.Add(experiences);

            // Actions
            var actions = new StackLayout
            {
                Spacing = 10
            };

            var travelBookButton = new Button
            {
                Padding = new Thickness(10)
            };
            travelBookButton.SetBinding(Button.CommandProperty, "SeeTravelBookCommand");
            travelBookButton.SetBinding(IsVisibleProperty, "TravelBookVisibility");
            travelBookButton.Style = (Style)GetResource("ButtonSmallAltSecondary");
            travelBookButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            travelBookButton.Text = Translate("StayTravelBookCta");
            actions.Children.Add(travelBookButton);

            var actionButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var personalNotesButton = new Button
            {
                Padding = new Thickness(10)
            };
            personalNotesButton.SetBinding(Button.CommandProperty, "SeePersonalNotesCommand");
            personalNotesButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            personalNotesButton.CharacterSpacing = 1.2;
            personalNotesButton.Text = Translate("DigitalPassportTitleMyPersonalNotes", true);
            actionButtons.Children.Add(personalNotesButton);

            var shareButton = new Button
            {
                Padding = new Thickness(10)
            };
            shareButton.SetBinding(Button.CommandProperty, "ShareCommand");
            shareButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            shareButton.CharacterSpacing = 1.2;
            shareButton.Text = Translate("DigitalPassportCTAShare", true);
            actionButtons.Children.Add(shareButton);
            actions.Children.Add(actionButtons);
            Children.Add(actions);

            // Personal notes
            var personalNotes = new StackLayout
            {
                Margin = isPhone ? new Thickness(-20, 20, -20, 0) : new Thickness(0, 20, 0, 0),
                Padding = new Thickness(20),
                Spacing = 20,
                BackgroundColor = (Color)GetResource("ColorLightGrey")
            };
            personalNotes.SetBinding(IsVisibleProperty, new Binding("PersonalNotes", converter: stringNotNullOrEmptyBoolConverter));

            var personalNotesHeader = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };

            var editImage = new SvgCachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 15
            };
            editImage.ReplaceStringMap = (Dictionary<string, string>)GetResource("SvgFillToColorSecondary");
            editImage.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.edit.svg");
            personalNotesHeader.Children.Add(editImage);

            var personalNotesLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetResource("FontSizeSmaller"),
                CharacterSpacing = 3,
                Text = Translate("DigitalPassportCTAPersonalNotes", true)
            };
            personalNotesHeader.Children.Add(personalNotesLabel);
            personalNotes.Children.Add(personalNotesHeader);

            var personalNotesText = new LearnMore();
            personalNotesText.SetBinding(LearnMore.TextProperty, "PersonalNotes");
            personalNotesText.SetValue(LearnMore.TextStyleProperty, "PersonalNotes");
            personalNotesText.SetValue(LearnMore.TruncateLengthProperty, 200);
            personalNotes.Children.Add(personalNotesText);
            Children.Add(personalNotes);
        }

        private object GetResource(string key)
        {
            // Local resources win over application-wide ones.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key, bool toUpper = false)
        {
            return (string)new TranslateExtension { Text = key, ToUpper = toUpper }.ProvideValue(null);
        }
    }
}
