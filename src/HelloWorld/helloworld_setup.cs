/*
 * Builds a paged settings screen for the host's setup framework and stores the user's choices in
 * an XML config file. The constructor loads the config and language files into private XmlDocument
 * copies. It also builds a comma-separated list of panel-button names from language entries
 * VAR1..VARn. Each time a page is shown, readConfig fills eight button slots (handler, label,
 * current value) for pages 1 to 4, and the Set_ handlers write edits into the in-memory config.
 * Nothing reaches disk until OK is confirmed, when both documents are saved; Cancel closes the
 * screen and discards the in-memory edits.
 */
using System;
using System.Xml;
using centrafuse.Plugins;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Web;
using CFControls = centrafuse.Plugins.CFControls;

namespace HelloWorld
{
    public class Setup : CFSetup
    {
        #region Variables

        /// <summary>
        /// Full path of this plugin's log file, built in the constructor under the user's local
        /// application data folder; it is static, so every Setup instance overwrites the same
        /// value.
        /// </summary>
        public static string LogFilePath;

        /// <summary>
        /// Folder name used in every path below, both the relative language path and the config
        /// path under local application data.
        /// </summary>
        private string PluginName;
        private string PluginPath;
        private string PluginPathSkins;
        private string PluginPathLanguages;
        private string PluginPathIcons;

        /// <summary>
        /// Bare file name of the config; it is combined with the application data folder and
        /// PluginPath in the constructor and again in the OK handler, and the two places must stay
        /// in step.
        /// </summary>
        private string ConfigurationFile;
        /// <summary>
        /// XPath prefix for every setting read or written here, so ConfigSection +
        /// "_iGO8_FULLSCREEN" selects /APPCONFIG/_iGO8_FULLSCREEN.
        /// </summary>
        private string ConfigSection;

        /// <summary>
        /// XPath prefix in the language file for setup labels and titles, for example
        /// LanguageSection + "TITLE" gives /APPLANG/SETUP/TITLE.
        /// </summary>
        private string LanguageSection;
        private string LanguageControlSection;

        private string LogFile;

        /// <summary>
        /// Absolute config path computed once in the constructor; both CF_loadConfig and
        /// configxml.Load read from it.
        /// </summary>
        private string configfilepath;

        /// <summary>
        /// Comma-joined display names of the panel-button variants, handed to every ListDlg as its
        /// item list; with names A, B and C it holds "A,B,C", with no trailing comma.
        /// </summary>
        private string igo8_btn_list;
        /// <summary>
        /// Holds the same names by zero-based position, so slot 0 holds VAR1's text;
        /// GetButtonByIndex turns a stored index back into a label through this array.
        /// </summary>
        private string[] igo8_buttons_names_list;


        #endregion

        #region Setup Controls

        private CFControls.skinListbox LSTMAIN;

        #endregion

        #region Large Variables

        /// <summary>
        /// Editable copy of the config; the Set_ handlers write into it and section1_CFSetup_ok
        /// saves it, while readConfig reads current values from it.
        /// </summary>
        XmlDocument configxml;
        /// <summary>
        /// Copy of the active language file, loaded in the constructor and written back unchanged
        /// on OK; no method here edits it.
        /// </summary>
        XmlDocument languagexml;

        #endregion

        #region Construction

        /// <summary>
        /// Every step sits inside a try without a catch, so any failure, such as a missing file or
        /// a missing _iGO8_PANEL_VARIANT_N node, still reaches the caller after the finally block
        /// disposes the half-built instance.
        /// </summary>
        public Setup()
        {
            // Stays false until the last statement of the try has run, so the finally block can
            // tell a completed constructor from one that threw.
            bool success = false;

            try
            {
                PluginName = "NaviRunner";
                // The language path stays relative, so language files are resolved from the
                // current working directory, while the config is read from the user's application
                // data folder.
                PluginPath = @"plugins/" + PluginName + @"/";
                PluginPathLanguages = PluginPath + @"Languages/";

                ConfigurationFile = "config.xml";
                ConfigSection = "/APPCONFIG/";

                LanguageSection = "/APPLANG/SETUP/";
                LanguageControlSection = "/APPLANG/NaviRunner/";

                LogFile = "helloworld_setup.log";
                // With PluginName as set above, this gives
                // <LocalApplicationData>/Centrafuse/plugins/<PluginName>/helloworld_setup.log.
                LogFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"/Centrafuse/plugins/" +PluginName + @"/" + LogFile;

                // Page count for the host's paging; readConfig has a case for each of pages 1 to
                // 4, so this must match the highest case. Both branches set 4, so advanced mode
                // adds no page.
                totalpages = 4; //increment if more pages

                if (CF_showAdvancedSettings)
                {
                    totalpages = 4; //add more if advanced settings
                }

                currentpage = 1;

                // Subscribes the OK and Cancel handlers before any file is loaded, so the handlers
                // are attached even if a later load throws (the instance is then disposed).
                buildControls();

                // Same path the OK handler rebuilds when saving, so the file is saved back to
                // where it was read from.
                configfilepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"/Centrafuse/" + PluginPath + ConfigurationFile;

                // Loads the host-side pluginConfig first, because the language file name on the
                // next line comes from its /APPCONFIG/APPLANG field; calling CF_loadLang earlier
                // would have no language name to use.
                CF_loadConfig(configfilepath);
                CF_loadLang(PluginPathLanguages + pluginConfig.readPluginField("/APPCONFIG/APPLANG") + ".xml");

                // Separate XmlDocument copies are kept for editing, so the host's pluginConfig and
                // pluginLang keep their loaded values while the user changes settings.
                configxml = new XmlDocument();
                languagexml = new XmlDocument();
                
                configxml.Load(configfilepath);
                // Resolves the same language file that CF_loadLang loaded, so languagexml and
                // pluginLang describe the same language.
                languagexml.Load(PluginPathLanguages + pluginConfig.readPluginField("/APPCONFIG/APPLANG") + ".xml");

                Int32 c;
                igo8_btn_list = "";
                igo8_buttons_names_list = new string[100];
                // Number of panel-button variants defined in the config; Convert.ToInt32 throws on
                // non-numeric text, and a missing node throws on .InnerText, which aborts the
                // constructor.
                c = Convert.ToInt32(configxml.SelectSingleNode("/APPCONFIG/_iGO8_PANEL_VARIANT_N").InnerText);
                string path_str;
                                
                // One-based loop over VAR1..VARc; with c of 0 or less the body never runs and
                // igo8_btn_list stays "".
                for (int xp = 1; xp <= c; xp++)
                {
                    path_str = "/APPLANG/PANNEL_BUTONS/VAR" + xp;
                    igo8_buttons_names_list.Initialize();
                    // Names come from pluginLang, the host's loaded language data, not from
                    // languagexml; VARxp lands in slot xp-1 so indices match the zero-based
                    // positions the list dialog returns.
                    igo8_buttons_names_list[xp-1] = pluginLang.readPluginField(path_str);
                    
                    igo8_btn_list = igo8_btn_list + igo8_buttons_names_list[xp-1];
                    
                    // Adds a separator after every name except the last; for c = 3 the string
                    // grows "A," then "A,B," then "A,B,C".
                    if (xp < c)
                    {
                        igo8_btn_list = igo8_btn_list + ",";
                    }
                  
                    
                }

                // Reached only when every earlier step succeeded, which keeps the finally block
                // from disposing a usable instance.
                success = true;
            }
            finally
            {
                // Disposes the partly built form when the try block threw; the exception itself is
                // not caught here, so it still reaches the caller.
                if (!success)
                    this.Dispose(true);
            }
        }

        #endregion

        #region Required

        /// <summary>
        /// Shows the setup screen in a fixed order: the overlay and skin first, then the current
        /// page, then the label text, because the text updates target controls that buildSetup
        /// creates.
        /// </summary>
        public void setupSection()
        {
            //always called to show the setup page. Creates overlay and loads the skin file
            buildSetup();

            //load the particular page (1 of N pages)
            loadSetupPage();

            //update Save and Cancel text to be multilingual
            CF_updateButtonText("OK", LanguageReader.getText("APPLANG/BUTTONS/SAVE"));
            CF_updateButtonText("CANCEL", LanguageReader.getText("APPLANG/BUTTONS/CANCEL"));

            //update the title of the settings 
            CF_updateText("TITLE", pluginLang.readPluginField(LanguageSection + "TITLE"));
        }

        /// <summary>
        /// Fills the button arrays for the current page, always eight slots from SetupButton.One
        /// upward. Each slot is a handler, a label from the language file and a value shown from
        /// configxml. Any exception, for example a missing config node read through
        /// SelectSingleNode(...).InnerText, is logged. The slots filled before the failure keep
        /// their new contents and the rest are left as they were.
        /// </summary>
        public override void readConfig()
        {
            //this is called to read the current config file (with currentSkinxml set). We read each setting and create a button correspondingly

            try
            {
                // Cursor into ButtonHandler, ButtonText and ButtonValue; each block below writes
                // one slot and moves one on, so the order of the blocks is the on-screen order.
                int bRef = (int)CFSetup.SetupButton.One;

                // currentpage runs from 1 to totalpages (4); a page number outside 1 to 4 matches
                // no case and leaves every slot unchanged.
                switch (currentpage)
                {
                    case 1:
                        //page 1 - Settings
                        CF_updateText("TITLE", pluginLang.readPluginField(LanguageSection + "TITLE"));

                        // Both branches assign the same eight slots, so the advanced-settings flag
                        // does not change page 1.
                        if (CF_showAdvancedSettings)
                        {
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_iGO8_exe_path);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_EXE");
                            // Goes through readConfigValue, so a missing _iGO8_EXE_PATH node shows
                            // as an empty value instead of stopping the page, and any HTML-encoded
                            // text is decoded.
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_EXE_PATH");
                            bRef = bRef + 1;

                            // An empty slot has a null handler and empty text and value; it is
                            // written explicitly so the slot never keeps whatever the previous
                            // page put there.
                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_Fullscreen);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_FULLSCREEN_TXT");
                            // Read straight from the node, with no null check and no HTML
                            // decoding; if _iGO8_FULLSCREEN is missing, .InnerText throws and the
                            // catch ends the page with slots 5 to 8 not filled.
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_FULLSCREEN").InnerText);
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_show_LP);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BOOL_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_SHOW").InnerText);
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_show_RP);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BOOL_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_SHOW").InnerText);
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_show_BP);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_BP_BOOL_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_BP_SHOW").InnerText);
                            bRef = bRef + 1;

                        }
                        else
                        {
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_iGO8_exe_path);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_EXE");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_EXE_PATH");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_Fullscreen);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_FULLSCREEN_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_FULLSCREEN").InnerText);
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_show_LP);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BOOL_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_SHOW").InnerText);
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_show_RP);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BOOL_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_SHOW").InnerText);
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_show_BP);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_BP_BOOL_TXT");
                            this.ButtonValue[bRef] = (configxml.SelectSingleNode(ConfigSection + "_iGO8_BP_SHOW").InnerText);
                            bRef = bRef + 1;

                        }
                        //end page 1

                        break;

                    // Left-panel page: four slots choose which named button fills each left-panel
                    // position, followed by four empty slots.
                    case 2:
                        //page 2

                        CF_updateText("TITLE", pluginLang.readPluginField(LanguageSection + "_iGO8_LP_SETUP_HEADER_TXT"));

                        if (CF_showAdvancedSettings)
                        {
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN1);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT1_TXT"); 
                            // The config holds a number, not a name; GetButtonByIndex maps it
                            // through igo8_buttons_names_list, so a stored "1" displays VAR2's
                            // text.
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN1").InnerText)); ;
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN2);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT2_TXT"); 
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN2").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN3);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT3_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN3").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN4);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT4_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN4").InnerText));
                            bRef = bRef + 1;

                            // Slots 5 to 8 are cleared so this page shows only the four position
                            // choices.
                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                        }

                        else
                        {
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN1);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT1_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN1").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN2);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT2_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN2").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN3);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT3_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN3").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_LP_BTN4);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_LP_BT4_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_LP_BTN4").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;
                        }
                        //end page 2
                        break;

                    // Right-panel page, built like page 2 but reading and writing the
                    // _iGO8_RP_BTN1 to _iGO8_RP_BTN4 keys with the RP handlers.
                    case 3:
                        //page 3

                        CF_updateText("TITLE", pluginLang.readPluginField(LanguageSection + "_iGO8_RP_SETUP_HEADER_TXT"));

                        if (CF_showAdvancedSettings)
                        {
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN1);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT1_TXT");
                            // A stored index that is negative or 100 or more makes
                            // GetButtonByIndex throw, which stops the page in the catch; an index
                            // past the loaded variants but under 100 gives a null label.
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN1").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN2);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT2_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN2").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN3);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT3_TXT"); 
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN3").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN4);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT4_TXT"); 
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN4").InnerText));
                            bRef = bRef + 1;

                            // Clears the last four slots, matching the layout of page 2.
                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;
                        }

                        else
                        {
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN1);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT1_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN1").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN2);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT2_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN2").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN3);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT3_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN3").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_RP_BTN4);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_RP_BT4_TXT");
                            this.ButtonValue[bRef] = GetButtonByIndex(Convert.ToInt32(configxml.SelectSingleNode(ConfigSection + "_iGO8_RP_BTN4").InnerText));
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;
                        }
                        //end page 3
                        break;

                    // Extra settings page: four empty slots, then four toggles in slots 5 to 8,
                    // each read through readConfigValue so a missing node shows as empty.
                    case 4:
                        //page 4

                        // extended settings
                        CF_updateText("TITLE", pluginLang.readPluginField(LanguageSection + "TITLE"));

                        if (CF_showAdvancedSettings)
                        {
                            // The empty slots come first here, the reverse of pages 2 and 3, which
                            // puts the toggles in the same bottom four positions used on page 1.
                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            // Logging setting; its handler stores whatever value the host passes,
                            // as text, under /APPCONFIG/LOGEVENTS.
                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(SetLogEvents);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "LOGEVENTS");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "LOGEVENTS");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_run_onstartup);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_STARTUP_TXT");
                            // The key is spelled _iGO8_EXE_ONSTATRTUP, and the read here and
                            // Set_Igo8_run_onstartup must keep the same spelling to refer to one
                            // node.
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_EXE_ONSTATRTUP");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_windowed_button);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_WND_BUTTON_TXT");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_WND_BTN_SHOW");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_sound_mute);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_SOUND_MUTE_TXT");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_SOUND_MUTE");
                            bRef = bRef + 1;
                        }

                        else
                        {
                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = null;
                            this.ButtonText[bRef] = "";
                            this.ButtonValue[bRef] = "";
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(SetLogEvents);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "LOGEVENTS");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "LOGEVENTS");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_run_onstartup);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_STARTUP_TXT");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_EXE_ONSTATRTUP");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_windowed_button);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_WND_BUTTON_TXT");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_WND_BTN_SHOW");
                            bRef = bRef + 1;

                            this.ButtonHandler[bRef] = new CFSetup.SettingsClickHandler(Set_Igo8_sound_mute);
                            this.ButtonText[bRef] = pluginLang.readPluginField(LanguageSection + "_iGO8_SOUND_MUTE_TXT");
                            this.ButtonValue[bRef] = readConfigValue(ConfigSection + "_iGO8_SOUND_MUTE");
                            bRef = bRef + 1;
                        }
                        //end page 4
                        break;

                }
            }
            catch (Exception readConfig_ex)
            {
                // Records the failure with message and stack trace; the page is then displayed
                // with whatever slots were assigned before the exception.
                CFTools.writeError(readConfig_ex.Message, readConfig_ex.StackTrace);
            }
        }

        /// <summary>
        /// Tolerant read used for free-text and toggle values: a missing node yields "", and
        /// present text is HTML-decoded so it reverses the encoding done by updateConfig.
        /// </summary>
        private string readConfigValue(string xpath)
        {
            //if an xml node doesn't exist, default to an empty string

            if (configxml.SelectSingleNode(xpath) != null)
            {
                // Reverses updateConfig: a value saved as "a&b" is stored as "a&amp;b" and comes
                // back here as "a&b".
                return HttpUtility.HtmlDecode(configxml.SelectSingleNode(xpath).InnerText);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Writes a setting only if its node already exists; an unknown xpath is skipped with no
        /// error, so new settings need their node in config.xml first.
        /// </summary>
        private void updateConfig(string xpath, string xvalue)
        {
            if (configxml.SelectSingleNode(xpath) != null)
            {
                // HTML-encodes before storing so readConfigValue's decode restores the exact text;
                // values read directly through InnerText elsewhere get no decode.
                configxml.SelectSingleNode(xpath).InnerText = HttpUtility.HtmlEncode(xvalue);
            }
        }
        #endregion

        #region Control Management

        /// <summary>
        /// Connects the host's OK and Cancel events to this class; the constructor calls it once,
        /// so the handlers are attached once per instance.
        /// </summary>
        private void buildControls()
        {
            this.CFSetup_ok += new EventHandler(this.section1_CFSetup_ok);
            this.CFSetup_cancel += new EventHandler(this.section1_CFSetup_cancel);
        }

        /// <summary>
        /// Runs only on the host's OK event. It asks the user to confirm, then writes configxml and
        /// languagexml to disk and closes with OK. A declined confirmation leaves the screen open
        /// and keeps the edits in memory.
        /// </summary>
        private void section1_CFSetup_ok(object sender, EventArgs e)
        {
            //called when the OK button is clicked. Save the config here

            try
            {
                object dummyTag = null;
                string dummyText;
                string dummyValue;

                // Standard confirm dialog; only the DialogResult is used, and the three out values
                // are required by the signature but ignored.
                DialogResult result = CF_systemDisplayDialog(CF_Dialogs.Confirm, LanguageReader.getText("APPLANG/SETUP/OVERWRITETEXT"), null, null, out dummyText, out dummyValue, out dummyTag);

                if (result == DialogResult.OK)
                {
                    // Rebuilds the same path stored in configfilepath, so the file read in the
                    // constructor is the one overwritten.
                    configxml.Save(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"/Centrafuse/" + PluginPath + ConfigurationFile);
                    // The language file name comes from configxml's APPLANG, the copy being saved,
                    // rather than from pluginConfig; nothing here edits that node, so it names the
                    // same file that was loaded.
                    languagexml.Save(PluginPathLanguages + configxml.SelectSingleNode("/APPCONFIG/APPLANG").InnerText + ".xml");

                    // Set only after both saves succeed; if either Save throws, the catch logs it
                    // and the dialog stays open with no result.
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception section1_CFSetup_ok_ex)
            {
                CFTools.writeError(section1_CFSetup_ok_ex.Message, section1_CFSetup_ok_ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel only closes; edits remain in configxml in memory, but nothing writes them to
        /// disk.
        /// </summary>
        private void section1_CFSetup_cancel(object sender, EventArgs e)
        {
            //called when the Cancel button is clicked. Don't save anything, just close the setup screen

            this.DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Data Manipulation

        /// <summary>
        /// Maps a stored zero-based position to its display name, so index 0 gives the VAR1 text;
        /// there is no range check, and an index outside 0 to 99 throws IndexOutOfRangeException.
        /// </summary>
        private string GetButtonByIndex(Int32 index)
        {
            return igo8_buttons_names_list[index];
        }

        #region Utilities

        /// <summary>
        /// Handler for the executable-path slot. Here value is cast to int and used as the slot
        /// index into ButtonValue. An Input dialog opens prefilled with the current value, and on
        /// OK the new text goes into the config and onto the button.
        /// </summary>
        private void Set_iGO8_exe_path(ref object value)
        {
            try
            {
                object dummyTag = null;
                
                string myvalue;
                string dummyValue;

                //open the Input dialog box
                if (CF_systemDisplayDialog(CF_Dialogs.Input, pluginLang.readPluginField(LanguageSection + "_iGO8_EXE"), this.ButtonValue[((int)value)], null, out myvalue, out dummyValue, out dummyTag) == DialogResult.OK)
                {
                    // Writes straight to the node instead of through updateConfig, so a missing
                    // _iGO8_EXE_PATH node throws and is logged, and the button is then not
                    // updated.
                    configxml.SelectSingleNode(ConfigSection + "_iGO8_EXE_PATH").InnerText = HttpUtility.HtmlEncode(myvalue);
                    // Shows the raw text, while the config holds the HTML-encoded form that
                    // readConfigValue decodes on the next page load.
                    this.ButtonValue[((int)value)] = myvalue;
                }
            }
            catch (Exception section1_CFSetup_edit_ex)
            {
                CFTools.writeError(section1_CFSetup_edit_ex.Message, section1_CFSetup_edit_ex.StackTrace);
            }
        }


        /// <summary>
        /// Toggle handler: the value supplied by the host is stored as its ToString() text;
        /// updateConfig ignores the call if the LOGEVENTS node is missing.
        /// </summary>
        private void SetLogEvents(ref object value)
        {
            this.updateConfig(ConfigSection + "LOGEVENTS", value.ToString());
        }

        /// <summary>
        /// Stores the host-supplied value under the same misspelled key that page 4 reads, so the
        /// two stay linked.
        /// </summary>
        private void Set_Igo8_run_onstartup(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_EXE_ONSTATRTUP", value.ToString());
        }

        /// <summary>
        /// Stores the toggle value for _iGO8_WND_BTN_SHOW; no display update is needed here because
        /// the host supplies the value.
        /// </summary>
        private void Set_Igo8_windowed_button(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_WND_BTN_SHOW", value.ToString());
        }

        /// <summary>
        /// Stores the toggle value for _iGO8_SOUND_MUTE through updateConfig, so a missing node is
        /// skipped silently.
        /// </summary>
        private void Set_Igo8_sound_mute(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_SOUND_MUTE", value.ToString());
        }

        /// <summary>
        /// Edits the window name through the on-screen Keyboard dialog instead of the Input dialog,
        /// with value again used as the ButtonValue slot index for the prefill and the result.
        /// </summary>
        private void SetIgo8WindowName(ref object value)
        {
            try
            {
                object dummyTag = null;

                string myvalue;
                string dummyValue;

                //open the Input dialog box
                if (CF_systemDisplayDialog(CF_Dialogs.Keyboard, pluginLang.readPluginField(LanguageSection + "_iGO8_WND_TXT"), this.ButtonValue[((int)value)], null, out myvalue, out dummyValue, out dummyTag) == DialogResult.OK)
                {
                    // Direct node write: a missing _iGO8_WND_NAME node throws a
                    // NullReferenceException, which the catch below logs.
                    configxml.SelectSingleNode(ConfigSection + "_iGO8_WND_NAME").InnerText = HttpUtility.HtmlEncode(myvalue);
                    this.ButtonValue[((int)value)] = myvalue;
                }
            }
            catch (Exception section1_CFSetup_edit_ex)
            {
                CFTools.writeError(section1_CFSetup_edit_ex.Message, section1_CFSetup_edit_ex.StackTrace);
            }
        }


        /// <summary>
        /// Page 1 reads this node directly, without decoding; this write goes through updateConfig
        /// and HTML-encodes. For plain toggle text the two forms are the same.
        /// </summary>
        private void Set_Igo8_Fullscreen(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_FULLSCREEN", value.ToString());
        }

        /// <summary>
        /// Toggle handler for _iGO8_LP_SHOW; stores value.ToString() if the node exists.
        /// </summary>
        private void Set_Igo8_show_LP(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_LP_SHOW", value.ToString());
        }

        /// <summary>
        /// Toggle handler for _iGO8_RP_SHOW; same pattern as the left-panel one.
        /// </summary>
        private void Set_Igo8_show_RP(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_RP_SHOW", value.ToString());
        }

        /// <summary>
        /// Toggle handler for _iGO8_BP_SHOW; same pattern as the other panel toggles.
        /// </summary>
        private void Set_Igo8_show_BP(ref object value)
        {
            this.updateConfig(ConfigSection + "_iGO8_BP_SHOW", value.ToString());
        }

        /// <summary>
        /// Picks the button for left-panel position 1 from a list dialog. On OK the chosen name is
        /// shown on the slot and the chosen index is stored as text under _iGO8_LP_BTN1.
        /// GetButtonByIndex later uses that index to rebuild the label.
        /// </summary>
        private void Set_Igo8_LP_BTN1(ref object value)
        {
            // Declared outside the try so the dialog object exists before any step that can throw.
            ListDlg itemsDlg = null;

            try
            {
                // Every ListDlg receives the same comma-joined list built in the constructor, so
                // item positions in the dialog line up with igo8_buttons_names_list positions.
                itemsDlg = new ListDlg(igo8_btn_list);
                // MainForm is set before CF_pluginInit, which keeps this order of steps on the
                // dialog.
                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                // Modal: this handler waits here until the user picks an item or cancels.
                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    // value is the slot index being edited; resultData becomes the label shown
                    // right away, without reloading the page.
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    // Only the index is saved, not the name, so page 2 can rebuild the label
                    // through GetButtonByIndex; for the third item in "A,B,C" the stored text
                    // would be "2" if resultIndex is the zero-based position.
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_LP_BTN1", rezultat.ToString());
                }               
                
                // Closes the dialog after it returns, whether the user chose OK or not; if an
                // earlier step threw, the catch runs and this line is skipped.
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }

       
        /// <summary>
        /// Same flow as the position-1 handler, storing the chosen index under _iGO8_LP_BTN2.
        /// </summary>
        private void Set_Igo8_LP_BTN2(ref object value)
        {
            ListDlg itemsDlg = null;

            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);

                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_LP_BTN2", rezultat.ToString());
                }
                
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }


        /// <summary>
        /// Same flow, for left-panel position 3 and key _iGO8_LP_BTN3.
        /// </summary>
        private void Set_Igo8_LP_BTN3(ref object value)
        {
            ListDlg itemsDlg = null;

            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);
                
                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_LP_BTN3", rezultat.ToString());
                }
                
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }


        /// <summary>
        /// Same flow, for left-panel position 4 and key _iGO8_LP_BTN4.
        /// </summary>
        private void Set_Igo8_LP_BTN4(ref object value)
        {
            ListDlg itemsDlg = null;

            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);

                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_LP_BTN4", rezultat.ToString());
                }
                
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }


        /// <summary>
        /// Right-panel version of the list-dialog handler; it stores the chosen index under
        /// _iGO8_RP_BTN1, which page 3 reads back through GetButtonByIndex.
        /// </summary>
        private void Set_Igo8_RP_BTN1(ref object value)
        {

            ListDlg itemsDlg = null;
                     
            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);
                
                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_RP_BTN1", rezultat.ToString());
                }
                
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Same flow, for right-panel position 2 and key _iGO8_RP_BTN2.
        /// </summary>
        private void Set_Igo8_RP_BTN2(ref object value)
        {
            ListDlg itemsDlg = null;

            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);

                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_RP_BTN2", rezultat.ToString());
                }
                
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }


        /// <summary>
        /// Same flow, for right-panel position 3 and key _iGO8_RP_BTN3.
        /// </summary>
        private void Set_Igo8_RP_BTN3(ref object value)
        {
            ListDlg itemsDlg = null;

            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);

                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_RP_BTN3", rezultat.ToString());
                }
                
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }


        /// <summary>
        /// Same flow, for right-panel position 4 and key _iGO8_RP_BTN4.
        /// </summary>
        private void Set_Igo8_RP_BTN4(ref object value)
        {
            ListDlg itemsDlg = null;

            try
            {
                itemsDlg = new ListDlg(igo8_btn_list);

                itemsDlg.MainForm = MainForm;
                itemsDlg.CF_pluginInit();

                DialogResult result1 = itemsDlg.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    this.ButtonValue[((int)value)] = itemsDlg.resultData;
                    Int32 rezultat = itemsDlg.resultIndex;
                    updateConfig(ConfigSection + "_iGO8_RP_BTN4", rezultat.ToString());
                }
                // Same close step as the other list handlers; the stored index stays in configxml
                // only until the OK handler saves it.
                itemsDlg.Close();

            }
            catch (Exception section2_CFSetup_createButton_ex)
            {
                CFTools.writeError(section2_CFSetup_createButton_ex.Message, section2_CFSetup_createButton_ex.StackTrace);
            }
        }

        #endregion

        #endregion
    }

}
