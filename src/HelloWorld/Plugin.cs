/*
 * Runs as a Centrafuse GUI plugin. It keeps its settings in an XML file under the user's local
 * application data. It checks the skin and language against the host, sizes its window from the
 * skin's dimensions, and draws side and bottom panels that are left out of the usable area. A
 * floating button receives window mouse messages through the static delegate igo8_mouse_handler:
 * it can be dragged, tapped or long-pressed to switch between fullscreen and windowed layouts, and
 * each switch is saved and re-laid out through ScalePlugin. The host calls them in this order: the
 * constructor first (it creates the config), then CF_pluginInit (LoadSettings, then igo8_init),
 * then CF_pluginShow (which starts the run if not yet started), and last CF_pluginClose, which
 * tears down the process, hooks and drawing objects.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Resources;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Xml;
using System.Web;
using Microsoft.Win32;
using centrafuse.Plugins;
using RECT = centrafuse.Plugins.Win32.RECT;

namespace HelloWorld
{
    public partial class HelloWorld : CFPlugin
    {
        /// <summary>
        /// AddConfigXml rewrites any config whose CONFIG_VERSION is below this value, so a stored
        /// version of 2 causes the whole file to be replaced with defaults.
        /// </summary>
        private const int c_igo8_config_version = 3;
        /// <summary>
        /// Height of the bottom panel in unscaled skin pixels. When the bottom panel is shown,
        /// ScalePlugin multiplies it by igo8_skin_sf_y (85 * 1.5 = 127) and subtracts the result
        /// from both layout rectangles.
        /// </summary>
        private const int c_igo8_bp_height = 85;
        /// <summary>
        /// Press-duration threshold in milliseconds. In fullscreen, a release after more than 1000
        /// ms switches to windowed mode, and a shorter press sends the host to the plugin home.
        /// </summary>
        private const double c_igo8_presstime = 1000; //[ms]  1 Sec.
        /// <summary>
        /// Static so it can be shared without an instance. The constructor builds it and WriteLog
        /// passes it to the host's module log.
        /// </summary>
        public static string LogFilePath;

        /// <summary>
        /// Signature (message id, x, y) matched by igo8_mouse_handler, which returns 0 for the
        /// messages it acts on and 1 for all others.
        /// </summary>
        public delegate int my_delegate(int p0, int p1, int p2);
        /// <summary>
        /// Assigned in the constructor. Because the field is static, the delegate object stays
        /// reachable for the life of the type rather than only as long as some caller holds it.
        /// </summary>
        public static my_delegate mouse_hook_delegate;

        /// <summary>
        /// Parameterless delegate that the constructor binds to igo8_thread.
        /// </summary>
        public delegate void my_delegate_thread();
        public static my_delegate_thread igo8_thread_delegate;

        /// <summary>
        /// Takes one bool marshaled as a single unmanaged byte (U1). The constructor binds it to
        /// igo8_sound_handler, where true maps to volume up and false to volume down.
        /// </summary>
        public delegate void my_delegate_sound([MarshalAs(UnmanagedType.U1)] bool p0);
        public static my_delegate_sound igo8_sound_delegate;
        // Plugin specific
        private string PluginName;
        /// <summary>
        /// Relative path "plugins/NaviRunner/". Skins and languages are resolved against it from
        /// the working directory, and it is also appended to LocalApplicationData/Centrafuse/ to
        /// locate the config file.
        /// </summary>
        private string PluginPath;
        private string PluginPathSkins;
        private string PluginPathLanguages;
        private string PluginPathIcons;
        private string ConfigurationFile;
        private string ConfigSection;
        /// <summary>
        /// Prefix that TranslateText puts in front of a key to form the XPath into the loaded
        /// language file.
        /// </summary>
        private string LanguageSection;
        private string LogFile;
        private int ImageFolderIndex;
        private int ImageEmptyIndex;
        private string language;
        /// <summary>
        /// Set by igo8_init: true only when _iGO8_EXE_PATH in the config is non-empty.
        /// </summary>
        private bool igo8_config_ok;
        /// <summary>
        /// Cleared by igo8_init and igo8_close_all. CF_pluginShow calls igo8_start while it is
        /// false, and igo8_mouse_panel_handler ignores clicks until it is true.
        /// </summary>
        private bool igo8_start_fl;
        /// <summary>
        /// ScalePlugin sets this after recomputing the layout rectangles, marking that the back
        /// buffer built by igo8_prepare_bb no longer matches the current size.
        /// </summary>
        private bool igo8_prepare_bb_fl;
        private IntPtr _Handle = IntPtr.Zero;
        private IntPtr window = IntPtr.Zero;
        /// <summary>
        /// Drawing surface obtained from the plugin window handle. igo8_prepare_bb creates it and
        /// both igo8_prepare_bb and igo8_close_all dispose it.
        /// </summary>
        private Graphics g = null;
        /// <summary>
        /// Graphics that draws into igo8_bb_bitmap, the back buffer sized to igo8_skin_rect.
        /// </summary>
        private Graphics bb = null;
        private bool igo8_plugin_files_ok;
        /// <summary>
        /// Chooses which coordinate pair is active: igo8_button_x/y in fullscreen,
        /// igo8_button_wnd_x/y in windowed mode. It also chooses how ScalePlugin sizes the window.
        /// </summary>
        private bool igo8_fullscreen;
        /// <summary>
        /// In windowed mode the mouse handler only reacts when this is true. In fullscreen the
        /// button is always active.
        /// </summary>
        private bool igo8_wnd_show_button;
        private bool igo8_sound_mute;
        private bool igo8_run_on_startup;
        private bool igo8_lp_show;
        private bool igo8_rp_show;
        private bool igo8_bp_show;
        /// <summary>
        /// Ratios taken from pluginSkinReader. They convert unscaled skin pixels to screen pixels
        /// for layout rectangles, hit boxes and panel buttons.
        /// </summary>
        private double igo8_skin_sf_x;
        private double igo8_skin_sf_y;
        /// <summary>
        /// Offset of the pointer from the button's top-left corner at press time, so the button
        /// keeps its grab point while dragged.
        /// </summary>
        private int igo8_button_drag_x;
        private int igo8_button_drag_y;
        /// <summary>
        /// Whole skin area in screen pixels, minus the bottom panel when that panel is shown in
        /// windowed mode. The back buffer and the window bounds use this size.
        /// </summary>
        private RECT igo8_skin_rect;
        /// <summary>
        /// Area left for the application after the panels are removed. The button is clamped to it,
        /// and calc_scale_factor divides its size by igo8_dx/igo8_dy.
        /// </summary>
        private RECT igo8_app_rect;
        /// <summary>
        /// Divisors for calc_scale_factor. Zero means the size is unknown and the scale falls back
        /// to 1. igo8_close_all resets both to 0, and igo8_prepare_bb sizes im from them.
        /// </summary>
        private int igo8_dx;
        private int igo8_dy;
        /// <summary>
        /// Ratios of the app rectangle to igo8_dx/igo8_dy, recomputed by calc_scale_factor after
        /// each layout.
        /// </summary>
        private float igo8_scale_x;
        private float igo8_scale_y;
        private Thread igo8_thread_obj;
        private string igo8_exe_path;
        private string igo8_wnd_name;
        /// <summary>
        /// Button image loaded by igo8_init. Its width and height become igo8_button_dx/dy.
        /// </summary>
        private Bitmap igo8_bitmap;
        private Bitmap igo8_lp_bitmap;
        private Bitmap igo8_rp_bitmap;
        private Bitmap igo8_bb_bitmap;
        /// <summary>
        /// 24-bit RGB bitmap of igo8_dx by igo8_dy pixels, recreated by igo8_prepare_bb.
        /// </summary>
        private Bitmap im = null;
        /// <summary>
        /// Fullscreen button position (top-left). It is loaded from _iGO8_BUTTON_X/Y, clamped by
        /// ScalePlugin and saved by igo8_save_settings.
        /// </summary>
        private int igo8_button_x;
        private int igo8_button_y;
        /// <summary>
        /// Windowed-mode button position, kept separately so each layout remembers where the button
        /// was left.
        /// </summary>
        private int igo8_button_wnd_x;
        private int igo8_button_wnd_y;
        /// <summary>
        /// Unscaled button size from button_1_trs.png. Hit tests multiply it by the skin factors,
        /// while clamping uses the unscaled halves. It stays 0 if the image is missing.
        /// </summary>
        private int igo8_button_dx;
        private int igo8_button_dy;
        /// <summary>
        /// Set on a press that starts inside the button. While it is set, every message goes to the
        /// button even when the pointer leaves its box.
        /// </summary>
        private bool igo8_button_pressed;
        /// <summary>
        /// Set once a press has moved more than 5 px, turning it into a drag. The release then does
        /// not count as a click.
        /// </summary>
        private bool igo8_button_ignore;
        private int igo8_debug_ctr;
        private Process igo8_proc;
        /// <summary>
        /// Press and release timestamps. Their difference decides a short versus a long press in
        /// fullscreen.
        /// </summary>
        private DateTime igo8_btn_down_time;
        private DateTime igo8_btn_up_time;
        /// <summary>
        /// Catalog of panel actions indexed by the numbers stored in _iGO8_LP_BTNn/_iGO8_RP_BTNn.
        /// igo8_init fills entries 0–14 out of 100.
        /// </summary>
        private c_igo8_panel_button[] igo8_buttons_var;
        /// <summary>
        /// Eight panel slots. Indices 0–3 are the left panel buttons 1–4 and indices 4–7 are the
        /// right panel buttons 1–4. Each holds a catalog index and a screen hit rectangle.
        /// </summary>
        private c_igo8_button[] igo8_buttons;

        /// <summary>
        /// Sets fixed names and paths, default state, the static delegates and the host flags, then
        /// makes sure the config file exists. If any step throws, the finally block disposes the
        /// plugin and the exception still propagates, because there is no catch.
        /// </summary>
        public HelloWorld()
        {
            bool jobDone = false;

            try
            {
                // Feeds every path, XPath prefix and the log file name. Changing it moves the
                // config directory and the skin lookups.
                PluginName = "NaviRunner";
                PluginPath = @"plugins/" + PluginName + @"/";
                PluginPathSkins = PluginPath + @"Skins/";
                PluginPathLanguages = PluginPath + @"Languages/";
                PluginPathIcons = PluginPath + @"Icons/";
                ConfigurationFile = "config.xml";
                ConfigSection = "/APPCONFIG/";
                LanguageSection = "/APPLANG/" + PluginName + "/";
                LogFile = PluginName + ".log";
                ImageFolderIndex = 0;
                ImageEmptyIndex = 1;

                // For example <LocalAppData>/Centrafuse/plugins/NaviRunner/NaviRunner.log.
                LogFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/plugins/";
                LogFilePath += PluginName + "/" + LogFile;
                igo8_run_on_startup = false;
                igo8_sound_mute = false;
                igo8_wnd_show_button = false;

                igo8_bp_show = false;
                igo8_rp_show = false;
                igo8_lp_show = false;

                igo8_bb_bitmap = null;
                bb = null;
                g = null;
                im = null;

                igo8_prepare_bb_fl = false;

                // The static delegate fields point at this instance's methods, so the most
                // recently constructed plugin receives the callbacks.
                igo8_thread_delegate = new my_delegate_thread(igo8_thread);
                mouse_hook_delegate = new my_delegate(igo8_mouse_handler);
                igo8_sound_delegate = new my_delegate_sound(igo8_sound_handler);

                igo8_start_fl = false;
                igo8_config_ok = false;

                igo8_dy = 0;
                igo8_dx = 0;
                igo8_scale_y = 1.0f;
                igo8_scale_x = 1.0f;

                igo8_button_y = 0;
                igo8_button_x = 0;

                igo8_button_drag_y = 0;
                igo8_button_drag_x = 0;

                igo8_button_ignore = false;
                igo8_button_pressed = false;

                // Default until ScalePlugin and igo8_init read _iGO8_FULLSCREEN from the config.
                igo8_fullscreen = true;
                igo8_proc = null;

                // Starts true. igo8_init clears it when the button image, a panel image or a
                // catalog icon is missing.
                igo8_plugin_files_ok = true;
                igo8_debug_ctr = 0;

                // Tells the host this is a GUI plugin with a settings dialog that does not pause
                // audio.
                CF_pluginPauseAudioFlag = false;
                CF_pluginName = PluginName;
                CF_pluginIsGUI = true;
                CF_pluginHasSettings = true;
                CF_pluginHasBasicSettings = true;

                // Create the config file if one does not exist
                AddConfigXml();

                // Reached only when every step above succeeded; otherwise the finally block
                // disposes the plugin.
                jobDone = true;
            }

            finally
            {
                if (!jobDone)
                {
                    // Something bad happened, shut down tasks
                    Dispose(true);
                }

            }
        }

        /// <summary>
        /// Loads the plugin config and reconciles its SKIN and APPLANG with the host's temporary
        /// settings, falling back to the defaults "Onyx WS Night" and "English" when the stored
        /// names have no skin folder or language file. Every rewrite of the file is followed by
        /// CF_loadConfig, so the readPluginField calls after it see the new values. It ends by
        /// loading the language file and rerunning skin setup, which in turn calls ScalePlugin.
        /// </summary>
        public void LoadSettings()
        {
            string config = null;
            XmlDocument tmpconfigxml = null;
            XmlDocument tmplangxml = null;
            XmlDocument desconfigxml = null;
            XmlDocument deslangxml = null;

            // Same file that AddConfigXml creates and igo8_save_settings writes.
            config = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile;
            CF_loadConfig(config);

            // WriteLog checks LOGEVENTS in the loaded config, so nothing is logged before
            // CF_loadConfig.
            WriteLog("startup");
            WriteLog("Loaded settings");

            // Trimmed, case-insensitive comparison: "aura " and "Aura" count as equal and trigger
            // no rewrite.
            if (CF_getConfigSetting(CF_ConfigSettings.TempSkin).Trim().ToUpper() != pluginConfig.readPluginField("/APPCONFIG/SKIN").Trim().ToUpper())
            {
                // The host skin is adopted only if a folder with that name exists under the
                // plugin's Skins directory.
                if (System.IO.Directory.Exists(PluginPathSkins + CF_getConfigSetting(CF_ConfigSettings.TempSkin)))
                {
                    tmpconfigxml = new XmlDocument();
                    tmpconfigxml.Load(config);
                    tmpconfigxml.SelectSingleNode("/APPCONFIG/SKIN").InnerText = HttpUtility.HtmlEncode(CF_getConfigSetting(CF_ConfigSettings.TempSkin));
                    tmpconfigxml.Save(config);
                }
                else
                {
                    //Skin name is invalid. Restore settings to default of "Onyx WS Night"
                    if (!System.IO.Directory.Exists(PluginPathSkins + pluginConfig.readPluginField("/APPCONFIG/SKIN")))
                    {
                        // Reached only when neither the host skin nor the stored skin has a
                        // folder. A stored skin that exists is left as is.
                        desconfigxml = new XmlDocument();
                        desconfigxml.Load(config);
                        desconfigxml.SelectSingleNode("/APPCONFIG/SKIN").InnerText = HttpUtility.HtmlEncode("Onyx WS Night");
                        desconfigxml.Save(config);
                    }
                }

                // Reloads so that currentSkin below reflects whatever was written.
                CF_loadConfig(config);
            }
			else if (!System.IO.Directory.Exists(PluginPathSkins + pluginConfig.readPluginField("/APPCONFIG/SKIN")))
            {
                //Skin name is invalid. Restore settings to default of "Onyx WS Night"
                desconfigxml = new XmlDocument();
                desconfigxml.Load(config);
                desconfigxml.SelectSingleNode("/APPCONFIG/SKIN").InnerText = HttpUtility.HtmlEncode("Onyx WS Night");
                desconfigxml.Save(config);

                CF_loadConfig(config);
            }
            // currentSkin is read after all rewrites. CF_localskinsetup, ScalePlugin and igo8_init
            // build paths from it.
            currentSkin = pluginConfig.readPluginField("/APPCONFIG/SKIN");

            // Same reconciliation as for the skin, but the test is for a file named <language>.xml
            // under Languages.
            if (CF_getConfigSetting(CF_ConfigSettings.TempLanguage).Trim().ToUpper() != pluginConfig.readPluginField("/APPCONFIG/APPLANG").Trim().ToUpper())
            {
                // The host language is adopted only when its XML file exists.
                if (System.IO.File.Exists(PluginPathLanguages + CF_getConfigSetting(CF_ConfigSettings.TempLanguage) + ".xml"))
                {
                    tmplangxml = new XmlDocument();
                    tmplangxml.Load(config);
                    tmplangxml.SelectSingleNode("/APPCONFIG/APPLANG").InnerText = HttpUtility.HtmlEncode(CF_getConfigSetting(CF_ConfigSettings.TempLanguage));
                    tmplangxml.Save(config);
                }
                else
                {
                    //Language name is invalid. Restore settings to default of "English"
                    if (!System.IO.File.Exists(PluginPathLanguages + pluginConfig.readPluginField("/APPCONFIG/APPLANG") + ".xml"))
                    {
                        // Falls back to English only when the stored language file is missing too.
                        deslangxml = new XmlDocument();
                        deslangxml.Load(config);
                        deslangxml.SelectSingleNode("/APPCONFIG/APPLANG").InnerText = HttpUtility.HtmlEncode("English");
                        deslangxml.Save(config);
                    }
                }

                // Reloads before APPLANG is read again for CF_loadLang below.
                CF_loadConfig(config);
			}
			else if (!System.IO.File.Exists(PluginPathLanguages + pluginConfig.readPluginField("/APPCONFIG/APPLANG") + ".xml"))
            {
                //Language name is invalid. Restore settings to default of "English"
                deslangxml = new XmlDocument();
                deslangxml.Load(config);
                deslangxml.SelectSingleNode("/APPCONFIG/APPLANG").InnerText = HttpUtility.HtmlEncode("English");
                deslangxml.Save(config);

                CF_loadConfig(config);
            }

			// Loads the language file named by the final APPLANG value. TranslateText and
			// igo8_init read panel names from it.
			CF_loadLang(PluginPathLanguages + pluginConfig.readPluginField("/APPCONFIG/APPLANG") + ".xml");

            CF_pluginDisplayName = "Navi Runner";

            // Every LoadSettings call therefore clears controls, reinitializes the skin and
            // re-lays out the window.
            CF_localskinsetup();
        }

        /// <summary>
        /// LoadSettings must run before igo8_init because igo8_init builds icon paths from
        /// currentSkin and reads config fields. Any exception is written to the host error log and
        /// swallowed.
        /// </summary>
        public override void CF_pluginInit()
        {
            try
            {
                LoadSettings();
                igo8_init();
                WriteLog("CF_pluginInit");
				
            }
            catch (Exception ex) { CFTools.writeError(ex.ToString()); }
        }

        /// <summary>
        /// Clears the controls, initializes the skin from skin.xml in the current skin folder,
        /// loads the off and down images, then recomputes the layout.
        /// </summary>
        public override void CF_localskinsetup()
        {
            //**all references to CF_getImageThemePath(currentSkin, PluginPath) become
            //**PluginPathSkin + currentSkin
            string skinpath = null;

            WriteLog("CF_localskinsetup");
            try
            {
                CF_clearControls();

                // Skin folder relative to the working directory, for example
                // plugins/NaviRunner/Skins/Aura.
                skinpath = PluginPathSkins + currentSkin;

                //**Set skin path as first item
                CF_initSkin(skinpath + "/skin.xml");


                CF_loadImages(skinpath + "/HelloWorld_off.png", skinpath + "/HelloWorld_down.png");

                ScalePlugin();
            }
            catch (Exception ex) { CFTools.writeError(ex.ToString()); }
        }

        /// <summary>
        /// Passes true so igo8_close_all also kills the external process before the plugin is
        /// disposed.
        /// </summary>
        public override void CF_pluginClose()
        {
            WriteLog("CF_pluginClose");

            igo8_close_all(true);

            Dispose();
        }

        /// <summary>
        /// Makes the plugin visible and lays it out. It then starts the run if it has not been
        /// started.
        /// </summary>
        public override void CF_pluginShow()
        {
            WriteLog("CF_pluginShow");

            Visible = true;
            // If any panel is already enabled, the current layout is simply recomputed.
            if (igo8_lp_show || igo8_rp_show || igo8_bp_show)
            {
                ScalePlugin();
            }
            else
            {
                // With every panel off, the bottom panel is forced on and fullscreen is selected;
                // igo8_toggle_fullscreen saves this and re-scales.
                igo8_bp_show = true;
                igo8_toggle_fullscreen(true);
            }

            // igo8_start_fl is false after igo8_init and after igo8_close_all, so each show after
            // a close starts a new run.
            if (!igo8_start_fl)
            {
                igo8_start();
            }
        }

        /// <summary>
        /// Writes the host-supplied language and skin into the config only when a matching language
        /// file or skin folder exists, then runs the full LoadSettings reconciliation.
        /// </summary>
        public override void CF_pluginUpdateLanguageSkin(string lang, string skin)
        {
            XmlDocument xmlLangType;
            XmlDocument xmlSkinType = null;

            xmlLangType = null;

            WriteLog("CF_pluginUpdateLanguageSkin");


            //**UpdateLanguageSkin appears to be called whenever UI is launched.  
            language = lang;
            // The language is checked as a file, the skin below as a directory, both relative to
            // the working directory.
            if (System.IO.File.Exists(PluginPathLanguages + language + ".xml"))
            {
                xmlLangType = new XmlDocument();
                xmlLangType.Load(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);
                xmlLangType.SelectSingleNode("/APPCONFIG/APPLANG").InnerText = HttpUtility.HtmlEncode(language);
                xmlLangType.Save(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);
            }

            // An unknown skin leaves SKIN unchanged, so LoadSettings keeps or defaults the stored
            // one.
            if (System.IO.Directory.Exists(PluginPathSkins + skin))
            {
                xmlSkinType = new XmlDocument();
                xmlSkinType.Load(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);
                xmlSkinType.SelectSingleNode("/APPCONFIG/SKIN").InnerText = HttpUtility.HtmlEncode(skin);
                xmlSkinType.Save(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);
            }

            // Reloads so the new values take effect and the layout is rebuilt.
            LoadSettings();
        }

        /// <summary>
        /// Shows the Setup dialog with the host's main form. If an exception occurs first, it
        /// returns Cancel.
        /// </summary>
        public override DialogResult CF_pluginShowSetup()
        {
            Setup setupMenu = null;
            DialogResult result;

            WriteLog("CF_pluginShowSetup");

            result = DialogResult.Cancel;

            try
            {
                setupMenu = new Setup();

                setupMenu.MainForm = MainForm;

                setupMenu.setupSection();

                result = setupMenu.ShowDialog();
                // Settings are reloaded only on OK, so a cancelled dialog leaves the current
                // layout untouched.
                if (result == DialogResult.OK)
                {
                    LoadSettings();
                }

                setupMenu.Close();
                setupMenu = null;
            }
            catch (Exception ex) { CFTools.writeError(ex.ToString()); }

            return result;
        }

        /// <summary>
        /// Pause and resume only log. The process and hooks keep running.
        /// </summary>
        public override void CF_pluginPause()
        {
            WriteLog("CF_pluginPause");
        }

        public override void CF_pluginResume()
        {
            WriteLog("CF_pluginResume");
        }

        /// <summary>
        /// Commands are only logged and have no other effect.
        /// </summary>
        public override void CF_pluginCommand(string command, string param1, string param2)
        {
            string text;

            text = "NaviRunner: CF_pluginCommand: " + command + " " + param1 + ", " + param2;
            WriteLog(text);
        }

        /// <summary>
        /// Answers every data query with an empty string.
        /// </summary>
        public override string CF_pluginData(string command, string param)
        {
            WriteLog("NaviRunner: CF_pluginData: " + command + " " + param);

            return "";
        }

		

        /// <summary>
        /// Receives a window message id with coordinates. It handles left-button press, move and
        /// release on the floating button: it drags it, or on a click switches layouts. It returns
        /// 0 for the cases it acts on and 1 otherwise, including every message while the button is
        /// inactive.
        /// </summary>
        public int igo8_mouse_handler(int msg, int x, int y)
        {
            const int WM_MOUSEMOVE = 0x0200;
            const int WM_LBUTTONDOWN = 0x0201;
            const int WM_LBUTTONUP = 0x0202;
            int bt_px;
            int bt_py;

            // The button is active in fullscreen always, and in windowed mode only when the
            // show-button option is on.
            if ((igo8_fullscreen) || (igo8_wnd_show_button))
            {
                if (igo8_fullscreen)
                {
                    bt_px = igo8_button_x;
                    bt_py = igo8_button_y;
                }
                else
                {
                    bt_px = igo8_button_wnd_x;
                    bt_py = igo8_button_wnd_y;
                }

                // A message counts if a press is in progress or the point lies in the scaled box.
                // For example, a button at (100,50) with dx 64 and sf_x 1.5 covers x from 100 to
                // 196.
                if ((igo8_button_pressed) || ((x >= bt_px) && (y >= bt_py) && (x <= (bt_px + (int)(igo8_button_dx * igo8_skin_sf_x))) && (y <= bt_py + (int)(igo8_button_dy * igo8_skin_sf_y))))
                {
                    switch (msg)
                    {
                        case WM_MOUSEMOVE:
                            // The new top-left keeps the grab offset recorded at press time.
                            if (igo8_button_pressed)
                            {
                                int new_x;
                                int new_y;
                                int old_x = bt_px;
                                int old_y = bt_py;

                                new_x = x - igo8_button_drag_x;
                                new_y = y - igo8_button_drag_y;

                                // Clamps so the button's centre, using the unscaled half size,
                                // stays inside the app rectangle. With right = 800 and dx = 64,
                                // new_x is at most 768.
                                if (new_x + igo8_button_dx / 2 > igo8_app_rect.right)
                                {
                                    new_x = igo8_app_rect.right - igo8_button_dx / 2;
                                }
                                if (new_y + igo8_button_dy / 2 > igo8_app_rect.bottom)
                                {
                                    new_y = igo8_app_rect.bottom - igo8_button_dy / 2;
                                }
                                if (new_x + igo8_button_dx / 2 < igo8_app_rect.left)
                                {
                                    new_x = igo8_app_rect.left - igo8_button_dx / 2;
                                }
                                if (new_y + igo8_button_dy / 2 < igo8_app_rect.top)
                                {
                                    new_y = igo8_app_rect.top - igo8_button_dy / 2;
                                }

                                // Movement up to 5 px from the current position is treated as
                                // jitter. Once exceeded, ignore stays true, so every later move
                                // follows the pointer and the release is not a click.
                                if ((igo8_button_ignore) || (System.Math.Abs(new_x - old_x) > 5) || (System.Math.Abs(new_y - old_y) > 5))
                                {
                                    igo8_button_ignore = true;
                                    if (igo8_fullscreen)
                                    {
                                        igo8_button_x = new_x;
                                        igo8_button_y = new_y;
                                    }
                                    else
                                    {
                                        igo8_button_wnd_x = new_x;
                                        igo8_button_wnd_y = new_y;
                                    }
                                }
                            }
                            // Moves over the button return 0 even when no press is in progress.
                            return 0;
                        case WM_LBUTTONDOWN:
                            {
                                // Starts a possible click or drag and records the grab point
                                // relative to the button.
                                igo8_btn_down_time = DateTime.Now;

                                igo8_button_pressed = true;
                                igo8_button_ignore = false;

                                // For example, pressing at (120,70) on a button at (100,50) stores
                                // offset (20,20).
                                igo8_button_drag_x = x - bt_px;
                                igo8_button_drag_y = y - bt_py;
                            }
                            return 0;
                        case WM_LBUTTONUP:
                            {
                                TimeSpan dt_time;

                                igo8_btn_up_time = DateTime.Now;
                                // A click needs a press that never turned into a drag.
                                if ((igo8_button_pressed) && (!igo8_button_ignore))
                                {

                                    igo8_button_pressed = false;
                                    igo8_button_ignore = false;
                                    if (igo8_fullscreen)
                                    {
                                        // In fullscreen, a press held over 1000 ms switches to
                                        // windowed layout; a shorter one sends the host to the
                                        // plugin home. Both first send FULLSCREENTOGGLE to the
                                        // host.
                                        dt_time = igo8_btn_up_time - igo8_btn_down_time;
                                        CF_systemCommand(centrafuse.Plugins.CF_Actions.FULLSCREENTOGGLE);
                                        if (dt_time.TotalMilliseconds > c_igo8_presstime)
                                        {
                                            igo8_toggle_fullscreen(false);
                                        }
                                        else
                                        {
                                            CF_systemCommand(centrafuse.Plugins.CF_Actions.GOTOPLUGINHOME);
                                        }
                                    }
                                    else
                                    {
                                        // In windowed mode any click returns to the fullscreen
                                        // layout.
                                        igo8_toggle_fullscreen(true);
                                    }

                                    return 0;

                                }
                                else
                                {
                                    // The end of a drag clears the press and returns 1, so the
                                    // release is not treated as handled.
                                    igo8_button_pressed = false;
                                }
                            }
                            return 1;
                    }
                }
            }

            // Messages outside the button, or received while it is inactive, return 1.
            return 1;
        }

        /// <summary>
        /// Logs only when LOGEVENTS parses as true. Any failure (missing field, non-boolean text or
        /// a write error) is swallowed, so logging never throws to callers.
        /// </summary>
        private void WriteLog(string msg)
        {
            try
            {
                // Boolean.Parse accepts only "True" or "False", case-insensitively and with
                // surrounding white space.
                if (Boolean.Parse(pluginConfig.readPluginField("/APPCONFIG/LOGEVENTS")))
                {
                    CFTools.writeModuleLog(msg, LogFilePath);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Makes sure the config directory exists, then writes a full default config when the file
        /// is missing, has no readable CONFIG_VERSION, or has a version below
        /// c_igo8_config_version. An existing file that is up to date is left untouched. Errors go
        /// to the host error log.
        /// </summary>
        private void AddConfigXml()
        {
            string fullPath = null;
            bool needToAdd;
            string configver;
            XmlDocument xmlDoc = null;
            StreamWriter oWrite = null;
            FileStream generalFile = null;

            configver = null;
            try
            {
                // For example <LocalAppData>/Centrafuse/plugins/NaviRunner/config.xml.
                fullPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile;

                
				// Check for Config Dir
                if (!Directory.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/plugins/" + PluginName))
                {
                    Directory.CreateDirectory(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/plugins/" + PluginName);
                }
                
                // Stays false for an existing file whose version is current.
                needToAdd = false;

                // Check to see if the config file even exists
                if (!File.Exists(fullPath))
                {
                    needToAdd = true;
                }
                else
                {
                    // Load XML
                    xmlDoc = new XmlDocument();
                    // A malformed file makes Load throw. The outer catch then logs it and no
                    // rewrite takes place.
                    xmlDoc.Load(fullPath);

                    // See what version we have
                    configver = "";

                    try
                    {
                        // A missing element makes SelectSingleNode return null, so the property
                        // access throws. Non-numeric text makes Convert.ToInt32 throw. Both end in
                        // the catch below and force a rewrite.
                        configver = xmlDoc.SelectSingleNode("/APPCONFIG/CONFIG_VERSION").InnerText;

                        if (configver == null || Convert.ToInt32(configver) < c_igo8_config_version)
                        {
                            needToAdd = true; //Config has invalid version number so Overwrite
                        }
                    }
                    catch (Exception ex2)
                    {
                        // Any failure to read the version is treated as an outdated config.
                        needToAdd = true; //Config has no Version so Overwrite
                    }
                }

                if (needToAdd)
                {
                     // Blank the file and close the stream
                    generalFile = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.Write);
                    generalFile.Close();

                    // Non-append writer using ASCII, so the file holds exactly the text below.
                    oWrite = new StreamWriter(fullPath, false, System.Text.Encoding.ASCII);
                    // Element names must match the XPaths used elsewhere exactly, including
                    // _iGO8_EXE_ONSTATRTUP. An empty exe path leaves igo8_config_ok false. A
                    // variant count of 15 matches the 15 catalog entries built in igo8_init. The
                    // default panel indices are 1–4 on the left and 13, 10, 7, 9 on the right.
                    oWrite.Write("<APPCONFIG>\r\n" +
                                 "    <CONFIG_VERSION>" + c_igo8_config_version + "</CONFIG_VERSION>\r\n" +
                                 "    <SKIN>" + "Aura" + "</SKIN>\r\n" +
                                 "    <APPLANG>" + "English" + "</APPLANG>\r\n" +
                                 "    <LOGEVENTS>" + "False" + "</LOGEVENTS>\r\n" +
                                 "    <_iGO8_EXE_PATH>" + "</_iGO8_EXE_PATH>\r\n" +
                                 "    <_iGO8_FULLSCREEN>" + "True" + "</_iGO8_FULLSCREEN>\r\n" +
                                 "    <_iGO8_EXE_ONSTATRTUP>" + "False" + "</_iGO8_EXE_ONSTATRTUP>\r\n" +
                                 "    <_iGO8_SOUND_MUTE>" + "True" + "</_iGO8_SOUND_MUTE>\r\n" +
                                 "    <_iGO8_BUTTON_X>0</_iGO8_BUTTON_X>\r\n" +
                                 "    <_iGO8_BUTTON_Y>0</_iGO8_BUTTON_Y>\r\n" +
                                 "    <_iGO8_WND_BTN_SHOW>" + "False" + "</_iGO8_WND_BTN_SHOW>\r\n" +
                                 "    <_iGO8_BUTTON_WND_X>200</_iGO8_BUTTON_WND_X>\r\n" +
                                 "    <_iGO8_BUTTON_WND_Y>200</_iGO8_BUTTON_WND_Y>\r\n" +
                                 "    <_iGO8_PANEL_VARIANT_N>15</_iGO8_PANEL_VARIANT_N>\r\n" +
                                 "    <_iGO8_LP_SHOW>" + "True" + "</_iGO8_LP_SHOW>\r\n" +
                                 "    <_iGO8_RP_SHOW>" + "True" + "</_iGO8_RP_SHOW>\r\n" +
                                 "    <_iGO8_BP_SHOW>" + "True" + "</_iGO8_BP_SHOW>\r\n" +
                                 "    <_iGO8_LP_BTN1>1</_iGO8_LP_BTN1>\r\n" +
                                 "    <_iGO8_LP_BTN2>2</_iGO8_LP_BTN2>\r\n" +
                                 "    <_iGO8_LP_BTN3>3</_iGO8_LP_BTN3>\r\n" +
                                 "    <_iGO8_LP_BTN4>4</_iGO8_LP_BTN4>\r\n" +
                                 "    <_iGO8_RP_BTN1>13</_iGO8_RP_BTN1>\r\n" +
                                 "    <_iGO8_RP_BTN2>10</_iGO8_RP_BTN2>\r\n" +
                                 "    <_iGO8_RP_BTN3>7</_iGO8_RP_BTN3>\r\n" +
                                 "    <_iGO8_RP_BTN4>9</_iGO8_RP_BTN4>\r\n" +
                                 "</APPCONFIG>\r\n");
                    oWrite.Close();

                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Looks the key up under LanguageSection in the loaded language file.
        /// </summary>
        private string TranslateText(string text)
        {
            string translation = pluginLang.readPluginField(LanguageSection + text);

            // A missing translation (empty result) falls back to the key itself.
            if (translation == "")
            {
                return text;
            }
            // Turns the two characters backslash and n into a real line break, so "A\nB" displays
            // on two lines.
            return translation.Replace(@"\n", "\n");
        }

        /// <summary>
        /// Recomputes the layout from the config and the skin. It reads the display flags and sizes
        /// the skin rectangle from skin.xml's WIDTH and HEIGHT times the skin factors. It removes
        /// the panels from the app rectangle, resizes the window, updates the mouse scale, loads
        /// the eight panel slot indices, clamps the floating button, and builds each slot's hit
        /// rectangle from skin positions. Any exception is logged and the rest of the work skipped.
        /// </summary>
        private void ScalePlugin()
        {
            int x;
            int y;
            int i;
            int btn_x;
            int btn_y;
            int var_idx;
            XmlDocument configxml = null;
            int btn_no;
            string lp_xpath;
            string rp_xpath;

            string configPath = null;

            WriteLog("ScalePlugin");
            try
            {
                // These flags are reloaded from the saved config, so anything set in memory must
                // go through igo8_save_settings first to survive this call.
                igo8_fullscreen = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_FULLSCREEN"));


                igo8_lp_show = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_LP_SHOW"));
                igo8_rp_show = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_RP_SHOW"));
                igo8_bp_show = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_BP_SHOW"));
                igo8_wnd_show_button = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_WND_BTN_SHOW"));
                igo8_sound_mute = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_SOUND_MUTE"));


                configPath = PluginPathSkins + currentSkin + "/skin.xml";

                // Also used by the mouse handler's hit test and by the panel button rectangles.
                igo8_skin_sf_x = pluginSkinReader.skinWidthRatio;
                igo8_skin_sf_y = pluginSkinReader.skinHeightRatio;

                int skin_xml_h = 0;
                int skin_xml_w = 0;

                // If skin.xml is missing, width and height stay 0 and both rectangles become
                // empty.
                if (System.IO.File.Exists(configPath))
                {

                    configxml = new XmlDocument();
                    configxml.Load(configPath);

                    skin_xml_w = Convert.ToInt32(configxml.SelectSingleNode("/SKIN/APPCONFIG/WIDTH").InnerText);
                    skin_xml_h = Convert.ToInt32(configxml.SelectSingleNode("/SKIN/APPCONFIG/HEIGHT").InnerText);
                }

                Rectangle frmBounds = this.Bounds;
                frmBounds.Width = (int)(int.Parse(pluginSkinReader.readPluginField(screenpath + "/WIDTH")) * pluginSkinReader.skinWidthRatio);

                frmBounds = this.Bounds;
                frmBounds.Height = (int)(int.Parse(pluginSkinReader.readPluginField(screenpath + "/HEIGHT")) * pluginSkinReader.skinHeightRatio);

                // For example, a skin of 800x480 with factors 1.25 gives right = 1000 and bottom =
                // 600.
                igo8_skin_rect.left = 0;
                igo8_skin_rect.top = 0;
                igo8_skin_rect.right = (int)(skin_xml_w * igo8_skin_sf_x);
                igo8_skin_rect.bottom = (int)(skin_xml_h * igo8_skin_sf_y);
                igo8_app_rect = igo8_skin_rect;

                // In fullscreen the window covers the whole scaled skin and the app rectangle
                // equals it.
                if (igo8_fullscreen)
                {
                    this.SetBounds(0, 0, igo8_skin_rect.right, igo8_skin_rect.bottom, BoundsSpecified.All);
                }
                else
                {
                    // A shown left panel moves the app's left edge by the panel image width times
                    // sf_x. For example, 100 * 1.25 puts it at 125.
                    if (igo8_lp_show)
                    {
                        igo8_app_rect.left += (int)(igo8_lp_bitmap.Width * igo8_skin_sf_x);
                    }
                    if (igo8_rp_show)
                    {
                        igo8_app_rect.right -= (int)(igo8_rp_bitmap.Width * igo8_skin_sf_x);
                    }
                    // The bottom panel shortens both rectangles, so the window itself gets
                    // shorter. The side panels only narrow the app rectangle inside the window.
                    if (igo8_bp_show)
                    {
                        igo8_app_rect.bottom -= (int)(c_igo8_bp_height * igo8_skin_sf_y);
                        igo8_skin_rect.bottom -= (int)(c_igo8_bp_height * igo8_skin_sf_y);
                    }

                    this.SetBounds(0, 0, igo8_skin_rect.right, igo8_skin_rect.bottom, BoundsSpecified.All);
                }

                // Runs after the app rectangle is final, because the scale is derived from its
                // size.
                calc_scale_factor();

                // Set after the skin rectangle is final, so a rebuilt back buffer matches the new
                // window size.
                igo8_prepare_bb_fl = true;

                // Each value must index a filled catalog entry (0–14). Index 0 is the empty
                // action, and its slot gets a zero rectangle below.
                igo8_buttons[0].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_LP_BTN1"));
                igo8_buttons[1].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_LP_BTN2"));
                igo8_buttons[2].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_LP_BTN3"));
                igo8_buttons[3].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_LP_BTN4"));
                igo8_buttons[4].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_RP_BTN1"));
                igo8_buttons[5].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_RP_BTN2"));
                igo8_buttons[6].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_RP_BTN3"));
                igo8_buttons[7].index = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_RP_BTN4"));

                // Applies the same centre clamp as the mouse handler, so a position saved under a
                // different layout is pulled back inside the current app rectangle.
                if (igo8_fullscreen)
                {
                    x = igo8_button_x;
                    y = igo8_button_y;
                }
                else
                {
                    x = igo8_button_wnd_x;
                    y = igo8_button_wnd_y;
                }

                // For example, with app right = 875 and dx = 64, a stored x of 900 becomes 843.
                if (x + igo8_button_dx / 2 > igo8_app_rect.right)
                {
                    x = igo8_app_rect.right - igo8_button_dx / 2;
                }
                if (y + igo8_button_dy / 2 > igo8_app_rect.bottom)
                {
                    y = igo8_app_rect.bottom - igo8_button_dy / 2;
                }
                if ((x + igo8_button_dx / 2 < igo8_app_rect.left))
                {
                    x = igo8_app_rect.left - igo8_button_dx / 2;
                }
                if ((y + igo8_button_dy / 2 < igo8_app_rect.top))
                {
                    y = igo8_app_rect.top - igo8_button_dy / 2;
                }

                if (igo8_fullscreen)
                {
                    igo8_button_x = x;
                    igo8_button_y = y;
                }
                else
                {
                    igo8_button_wnd_x = x;
                    igo8_button_wnd_y = y;
                }

                string btn_xpath;
                // Skin button positions come from different elements depending on the bottom
                // panel: LB_/RB_ with it, LB_WBP_/RB_WBP_ without it.
                if (igo8_bp_show)
                {
                    lp_xpath = "LB_";
                    rp_xpath = "RB_";
                }
                else
                {
                    lp_xpath = "LB_WBP_";
                    rp_xpath = "RB_WBP_";
                }

                // Numbering restarts at 1 for each panel. With the bottom panel shown, i = 5 reads
                // /SKIN/NaviRunner/BUTTONS/RB_2/X and /Y.
                btn_no = 1;
                btn_xpath = lp_xpath;
                bool called = true;

                // Slots 0–3 use the left prefix. At i = 4 the prefix switches once to the right
                // one, and the flag stops it from switching again.
                for (i = 0; i < 8; i++)
                {
                    if ((i >= 4) && (called))
                    {
                        btn_xpath = rp_xpath;
                        btn_no = 1;
                        called = false;
                    }

                    // int.Parse throws if a position element is missing. The catch below then ends
                    // the layout with the remaining slots unchanged.
                    btn_x = int.Parse(pluginSkinReader.readPluginField("/SKIN/" + PluginName + "/BUTTONS/" + btn_xpath + btn_no + "/X"));
                    btn_y = int.Parse(pluginSkinReader.readPluginField("/SKIN/" + PluginName + "/BUTTONS/" + btn_xpath + btn_no + "/Y"));

                    var_idx = igo8_buttons[i].index;
                    // The hit rectangle is the icon's size placed at the skin position, both
                    // scaled to the screen.
                    if ((null != igo8_buttons_var[var_idx].bitmap) && (centrafuse.Plugins.CF_Actions.SYSTEMEMPTY != igo8_buttons_var[var_idx].action))
                    {
                        igo8_buttons[i].pos = new RECT((int)(btn_x * igo8_skin_sf_x), (int)(btn_y * igo8_skin_sf_y), (int)((btn_x + igo8_buttons_var[var_idx].bitmap.Width) * igo8_skin_sf_x), (int)((btn_y + igo8_buttons_var[var_idx].bitmap.Height) * igo8_skin_sf_y));
                    }
                    else
                    {
                        // An empty action or a missing icon gets a zero rectangle. The strict
                        // comparisons in igo8_mouse_panel_handler never match it.
                        igo8_buttons[i].pos = new RECT(0, 0, 0, 0);
                    }
                    btn_no++;
                }

            }
            catch (Exception ex) { CFTools.writeError(ex.ToString()); }
        }

		
        /// <summary>
        /// Logs the click and asks the host to launch its main screen. Errors go to the host error
        /// log.
        /// </summary>
        private void BTN1_Click(object sender, MouseEventArgs e)
        {
            WriteLog("BTN1 clicked.");

            try
            {
                CF_systemCommand(centrafuse.Plugins.CF_Actions.LAUNCH_MAIN);
            }

			catch (Exception ex) { CFTools.writeError(ex.ToString()); }
        }

		/// <summary>
		/// Registered by igo8_init for power events and takes no action.
		/// </summary>
		private void HelloWorld_CF_Event_powerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
		}


        /// <summary>
        /// Marks every key as handled; the arrow key cases do nothing.
        /// </summary>
        private void HelloWorld_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            switch (e.KeyCode)
            {
                case Keys.Left:
					

                    break;
                case Keys.Right:

                    break;
            }
        }

        /// <summary>
        /// Passes the client coordinates of a release on the plugin surface to the panel hit test.
        /// </summary>
        private void HelloWorld_MouseUp(object sender, MouseEventArgs e)
        {
            igo8_mouse_panel_handler(e.X, e.Y);
        }

        /// <summary>
        /// Finds the first of the eight slots whose rectangle strictly contains the point and whose
        /// action is not empty. It sends FULLSCREENTOGGLE, then the slot's catalog index to
        /// igo8_process_panel_button. Points on a rectangle's border and all zero rectangles never
        /// match.
        /// </summary>
        private void igo8_mouse_panel_handler(int x, int y)
        {
            // Panel clicks are ignored until igo8_start_fl is set.
            if (!igo8_start_fl)
            {
                return;
            }

            int i;
            for (i = 0; i < 8; i++)
            {
                int btn_idx = igo8_buttons[i].index;
                RECT btn_pos = igo8_buttons[i].pos;
                // Only one button is processed per release, the lowest-numbered match.
                if ((x > btn_pos.left) && (y > btn_pos.top) && (x < btn_pos.right) && (y < btn_pos.bottom) && ((centrafuse.Plugins.CF_Actions.SYSTEMEMPTY != igo8_buttons_var[btn_idx].action)))
                {
                    CF_systemCommand(centrafuse.Plugins.CF_Actions.FULLSCREENTOGGLE);
                    igo8_process_panel_button(btn_idx);
                    return;
                }
            }
        }

        /// <summary>
        /// Turns a bool from the sound delegate into a host volume command: true is up, false is
        /// down.
        /// </summary>
        private void igo8_sound_handler(bool state)
        {
            if (state)
            {
                CF_systemCommand(centrafuse.Plugins.CF_Actions.VOLUME_UP_SHOW);
            }
            else
            {
                CF_systemCommand(centrafuse.Plugins.CF_Actions.VOLUME_DOWN_SHOW);
            }
        }

        /// <summary>
        /// Builds the eight empty panel slots and the action catalog, reads catalog names from the
        /// language file, and reads the exe path and saved button positions. It loads the button,
        /// panel and icon bitmaps (any missing file clears igo8_plugin_files_ok), registers the
        /// power and mouse-up handlers, and starts the run right away when run-on-startup is set.
        /// </summary>
        private void igo8_init()
        {

            string tmp_path;
            string curent_skin_path;
            string skin_dir = null;
            int i;
            int j;

            // Icon paths are relative to the working directory, under Skins/<skin>/icons/. Entry 1
            // instead uses the plugin's own skin folder.
            tmp_path = "Skins/" + currentSkin + "/icons/";
            curent_skin_path = PluginPathSkins + currentSkin + "/";


            // Every slot starts at catalog index 0 with an empty rectangle until ScalePlugin fills
            // it.
            igo8_buttons = new c_igo8_button[8];

            for (i = 0; i < 8; i++)
            {
                RECT pos = new RECT(0, 0, 0, 0);

                igo8_buttons[i] = new c_igo8_button(0, pos);
            }

            // name, action, icon
            igo8_buttons_var = new c_igo8_panel_button[100];
            // Entry 0 is the empty action with no icon. Slots pointing at it are hidden and never
            // clickable.
            igo8_buttons_var[0] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.SYSTEMEMPTY, "");
            // Entries 1–14 each pair a host action with its icon file. The numbers stored in the
            // config select from these.
            igo8_buttons_var[1] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.GOTOPLUGINHOME, curent_skin_path + "button_1.png");

            igo8_buttons_var[2] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.TELEPHONE, tmp_path + "phone.png");
            igo8_buttons_var[3] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.MEDIA, tmp_path + "media.png");
            igo8_buttons_var[4] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.CLASSICMUSIC, tmp_path + "music.png");
            igo8_buttons_var[5] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.DVD, tmp_path + "dvd.png");
            igo8_buttons_var[6] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.VIDEOS, tmp_path + "videos.png");
            igo8_buttons_var[7] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.PHOTOS, tmp_path + "photos.png");
            igo8_buttons_var[8] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.RADIO, tmp_path + "radio.png");
            igo8_buttons_var[9] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.SHUTDOWN, tmp_path + "shutdown.png");
            igo8_buttons_var[10] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.AUXILLARY, tmp_path + "generic.png");
            igo8_buttons_var[11] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.IPOD, tmp_path + "ipod.png");
            igo8_buttons_var[12] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.WEBLINKMEDIA1, tmp_path + "weblink.png");
            igo8_buttons_var[13] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.CLASSICSETUPCENTER, tmp_path + "settings.png");
            igo8_buttons_var[14] = new c_igo8_panel_button("", centrafuse.Plugins.CF_Actions.STANDBY, tmp_path + "standby.png");

            // Number of names to read, 15 in the default config.
            int iGO8_PANEL_VARIANT_N = System.Convert.ToInt32(pluginConfig.readPluginField("/APPCONFIG/_iGO8_PANEL_VARIANT_N"));

            
            // Name VARj goes to entry j-1, so VAR1 names entry 0 and VAR15 names entry 14.
            for (j = 1; j <= iGO8_PANEL_VARIANT_N; j++)
            {
                igo8_buttons_var[j - 1].name = pluginLang.readPluginField("/APPLANG/PANNEL_BUTONS/VAR" + j);
            }

            // An empty path marks the configuration as incomplete.
            igo8_exe_path = pluginConfig.readPluginField("/APPCONFIG/_iGO8_EXE_PATH");
            if (0 == igo8_exe_path.Length)
            {
                igo8_config_ok = false;
            }
            else
            {
                igo8_config_ok = true;
            }
            igo8_start_fl = false;

            // Positions are taken as saved here. ScalePlugin clamps them to the current layout
            // later.
            igo8_button_x = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_BUTTON_X"));
            igo8_button_y = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_BUTTON_Y"));
            igo8_button_wnd_x = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_BUTTON_WND_X"));
            igo8_button_wnd_y = Convert.ToInt32(pluginConfig.readPluginField("APPCONFIG/_iGO8_BUTTON_WND_Y"));

            // The image size becomes the button's hit and clamp size. Without the file, dx and dy
            // stay 0 and the hit box shrinks to a single point.
            if (System.IO.File.Exists(curent_skin_path + "/button_1_trs.png"))
            {
                igo8_bitmap = new Bitmap(curent_skin_path + "/button_1_trs.png");
                igo8_button_dx = igo8_bitmap.Width;
                igo8_button_dy = igo8_bitmap.Height;
            }
            else
            {
                // A missing image does not stop initialization; it only clears the files-ok flag.
                igo8_plugin_files_ok = false;
            }

            // The panel images supply the widths that ScalePlugin subtracts for the side panels in
            // windowed mode.
            skin_dir = PluginPathSkins + currentSkin;
            if (System.IO.File.Exists(skin_dir + "/l_panel.png"))
            {
                igo8_lp_bitmap = new Bitmap(skin_dir + "/l_panel.png");
            }
            else
            {
                igo8_plugin_files_ok = false;
            }
            if (System.IO.File.Exists(skin_dir + "/r_panel.png"))
            {
                igo8_rp_bitmap = new Bitmap(skin_dir + "/r_panel.png");
            }
            else
            {
                igo8_plugin_files_ok = false;
            }

            // Only the 15 filled entries are visited. An empty action gets no bitmap, and
            // ScalePlugin then gives its slot a zero rectangle.
            for (i = 0; i < 15; i++)
            {
                if (centrafuse.Plugins.CF_Actions.SYSTEMEMPTY != igo8_buttons_var[i].action)
                {
                    if (System.IO.File.Exists(igo8_buttons_var[i].icon))
                    {
                        igo8_buttons_var[i].bitmap = new Bitmap(igo8_buttons_var[i].icon);
                    }
                    else
                    {
                        igo8_plugin_files_ok = false;
                    }
                }
                else
                {
                    igo8_buttons_var[i].bitmap = null;
                }
            }

            // Read again here so the mode is correct even if no layout has run since the config
            // changed.
            igo8_fullscreen = Convert.ToBoolean(pluginConfig.readPluginField("APPCONFIG/_iGO8_FULLSCREEN"));
            

			//Add Handler for power state events
			CF_Event_powerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(HelloWorld_CF_Event_powerModeChanged);

            //**Handler to launch igo other way around to suppress System_MouseUp

            this.MouseUp += new MouseEventHandler(HelloWorld_MouseUp);

            // When set, the run starts during initialization rather than on first show.
            igo8_run_on_startup = Convert.ToBoolean(pluginConfig.readPluginField("/APPCONFIG/_iGO8_EXE_ONSTATRTUP"));
            if (igo8_run_on_startup)
            {
                igo8_start();
            }
        }

        /// <summary>
        /// Disposes any previous drawing objects, then creates the window graphics, a 32-bit ARGB
        /// back buffer the size of igo8_skin_rect with its own graphics, and a 24-bit image of
        /// igo8_dx by igo8_dy. Bitmap's constructor throws if a size is zero, so the skin rectangle
        /// and dx/dy must be positive before this runs.
        /// </summary>
        private void igo8_prepare_bb()
        {
            if (null != igo8_bb_bitmap)
            {
                igo8_bb_bitmap.Dispose();
            }
            if (null != bb)
            {
                bb.Dispose();
            }
            if (null != g)
            {
                g.Dispose();
            }
            if (null != im)
            {
                im.Dispose();
            }

            // Cleared right away so no field points to a disposed object if a creation step below
            // throws.
            igo8_bb_bitmap = null;
            bb = null;
            g = null;
            im = null;

            // Bound to this window's handle, so the window must already have one.
            g = Graphics.FromHwnd(this.Handle);
            g.SmoothingMode = SmoothingMode.HighQuality;
            // Has the same size as the window that ScalePlugin set.
            igo8_bb_bitmap = new Bitmap(igo8_skin_rect.right, igo8_skin_rect.bottom, PixelFormat.Format32bppArgb);
            bb = Graphics.FromImage(igo8_bb_bitmap);
            bb.SmoothingMode = SmoothingMode.HighQuality;

            // Uses the divisor dimensions from calc_scale_factor.
            im = new Bitmap(igo8_dx, igo8_dy, PixelFormat.Format24bppRgb);
        }

        /// <summary>
        /// Writes the button positions and display flags into the config file, then reloads it.
        /// ScalePlugin reads these flags back from the config, so this must run before ScalePlugin
        /// whenever they change in memory. A missing element makes SelectSingleNode return null and
        /// the assignment throw.
        /// </summary>
        private void igo8_save_settings()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);

            doc.SelectSingleNode("APPCONFIG/_iGO8_BUTTON_X").InnerText = HttpUtility.HtmlEncode(igo8_button_x.ToString());
            doc.SelectSingleNode("APPCONFIG/_iGO8_BUTTON_Y").InnerText = HttpUtility.HtmlEncode(igo8_button_y.ToString());

            doc.SelectSingleNode("APPCONFIG/_iGO8_BUTTON_WND_X").InnerText = HttpUtility.HtmlEncode(igo8_button_wnd_x.ToString());
            doc.SelectSingleNode("APPCONFIG/_iGO8_BUTTON_WND_Y").InnerText = HttpUtility.HtmlEncode(igo8_button_wnd_y.ToString());

            doc.SelectSingleNode("APPCONFIG/_iGO8_BUTTON_Y").InnerText = HttpUtility.HtmlEncode(igo8_button_y.ToString());
            doc.SelectSingleNode("APPCONFIG/_iGO8_FULLSCREEN").InnerText = HttpUtility.HtmlEncode(igo8_fullscreen.ToString());

            doc.SelectSingleNode("APPCONFIG/_iGO8_LP_SHOW").InnerText = HttpUtility.HtmlEncode(igo8_lp_show.ToString());
            doc.SelectSingleNode("APPCONFIG/_iGO8_RP_SHOW").InnerText = HttpUtility.HtmlEncode(igo8_rp_show.ToString());
            doc.SelectSingleNode("APPCONFIG/_iGO8_BP_SHOW").InnerText = HttpUtility.HtmlEncode(igo8_bp_show.ToString());
            doc.SelectSingleNode("APPCONFIG/_iGO8_WND_BTN_SHOW").InnerText = HttpUtility.HtmlEncode(igo8_wnd_show_button.ToString());

            doc.Save(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);
            
            // Reloads so later readPluginField calls see the values just saved.
            CF_loadConfig(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/" + PluginPath + ConfigurationFile);
        }

        /// <summary>
        /// Runs when the external process exits. It cleans up without killing (false), then returns
        /// the host to the plugin home.
        /// </summary>
        private void igo8_exited(object sender, System.EventArgs e)
        {
            igo8_close_all(false);
            CF_systemCommand(centrafuse.Plugins.CF_Actions.GOTOPLUGINHOME);
        }

        /// <summary>
        /// Scale is the app rectangle size divided by igo8_dx/igo8_dy. For example, an app width of
        /// 875 over 700 gives 1.25. When either divisor is 0, both scales are 1. The scale and the
        /// app rectangle (left, top, width, height) are then passed to Module1.
        /// </summary>
        private void calc_scale_factor()
        {
            // Both divisors must be non-zero to avoid dividing by zero.
            if ((0 != igo8_dx) && (0 != igo8_dy))
            {
                igo8_scale_x = (float)(igo8_app_rect.right - igo8_app_rect.left) / igo8_dx;
                igo8_scale_y = (float)(igo8_app_rect.bottom - igo8_app_rect.top) / igo8_dy;
            }
            else
            {
                igo8_scale_y = 1f;
                igo8_scale_x = 1f;
            }
            // Called after every layout, so Module1 always receives the current scale and
            // rectangle.
            Module1.set_mouse_scale(igo8_scale_x, igo8_scale_y);
            Module1.set_mouse_rect(igo8_app_rect.left, igo8_app_rect.top, igo8_app_rect.right - igo8_app_rect.left, igo8_app_rect.bottom - igo8_app_rect.top);
        }

        /// <summary>
        /// Sets the mode, saves it, then re-lays out. The order matters because ScalePlugin reads
        /// the mode back from the config.
        /// </summary>
        private void igo8_toggle_fullscreen(bool fs)
        {
            igo8_fullscreen = fs;
            igo8_save_settings();
            ScalePlugin();
        }

        /// <summary>
        /// Stops the run. It clears the started flag, aborts the worker thread and waits up to 1 s,
        /// and kills the external process only when close_fl is true. It then saves the settings,
        /// uninstalls the hooks, releases the process and drawing objects, and resets dx/dy so the
        /// next scale falls back to 1.
        /// </summary>
        private void igo8_close_all(bool close_fl)
        {
            igo8_start_fl = false;

            // Join waits at most 1000 ms, so closing does not block indefinitely on the thread.
            if (null != igo8_thread_obj)
            {
                igo8_thread_obj.Abort();
                igo8_thread_obj.Join(1000);
                igo8_thread_obj = null;
            }
            // igo8_exited passes false because the process has already ended, so it is not killed
            // a second time.
            if (close_fl && null != igo8_proc)
            {
                // Removing with a new delegate works because delegate equality compares target and
                // method. Detaching before Kill keeps igo8_exited from running as part of this
                // close.
                igo8_proc.Exited -= new EventHandler(igo8_exited);
                igo8_proc.Kill();
                igo8_proc.WaitForExit(5000);
            }
            // Saves button positions and layout flags whenever a run stops.
            igo8_save_settings();

            Module1.uninstall_hooks();

            // Close releases the process handle whether or not the process was killed.
            if (null != igo8_proc)
            {
                igo8_proc.Close();
                igo8_proc = null;
            }
            if (null != im)
            {
                im.Dispose();
            }
            if (null != igo8_bb_bitmap)
            {
                igo8_bb_bitmap.Dispose();
            }
            if (null != bb)
            {
                bb.Dispose();
            }
            if (null != g)
            {
                g.Dispose();
            }


            im = null;
            bb = null;
            g = null;
            // With dx and dy back at 0, calc_scale_factor uses a scale of 1 until new sizes are
            // set.
            igo8_dy = 0;
            igo8_dx = 0;
            igo8_bb_bitmap = null;
        }

    }
}
