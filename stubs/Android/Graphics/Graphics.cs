// Stands in for Android.Graphics, Android.Graphics.Drawables and .Drawables.Shapes (Mono.Android):
// colours, bitmaps (size and, when decoded, their bytes), paints, paths and drawables that keep what
// they are given; a canvas keeps the paths drawn on it. Nothing is rasterised.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics
{
    public readonly struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            _argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color Transparent => new Color(0);

        public byte A => (byte)(_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public int ToArgb()
        {
            return _argb;
        }

        public static implicit operator int(Color color)
        {
            return color._argb;
        }

        public override string ToString()
        {
            return $"#{(uint)_argb:X8}";
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        private Bitmap(int width, int height, Config config, byte[] encoded)
        {
            Width = width;
            Height = height;
            BitmapConfig = config;
            Encoded = encoded;
        }

        public int Width { get; }

        public int Height { get; }

        public Config BitmapConfig { get; }

        /// <summary>The compressed image a decoded bitmap came from.</summary>
        public byte[] Encoded { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width and height must be > 0");
            }
            return new Bitmap(width, height, config, null);
        }

        internal static Bitmap Decode(byte[] data)
        {
            var (width, height) = ImageSize(data);
            // Only the header is read for the size. Data in other formats that Android decodes,
            // such as WebP or BMP, gives null here.
            return width > 0 ? new Bitmap(width, height, Config.Argb8888, data) : null;
        }

        /// <summary>Width and height from a PNG, GIF or JPEG header; (0, 0) when the data is none of those.</summary>
        private static (int, int) ImageSize(byte[] d)
        {
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                return ((d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19], (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23]);
            }
            if (d.Length > 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
            {
                return (d[6] | (d[7] << 8), d[8] | (d[9] << 8));
            }
            for (int i = 2; d.Length > 2 && d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length;)
            {
                if (d[i] != 0xFF)
                {
                    break;
                }
                byte marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return ((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6]);
                }
                i += 2 + ((d[i + 2] << 8) | d[i + 3]);
            }
            return (0, 0);
        }

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Reads the whole stream; null when it is not an image (as on Android).</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return Bitmap.Decode(copy.ToArray());
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public int Width => Bitmap?.Width ?? 0;

        public int Height => Bitmap?.Height ?? 0;

        public List<KeyValuePair<Path, Paint>> DrawnPaths { get; } = new List<KeyValuePair<Path, Paint>>();

        public bool GetClipBounds(Rect bounds)
        {
            bounds.Left = 0;
            bounds.Top = 0;
            bounds.Right = Width;
            bounds.Bottom = Height;
            return Width > 0 && Height > 0;
        }

        public void DrawPath(Path path, Paint paint)
        {
            DrawnPaths.Add(new KeyValuePair<Path, Paint>(path, paint));
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public float StrokeWidth { get; set; }

        public Style PaintStyle { get; private set; } = Style.Fill;

        public void SetStyle(Style style)
        {
            PaintStyle = style;
        }

        public sealed class Style : Java.Lang.Object
        {
            private Style()
            {
            }

            public static Style Fill { get; } = new Style();

            public static Style Stroke { get; } = new Style();

            public static Style FillAndStroke { get; } = new Style();
        }
    }

    public class Path : Java.Lang.Object
    {
        /// <summary>The circles added: centre x, centre y, radius and direction.</summary>
        public List<(float X, float Y, float Radius, Direction Direction)> Circles { get; } = new List<(float, float, float, Direction)>();

        public void AddCircle(float x, float y, float radius, Direction dir)
        {
            Circles.Add((x, y, radius, dir));
        }

        public sealed class Direction : Java.Lang.Object
        {
            private Direction()
            {
            }

            public static Direction Cw { get; } = new Direction();

            public static Direction Ccw { get; } = new Direction();
        }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public class Point : Java.Lang.Object
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public void Offset(int dx, int dy)
        {
            X += dx;
            Y += dy;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }

        public int Color { get; private set; }

        public ColorStateList ColorStateList { get; private set; }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }

        public void SetColor(int argb)
        {
            Color = argb;
            ColorStateList = null;
        }

        public void SetColor(ColorStateList colorStateList)
        {
            ColorStateList = colorStateList;
            Color = colorStateList?.DefaultColor ?? 0;
        }
    }

    public class LayerDrawable : Drawable
    {
        private readonly Drawable[] _layers;
        private readonly int[] _ids;

        public LayerDrawable(Drawable[] layers)
        {
            _layers = layers;
            // Every layer starts with id 0 here, so FindDrawableByLayerId(0) finds the first layer
            // that was never given an id, whereas Android starts layers at View.NO_ID (-1).
            _ids = new int[layers.Length];
        }

        public void SetId(int index, int id)
        {
            _ids[index] = id;
        }

        public Drawable FindDrawableByLayerId(int id)
        {
            // With duplicate ids this returns the lowest matching layer, while Android searches
            // from the top layer down and returns the topmost match.
            int index = Array.IndexOf(_ids, id);
            return index < 0 ? null : _layers[index];
        }

        public override void Draw(Canvas canvas)
        {
            foreach (var layer in _layers)
            {
                layer.Draw(canvas);
            }
        }
    }

    public class RotateDrawable : Drawable
    {
        public Drawable Drawable { get; set; }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shape shape)
        {
            Shape = shape;
        }

        public Shape Shape { get; }

        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }
}
