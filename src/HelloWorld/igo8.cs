/*
 * Runs iGO8 as a child process and paints its screen inside the plug-in. igo8_start goes ahead
 * only when the config and plug-in file checks both pass; it then launches the exe, installs the
 * mouse and sound hooks, reads iGO8's screen size and starts the drawing thread. While
 * igo8_start_fl stays true, that thread copies iGO8's current frame into the back buffer bb, lays
 * either the fullscreen button or the side panels over it, and copies bb to the window. Placed
 * panel buttons are c_igo8_button slots, and each slot's index picks the c_igo8_panel_button whose
 * action igo8_process_panel_button sends to the host.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using centrafuse.Plugins;
using RECT = centrafuse.Plugins.Win32.RECT;

namespace HelloWorld
{
    /// <summary>
    /// A host action offered on a panel. The constructor leaves bitmap null, and bitmap is what the
    /// drawing thread paints for the button.
    /// </summary>
    public class c_igo8_panel_button
    {
        public string name;
        public CF_Actions action;
        public string icon;
        public Bitmap bitmap;

        public c_igo8_panel_button(string name, CF_Actions action, string icon)
        {
            this.name = name;
            this.action = action;
            this.icon = icon;
        }
    }

    /// <summary>
    /// A placed panel slot: index selects an entry of igo8_buttons_var, and pos is the slot's
    /// rectangle on the plug-in.
    /// </summary>
    public class c_igo8_button
    {
        public int index;
        public RECT pos;

        public c_igo8_button(int index, RECT pos)
        {
            this.index = index;
            this.pos = pos;
        }
    }

    public partial class HelloWorld
    {
        private void igo8_start()
        {
            WriteLog("igo8_start");
            try
            {
                // When the check fails, the log blames the exe path if the config check failed,
                // and the plug-in files only if the config was fine.
                if (!igo8_config_ok || !igo8_plugin_files_ok)
                {
                    WriteLog("iGO8 not started: " + (igo8_config_ok ? "plug-in files missing" : "no iGO8 exe path set"));
                    return;
                }

                Process proc = new Process();
                proc.StartInfo.FileName = igo8_exe_path;
                proc.StartInfo.UseShellExecute = false;
                proc.EnableRaisingEvents = true;
                // EnableRaisingEvents has to be set before Start, or Exited is never raised and
                // igo8_exited never runs when iGO8 ends.
                proc.Exited += new EventHandler(igo8_exited);
                proc.Start();
                // The field is assigned only after Start returns, so a failed start goes to the
                // catch and leaves igo8_proc unchanged.
                igo8_proc = proc;

                Module1.install_hooks(this.Handle, mouse_hook_delegate, igo8_sound_delegate);
                Module1.get_igo8_size(out igo8_dx, out igo8_dy);
                calc_scale_factor();

                // The prepare flag is set before the loop flag and before the thread starts, so
                // the thread's first pass rebuilds the back buffer before it draws anything.
                igo8_prepare_bb_fl = true;
                igo8_start_fl = true;
                igo8_thread_obj = new Thread(new ThreadStart(igo8_thread_delegate));
                igo8_thread_obj.Start();
            }
            catch (Exception ex) { CFTools.writeError(ex.ToString()); }
        }

        private void igo8_thread()
        {
            int i;

            try
            {
                // Clearing igo8_start_fl ends the loop after the current frame. An abort ends the
                // thread silently; any other error is logged and also ends it.
                while (igo8_start_fl)
                {
                    if (igo8_prepare_bb_fl)
                    {
                        // The flag is cleared before the rebuild, so a request raised while
                        // igo8_prepare_bb runs is still seen on the next pass.
                        igo8_prepare_bb_fl = false;
                        igo8_prepare_bb();
                    }

                    Module1.get_igo8_frame(im);
                    // The frame is stretched to fit the app rect. For example, a rect from 100,0
                    // to 700,480 gives a 600 by 480 image.
                    bb.DrawImage(im, igo8_app_rect.left, igo8_app_rect.top, igo8_app_rect.right - igo8_app_rect.left, igo8_app_rect.bottom - igo8_app_rect.top);

                    if (igo8_fullscreen)
                    {
                        // The button is drawn at its base size times the skin scale factors,
                        // truncated. For example, 33 by 33 at 1.5 gives 49 by 49.
                        bb.DrawImage(igo8_bitmap, igo8_button_x, igo8_button_y, (int)(igo8_button_dx * igo8_skin_sf_x), (int)(igo8_button_dy * igo8_skin_sf_y));
                    }
                    else
                    {
                        if (igo8_lp_show)
                        {
                            bb.DrawImage(igo8_lp_bitmap, 0, 0, igo8_app_rect.left, igo8_skin_rect.bottom);
                        }
                        if (igo8_rp_show)
                        {
                            bb.DrawImage(igo8_rp_bitmap, igo8_app_rect.right, 0, igo8_skin_rect.right - igo8_app_rect.right, igo8_skin_rect.bottom);
                        }
                        // Slots 0 to 3 belong to the left panel and 4 to 7 to the right. A slot is
                        // drawn only while its panel shows and its rect has positive width.
                        for (i = 0; i < 8; i++)
                        {
                            RECT pos = igo8_buttons[i].pos;
                            if ((i < 4 ? igo8_lp_show : igo8_rp_show) && (pos.right > pos.left))
                            {
                                bb.DrawImage(igo8_buttons_var[igo8_buttons[i].index].bitmap, Rectangle.FromLTRB(pos.left, pos.top, pos.right, pos.bottom));
                            }
                        }
                        if (igo8_wnd_show_button)
                        {
                            bb.DrawImage(igo8_bitmap, igo8_button_wnd_x, igo8_button_wnd_y, (int)(igo8_button_dx * igo8_skin_sf_x), (int)(igo8_button_dy * igo8_skin_sf_y));
                        }
                    }

                    // The composed back buffer reaches the window in one call. With the 40 ms
                    // sleep, this gives at most 25 frames a second.
                    g.DrawImage(igo8_bb_bitmap, 0, 0);
                    Thread.Sleep(40);
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex) { CFTools.writeError(ex.ToString()); }
        }

        /// <summary>
        /// idx indexes igo8_buttons_var, the list of actions, not the eight placed slots.
        /// </summary>
        private void igo8_process_panel_button(int idx)
        {
            WriteLog("igo8_process_panel_button " + idx);
            CF_systemCommand(igo8_buttons_var[idx].action);
        }
    }
}
