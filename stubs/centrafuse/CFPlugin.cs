// Stand-in for Centrafuse: the members of its plug-in SDK (centrafuse.Plugins) that NaviRunner uses.
using System;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace centrafuse.Plugins.Win32
{
    public struct RECT
    {
        public int left, top, right, bottom;
        public RECT(int left, int top, int right, int bottom) { this.left = left; this.top = top; this.right = right; this.bottom = bottom; }
    }
}

namespace centrafuse.Plugins
{
    public enum CF_Actions { SYSTEMEMPTY, GOTOPLUGINHOME, FULLSCREENTOGGLE, LAUNCH_MAIN, VOLUME_UP_SHOW, VOLUME_DOWN_SHOW, TELEPHONE, MEDIA, CLASSICMUSIC, DVD, VIDEOS, PHOTOS, RADIO, SHUTDOWN, AUXILLARY, IPOD, WEBLINKMEDIA1, CLASSICSETUPCENTER, STANDBY }
    public enum CF_Dialogs { Input, Keyboard, OSK, Confirm }
    public enum CF_ConfigSettings { TempSkin, TempLanguage }

    // An XML file read by XPath: a plug-in's config, language or skin.
    public class PluginReader
    {
        public static Size screen = new Size(800, 480); // the host's screen area
        private XmlDocument doc = new XmlDocument();

        public PluginReader(string path)
        {
            if (File.Exists(path)) doc.Load(path);
        }

        public string readPluginField(string xpath)
        {
            XmlNode node = doc.DocumentElement == null ? null : doc.SelectSingleNode(xpath);
            return node == null ? "" : HttpUtility.HtmlDecode(node.InnerText);
        }

        public double skinWidthRatio { get { return screen.Width / double.Parse(readPluginField("/SKIN/APPCONFIG/WIDTH")); } }
        public double skinHeightRatio { get { return screen.Height / double.Parse(readPluginField("/SKIN/APPCONFIG/HEIGHT")); } }
    }

    public static class CFTools
    {
        public static string DataPath { get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Centrafuse/"; } }

        public static void writeError(string msg, string stack = null)
        {
            Directory.CreateDirectory(DataPath);
            File.AppendAllText(DataPath + "error.log", DateTime.Now + " " + msg + " " + stack + Environment.NewLine);
        }

        public static void writeModuleLog(string msg, string path)
        {
            File.AppendAllText(path, DateTime.Now + " " + msg + Environment.NewLine);
        }
    }

    // The host's own strings, from its language file.
    public static class LanguageReader
    {
        public static string getText(string xpath)
        {
            return new PluginReader("Languages/" + CFPlugin.CF_getConfigSetting(CF_ConfigSettings.TempLanguage) + ".xml").readPluginField(xpath);
        }
    }

    // What CFPlugin and CFSetup share: a form with a config, a language and the host's dialogs.
    public class CFBase : Form
    {
        public Form MainForm;
        public PluginReader pluginConfig = new PluginReader(null);
        public PluginReader pluginLang = new PluginReader(null);

        public CFBase()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
        }

        public void CF_loadConfig(string path) { pluginConfig = new PluginReader(path); }

        public void CF_loadLang(string path) { pluginLang = new PluginReader(path); }

        public void CF_updateText(string name, string text)
        {
            foreach (Control c in Controls.Find(name, true)) c.Text = text;
        }

        public DialogResult CF_systemDisplayDialog(CF_Dialogs type, string title, string value, out string text, out string caption)
        {
            object tag;
            return CF_systemDisplayDialog(type, title, value, null, out text, out caption, out tag);
        }

        // Input, Keyboard and OSK ask for a text prefilled with value; Confirm asks OK or Cancel.
        public DialogResult CF_systemDisplayDialog(CF_Dialogs type, string title, string value, string param, out string text, out string caption, out object tag)
        {
            using (Form dlg = new Form())
            {
                dlg.Name = type.ToString();
                dlg.Text = caption = title;
                dlg.StartPosition = FormStartPosition.CenterScreen;
                dlg.ClientSize = new Size(400, 120);
                dlg.Controls.Add(new Label { Text = title, Bounds = new Rectangle(10, 10, 380, 20) });
                TextBox box = new TextBox { Name = "TEXT", Text = value, Bounds = new Rectangle(10, 40, 380, 20), Visible = type != CF_Dialogs.Confirm };
                Button ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(210, 80, 80, 30) };
                Button cancel = new Button { Name = "CANCEL", Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(300, 80, 80, 30) };
                dlg.Controls.AddRange(new Control[] { box, ok, cancel });
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                DialogResult result = dlg.ShowDialog(MainForm);
                text = box.Text;
                tag = null;
                return result;
            }
        }
    }

    public class CFPlugin : CFBase
    {
        public bool CF_pluginPauseAudioFlag, CF_pluginIsGUI, CF_pluginHasSettings, CF_pluginHasBasicSettings;
        public string CF_pluginName, CF_pluginDisplayName, currentSkin;
        public int pluginDisplay;
        public PluginReader pluginSkinReader = new PluginReader(null);

        // The plug-in's own section of the skin.
        public string screenpath { get { return "/SKIN/" + (CF_pluginName ?? GetType().Name); } }

        public event PowerModeChangedEventHandler CF_Event_powerModeChanged
        {
            add { SystemEvents.PowerModeChanged += value; }
            remove { SystemEvents.PowerModeChanged -= value; }
        }

        public virtual void CF_pluginInit() { }
        public virtual void CF_localskinsetup() { }
        public virtual void CF_pluginClose() { }
        public virtual void CF_pluginShow() { Visible = true; }
        public virtual void CF_pluginUpdateLanguageSkin(string lang, string skin) { }
        public virtual DialogResult CF_pluginShowSetup() { return DialogResult.Cancel; }
        public virtual void CF_pluginPause() { }
        public virtual void CF_pluginResume() { }
        public virtual void CF_pluginCommand(string command, string param1, string param2) { }
        public virtual string CF_pluginData(string command, string param) { return ""; }

        // The host's current skin and language, from its own settings.
        public static string CF_getConfigSetting(CF_ConfigSettings setting)
        {
            string value = new PluginReader(CFTools.DataPath + "config.xml").readPluginField(setting == CF_ConfigSettings.TempSkin ? "/APPCONFIG/SKIN" : "/APPCONFIG/APPLANG");
            return value != "" ? value : setting == CF_ConfigSettings.TempSkin ? "Aura" : "English";
        }

        // The host carries out the action; here its name goes to standard output.
        public void CF_systemCommand(CF_Actions action)
        {
            Console.WriteLine(action);
        }

        // Loads the skin and gives the plug-in the size its section sets.
        public void CF_initSkin(string path)
        {
            pluginSkinReader = new PluginReader(path);
            ClientSize = new Size(skin(screenpath + "/WIDTH", true), skin(screenpath + "/HEIGHT", false));
        }

        public void CF_loadImages(string off, string down)
        {
            BackgroundImage = File.Exists(off) ? Image.FromFile(off) : null;
        }

        public void CF_clearControls() { Controls.Clear(); }

        // A place in the skin, scaled to the host's screen.
        private int skin(string xpath, bool width)
        {
            return (int)(int.Parse(pluginSkinReader.readPluginField(xpath)) * (width ? pluginSkinReader.skinWidthRatio : pluginSkinReader.skinHeightRatio));
        }

        private T place<T>(T c, string name) where T : Control
        {
            string at = screenpath + "/" + name + "/";
            c.Name = name;
            c.SetBounds(skin(at + "X", true), skin(at + "Y", false), skin(at + "WIDTH", true), skin(at + "HEIGHT", false));
            return c;
        }

        public void CF_createButton(string name, string text, MouseEventHandler click, MouseEventHandler down = null)
        {
            Button b = place(new Button { Text = text }, name);
            b.MouseUp += click;
            if (down != null) b.MouseDown += down;
            Controls.Add(b);
        }

        public void CF_createLabel(string name) { Controls.Add(place(new Label(), name)); }

        public void CF_createListView(string name, Control list) { place(list, name); }
    }
}
