// Stand-in for Android.Graphics.Pdf (part of Mono.Android); counting pages comes with the print issue.
using Android.OS;
using Android.Runtime;

namespace Android.Graphics.Pdf
{
    [Register("android/graphics/pdf/PdfRenderer", DoNotGenerateAcw = true)]
    public sealed class PdfRenderer : Java.Lang.Object
    {
        public PdfRenderer(ParcelFileDescriptor input)
        {
        }

        public int PageCount => 0;
    }
}
