// Stand-in for Android.Graphics (part of Mono.Android): a Bitmap holds real ARGB pixels.
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Android.Graphics
{
    [Register("android/graphics/Bitmap", DoNotGenerateAcw = true)]
    public sealed class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new int[width * height];
        }

        Bitmap(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>The pixels, row by row, each as 0xAARRGGBB.</summary>
        public int[] Pixels { get; }

        public int ByteCount => Width * Height * 4;

        /// <summary>
        /// The config is ignored, and a zero width or height gives an empty bitmap, where Android
        /// throws IllegalArgumentException.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            source.GetPixels(bitmap.Pixels, 0, width, x, y, width, height);
            return bitmap;
        }

        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            // One message covers every out-of-range case, and stride and the length of pixels are
            // not checked first as Android does, so a short array fails inside Array.Copy instead.
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > Width || y + height > Height)
                throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
            for (int row = 0; row < height; row++)
                Array.Copy(Pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
        }

        /// <summary>Copies the pixels into a direct buffer as R, G, B, A bytes, as ARGB_8888 lies in memory.</summary>
        public void CopyPixelsToBuffer(Java.Nio.Buffer dst)
        {
            // Only a direct ByteBuffer works here, and its position is left unchanged, where
            // Android also takes other buffers and moves the position past the bytes written.
            var buffer = (Java.Nio.ByteBuffer)dst;
            if (buffer.Capacity < ByteCount)
                throw new Java.Lang.RuntimeException("Buffer not large enough for pixels");
            var bytes = new byte[ByteCount];
            for (int i = 0; i < Pixels.Length; i++)
            {
                int argb = Pixels[i];
                bytes[4 * i] = (byte)(argb >> 16);
                bytes[4 * i + 1] = (byte)(argb >> 8);
                bytes[4 * i + 2] = (byte)argb;
                bytes[4 * i + 3] = (byte)(argb >> 24);
            }
            Marshal.Copy(bytes, 0, buffer.GetDirectBufferAddress(), bytes.Length);
        }

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();
        }
    }

    [Register("android/graphics/BitmapFactory", DoNotGenerateAcw = true)]
    public class BitmapFactory : Java.Lang.Object
    {
        /// <summary>The decoded image, or null when the file is missing or no image.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            // opts is ignored, so InPreferredConfig has no effect and every image comes back as
            // ARGB.
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(System.IO.File.ReadAllBytes(pathName), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                var bitmap = Bitmap.CreateBitmap(image.Width, image.Height, Bitmap.Config.Argb8888);
                for (int i = 0; i < bitmap.Pixels.Length; i++)
                    bitmap.Pixels[i] = image.Data[4 * i + 3] << 24 | image.Data[4 * i] << 16 | image.Data[4 * i + 1] << 8 | image.Data[4 * i + 2];
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        [Register("android/graphics/BitmapFactory$Options", DoNotGenerateAcw = true)]
        public class Options : Java.Lang.Object
        {
            public Bitmap.Config InPreferredConfig { get; set; }
        }
    }

    [Register("android/graphics/Canvas", DoNotGenerateAcw = true)]
    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        protected Canvas(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Bitmap Bitmap { get; }

        public void DrawRect(Rect rect, Paint paint)
        {
            // The paint's style is ignored and the colour replaces the pixels outright, with none
            // of the alpha blending Android's default drawing does.
            int argb = paint.Color.ToArgb();
            int left = Math.Max(rect.Left, 0), right = Math.Min(rect.Right, Bitmap.Width);
            for (int y = Math.Max(rect.Top, 0); y < Math.Min(rect.Bottom, Bitmap.Height); y++)
                for (int x = left; x < right; x++)
                    Bitmap.Pixels[y * Bitmap.Width + x] = argb;
        }
    }

    [Register("android/graphics/Paint", DoNotGenerateAcw = true)]
    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }

        public void SetStyle(Style style)
        {
        }

        public sealed class Style
        {
            public static readonly Style Fill = new Style();
        }
    }

    public struct Color
    {
        public static readonly Color White = new Color(255, 255, 255, 255);
        public static readonly Color Transparent = new Color(0, 0, 0, 0);

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
    }

    [Register("android/graphics/Rect", DoNotGenerateAcw = true)]
    public sealed class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        internal void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
    }

    [Register("android/graphics/Point", DoNotGenerateAcw = true)]
    public class Point : Java.Lang.Object
    {
        public int X, Y;

        public override string ToString() => $"Point({X}, {Y})";
    }

    public enum Format
    {
        Translucent = -3,
    }
}
