using System;
using System.IO;
using System.Drawing;
using Xunit;
using static NaviRunner.Tests.Harness;

namespace NaviRunner.Tests
{
    public class Igo8Tests : IDisposable
    {
        private readonly Harness h = new Harness();

        public void Dispose() { h.Dispose(); }

        [Fact]
        public void ShowStartsIgo8AndDrawsItsFrameAndTheButton()
        {
            h.Configure("_iGO8_EXE_PATH=" + Exe);
            Color frame = Color.Empty, button = Color.Empty;
            h.Run(() => Click("Host", "Navi Runner"),
                  () => { }, () => { frame = Pixel(h.Plugin, 400, 300); button = Pixel(h.Plugin, 10, 10); Tap(h.Plugin, 400, 200); },
                  () => { });
            Assert.Equal(Color.DarkGreen.ToArgb(), frame.ToArgb());
            Assert.Equal(Color.FromArgb(0xff, 0x80, 0).ToArgb(), button.ToArgb());
            Assert.Contains("iGO8 down 200,100", h.Output);
        }
    }
}
