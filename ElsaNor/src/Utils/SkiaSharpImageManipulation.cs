using System;
using System.IO;
using SkiaSharp;

namespace ElsaNor.Utils
{
    public static class SkiaSharpImageManipulation
    {
        /// <summary>
        /// Returns the image as a width x height JPEG. The picture is scaled to cover the whole
        /// frame without distortion and centred; what overflows is cut off. Throws
        /// InvalidDataException when the stream is not an image SkiaSharp can read.
        /// </summary>
        public static byte[] Resize(Stream source, int width, int height, SKFilterQuality quality)
        {
            using (SKBitmap original = SKBitmap.Decode(source) ?? throw new InvalidDataException("The stream holds no readable image."))
            using (SKImage image = SKImage.FromBitmap(original))
            using (SKSurface surface = SKSurface.Create(new SKImageInfo(width, height)))
            {
                float scale = Math.Max((float)width / original.Width, (float)height / original.Height);
                float sourceWidth = width / scale;
                float sourceHeight = height / scale;
                var sourceRect = SKRect.Create((original.Width - sourceWidth) / 2, (original.Height - sourceHeight) / 2, sourceWidth, sourceHeight);

                // JPEG has no transparency, so transparent parts come out white.
                surface.Canvas.Clear(SKColors.White);
                surface.Canvas.DrawImage(image, sourceRect, SKRect.Create(width, height), ToSampling(quality), null);

                using (SKImage resized = surface.Snapshot())
                using (SKData data = resized.Encode(SKEncodedImageFormat.Jpeg, 90))
                {
                    return data.ToArray();
                }
            }
        }

        private static SKSamplingOptions ToSampling(SKFilterQuality quality)
        {
            switch (quality)
            {
                case SKFilterQuality.High:
                    return new SKSamplingOptions(SKCubicResampler.Mitchell);
                case SKFilterQuality.Medium:
                    return new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear);
                case SKFilterQuality.Low:
                    return new SKSamplingOptions(SKFilterMode.Linear);
                default:
                    return new SKSamplingOptions(SKFilterMode.Nearest);
            }
        }
    }
}
