/*
 * Shows a five-star rating by stacking a "fill" SVG image over an "empty" SVG image in each cell
 * of a one-row grid, GridRating. The grid is defined in the XAML and is available after
 * InitializeComponent. The same ten image instances are reused on every update. UpdateRating runs
 * when Rating changes and when the binding context changes. It rebuilds the columns and shows
 * whole fill images for full stars, one cropped fill image for the partial star, and bare empty
 * images for the rest. Each image's ReplaceStringMap is set to the matching replacement
 * dictionary.
 */
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingControl : ContentView
    {
        /// <summary>
        /// Index i in both arrays is star i. The arrays are created once and re-added to the grid
        /// on each update.
        /// </summary>
        readonly SvgCachedImage[] EmptyImages = new SvgCachedImage[5];
        readonly SvgCachedImage[] FillImages = new SvgCachedImage[5];

        /// <summary>
        /// Only Rating has a change handler. The image, replacement, height and spacing properties
        /// take effect on the next Rating change or binding-context change.
        /// </summary>
        public static readonly BindableProperty RatingProperty = BindableProperty.Create("Rating", typeof(double), typeof(RatingControl), 0.0, propertyChanged: (b, o, n) => (b as RatingControl).UpdateRating());
        public static readonly BindableProperty FillImageProperty = BindableProperty.Create("FillImage", typeof(string), typeof(RatingControl));
        public static readonly BindableProperty FillImageReplacementProperty = BindableProperty.Create("FillImageReplacement", typeof(Dictionary<string, string>), typeof(RatingControl));
        public static readonly BindableProperty EmptyImageProperty = BindableProperty.Create("EmptyImage", typeof(string), typeof(RatingControl));
        public static readonly BindableProperty EmptyImageReplacementProperty = BindableProperty.Create("EmptyImageReplacement", typeof(Dictionary<string, string>), typeof(RatingControl));
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create("RowHeight", typeof(int), typeof(RatingControl), 0);
        public static readonly BindableProperty ColSpacingProperty = BindableProperty.Create("ColSpacing", typeof(int), typeof(RatingControl), 0);

        public double Rating
        {
            get { return RatingProperty == null ? 0 : (double)GetValue(RatingProperty); }
            set { SetValue(RatingProperty, value); }
        }

        public string FillImage
        {
            get { return (string)GetValue(FillImageProperty); }
            set { SetValue(FillImageProperty, value); }
        }

        public Dictionary<string, string> FillImageReplacement
        {
            get { return (Dictionary<string, string>)GetValue(FillImageReplacementProperty); }
            set { SetValue(FillImageReplacementProperty, value); }
        }

        public string EmptyImage
        {
            get { return (string)GetValue(EmptyImageProperty); }
            set { SetValue(EmptyImageProperty, value); }
        }

        public Dictionary<string, string> EmptyImageReplacement
        {
            get { return (Dictionary<string, string>)GetValue(EmptyImageReplacementProperty); }
            set { SetValue(EmptyImageReplacementProperty, value); }
        }

        public int RowHeight
        {
            get { return (int)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        public int ColSpacing
        {
            get { return (int)GetValue(ColSpacingProperty); }
            set { SetValue(ColSpacingProperty, value); }
        }

        public RatingControl()
        {
            InitializeComponent();

            for (int i = 0; i < EmptyImages.Length; i++)
            {
                EmptyImages[i] = new SvgCachedImage { HorizontalOptions = LayoutOptions.Start };
                FillImages[i] = new SvgCachedImage { HorizontalOptions = LayoutOptions.Start };
            }
        }

        /// <summary>
        /// Re-runs the layout so that values bound through the new context are applied.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            UpdateRating();
        }

        void UpdateRating()
        {
            this.GridRating.HeightRequest = RowHeight;
            this.GridRating.RowDefinitions.Clear();
            this.GridRating.RowDefinitions.Add(new RowDefinition { Height = RowHeight });

            this.GridRating.ColumnSpacing = this.ColSpacing;
            // Children are cleared so that each reused image instance is added at most once per
            // update.
            this.GridRating.Children.Clear();
            this.GridRating.ColumnDefinitions.Clear();

            for (int i = 0; i < EmptyImages.Length; i++)
            {
                EmptyImages[i].ReplaceStringMap = EmptyImageReplacement;
                EmptyImages[i].Source = EmptyImage;
                EmptyImages[i].HeightRequest = RowHeight;

                FillImages[i].ReplaceStringMap = FillImageReplacement;
                FillImages[i].Source = FillImage;
                FillImages[i].HeightRequest = RowHeight;
            }

            int currentEmptyStar = 0;

            // The stars before the partial one are full. For example, with Rating 3.4 the
            // condition i < 2.4 admits indexes 0, 1 and 2. With Rating 3.0 only 0 and 1 pass, and
            // star 2 is drawn by the partial branch below with a crop of 1.
            for(; currentEmptyStar < Rating - 1; currentEmptyStar++)
            {
                FillImages[currentEmptyStar].IsVisible = true;
                // Cropping left over from an earlier, lower rating is removed, because the images
                // are reused.
                FillImages[currentEmptyStar].Transformations?.Clear();

                this.GridRating.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.GridRating.Children.Add(EmptyImages[currentEmptyStar], currentEmptyStar, 0);
                // The fill image is added after the empty one, so it is drawn on top in the same
                // cell.
                this.GridRating.Children.Add(FillImages[currentEmptyStar], currentEmptyStar, 0);
            }

            if (currentEmptyStar < 5)
            {
                this.GridRating.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.GridRating.Children.Add(EmptyImages[currentEmptyStar], currentEmptyStar, 0);

                // For Rating 3.4 at index 3, the fraction 0.4 is passed as the crop width ratio,
                // so only part of the fill star covers the empty one. At Rating 0 the difference
                // is 0, and only the empty image is shown.
                if (Rating - currentEmptyStar > 0)
                {
                    FillImages[currentEmptyStar].Transformations?.Clear();
                    FillImages[currentEmptyStar].Transformations.Add(new CropTransformation(1, -20, 0, Rating - currentEmptyStar, 1));
                    this.GridRating.Children.Add(FillImages[currentEmptyStar], currentEmptyStar, 0);
                }

                currentEmptyStar++;
            }

            // The remaining stars get only the empty image. Their fill images stay out of the
            // grid, and their crop is cleared for later reuse.
            for (; currentEmptyStar < EmptyImages.Length; currentEmptyStar++)
            {
                this.GridRating.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.GridRating.Children.Add(EmptyImages[currentEmptyStar], currentEmptyStar, 0);
                FillImages[currentEmptyStar].Transformations?.Clear();
            }
        }
    }
}
