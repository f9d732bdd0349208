// Tests of what the app hands to other parts of the device: a print job through PrintDocumentAdapter, and the
// web file picker's result (MyWebChromeClient.OnShowFileChooser -> MRActivity.OnActivityResult) answered by the host.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Webkit;
using COMMON.UI.Browser;
using PdfSharp.Pdf;
using Xunit;
using Uri = Android.Net.Uri;

namespace MusicReader5.Tests
{
    public class DeviceTests
    {
        public DeviceTests()
        {
            Host.Program.Start(null);
            waitFor(() => MRActivity.instance is MRActivity);
        }

        static void waitFor(Func<bool> condition) => TestHome.waitUntil(condition, 60, null);

        static string pdf(string path, int pages)
        {
            var document = new PdfDocument();
            for (int i = 0; i < pages; i++)
                document.AddPage();
            document.Save(path);
            return path;
        }

        [Fact]
        public void PrintJobGetsThePageCountAndTheBytes()
        {
            string outbox = Path.Combine(TestHome.Folder, "outbox-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MUSICREADER_OUTBOX", outbox);
            string file = pdf(Path.Combine(TestHome.Folder, "print.pdf"), 4);
            var printer = (Android.Print.PrintManager)MRActivity.instance.GetSystemService(Android.Content.Context.PrintService);
            printer.Print("test job", new MiraLix.PrintDocumentAdapter(MRActivity.instance, new Java.IO.File(file)), null);
            waitFor(() => Directory.Exists(outbox) && Directory.GetFiles(outbox, "*.txt").Length == 1);
            string[] job = File.ReadAllLines(Directory.GetFiles(outbox, "*.txt").Single());
            Assert.Contains("print job: test job", job);
            Assert.Contains("pages: 4", job);
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(job.Single(l => l.StartsWith("file: ")).Substring(6)));
        }

        [Fact]
        public void FileInputGetsTwoPickedFilesOrNothingOnCancel()
        {
            string drive = Path.Combine(TestHome.Folder, "Drive");
            Directory.CreateDirectory(drive);
            string onDrive = pdf(Path.Combine(drive, "drive.pdf"), 2), local = pdf(Path.Combine(TestHome.Folder, "local.pdf"), 1);

            var input = new FileInput();
            Assert.True(new MyWebChromeClient().OnShowFileChooser(null, input, new Params()));
            Host.Program.Execute("pick content://com.google.android.apps.docs.storage/document/Drive%2Fdrive.pdf \"" + local + "\"");
            var uris = Java.Interop.JavaVM.FromHandle(input.Values.Single().Handle) as Uri[];
            Assert.Equal(2, uris.Length);
            Assert.Equal(Path.Combine(FolderConfig.getTempFolder(), "drive.pdf"), uris[0].Path);
            Assert.Equal(File.ReadAllBytes(onDrive), File.ReadAllBytes(uris[0].Path));
            Assert.Equal(local, uris[1].Path);

            input = new FileInput();
            Assert.True(new MyWebChromeClient().OnShowFileChooser(null, input, new Params()));
            Host.Program.Execute("pick cancel");
            Assert.Null(input.Values.Single());
        }

        sealed class FileInput : Java.Lang.Object, IValueCallback
        {
            public readonly System.Collections.Generic.List<Java.Lang.Object> Values = new System.Collections.Generic.List<Java.Lang.Object>();

            public void OnReceiveValue(Java.Lang.Object value) => Values.Add(value);
        }

        sealed class Params : WebChromeClient.FileChooserParams
        {
        }
    }
}
