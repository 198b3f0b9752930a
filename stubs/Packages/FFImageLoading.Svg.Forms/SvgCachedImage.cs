// Stands in for FFImageLoading.Svg.Forms (Xamarin.FFImageLoading.Svg.Forms): SvgCachedImage, a CachedImage
// whose source is read as SVG text with ReplaceStringMap applied (keys starting "regex:" are patterns).
using System.Collections.Generic;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
        public static readonly BindableProperty ReplaceStringMapProperty = BindableProperty.Create(nameof(ReplaceStringMap), typeof(Dictionary<string, string>), typeof(SvgCachedImage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SvgCachedImage)bindable).OnReplaceStringMapChanged());

        public Dictionary<string, string> ReplaceStringMap
        {
            get => (Dictionary<string, string>)GetValue(ReplaceStringMapProperty);
            set => SetValue(ReplaceStringMapProperty, value);
        }

        /// <summary>
        /// Every source is wrapped in an SvgImageSource carrying the current ReplaceStringMap.
        /// </summary>
        protected override ImageSource CoerceSource(ImageSource source)
        {
            source = base.CoerceSource(source);
            return source == null || source is SvgImageSource ? source : new SvgImageSource(source, ReplaceStringMap);
        }

        private void OnReplaceStringMapChanged()
        {
            if (Source is SvgImageSource svg)
            {
                svg.ReplaceStringMap = ReplaceStringMap;
                ReloadImage();
            }
        }
    }
}
