// Stand-in for Centrafuse: the host's settings screen that a plug-in's setup fills, page by page.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace centrafuse.Plugins
{
    public class CFSetup : CFBase
    {
        public delegate void SettingsClickHandler(ref object value);
        public enum SetupButton { One }

        public int totalpages, currentpage;
        public bool CF_showAdvancedSettings;
        public SettingsClickHandler[] ButtonHandler = new SettingsClickHandler[8];
        public string[] ButtonText = new string[8];
        public string[] ButtonValue = new string[8];
        public event EventHandler CFSetup_ok, CFSetup_cancel;

        public virtual void readConfig() { }

        public void CF_updateButtonText(string name, string text) { CF_updateText(name, text); }

        private Button button(string name, int x, int y, int w, EventHandler click)
        {
            Button b = new Button { Name = name, Text = name, Bounds = new Rectangle(x, y, w, 70) };
            b.Click += click;
            Controls.Add(b);
            return b;
        }

        // The title, the eight settings of a page, the paging and OK and CANCEL.
        public void buildSetup()
        {
            ClientSize = PluginReader.screen;
            Controls.Add(new Label { Name = "TITLE", Bounds = new Rectangle(20, 10, 760, 30) });
            for (int i = 0; i < 8; i++)
            {
                int index = i;
                button("BUTTON" + (i + 1), 20 + i / 4 * 390, 50 + i % 4 * 85, 370, delegate { settingClick(index); });
            }
            button("BACK", 20, 400, 180, delegate { page(-1); });
            button("FORWARD", 210, 400, 180, delegate { page(1); });
            button("OK", 410, 400, 180, delegate { CFSetup_ok(this, EventArgs.Empty); });
            button("CANCEL", 600, 400, 180, delegate { CFSetup_cancel(this, EventArgs.Empty); });
        }

        public void loadSetupPage()
        {
            readConfig();
            for (int i = 0; i < 8; i++)
            {
                showSetting(i).Visible = ButtonHandler[i] != null;
            }
        }

        private Control showSetting(int index)
        {
            Control b = Controls["BUTTON" + (index + 1)];
            b.Text = ButtonText[index] + "\n" + ButtonValue[index];
            return b;
        }

        private void page(int step)
        {
            currentpage = Math.Min(Math.Max(currentpage + step, 1), totalpages);
            loadSetupPage();
        }

        // A True or False setting flips and its handler gets the new bool; any other gets its button index.
        private void settingClick(int index)
        {
            bool flag;
            object value = index;
            if (bool.TryParse(ButtonValue[index], out flag))
            {
                value = !flag;
                ButtonValue[index] = value.ToString();
            }
            ButtonHandler[index](ref value);
            showSetting(index);
        }
    }
}
