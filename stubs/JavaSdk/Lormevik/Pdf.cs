// Stand-in for the Java side of the PDF SDK (com/lormevik/pdf): Document, Page, Matrix and Global, rendering through PDFium (PDFtoImage).
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Content;
using Java.Interop;
using PDFtoImage;
using PDFtoImage.Exceptions;
using SkiaSharp;

namespace JavaSdk.Lormevik
{
    [JavaSideClass("com/lormevik/pdf/Document")]
    public sealed class Document
    {
        byte[] data;
        string password;
        IList<SizeF> sizes;

        /// <summary>Opens the PDF in data (trailing zeros of a larger buffer are cut off): 0 on success, -1 for a wrong password, -2 for a damaged file.</summary>
        public int OpenMem(byte[] data, string password)
        {
            int length = data?.Length ?? 0;
            while (length > 0 && data[length - 1] == 0)
                length--;
            byte[] pdf = data == null ? new byte[0] : data[..length];
            try
            {
                sizes = Conversion.GetPageSizes(pdf, password);
            }
            catch (PdfPasswordProtectedException)
            {
                return -1;
            }
            catch (PdfException)
            {
                return -2;
            }
            this.data = pdf;
            this.password = password;
            return 0;
        }

        public int GetPageCount() => sizes.Count;

        /// <summary>The page's width in PDF points (PDFium's page space: the crop box, turned by the page's rotation).</summary>
        public float GetPageWidth(int pageno) => sizes[pageno].Width;

        public float GetPageHeight(int pageno) => sizes[pageno].Height;

        public Page GetPage(int pageno)
        {
            return pageno >= 0 && pageno < sizes.Count ? new Page(this, pageno) : null;
        }

        public void Close()
        {
            data = null;
            sizes = null;
        }

        /// <summary>The page rendered upright onto a transparent background at width x height pixels.</summary>
        internal SKBitmap Render(int pageno, int width, int height)
        {
            var options = new RenderOptions { Width = width, Height = height, WithAspectRatio = false, WithAnnotations = true, BackgroundColor = SKColors.Transparent };
            return Conversion.ToImage(data, pageno, password, options);
        }
    }

    [JavaSideClass("com/lormevik/pdf/Page")]
    public sealed class Page
    {
        readonly Document document;
        readonly int pageno;

        internal Page(Document document, int pageno)
        {
            this.document = document;
            this.pageno = pageno;
        }

        /// <summary>The crop box as [left, top, right, bottom], measured from the page's top left; PDFium's page space begins at the crop box.</summary>
        public float[] GetCropBox()
        {
            return new float[] { 0f, 0f, document.GetPageWidth(pageno), document.GetPageHeight(pageno) };
        }

        /// <summary>Draws the page over the bitmap's pixels; PDF point (x, y) lands on pixel (sx * x + x0, sy * y + y0).</summary>
        public bool RenderToBmp(Android.Graphics.Bitmap bitmap, Matrix mat)
        {
            if (bitmap == null || mat == null || mat.sx == 0f || mat.sy == 0f)
                return false;
            float w = document.GetPageWidth(pageno), h = document.GetPageHeight(pageno);
            int pw = (int)Math.Round(Math.Abs(mat.sx) * w), ph = (int)Math.Round(Math.Abs(mat.sy) * h);
            if (pw <= 0 || ph <= 0)
                return false;
            int left = (int)Math.Round(mat.sx > 0 ? mat.x0 : mat.x0 + mat.sx * w);
            int top = (int)Math.Round(mat.sy < 0 ? mat.y0 + mat.sy * h : mat.y0);
            using SKBitmap image = document.Render(pageno, pw, ph);
            SKColor[] source = image.Pixels;
            int[] target = bitmap.Pixels;
            for (int j = Math.Max(0, -top); j < ph && top + j < bitmap.Height; j++)
            {
                int row = (mat.sy > 0 ? ph - 1 - j : j) * pw;
                for (int i = Math.Max(0, -left); i < pw && left + i < bitmap.Width; i++)
                {
                    int at = (top + j) * bitmap.Width + left + i;
                    target[at] = over((uint)source[row + (mat.sx < 0 ? pw - 1 - i : i)], (uint)target[at]);
                }
            }
            return true;
        }

        /// <summary>Source-over blending of two 0xAARRGGBB colours.</summary>
        static int over(uint source, uint target)
        {
            uint a = source >> 24, b = (target >> 24) * (255 - a) / 255, alpha = a + b;
            if (a == 255 || alpha == 0)
                return (int)source;
            uint result = alpha << 24;
            for (int shift = 0; shift < 24; shift += 8)
                result |= (((source >> shift) & 255) * a + ((target >> shift) & 255) * b) / alpha << shift;
            return (int)result;
        }
    }

    [JavaSideClass("com/lormevik/pdf/Matrix")]
    public sealed class Matrix
    {
        internal readonly float sx, sy, x0, y0;

        public Matrix(float sx, float sy, float x0, float y0)
        {
            this.sx = sx;
            this.sy = sy;
            this.x0 = x0;
            this.y0 = y0;
        }
    }

    [JavaSideClass("com/lormevik/pdf/Global")]
    public static class Global
    {
        /// <summary>The licence check. This stand-in holds no licence, so it accepts no key.</summary>
        public static bool Init(Context act, int licenseType, string company, string mail, string serial) => false;

        public static bool Init(Context ctx) => false;
    }
}
