// Stands in for FFImageLoading.Svg.Forms (Xamarin.FFImageLoading.Svg.Forms): SvgImageSource, an image
// source whose SVG text is read from another source with ReplaceStringMap applied.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgImageSource : StreamImageSource
    {
        private const string RegexPrefix = "regex:";

        public SvgImageSource(ImageSource imageSource, Dictionary<string, string> replaceStringMap = null)
        {
            ImageSource = imageSource;
            ReplaceStringMap = replaceStringMap;
            Stream = async cancellationToken =>
            {
                string svg = await ReadSvgAsync(cancellationToken).ConfigureAwait(false);
                // The SVG text itself is handed on as UTF-8 bytes and never rendered, whereas the
                // library rasterizes the SVG with SkiaSharp.
                return svg == null ? null : new MemoryStream(Encoding.UTF8.GetBytes(svg));
            };
        }

        public ImageSource ImageSource { get; }

        public Dictionary<string, string> ReplaceStringMap { get; set; }

        /// <summary>
        /// The SVG text with every replacement made, or null when the source cannot be opened.
        /// </summary>
        public async Task<string> ReadSvgAsync(CancellationToken cancellationToken = default)
        {
            string svg;
            using (var stream = await CachedImage.OpenAsync(ImageSource, cancellationToken).ConfigureAwait(false))
            {
                if (stream == null)
                {
                    return null;
                }

                svg = await new StreamReader(stream).ReadToEndAsync(cancellationToken).ConfigureAwait(false);
            }

            foreach (var pair in ReplaceStringMap ?? new Dictionary<string, string>())
            {
                svg = pair.Key.StartsWith(RegexPrefix, StringComparison.Ordinal)
                    ? Regex.Replace(svg, pair.Key.Substring(RegexPrefix.Length), pair.Value ?? string.Empty)
                    : svg.Replace(pair.Key, pair.Value ?? string.Empty);
            }

            return svg;
        }

        public override string ToString()
        {
            return ImageSource?.ToString();
        }
    }
}
