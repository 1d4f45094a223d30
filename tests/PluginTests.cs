/*
 * Each test scripts one plug-in session through the shared harness `h`: `Configure` and
 * `ConfigureFile` seed setting files, `Run` starts the host and executes the given steps in order,
 * and `Setting`, `Log` and `Output` are read back afterwards to check what the plug-in wrote. Many
 * tests call `Run` several times so that a later session starts from the files an earlier one left
 * behind. One test adds skin and language files to the install folder and removes them in a
 * `finally` block, so later tests find only the files that were there before.
 */
using System;
using System.IO;
using Xunit;
using static NaviRunner.Tests.Harness;

namespace NaviRunner.Tests
{
    // The plug-in in the host, its settings and its log.
    public class PluginTests : HostTests
    {
        [Fact]
        public void FirstStartWritesTheDefaultConfigAndAnOlderVersionIsWrittenAnew()
        {
            string written = "";
            // The first step reads the config file while the host is still running, so this checks
            // the default file written at the first start.
            h.Run(() => written = File.ReadAllText(h.ConfigPath));
            Assert.Contains("<CONFIG_VERSION>3</CONFIG_VERSION>", written);
            Assert.Contains("<_iGO8_EXE_PATH></_iGO8_EXE_PATH>", written);

            h.Configure("_iGO8_BUTTON_X=77");
            h.Run();
            Assert.Equal("77", h.Setting("_iGO8_BUTTON_X"));

            // With an older CONFIG_VERSION the stored value 77 is not kept: the file is rewritten
            // with version 3 and `_iGO8_BUTTON_X` goes back to 0.
            h.Configure("CONFIG_VERSION=2", "_iGO8_BUTTON_X=77");
            h.Run();
            Assert.Equal("3", h.Setting("CONFIG_VERSION"));
            Assert.Equal("0", h.Setting("_iGO8_BUTTON_X"));
        }

        [Fact]
        public void InitTakesTheHostSkinAndLanguageWhereThePluginHasThemElseTheFallbacks()
        {
            string host = h.Data + "Centrafuse/config.xml";
            h.Configure("SKIN=Gone", "APPLANG=Gone");
            h.Run();
            Assert.Equal("Aura", h.Setting("SKIN"));
            Assert.Equal("English", h.Setting("APPLANG"));

            // The host asks for Night and German, but the plug-in has neither installed here, so
            // its own settings stay on the fallbacks Aura and English.
            h.ConfigureFile(host, "SKIN=Night", "APPLANG=German");
            h.Run();
            Assert.Equal("Aura", h.Setting("SKIN"));
            Assert.Equal("English", h.Setting("APPLANG"));

            bool running = false;
            h.Configure("SKIN=Gone", "APPLANG=Gone", "_iGO8_EXE_PATH=" + Exe);
            // The second step runs after the click and records whether the process started from
            // `Exe` is still alive at that point.
            h.Run(() => Click("Host", "Navi Runner"), () => running = !h.Igo8.HasExited);
            Assert.Equal("Onyx WS Night", h.Setting("SKIN"));
            Assert.Equal("English", h.Setting("APPLANG"));
            Assert.True(running);
        }

        [Fact]
        public void ShowLaysThePluginOutFromItsSettings()
        {
            int height = 0;
            h.Configure("_iGO8_FULLSCREEN=False");
            // With only fullscreen off, the plug-in is laid out 395 high; hiding the left and
            // bottom panels in the next run gives 480.
            h.Run(() => Click("Host", "Navi Runner"), () => height = h.Plugin.Height);
            Assert.Equal(395, height);

            h.Configure("_iGO8_EXE_PATH=" + Exe, "_iGO8_FULLSCREEN=False", "_iGO8_LP_SHOW=False", "_iGO8_BP_SHOW=False");
            // A tap at 70,200 on the plug-in shows up in the stub's output as "iGO8 down 40,100",
            // so the point is passed on translated.
            h.Run(() => Click("Host", "Navi Runner"), () => { height = h.Plugin.Height; Tap(h.Plugin, 70, 200); });
            Assert.Equal(480, height);
            Assert.Contains("iGO8 down 40,100", h.Output);
        }

        [Fact]
        public void SettingsChangeEverySettingAndOkWritesThemAfterTheConfirm()
        {
            string count = "", unconfirmed = "";
            h.Run(() => Click("Host", "Settings"),
                  () => Click("Setup", "BUTTON1"),
                  () => { Find("Input", "TEXT").Text = Exe; Click("Input", "OK"); },
                  () => Click("Setup", "BUTTON1"),
                  () => { Find("Input", "TEXT").Text = "typo"; Click("Input", "CANCEL"); },
                  () => { Click("Setup", "BUTTON5"); Click("Setup", "BUTTON6"); Click("Setup", "BUTTON7"); Click("Setup", "BUTTON8"); },
                  () => Click("Setup", "FORWARD"),
                  () => Click("Setup", "BUTTON1"),
                  () => { count = Find("ListDlg", "LBLLISTCOUNT").Text; Click("ListDlg", "BTNDOWN"); },
                  () => { count += " " + Find("ListDlg", "LBLLISTCOUNT").Text; Click("ListDlg", "BTNLOAD"); },
                  () => Click("Setup", "BUTTON2"),
                  () => { Click("ListDlg", "BTNDOWN"); Click("ListDlg", "BTNCLOSE"); },
                  () => Click("Setup", "FORWARD"),
                  () => Click("Setup", "BUTTON1"),
                  () => { Click("ListDlg", "BTNDOWN"); Click("ListDlg", "BTNUP"); Click("ListDlg", "BTNLOAD"); },
                  () => Click("Setup", "FORWARD"),
                  () => { Click("Setup", "BUTTON5"); Click("Setup", "BUTTON6"); Click("Setup", "BUTTON7"); Click("Setup", "BUTTON8"); },
                  () => Click("Setup", "OK"),
                  () => Click("Confirm", "CANCEL"),
                  () => { unconfirmed = h.Setting("_iGO8_FULLSCREEN"); Click("Setup", "OK"); },
                  () => Click("Confirm", "OK"));
            Assert.Equal("1/15 15/15", count);
            Assert.Equal("True", unconfirmed);
            Assert.Equal(Exe, h.Setting("_iGO8_EXE_PATH"));
            foreach (string name in new[] { "_iGO8_FULLSCREEN", "_iGO8_LP_SHOW", "_iGO8_RP_SHOW", "_iGO8_BP_SHOW", "_iGO8_SOUND_MUTE" }) Assert.Equal("False", h.Setting(name));
            foreach (string name in new[] { "LOGEVENTS", "_iGO8_EXE_ONSTATRTUP", "_iGO8_WND_BTN_SHOW" }) Assert.Equal("True", h.Setting(name));
            Assert.Equal("14 2 0", h.Setting("_iGO8_LP_BTN1") + " " + h.Setting("_iGO8_LP_BTN2") + " " + h.Setting("_iGO8_RP_BTN1"));
            Assert.Contains("Loaded settings", h.Log);

            // The value holds an entity-like sequence and must be saved back exactly as typed, not
            // decoded.
            h.Configure("_iGO8_EXE_PATH=O&#39;Brien");
            h.Run(() => Click("Host", "Settings"), () => Click("Setup", "BUTTON1"), () => Click("Input", "OK"), () => Click("Setup", "OK"), () => Click("Confirm", "OK"));
            Assert.Equal("O&#39;Brien", h.Setting("_iGO8_EXE_PATH"));
        }

        [Fact]
        public void SettingsCancelWritesNothing()
        {
            // Fullscreen is toggled and then cancelled, so the stored value keeps its default of
            // True.
            h.Run(() => Click("Host", "Settings"), () => { Click("Setup", "BUTTON5"); Click("Setup", "CANCEL"); });
            Assert.Equal("True", h.Setting("_iGO8_FULLSCREEN"));
        }

        [Fact]
        public void UpdateLanguageSkinWritesOnlyOnesThatExist()
        {
            string skins = Install + "plugins/NaviRunner/Skins/", languages = Install + "plugins/NaviRunner/Languages/";
            Directory.CreateDirectory(skins + "Night");
            // Copies of the Aura skin and the English language are made so that Night and German
            // exist on disk.
            File.Copy(skins + "Aura/skin.xml", skins + "Night/skin.xml", true);
            File.Copy(languages + "English.xml", languages + "German.xml", true);
            try
            {
                h.Run(() =>
                {
                    h.ConfigureFile(h.Data + "Centrafuse/config.xml", "SKIN=Night", "APPLANG=German");
                    h.Plugin.CF_pluginUpdateLanguageSkin("German", "Night");
                }, () =>
                {
                    // Neither of these names exists, so this second update must leave the Night
                    // and German values from the first step in place.
                    h.ConfigureFile(h.Data + "Centrafuse/config.xml", "SKIN=Nope", "APPLANG=Klingon");
                    h.Plugin.CF_pluginUpdateLanguageSkin("Klingon", "Nope");
                });
                Assert.Equal("Night", h.Setting("SKIN"));
                Assert.Equal("German", h.Setting("APPLANG"));
            }
            finally
            {
                // The copies are removed even when an assertion fails, so the next test again
                // finds only the files that were there before.
                Directory.Delete(skins + "Night", true);
                File.Delete(languages + "German.xml");
            }
        }

        [Fact]
        public void HostCallsAreLoggedOnlyWhenLogEventsIsOn()
        {
            foreach (string on in new[] { "True", "False" })
            {
                h.Configure("LOGEVENTS=" + on);
                // The log is deleted before each pass, so lines written while logging was on
                // cannot make the off pass fail.
                File.Delete(h.Data + "Centrafuse/plugins/NaviRunner/NaviRunner.log");
                h.Run(() =>
                {
                    h.Plugin.CF_pluginCommand("GO", "a", "b");
                    h.Plugin.CF_pluginData("ASK", "c");
                    h.Plugin.CF_pluginPause();
                    h.Plugin.CF_pluginResume();
                });
                foreach (string line in new[] { "CF_pluginCommand: GO a, b", "CF_pluginData: ASK c", "CF_pluginPause", "CF_pluginResume" })
                {
                    // Each host call must appear in the log exactly when LOGEVENTS is True.
                    Assert.Equal(on == "True", h.Log.Contains(line));
                }
            }
        }
    }
}
