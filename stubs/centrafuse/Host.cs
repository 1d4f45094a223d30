// Stand-in for Centrafuse: the host program. It loads plugins/NaviRunner/NaviRunner.dll from its folder,
// creates the plug-in, initialises it once its own window exists and shows it in its screen area; a bar below
// holds its buttons.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace centrafuse.Plugins
{
    public class Host : Form
    {
        public CFPlugin plugin;

        [STAThread]
        public static void Main()
        {
            Application.Run(new Host());
        }

        public Host()
        {
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Host).Assembly.Location);
            Text = "Centrafuse";
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(PluginReader.screen.Width, PluginReader.screen.Height + 50);
            Panel screen = new Panel { Bounds = new Rectangle(Point.Empty, PluginReader.screen) };
            Controls.Add(screen);
            Type type = Array.Find(Assembly.LoadFrom("plugins/NaviRunner/NaviRunner.dll").GetTypes(), t => t.IsSubclassOf(typeof(CFPlugin)) && t.GetConstructor(Type.EmptyTypes) != null);
            plugin = (CFPlugin)Activator.CreateInstance(type);
            plugin.MainForm = this;
            plugin.TopLevel = false;
            screen.Controls.Add(plugin);
            Load += delegate
            {
                plugin.CF_pluginInit();
                button(plugin.CF_pluginDisplayName, 0, delegate { plugin.CF_pluginShow(); });
                button("Settings", 1, delegate { plugin.CF_pluginShowSetup(); });
            };
            FormClosed += delegate { plugin.CF_pluginClose(); };
        }

        private void button(string text, int index, EventHandler click)
        {
            Button b = new Button { Name = text, Text = text, Bounds = new Rectangle(10 + index * 160, PluginReader.screen.Height + 5, 150, 40) };
            b.Click += click;
            Controls.Add(b);
        }
    }
}
