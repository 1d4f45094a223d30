using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using ThreadExceptionEventHandler = System.Threading.ThreadExceptionEventHandler;
using System.Windows.Forms;
using System.Xml;
using centrafuse.Plugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NaviRunner.Tests
{
    public abstract class HostTests : IDisposable
    {
        protected readonly Harness h = new Harness();

        public void Dispose() { h.Dispose(); }
    }

    // Starts the stand-in host with the plug-in on a data folder of the test's own, and drives it step by step from its message loop.
    public class Harness : IDisposable
    {
        public const int Move = 0x200, Down = 0x201, Up = 0x202;
        public static readonly string Install = Path.GetDirectoryName(typeof(Host).Assembly.Location) + "/";
        public static readonly string Exe = Path.GetFullPath(Install + "../../stubs/igo8/iGO8");
        /// <summary>
        /// Each harness gets its own random temp folder, so tests never share config or logs.
        /// </summary>
        public readonly string Data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter stdout = Console.Out;
        public Host host;

        public Harness()
        {
            // On Unix, .NET maps LocalApplicationData to XDG_DATA_HOME, so CFTools.DataPath falls
            // under Data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
            // The plug-in's thread and iGO8 events can write while the test thread writes, hence
            // the synchronized writer.
            Console.SetOut(TextWriter.Synchronized(output));
        }

        public string ConfigPath { get { return Data + "Centrafuse/plugins/NaviRunner/config.xml"; } }
        public string Log { get { return Read(Data + "Centrafuse/plugins/NaviRunner/NaviRunner.log"); } }
        public string Errors { get { return Read(Data + "Centrafuse/error.log"); } }
        // What the host and the stand-ins print; Mono's Windows Forms prints the X11 errors it meets there too, each a block ending in a blank line.
        public string Output { get { lock (output) return Regex.Replace(output.ToString(), @"X11 Error encountered:[\s\S]*?\n\r?\n", ""); } }
        public CFPlugin Plugin { get { return host.plugin; } }
        public Process Igo8 { get { return (Process)Field(Plugin, "igo8_proc"); } }

        public static string Read(string path) { return File.Exists(path) ? File.ReadAllText(path) : ""; }

        public string Setting(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ConfigPath);
            return doc.SelectSingleNode("/APPCONFIG/" + name).InnerText;
        }

        // Sets "NAME=value" pairs in an XML file under /APPCONFIG; the plug-in's config.xml is the one its first start writes.
        public void Configure(params string[] settings) { ConfigureFile(ConfigPath, settings); }

        public void ConfigureFile(string path, params string[] settings)
        {
            XmlDocument doc = new XmlDocument();
            // A Run with no steps starts and closes the host once, so the plug-in writes its
            // config.xml before it is edited.
            if (path == ConfigPath && !File.Exists(path)) Run();
            if (File.Exists(path)) doc.Load(path); else doc.AppendChild(doc.CreateElement("APPCONFIG"));
            // Values are split at every '=', so a value containing '=' keeps only the text before
            // its first '='.
            foreach (string[] pair in settings.Select(s => s.Split('=')))
            {
                // A setting missing from the file is appended as a new element under the root.
                XmlNode node = doc.SelectSingleNode("/APPCONFIG/" + pair[0]) ?? doc.DocumentElement.AppendChild(doc.CreateElement(pair[0]));
                node.InnerText = pair[1];
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            doc.Save(path);
        }

        // Runs the host until the steps are done, each a quarter second after the last began, also inside modal dialogs;
        // then closes it. A step that opens a dialog returns when it closes, so the next timer starts before a step runs
        // and steps stay short: a wait is a run of empty steps.
        public void Run(params Action[] steps)
        {
            // One host is reused until it is closed. After a Run closes it, the next Run builds a
            // new one.
            if (host == null || host.IsDisposed) host = new Host();
            Queue<Action> queue = new Queue<Action>(steps);
            ExceptionDispatchInfo error = null;
            Action next = null;
            next = delegate
            {
                Timer timer = new Timer { Interval = 250 };
                timer.Tick += delegate
                {
                    // Each timer fires once and is disposed, so exactly one tick is pending at a
                    // time.
                    timer.Dispose();
                    if (queue.Count == 0 || error != null)
                    {
                        // Close the other forms first so that open modal dialogs end their nested
                        // loops, then close the host.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != host).ToArray()) form.Close();
                        host.Close();
                        return;
                    }
                    Action step = queue.Dequeue();
                    // Arm the next timer before running the step. A step that opens a modal dialog
                    // blocks here, and that dialog's loop then runs the following steps.
                    next();
                    try { step(); }
                    catch (Exception e) { error = error ?? ExceptionDispatchInfo.Capture(e); }
                };
                timer.Start();
            };
            // An exception unhandled on the UI thread ends the loop. It is rethrown with its
            // original stack once Run returns.
            ThreadExceptionEventHandler unhandled = (sender, e) =>
            {
                error = error ?? ExceptionDispatchInfo.Capture(e.Exception);
                Application.ExitThread();
            };
            Application.ThreadException += unhandled;
            next();
            Application.Run(host);
            // Unsubscribe, so a later Run does not record errors into this Run's variables.
            Application.ThreadException -= unhandled;
            if (error != null) error.Throw();
        }

        // A mouse message as the window system queues it, at client coordinates.
        public static void Mouse(Control control, int msg, int x, int y)
        {
            Assembly forms = typeof(Control).Assembly;
            Type type = forms.GetType("System.Windows.Forms.Msg");
            // Mono's internal XplatUI.PostMessage is called through reflection. wParam 1 marks the
            // left button as held, except on Up.
            forms.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), type, typeof(IntPtr), typeof(IntPtr) }, null)
                .Invoke(null, new object[] { control.Handle, Enum.ToObject(type, msg), (IntPtr)(msg == Up ? 0 : 1), (IntPtr)((y << 16) | x) });
        }

        public static void Tap(Control control, int x, int y)
        {
            Mouse(control, Down, x, y);
            Mouse(control, Up, x, y);
        }

        // Clicks a control of the open form of that type or name.
        public static void Click(string form, string control)
        {
            Control c = Find(form, control);
            Tap(c, c.Width / 2, c.Height / 2);
        }

        public static Control Find(string form, string control)
        {
            // Last picks the most recently opened form that matches.
            Form f = Application.OpenForms.Cast<Form>().Last(o => o.Name == form || o.GetType().Name == form);
            // Single throws unless exactly one control has that name.
            return control == null ? f : f.Controls.Find(control, true).Single();
        }

        public static Color Pixel(Control control, int x, int y)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                // The pixel is read from the screen, so the control must be visible and not
                // covered.
                using (Graphics g = Graphics.FromImage(bitmap)) g.CopyFromScreen(control.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
                return bitmap.GetPixel(0, 0);
            }
        }

        public static object Field(object obj, string name)
        {
            return obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            // A file still held open leaves the folder in place rather than failing the test.
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
