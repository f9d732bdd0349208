// The PDF SDK's licence check (stubs/JavaSdk, reached through the binding): it stays in force and accepts no key.
using Android.Content;
using Com.Lormevik.Pdf;
using Xunit;

namespace MusicReader5.Tests
{
    public class JavaSdkTests
    {
        [Fact]
        public void PdfLicenceRefusesKey()
        {
            // The key the app gives at its start (LauncherActivity).
            Assert.False(Global.Init(new ContextWrapper(), 0, "Example Vendor", "licensing@vendor.example", "YOUR_PDF_LICENSE_KEY"));
            Assert.False(Global.Init(new ContextWrapper()));
        }
    }
}
