/*
 * Shows a full-size cached image behind whatever children are added to this layout, over a black
 * background. The image path is pushed to the inner CachedImage whenever BackgroundImage changes,
 * and the cache type whenever ImageCacheType changes. Opacity and aspect are only copied across
 * when a non-null image path is applied, so changing them alone has no visible effect until the
 * next image change.
 */
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class BackgroundImageView : AbsoluteLayout
    {
        /// <summary>
        /// Created once in the constructor and added as the first child, so later children are
        /// drawn over it.
        /// </summary>
        private readonly CachedImage _backgroundImage;

        public static readonly BindableProperty BackgroundImageProperty =
            BindableProperty.Create(nameof(BackgroundImage), typeof(string), typeof(BackgroundImageView),
                null, BindingMode.TwoWay, propertyChanged: HandleBackgroundImageChanged);

        public string BackgroundImage
        {
            get => (string) GetValue(BackgroundImageProperty);
            set => SetValue(BackgroundImageProperty, value);
        }

        public static readonly BindableProperty BackgroundOpacityProperty =
            BindableProperty.Create(nameof(BackgroundOpacity), typeof(double), typeof(BackgroundImageView),
                1.0, BindingMode.TwoWay);

        public double BackgroundOpacity
        {
            get => (double) GetValue(BackgroundOpacityProperty);
            set => SetValue(BackgroundOpacityProperty, value);
        }

        public static readonly BindableProperty BackgroundAspectProperty =
            BindableProperty.Create(nameof(BackgroundAspect), typeof(Aspect), typeof(BackgroundImageView),
                Aspect.AspectFill, BindingMode.TwoWay);

        public Aspect BackgroundAspect
        {
            get => (Aspect) GetValue(BackgroundAspectProperty);
            set => SetValue(BackgroundAspectProperty, value);
        }

        public static readonly BindableProperty ImageCacheTypeProperty =
            BindableProperty.Create(nameof(ImageCacheType), typeof(CacheType), typeof(BackgroundImageView),
                CacheType.Memory, BindingMode.TwoWay, propertyChanged: HandleImageCacheChanged);

        public CacheType ImageCacheType
        {
            get => (CacheType) GetValue(ImageCacheTypeProperty);
            set => SetValue(ImageCacheTypeProperty, value);
        }

        public static readonly BindableProperty CatchSwipeOrientationProperty =
            BindableProperty.Create(nameof(CatchSwipeOrientation), typeof(ScrollOrientation), typeof(BackgroundImageView),
                ScrollOrientation.Neither, BindingMode.TwoWay);

        public ScrollOrientation CatchSwipeOrientation
        {
            get => (ScrollOrientation) GetValue(CatchSwipeOrientationProperty);
            set => SetValue(CatchSwipeOrientationProperty, value);
        }

        private static void HandleBackgroundImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BackgroundImageView)?.UpdateBackgroundImage(newValue as string);
        }

        private static void HandleImageCacheChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Applies the new cache type right away, unlike opacity and aspect, which wait for the
            // next image.
            if (bindable is BackgroundImageView view && newValue is CacheType cache)
            {
                view._backgroundImage.CacheType = cache;
            }
        }

        public BackgroundImageView()
        {
            _backgroundImage = new CachedImage
            {
                Aspect = BackgroundAspect,
                Opacity = BackgroundOpacity,
                FadeAnimationEnabled = true,
                FadeAnimationForCachedImages = true,
                CacheType = ImageCacheType
            };
            // BackgroundImage still holds its null default here, so this call returns early; the
            // image is first loaded when the property is set.
            UpdateBackgroundImage(BackgroundImage);

            SetLayoutFlags(_backgroundImage, AbsoluteLayoutFlags.All);
            // With all flags proportional, width and height of 1 make the image fill the layout; x
            // of 0.5 centres it and y of 0 pins it to the top.
            SetLayoutBounds(_backgroundImage, new Rectangle(0.5, 0, 1, 1));

            Children.Add(_backgroundImage);
            BackgroundColor = Color.Black;
        }

        private void UpdateBackgroundImage(string backgroundImage)
        {
            // A null path is ignored, so the image already shown stays in place rather than being
            // cleared.
            if (backgroundImage == null)
            {
                return;
            }
            // These settings are copied in before Source is assigned, so the new image loads with
            // the current cache type, opacity and aspect.
            _backgroundImage.CacheType = ImageCacheType;
            _backgroundImage.Opacity = BackgroundOpacity;
            _backgroundImage.Aspect = BackgroundAspect;
            _backgroundImage.Source = backgroundImage;
        }
    }
}
