using System;
using System.Linq;
using System.Collections.Generic;
using Cocos2D;
using Xunit;
namespace MusicReader5.Tests
{
    public class ScratchH8 : IClassFixture<DisplayFixture>
    {
        public ScratchH8(DisplayFixture f) { }
        [Fact]
        public void Debug()
        {
            long piece = DisplayTests.addPiece("dbg", new[] { 0, 1 });
            DisplayTests.setMode(MusicReader_Common.COMMON.UTILS.Settings.displaymode_landscape_int, MusicReader_Common.COMMON.UTILS.Settings.displaymode_one);
            DisplayTests.open(piece, 1, "1:0");
            string report = "";
            AppDomain.CurrentDomain.FirstChanceException += (s, e) =>
            {
                if (e.Exception is NullReferenceException || e.Exception is ArgumentOutOfRangeException)
                    lock (typeof(ScratchH8)) report += e.Exception.Message + "\n" + new System.Diagnostics.StackTrace(true) + "\n-----\n";
            };
            MainThreadScheduler.schedule(() => DrawingsView.enableEdit(true, true));
            System.Threading.Thread.Sleep(500);
            Host.Program.Execute("drag 500 300 700 400");
            System.Threading.Thread.Sleep(1000);
            Assert.Fail(report.Length > 6000 ? report.Substring(0, 6000) : report);
        }
    }
}
