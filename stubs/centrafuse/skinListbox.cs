// Stand-in for Centrafuse: its skinned list control.
using System;
using System.Windows.Forms;

namespace centrafuse.Plugins.CFControls
{
    public class skinListboxItem
    {
        public string id, text;
        public skinListboxItem(string id, string text) { this.id = id; this.text = text; }
        public override string ToString() { return text; }
    }

    public class skinListbox : ListBox
    {
        public enum PagingDirection { Up, Down }
        public event KeyEventHandler ListKeyDown;
        private Timer pager = new Timer { Interval = 500 };
        private int step;

        public skinListbox()
        {
            IntegralHeight = false;
            KeyDown += delegate (object sender, KeyEventArgs e) { if (ListKeyDown != null) ListKeyDown(sender, e); };
            pager.Tick += delegate { page(); };
        }

        public void ClearList() { Items.Clear(); }

        // Moves the selection a page now, and a page more each half second until stopPaging.
        public void startPaging(PagingDirection direction)
        {
            step = Math.Max(1, ClientSize.Height / ItemHeight) * (direction == PagingDirection.Up ? -1 : 1);
            page();
            pager.Start();
        }

        public void stopPaging() { pager.Stop(); }

        private void page()
        {
            if (Items.Count > 0) SelectedIndex = Math.Min(Math.Max(SelectedIndex + step, 0), Items.Count - 1);
        }
    }
}
