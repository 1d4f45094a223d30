// Stand-in for Module1, NaviRunner's native hook library on Windows, which hooks the mouse over the plug-in
// and iGO8's sound. Here the mouse hook is a message filter on the plug-in's window, the sound hook is not
// made, and iGO8's screen is this stand-in's own: a plain fill with a mark at the last point iGO8 received.
using System;
using System.Drawing;
using System.Windows.Forms;

public static class Module1
{
    public const int igo8_width = 400, igo8_height = 240; // the stand-in iGO8 screen's resolution

    private static float scale_x = 1, scale_y = 1;
    private static Rectangle rect;
    private static Point last = new Point(-100, -100);
    private static Hook hook;

    public static void set_mouse_scale(float x, float y)
    {
        scale_x = x;
        scale_y = y;
    }

    public static void set_mouse_rect(int x, int y, int w, int h)
    {
        rect = new Rectangle(x, y, w, h);
    }

    public static void install_hooks(IntPtr hwnd, HelloWorld.HelloWorld.my_delegate mouse, HelloWorld.HelloWorld.my_delegate_sound sound)
    {
        uninstall_hooks();
        hook = new Hook { hwnd = hwnd, mouse = mouse };
        Application.AddMessageFilter(hook);
    }

    public static void uninstall_hooks()
    {
        Hook h = hook;
        hook = null;
        Control wnd = h == null ? null : Control.FromHandle(h.hwnd);
        if (wnd != null && wnd.InvokeRequired)
        {
            wnd.BeginInvoke(new MethodInvoker(delegate { Application.RemoveMessageFilter(h); }));
        }
        else if (h != null)
        {
            Application.RemoveMessageFilter(h);
        }
    }

    public static void get_igo8_size(out int dx, out int dy)
    {
        dx = igo8_width;
        dy = igo8_height;
    }

    public static void get_igo8_frame(Bitmap im)
    {
        using (Graphics g = Graphics.FromImage(im))
        {
            g.Clear(Color.DarkGreen);
            g.FillRectangle(Brushes.Red, last.X - 4, last.Y - 4, 9, 9);
        }
    }

    private class Hook : IMessageFilter
    {
        public IntPtr hwnd;
        public HelloWorld.HelloWorld.my_delegate mouse;

        // Mouse messages on the plug-in go to its handler first; a point it passes on inside the rect is iGO8's.
        public bool PreFilterMessage(ref Message m)
        {
            if (m.HWnd != hwnd || m.Msg < 0x0200 || m.Msg > 0x0202)
            {
                return false;
            }
            int x = (short)(long)m.LParam;
            int y = (short)((long)m.LParam >> 16);
            if (0 == mouse(m.Msg, x, y))
            {
                return true;
            }
            if (!rect.Contains(x, y))
            {
                return false;
            }
            last = new Point((int)((x - rect.X) / scale_x), (int)((y - rect.Y) / scale_y));
            if (m.Msg != 0x0200)
            {
                Console.WriteLine("iGO8 " + (m.Msg == 0x0201 ? "down " : "up ") + last.X + "," + last.Y);
            }
            return true;
        }
    }
}
