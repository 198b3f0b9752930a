// Stands in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms): CachedImage, a view that holds its
// Source and reads the image's size from it (embedded resource, file, stream or http) with SkiaSharp,
// or from the width/height/viewBox of an SVG. Nothing is drawn: there is no renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using SkiaSharp;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        private Task<(int Width, int Height)> _loading;

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null,
            coerceValue: (bindable, value) => ((CachedImage)bindable).CoerceSource((ImageSource)value),
            propertyChanged: (bindable, oldValue, newValue) => ((CachedImage)bindable).ReloadImage());

        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage), null,
            coerceValue: (bindable, value) => ((CachedImage)bindable).CoerceSource((ImageSource)value));

        public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        /// <summary>
        /// Stands for the image when the source cannot be read.
        /// </summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder
        {
            get => (ImageSource)GetValue(ErrorPlaceholderProperty);
            set => SetValue(ErrorPlaceholderProperty, value);
        }

        /// <summary>
        /// Height the image is scaled down to (keeping its ratio); 0 leaves it as it is.
        /// </summary>
        public double DownsampleHeight
        {
            get => (double)GetValue(DownsampleHeightProperty);
            set => SetValue(DownsampleHeightProperty, value);
        }

        /// <summary>
        /// Scales the image down to the requested view size.
        /// </summary>
        public bool DownsampleToViewSize { get; set; }

        /// <summary>
        /// CacheType, FadeAnimationEnabled and FadeAnimationForCachedImages are plain properties
        /// that this stub never reads, so they cannot be bound and change nothing; in the library
        /// they are bindable and control caching and the fade-in.
        /// </summary>
        public CacheType CacheType { get; set; } = CacheType.All;

        public bool FadeAnimationEnabled { get; set; } = true;

        public bool FadeAnimationForCachedImages { get; set; } = true;

        /// <summary>
        /// Run with a CachedImageEvents.SuccessEventArgs once the source's size has been read.
        /// </summary>
        public ICommand SuccessCommand { get; set; }

        /// <summary>
        /// Here transformations only change the reported size through TransformSize; no pixels are
        /// touched, whereas the library applies them to the loaded bitmap.
        /// </summary>
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        /// <summary>
        /// Reads the source (once per source) and tells its size before and after downsampling and
        /// transformations. Sizes are 0 when neither the source nor the error placeholder can be read.
        /// </summary>
        public async Task<ImageInformation> GetImageInformationAsync()
        {
            var (width, height) = await (_loading ??= ReadSizeAsync()).ConfigureAwait(false);
            return Describe(width, height);
        }

        /// <summary>
        /// Forgets what was read from the source and reads it again if someone waits for the success.
        /// </summary>
        public void ReloadImage()
        {
            _loading = null;
            // The command is only run when SuccessCommand and Source are both set at the moment
            // the source changes, so setting SuccessCommand afterwards never triggers it; in the
            // library it runs each time the renderer finishes a load.
            if (SuccessCommand != null && Source != null)
            {
                _ = NotifySuccessAsync();
            }
        }

        protected virtual ImageSource CoerceSource(ImageSource source)
        {
            // A "resource://" string bound to Source arrives as a UriImageSource through
            // ImageSource's implicit conversion; it names an embedded resource.
            if (source is UriImageSource uri && EmbeddedResourceImageSource.IsResourceUri(uri.Uri?.OriginalString))
            {
                return new EmbeddedResourceImageSource(uri.Uri.OriginalString);
            }

            return source;
        }

        internal static async Task<Stream> OpenAsync(ImageSource source, CancellationToken cancellationToken)
        {
            switch (source)
            {
                case StreamImageSource stream when stream.Stream != null:
                    return await stream.Stream(cancellationToken).ConfigureAwait(false);
                case UriImageSource uri when EmbeddedResourceImageSource.IsResourceUri(uri.Uri?.OriginalString):
                    return await OpenAsync(new EmbeddedResourceImageSource(uri.Uri.OriginalString), cancellationToken).ConfigureAwait(false);
                case UriImageSource uri when uri.Uri != null:
                    // HTTP sources are fetched here with no disk or memory cache behind them,
                    // unlike the library.
                    return await _http.GetStreamAsync(uri.Uri, cancellationToken).ConfigureAwait(false);
                case FileImageSource file when EmbeddedResourceImageSource.IsResourceUri(file.File):
                    return await OpenAsync(new EmbeddedResourceImageSource(file.File), cancellationToken).ConfigureAwait(false);
                case FileImageSource file when File.Exists(file.File):
                    return File.OpenRead(file.File);
                default:
                    return null;
            }
        }

        private async Task NotifySuccessAsync()
        {
            var information = await GetImageInformationAsync();
            var command = SuccessCommand;
            var args = new CachedImageEvents.SuccessEventArgs(information);
            if (information.OriginalWidth > 0 && command != null && command.CanExecute(args))
            {
                command.Execute(args);
            }
        }

        private async Task<(int Width, int Height)> ReadSizeAsync()
        {
            var size = await ReadSizeAsync(Source).ConfigureAwait(false);
            if (size.Width == 0 && ErrorPlaceholder != null)
            {
                size = await ReadSizeAsync(ErrorPlaceholder).ConfigureAwait(false);
            }

            return size;
        }

        private static async Task<(int Width, int Height)> ReadSizeAsync(ImageSource source)
        {
            try
            {
                byte[] bytes;
                using (var stream = await OpenAsync(source, CancellationToken.None).ConfigureAwait(false))
                {
                    if (stream == null)
                    {
                        return (0, 0);
                    }

                    var memory = new MemoryStream();
                    await stream.CopyToAsync(memory).ConfigureAwait(false);
                    bytes = memory.ToArray();
                }

                using (var data = SKData.CreateCopy(bytes))
                using (var codec = SKCodec.Create(data))
                {
                    if (codec != null)
                    {
                        return (codec.Info.Width, codec.Info.Height);
                    }
                }

                return SvgSize(XDocument.Load(new MemoryStream(bytes)).Root);
            }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is TaskCanceledException || e is XmlException || e is UnauthorizedAccessException)
            {
                return (0, 0);
            }
        }

        /// <summary>
        /// Size of an SVG from its width and height attributes, else from its viewBox.
        /// </summary>
        private static (int Width, int Height) SvgSize(XElement root)
        {
            if (root == null || root.Name.LocalName != "svg")
            {
                return (0, 0);
            }

            double width = Length((string)root.Attribute("width"));
            double height = Length((string)root.Attribute("height"));
            string[] viewBox = ((string)root.Attribute("viewBox"))?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if ((width <= 0 || height <= 0) && viewBox?.Length == 4)
            {
                width = Length(viewBox[2]);
                height = Length(viewBox[3]);
            }

            return ((int)Math.Round(width), (int)Math.Round(height));
        }

        private static double Length(string value)
        {
            value = value?.Trim();
            if (value != null && value.EndsWith("px", StringComparison.Ordinal))
            {
                value = value.Substring(0, value.Length - 2);
            }

            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : 0;
        }

        private ImageInformation Describe(int originalWidth, int originalHeight)
        {
            double width = originalWidth;
            double height = originalHeight;
            double targetHeight = DownsampleHeight;
            double targetWidth = 0;
            if (DownsampleToViewSize)
            {
                targetWidth = WidthRequest;
                targetHeight = HeightRequest > 0 ? HeightRequest : targetHeight;
            }

            double scale = 1;
            if (targetWidth > 0 && width > targetWidth)
            {
                scale = targetWidth / width;
            }

            if (targetHeight > 0 && height * scale > targetHeight)
            {
                scale = targetHeight / height;
            }

            var size = ((int)Math.Round(width * scale), (int)Math.Round(height * scale));
            foreach (var transformation in Transformations ?? new List<ITransformation>())
            {
                size = transformation.TransformSize(size.Item1, size.Item2);
            }

            return new ImageInformation(originalWidth, originalHeight, size.Item1, size.Item2);
        }
    }
}
