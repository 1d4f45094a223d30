/*
 * Shows a comma-separated list of values as a skinned list dialog, lets the user page through it
 * and pick one, and hands the choice back to the caller. The constructor splits the input into
 * arrValues, and CF_pluginInit then loads config, skin and language, builds the list control and
 * fills it from arrValues. arrValues stays the single source of the entries: ShowOSK edits it and
 * loadValues rebuilds the list from it. The Load and Close buttons end the dialog with OK or
 * Cancel, after which the caller reads resultData or resultIndex.
 */
namespace HelloWorld
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using centrafuse.Plugins;
    using centrafuse.Plugins.CFControls;

    public class ListDlg : CFPlugin
    {
        public static string LogFilePath;
        private skinListbox list;
        private string[] arrValues;
        private string PluginName;
        private string PluginPath;
        private string PluginPathSkins;
        private string PluginPathLanguages;
        private string PluginPathIcons;
        private string ConfigurationFile;
        private string ConfigSection;
        private string LanguageSection;
        private string LogFile;

        /// <summary>
        /// Takes the values as one comma-separated string; empty pieces are dropped, so "a,,b"
        /// becomes ["a","b"].
        /// </summary>
        public ListDlg(string strValues)
        {
            char[] seperator;
            // The flag stays false if anything before the end of the try throws, for example a
            // null strValues in Split.
            bool ok = false;
            try
            {
                PluginName = "NaviRunner";
                PluginPath = "plugins/" + PluginName + "/";
                PluginPathSkins = PluginPath + "Skins/";
                seperator = new char[1];
                seperator[0] = ',';
                arrValues = strValues.Split(seperator, System.StringSplitOptions.RemoveEmptyEntries);
                ok = true;
            }
            finally
            {
                // Releases the half-built dialog when construction fails; the exception still
                // propagates to the caller.
                if (!ok) Dispose(true);
            }
        }

        public override void CF_pluginInit()
        {
            try
            {
                VisibleChanged += new EventHandler(ListDlg_VisibleChanged);
                CF_loadConfig(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"/Centrafuse/plugins/" + PluginName + @"/config.xml");
                currentSkin = pluginConfig.readPluginField("/APPCONFIG/SKIN");
                // Falls back to the "Aura" skin when the configured skin folder is not on disk.
                if (!Directory.Exists("plugins/" + PluginName + "/Skins/" + currentSkin)) currentSkin = "Aura";
                CF_loadLang("plugins/" + PluginName + "/Languages/" + pluginConfig.readPluginField("/APPCONFIG/APPLANG") + ".xml");
                list = new skinListbox();
                list.SelectedIndexChanged += new EventHandler(list_SelectedIndexChanged);
                list.ListKeyDown += new KeyEventHandler(list_ListKeyDown);
                list.DoubleClick += new EventHandler(list_DoubleClick);
                // Runs after the list is created because skin setup registers that list under
                // "LSTMAIN"; the list is filled only afterwards by loadValues.
                CF_localskinsetup();
                Controls.Add(list);
                loadValues();
                // Selects the first entry so resultIndex and resultData have a value straight
                // away, and the counter starts at "1/N".
                list.SelectedIndex = 0;
                updateListCount();
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public override void CF_localskinsetup()
        {
            try
            {
                CF_clearControls();

                // A missing or non-numeric DISPLAY setting makes int.Parse throw, and the display
                // then defaults to 1.
                try
                {
                    pluginDisplay = int.Parse(pluginConfig.readPluginField("/APPCONFIG/DISPLAY"));
                }
                catch (Exception)
                {
                    pluginDisplay = 1;
                }
                CF_initSkin("plugins/" + PluginName + "/Skins/" + currentSkin + "/skin.xml");

                CF_createListView("LSTMAIN", list);

                CF_loadImages("plugins/" + PluginName + "/Skins/" + currentSkin + "/SimpleListDlg_off.png", "plugins/" + PluginName + "/Skins/" + currentSkin + "/SimpleListDlg_down.png");

                CF_createLabel("LBLTITLE");
                CF_createLabel("LBLHEADER");
                CF_createLabel("LBLLISTCOUNT");

                // Paging starts on mouse down and stops on click, so holding a page button keeps
                // scrolling until release.
                CF_createButton("BTNUP", LanguageReader.getText("APPLANG/BUTTONS/PAGEUP"), pageup_Click, pageup_Down);
                CF_createButton("BTNDOWN", LanguageReader.getText("APPLANG/BUTTONS/PAGEDOWN"), pagedown_Click, pagedown_Down);
                CF_createButton("BTNBACK", LanguageReader.getText("APPLANG/BUTTONS/BACK"), back_Click);
                CF_createButton("BTNFORWARD", LanguageReader.getText("APPLANG/BUTTONS/FORWARD"), forward_Click);
                
                CF_createButton("BTNDELETE", LanguageReader.getText("APPLANG/BUTTONS/REMOVE"), removeBtn_Click);
                CF_createButton("BTNADD", LanguageReader.getText("APPLANG/BUTTONS/CREATE"), addshareBtn_Click);
                // The Load button closes the dialog with OK, and the Close button closes it with
                // Cancel.
                CF_createButton("BTNLOAD", LanguageReader.getText("APPLANG/BUTTONS/SAVE"), load_Click);
                CF_createButton("BTNCLOSE", LanguageReader.getText("APPLANG/BUTTONS/CLOSE"), close_Click);

                CF_updateText("LBLTITLE", pluginLang.readPluginField("/APPLANG/LISTDLG/LBLTITLE"));
                CF_updateText("LBLHEADER", pluginLang.readPluginField("/APPLANG/LISTDLG/LBLHEADER"));
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the value at the selected index, or "" when that lookup fails (see
        /// GetResultData).
        /// </summary>
        public string resultData
        {
            get
            {
                string value = GetResultData();
                return value;
            }
        }

        public int resultIndex
        {
            get
            {
                int value = list.SelectedIndex;                
                return value;
            }
        }

        /// <summary>
        /// Rebuilds the list from arrValues, using each value as both text and item value, so the
        /// list always matches the array after an edit.
        /// </summary>
        private void loadValues()
        {
            int i;
            try
            {
                list.ClearList();
                for (i = 0; i < arrValues.Length; i++)
                {
                    list.Items.Add(new skinListboxItem(arrValues[i], arrValues[i]));
                }

            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the on-screen keyboard seeded with strval. An empty strval appends the typed text
        /// as a new entry, and any other strval replaces the first entry equal to it. Example: with
        /// ["a","b"], strval "" and input "c" gives ["a","b","c"]; strval "b" and input "x" gives
        /// ["a","x"].
        /// </summary>
        private void ShowOSK(string strval)
        {
            int i, ArrSize;
            string strReturn = null;
            string strCaption = null;
            string [] temparry;
            temparry = null;

            try{

            strReturn = "";

            strCaption = "";

            if (CF_systemDisplayDialog(CF_Dialogs.OSK, pluginLang.readPluginField("/APPLANG/ListDlg/SAVE"), strval, out strReturn, out strCaption) == DialogResult.OK)
            {
                if (strval == "") {
                    // Grows the array by one: copies the old entries to a temporary array,
                    // allocates Length + 1, copies them back and puts the new text in the last
                    // slot.
                    ArrSize = arrValues.Length;
                    temparry = new string[ArrSize];
                    arrValues.CopyTo(temparry, 0);                    
                    arrValues = new string[ArrSize + 1];
                    temparry.CopyTo(arrValues, 0);
                    arrValues[ArrSize ] = strReturn;
 
                } else {
                    // Linear search; i ends equal to arrValues.Length when no entry matches.
                    for(i =0; i < arrValues.Length;i++)
                    {
                        if (arrValues[i] == strval)
                        {
                            break;
                        }
                    }

                    // With no match the array is unchanged, but the list is still reloaded below.
                    if (i < arrValues.Length)
                    {
                        arrValues[i] = strReturn;
                    }
                }
                // The list holds items built from arrValues, so it must be reloaded for the edit
                // to appear; the counter is then refreshed for the new count.
                loadValues();
                list.Refresh();
                updateListCount();
            }
        }
        catch (Exception ex)
        {
            CFTools.writeError(ex.Message, ex.StackTrace);
        }
    }


        private void list_DoubleClick(object sender, EventArgs e)
        {
        }

        private void updateListCount()
        {
            try
            {
                if (list.Items.Count > 0)
                {
                    // Shows the position as 1-based, so index 2 of 5 items reads "3/5".
                    CF_updateText("LBLLISTCOUNT", (list.SelectedIndex + 1) + "/" + list.Items.Count);
                }
                else
                {
                    CF_updateText("LBLLISTCOUNT", "0/0");
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        private void list_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateListCount();
        }

        private void ListDlg_VisibleChanged(object sender, EventArgs e)
        {
            // On becoming visible, focus goes to the list so keyboard input reaches it.
            if (Visible)
            {
                Visible = true;
                list.Focus();
                
            }
        }

        private void list_ListKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void pageup_Down(object sender, MouseEventArgs e)
        {
            list.startPaging(skinListbox.PagingDirection.Up);
        }

        private void pageup_Click(object sender, MouseEventArgs e)
        {
            list.stopPaging();
        }

        private void pagedown_Down(object sender, MouseEventArgs e)
        {
            list.startPaging(skinListbox.PagingDirection.Down);
        }

        private void pagedown_Click(object sender, MouseEventArgs e)
        {
            list.stopPaging();
        }

        private void load_Click(object sender, MouseEventArgs e)
        {
            // Setting DialogResult ends the modal dialog; OK tells the caller to read resultData.
            DialogResult = DialogResult.OK;
        }

        private void close_Click(object sender, MouseEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void forward_Click(object sender, MouseEventArgs e)
        {
        }

        private void back_Click(object sender, MouseEventArgs e)
        {
        }

        private void newshareBtn_Click(object sender, MouseEventArgs e)
        {
        }

        private void addshareBtn_Click(object sender, MouseEventArgs e)
        {
        }

        private void removeBtn_Click(object sender, MouseEventArgs e)
        {
        }

        private string GetResultData()
        {
            try
            {
                // An index outside arrValues throws, and that failure is logged and turned into ""
                // instead of reaching the caller.
                return arrValues[list.SelectedIndex];
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
                return "";
            }

        }
    }
}
