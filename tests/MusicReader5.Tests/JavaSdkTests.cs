// Tests of the Java side of the bindings (stubs/JavaSdk) reached through the JNI stand-in: PDF rendering, the PDF licence check, the simulated pedal.
using System;
using System.Collections.Generic;
using System.IO;
using Altelor.Com.Altelorpublicsdk.Api;
using Altelor.Com.Altelorpublicsdk.Interfaces;
using Android.Content;
using Android.Graphics;
using Com.Lormevik.Pdf;
using AlteLorSimulator = JavaSdk.Altelor.AlteLorSimulator;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Xunit;

namespace MusicReader5.Tests
{
    public class JavaSdkTests
    {
        [Fact]
        public void RendersPdfPageIntoBitmap()
        {
            var pdf = new PdfDocument();
            PdfPage page = pdf.AddPage();
            page.Width = XUnit.FromPoint(200);
            page.Height = XUnit.FromPoint(300);
            using (XGraphics gfx = XGraphics.FromPdfPage(page))
                gfx.DrawRectangle(XBrushes.Black, 0, 0, 50, 50);
            var stream = new MemoryStream();
            pdf.Save(stream, false);
            stream.Capacity = (int)stream.Length + 4096;

            var d = new Document();
            Assert.Equal(0, d.OpenMem(stream.GetBuffer(), null));
            Assert.Equal(1, d.PageCount);
            Assert.Equal(200f, d.GetPageWidth(0), 0.5f);
            Assert.Equal(300f, d.GetPageHeight(0), 0.5f);

            float scale = 2f;
            var mat = new Com.Lormevik.Pdf.Matrix(scale, -scale, 0f, scale * d.GetPageHeight(0));
            Com.Lormevik.Pdf.Page p = d.GetPage(0);
            Bitmap bitmap = Bitmap.CreateBitmap(400, 600, Bitmap.Config.Argb8888);
            Array.Fill(bitmap.Pixels, unchecked((int)0xFFFFFFFF));
            Assert.True(p.RenderToBmp(bitmap, mat));
            Assert.Equal(new[] { 0f, 0f, 200f, 300f }, p.GetCropBox());

            Func<int, int, uint> pixel = (x, y) => (uint)bitmap.Pixels[y * bitmap.Width + x];
            Assert.Equal(0xFF000000u, pixel(10, 10));
            Assert.Equal(0xFF000000u, pixel(95, 95));
            Assert.Equal(0xFFFFFFFFu, pixel(105, 50));
            Assert.Equal(0xFFFFFFFFu, pixel(50, 105));
            Assert.Equal(0xFFFFFFFFu, pixel(390, 590));
            p.Dispose();
            d.Close();

            Assert.True(new Document().OpenMem(new byte[] { 1, 2, 3, 0, 0 }, null) < 0);
        }

        [Fact]
        public void PdfLicenceRefusesKey()
        {
            Assert.False(Global.Init(new ContextWrapper(), 0, "Example Vendor", "licensing@vendor.example", "YOUR_PDF_LICENSE_KEY"));
            Assert.False(Global.Init(new ContextWrapper()));
            Global.GInkColor = 0x123456;
            Assert.Equal(0x123456, Global.GInkColor);
        }

        [Fact]
        public void ScannedPedalReachesManagedCallback()
        {
            Environment.SetEnvironmentVariable("MUSICREADER_PEDALS", "BT200=00:11:22:33:44:55=Test Pedal;PED=66:77:88:99:AA:BB=Other");
            var callback = new PedalCallback();
            var api = new Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI(new ContextWrapper(), Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type.Bt200, callback);
            Assert.Equal("BT200", api.GetType().Name());
            Assert.Equal(7, Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type.Values().Length);

            api.StartScan();
            Assert.Equal(new[] { "scanning", "found 00:11:22:33:44:55 Test Pedal" }, callback.Calls);

            api.ConnectToDevice(callback.Found);
            Assert.True(api.IsConnected);
            Assert.Equal("connected 00:11:22:33:44:55", callback.Calls[^1]);
            Assert.True(AlteLorSimulator.press(3) >= 1);
            Assert.Equal("event 3", callback.Calls[^1]);
            api.GetBatteryLevel();
            Assert.Equal("battery 100", callback.Calls[^1]);

            api.Disconnect();
            Assert.False(api.IsConnected);
            Assert.Equal("disconnected", callback.Calls[^1]);
            AlteLorSimulator.press(1);
            Assert.Equal("disconnected", callback.Calls[^1]);
        }

        class PedalCallback : Java.Lang.Object, IAlteLorCallback
        {
            public readonly List<string> Calls = new List<string>();
            public AlteLorDevice Found;

            public void BatteryLevel(int p0) => Calls.Add("battery " + p0);
            public void ChargeState(Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState p0) => Calls.Add("charge " + p0.Name());
            public void DeviceConnected(AlteLorDevice p0) => Calls.Add("connected " + p0.MacAddress);
            public void DeviceDisconnected() => Calls.Add("disconnected");
            public void Error(int p0) => Calls.Add("error " + p0);
            public void Scanning() => Calls.Add("scanning");

            public void DeviceFound(AlteLorDevice p0, bool p1)
            {
                Found = p0;
                Calls.Add("found " + p0.MacAddress + " " + p0.Name);
            }

            public void Event(bool p0, bool p1, bool p2, bool p3, bool p4, bool p5)
            {
                Calls.Add("event " + (Array.IndexOf(new[] { p0, p1, p2, p3, p4, p5 }, true) + 1));
            }
        }
    }
}
