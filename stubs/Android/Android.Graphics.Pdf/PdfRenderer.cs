// Stand-in for Android.Graphics.Pdf (part of Mono.Android): the renderer opens the document with PDFsharp and counts its pages.
using Android.OS;
using Android.Runtime;
using PdfSharp.Pdf.IO;

namespace Android.Graphics.Pdf
{
    [Register("android/graphics/pdf/PdfRenderer", DoNotGenerateAcw = true)]
    public sealed class PdfRenderer : Java.Lang.Object
    {
        public PdfRenderer(ParcelFileDescriptor input)
        {
            try
            {
                using var document = PdfReader.Open(input.FileDescriptor.path, PdfDocumentOpenMode.Import);
                PageCount = document.PageCount;
            }
            catch (System.Exception e) when (!(e is Java.Lang.Exception))
            {
                throw new Java.IO.IOException("not a PDF document: " + e.Message);
            }
        }

        public int PageCount { get; }
    }
}
