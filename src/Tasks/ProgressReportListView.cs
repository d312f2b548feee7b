/*
 * Draws a scrolling vertical list of progress rows, where each row fills a fixed-height band and
 * paints itself. The control only works out band rectangles, limits painting to the bands that
 * need it, and sends mouse events to the row under the pointer. The nested ItemCollection locks
 * its list so that worker threads can add, clear and look up items. After each change it calls
 * UpdateLayout, which reschedules itself onto the control's thread to resize the scroll area and
 * repaint. Items report their own changes through InvalidateItem, which also moves to the UI
 * thread and then repaints only that row's band.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Tasks
{
    /// <summary>
    /// Vertical list of ProgressReportListViewItem rows, each ItemHeight pixels tall, drawn by the
    /// items themselves. Items may be added and updated from worker threads: the repaints are
    /// posted to the control's thread.
    /// </summary>
    public class ProgressReportListView : UserControl
    {
        public class ItemCollection
        {
            /// <summary>
            /// Every added item gets this control as its Owner, and every Add or Clear ends by
            /// calling the owner's UpdateLayout.
            /// </summary>
            private ProgressReportListView m_Owner;
            /// <summary>
            /// The list is also the lock object, and every member takes that lock, so a worker
            /// thread's Add never overlaps a UI-thread read of the list.
            /// </summary>
            private List<ProgressReportListViewItem> m_Items = new List<ProgressReportListViewItem>();

            internal ItemCollection(ProgressReportListView owner)
            {
                m_Owner = owner;
            }

            public ProgressReportListViewItem this[int index]
            {
                get { lock (m_Items) { return m_Items[index]; } }
            }

            public int Count
            {
                get { lock (m_Items) { return m_Items.Count; } }
            }

            public int Add(ProgressReportListViewItem item)
            {
                int index;
                // Owner is set before the item is listed. If the item reports a change in that
                // gap, InvalidateItem finds index -1 and skips it, and the full repaint from
                // UpdateLayout covers the item instead.
                item.Owner = m_Owner;
                lock (m_Items)
                {
                    m_Items.Add(item);
                    // The index is taken inside the lock, so it is this item's position even while
                    // other threads add. With two items already listed, it returns 2.
                    index = m_Items.Count - 1;
                }
                // UpdateLayout runs after the lock is released, so the lock covers only the list
                // change.
                m_Owner.UpdateLayout();
                return index;
            }

            public void Clear()
            {
                lock (m_Items)
                {
                    m_Items.Clear();
                }
                m_Owner.UpdateLayout();
            }

            public int IndexOf(ProgressReportListViewItem item)
            {
                lock (m_Items) { return m_Items.IndexOf(item); }
            }
        }

        private ItemCollection m_Items;
        private Font m_DefaultItemNameFont = new Font("Tahoma", 9.0f, FontStyle.Bold);
        private Font m_DefaultItemMsgFont = new Font("Microsoft Sans Serif", 8.0f);
        private Font m_DefaultItemMoreDetailsFont = new Font("Microsoft Sans Serif", 8.0f, FontStyle.Underline);
        private Brush m_DefaultItemNameBrush = Brushes.Black;
        private Brush m_DefaultItemMsgBrush = Brushes.DimGray;
        private Brush m_DefaultItemMoreDetailsBrush = Brushes.Blue;
        private Color m_DefaultItemProgressBarBaseColor = Color.FromArgb(0, 225, 0);

        public ProgressReportListView()
        {
            m_Items = new ItemCollection(this);
            // Double buffering stops rows flickering under frequent progress repaints. AutoScroll
            // lets the AutoScrollMinSize set in UpdateLayout produce a scroll bar. ResizeRedraw
            // repaints everything on resize, because row width follows ClientSize.Width.
            this.DoubleBuffered = true;
            this.AutoScroll = true;
            this.ResizeRedraw = true;
        }

        public ItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each Default* setter invalidates the whole control, so every row repaints with the new
        /// value.
        /// </summary>
        public Font DefaultItemNameFont
        {
            get { return m_DefaultItemNameFont; }
            set { m_DefaultItemNameFont = value; Invalidate(); }
        }

        public Font DefaultItemMsgFont
        {
            get { return m_DefaultItemMsgFont; }
            set { m_DefaultItemMsgFont = value; Invalidate(); }
        }

        public Font DefaultItemMoreDetailsFont
        {
            get { return m_DefaultItemMoreDetailsFont; }
            set { m_DefaultItemMoreDetailsFont = value; Invalidate(); }
        }

        public Brush DefaultItemNameBrush
        {
            get { return m_DefaultItemNameBrush; }
            set { m_DefaultItemNameBrush = value; Invalidate(); }
        }

        public Brush DefaultItemMsgBrush
        {
            get { return m_DefaultItemMsgBrush; }
            set { m_DefaultItemMsgBrush = value; Invalidate(); }
        }

        public Brush DefaultItemMoreDetailsBrush
        {
            get { return m_DefaultItemMoreDetailsBrush; }
            set { m_DefaultItemMoreDetailsBrush = value; Invalidate(); }
        }

        public Color DefaultItemProgressBarBaseColor
        {
            get { return m_DefaultItemProgressBarBaseColor; }
            set { m_DefaultItemProgressBarBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Repaints the row of the item. Called by the item on every change, possibly off the UI
        /// thread.
        /// </summary>
        public void InvalidateItem(ProgressReportListViewItem item)
        {
            // True when the caller is not on the thread that created the control's handle.
            if (this.InvokeRequired)
            {
                // BeginInvoke needs a live handle, so without one the repaint is dropped. The
                // catch covers a handle destroyed between this check and the call.
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    // Re-enters this method on the UI thread, where InvokeRequired is false and
                    // the band is invalidated.
                    try { this.BeginInvoke(new Action<ProgressReportListViewItem>(InvalidateItem), item); }
                    catch (InvalidOperationException) { }
                }
                return;
            }
            // An item that is no longer listed, for example after Clear, gives -1, and nothing is
            // repainted.
            int index = m_Items.IndexOf(item);
            if (index >= 0)
            {
                Invalidate(GetItemBounds(index));
            }
        }

        private Rectangle GetItemBounds(int index)
        {
            int h = ProgressReportListViewItem.ItemHeight;
            // AutoScrollPosition.Y is zero or negative once scrolled. With a row height of 50,
            // index 3 and a scroll of 120 pixels, the top is 3*50 + (-120) = 30.
            return new Rectangle(0, index * h + AutoScrollPosition.Y, ClientSize.Width, h);
        }

        private int GetItemIndexAt(int y)
        {
            // This is the inverse of GetItemBounds. With the same numbers, y = 30 gives (30 + 120)
            // / 50 = 3.
            int index = (y - AutoScrollPosition.Y) / ProgressReportListViewItem.ItemHeight;
            // The first test rejects points above row 0, because integer division rounds toward
            // zero: (-10) / 50 would give 0 and wrongly hit the first row. The second test rejects
            // points below the last row.
            if (y < AutoScrollPosition.Y || index >= m_Items.Count)
                return -1;
            return index;
        }

        private void UpdateLayout()
        {
            if (this.InvokeRequired)
            {
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    try { this.BeginInvoke(new MethodInvoker(UpdateLayout)); }
                    catch (InvalidOperationException) { }
                }
                return;
            }
            // A width of 0 keeps scrolling vertical only. The height is the total of all rows, so
            // the scroll bar appears once the rows outgrow the client area.
            this.AutoScrollMinSize = new Size(0, m_Items.Count * ProgressReportListViewItem.ItemHeight);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Only rows whose band meets the clip rectangle are drawn, so a single InvalidateItem
            // costs one Draw call.
            int count = m_Items.Count;
            for (int i = 0; i < count; i++)
            {
                Rectangle rc = GetItemBounds(i);
                if (rc.IntersectsWith(e.ClipRectangle))
                {
                    m_Items[i].Draw(e.Graphics, rc);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only y is tested, because each row spans the full client width.
            int index = GetItemIndexAt(e.Y);
            if (index >= 0)
                m_Items[index].MouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = GetItemIndexAt(e.Y);
            // Outside every row the cursor is reset to the default. Over a row, the cursor is left
            // to that row's MouseMove.
            if (index >= 0)
                m_Items[index].MouseMove(e);
            else
                this.Cursor = Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int index = GetItemIndexAt(e.Y);
            if (index >= 0)
                m_Items[index].MouseUp(e);
        }
    }
}
