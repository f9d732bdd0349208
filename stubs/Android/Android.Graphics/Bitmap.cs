// Stand-in for Android.Graphics (part of Mono.Android): a Bitmap holds real ARGB pixels.
using System;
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

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();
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
    }
}
