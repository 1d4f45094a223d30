using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;
using static NaviRunner.Tests.Harness;

namespace NaviRunner.Tests
{
    // iGO8 inside the plug-in, driven from the host.
    public class Igo8Tests : HostTests
    {
        /// <summary>
        /// One pixel, the image's top-left, stands for the whole image and is compared against a
        /// pixel sampled where that image is drawn.
        /// </summary>
        private static int ColourOf(string image)
        {
            using (Bitmap icon = new Bitmap(Install + image)) return icon.GetPixel(0, 0).ToArgb();
        }

        [Fact]
        public void ShowingStartsIgo8WithItsFrameAndButtonOnlyWithAnExePath()
        {
            int frame = 0, button = 0, background = 0;
            // The first run has no exe path set, so the plug-in shows only its background image
            // and logs why iGO8 did not start.
            h.Configure("LOGEVENTS=True");
            h.Run(() => Click("Host", "Navi Runner"), () => background = Pixel(h.Plugin, 400, 300).ToArgb());
            Assert.Equal(ColourOf("plugins/NaviRunner/Skins/Aura/HelloWorld_off.png"), background);
            Assert.Contains("iGO8 not started: no iGO8 exe path set", h.Log);

            // A path to a missing file asserts nothing; the run only has to end without an
            // exception, since Run rethrows step and thread errors.
            h.Configure("_iGO8_EXE_PATH=" + Exe + ".gone");
            h.Run(() => Click("Host", "Navi Runner"));

            h.Configure("_iGO8_EXE_PATH=" + Exe);
            // With a working exe, the screen's middle must show iGO8's frame, and 10,10 the
            // fullscreen button image.
            h.Run(() => Click("Host", "Navi Runner"), () => { frame = Pixel(h.Plugin, 400, 300).ToArgb(); button = Pixel(h.Plugin, 10, 10).ToArgb(); });
            Assert.Equal(Color.DarkGreen.ToArgb(), frame);
            Assert.Equal(ColourOf("plugins/NaviRunner/Skins/Aura/button_1_trs.png"), button);
        }

        [Fact]
        public void MissingPluginImagesStartNothing()
        {
            // A skin folder holding only skin.xml and no images makes the plug-in files check
            // fail. The folder is deleted in finally so it does not stay in the install folder.
            string skin = Install + "plugins/NaviRunner/Skins/Bare/";
            Directory.CreateDirectory(skin);
            File.Copy(Install + "plugins/NaviRunner/Skins/Aura/skin.xml", skin + "skin.xml", true);
            try
            {
                h.Configure("_iGO8_EXE_PATH=" + Exe, "LOGEVENTS=True");
                // The skin is chosen in the host's own config, not in the plug-in's.
                h.ConfigureFile(h.Data + "Centrafuse/config.xml", "SKIN=Bare");
                // igo8_proc stays null because igo8_start returns before it creates any process.
                h.Run(() => Click("Host", "Navi Runner"), () => Assert.Null(h.Igo8));
                Assert.Contains("iGO8 not started: plug-in files missing", h.Log);
            }
            finally
            {
                Directory.Delete(skin, true);
            }
        }

        [Fact]
        public void ShortTapOnTheButtonGoesHomeAndLongPressSwitchesToWindowedWithPanels()
        {
            int panel = 0, phone = 0;
            h.Configure("_iGO8_EXE_PATH=" + Exe);
            // The tap at 10,10 gives GOTOPLUGINHOME. The press that follows is held through four
            // empty steps, five 250 ms intervals or 1.25 s between Down and Up, and it leaves the
            // plug-in windowed, with the left panel at 50,97 and the phone icon at 50,140.
            h.Run(() => Click("Host", "Navi Runner"), () => Tap(h.Plugin, 10, 10), () => Mouse(h.Plugin, Down, 10, 10),
                  () => { }, () => { }, () => { }, () => { }, () => Mouse(h.Plugin, Up, 10, 10),
                  () => { panel = Pixel(h.Plugin, 50, 97).ToArgb(); phone = Pixel(h.Plugin, 50, 140).ToArgb(); });
            Assert.Equal("FULLSCREENTOGGLE\nGOTOPLUGINHOME\nFULLSCREENTOGGLE\n", h.Output.Replace("\r", ""));
            Assert.Equal("False", h.Setting("_iGO8_FULLSCREEN"));
            Assert.Equal(ColourOf("plugins/NaviRunner/Skins/Aura/l_panel.png"), panel);
            Assert.Equal(ColourOf("Skins/Aura/icons/phone.png"), phone);
        }

        [Fact]
        public void DraggedButtonPlaceIsSavedAndIgo8EndsWhenThePluginCloses()
        {
            int id = 0;
            h.Configure("_iGO8_EXE_PATH=" + Exe);
            // The button is dragged to 300,200 and then to 795,470, and neither drag may print a
            // toggle. The saved place of 768,448 sits 32 pixels in from the right and bottom of
            // the 800 by 480 screen, short of the drop point.
            h.Run(() => Click("Host", "Navi Runner"),
                  () => { id = h.Igo8.Id; Mouse(h.Plugin, Down, 10, 10); Mouse(h.Plugin, Move, 300, 200); Mouse(h.Plugin, Up, 300, 200); },
                  () => { Mouse(h.Plugin, Down, 300, 200); Mouse(h.Plugin, Move, 795, 470); Mouse(h.Plugin, Up, 795, 470); });
            Assert.DoesNotContain("FULLSCREENTOGGLE", h.Output);
            Assert.Equal("768", h.Setting("_iGO8_BUTTON_X"));
            Assert.Equal("448", h.Setting("_iGO8_BUTTON_Y"));
            Assert.Equal("True", h.Setting("_iGO8_FULLSCREEN"));
            // GetProcessById throws ArgumentException when no process has the id, which shows iGO8
            // ended once the host closed the plug-in.
            Assert.Throws<ArgumentException>(() => Process.GetProcessById(id));
        }

        [Fact]
        public void TapOnTheWindowedButtonReturnsToFullScreen()
        {
            h.Configure("_iGO8_EXE_PATH=" + Exe, "_iGO8_FULLSCREEN=False", "_iGO8_WND_BTN_SHOW=True");
            // With _iGO8_WND_BTN_SHOW set, the tap at 210,210 has to land on the windowed button
            // for full screen to be saved again.
            h.Run(() => Click("Host", "Navi Runner"), () => Tap(h.Plugin, 210, 210));
            Assert.Equal("True", h.Setting("_iGO8_FULLSCREEN"));
        }

        [Fact]
        public void TapInTheAppAreaReachesIgo8AtTheScaledPoint()
        {
            h.Configure("_iGO8_EXE_PATH=" + Exe);
            h.Run(() => Click("Host", "Navi Runner"), () => Tap(h.Plugin, 400, 200));
            Assert.Contains("iGO8 down 200,100\niGO8 up 200,100\n", h.Output.Replace("\r", ""));

            h.Configure("_iGO8_FULLSCREEN=False");
            h.Run(() => Click("Host", "Navi Runner"), () => Tap(h.Plugin, 400, 200));
            // Windowed, the same tap reaches iGO8 at y 121 instead of 100, so the app area's
            // offset and scale differ from full screen.
            Assert.Contains("iGO8 down 200,121", h.Output);
        }

        [Fact]
        public void PanelButtonSendsItsActionAndAnEmptyOneNothing()
        {
            // The third left slot is set to entry 0. The tap at 50,140 must print TELEPHONE, and
            // the tap at 50,240, on the emptied slot, must print nothing.
            h.Configure("_iGO8_EXE_PATH=" + Exe, "_iGO8_FULLSCREEN=False", "_iGO8_LP_BTN3=0");
            h.Run(() => Click("Host", "Navi Runner"), () => Tap(h.Plugin, 50, 140), () => Tap(h.Plugin, 50, 240));
            Assert.Equal("FULLSCREENTOGGLE\nTELEPHONE\n", h.Output.Replace("\r", ""));
        }

        [Fact]
        public void SoundHookShowsTheVolume()
        {
            h.Run(() =>
            {
                // igo8_sound_delegate is a public static field. Calling it with true and then
                // false must show the volume up and then down, with no iGO8 configured or running.
                Delegate sound = (Delegate)h.Plugin.GetType().GetField("igo8_sound_delegate").GetValue(null);
                sound.DynamicInvoke(true);
                sound.DynamicInvoke(false);
            });
            Assert.Equal("VOLUME_UP_SHOW\nVOLUME_DOWN_SHOW\n", h.Output.Replace("\r", ""));
        }

        [Fact]
        public void Igo8ExitingGoesHomeAndShowingAgainStartsItAgain()
        {
            h.Configure("_iGO8_EXE_PATH=" + Exe);
            // After the kill, Exited must send the plug-in home, and the tap that follows reaches
            // no iGO8. Showing again restarts iGO8, and its tap at 420,220 maps to 210,110.
            h.Run(() => Click("Host", "Navi Runner"), () => h.Igo8.Kill(), () => Tap(h.Plugin, 400, 200),
                  () => Click("Host", "Navi Runner"), () => Tap(h.Plugin, 420, 220));
            Assert.Equal("GOTOPLUGINHOME\niGO8 down 210,110\niGO8 up 210,110\n", h.Output.Replace("\r", ""));

            // A kill followed by the host closing must not log an error from igo8_close_all.
            h.Run(() => Click("Host", "Navi Runner"), () => h.Igo8.Kill());
            Assert.DoesNotContain("igo8_close_all", h.Errors);
        }

        [Fact]
        public void StartupSettingStartsIgo8AtInit()
        {
            h.Configure("_iGO8_EXE_PATH=" + Exe, "_iGO8_EXE_ONSTATRTUP=True");
            bool running = false;
            int id = 0, frame = 0;
            // The first step runs before any click, so iGO8 must already be running from init. The
            // id staying the same after showing means showing did not start a second process.
            h.Run(() => { running = !h.Igo8.HasExited; id = h.Igo8.Id; }, () => Click("Host", "Navi Runner"),
                  () => { frame = Pixel(h.host, 400, 300).ToArgb(); running &= h.Igo8.Id == id; });
            Assert.True(running);
            Assert.Equal(Color.DarkGreen.ToArgb(), frame);
        }
    }
}
