/*
 * A Windows Forms control that shows equipment items as a grid of rounded tiles, fitting as many
 * columns as the width allows and adding a vertical scroll bar when the rows overflow. Items are
 * added from code into a list that sets tile order and a dictionary keyed by Codigo for lookups,
 * and ReLayout recomputes columns and scroll range after each add or resize. Painting renders only
 * the invalidated area into an offscreen bitmap, shifting client coordinates by the clip corner
 * and the scroll value. Mouse clicks and Space/Enter change an item's status through ToggleItem,
 * which raises ItemStatusChanged, while arrow keys move a selection whose border shows only during
 * keyboard use. GetItemBounds, HitTest, InvalidateItem and OnPaint all share the same
 * margin-and-size grid arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace CustControls {
    [ToolboxItem(true)]
    [DefaultProperty("Text")]
    public class EquipamentoChooser : UserControl {
        /// <summary>
        /// Receives the item whose status changed; toggles and the bulk Select/Deselect/Reset
        /// methods raise it, while SetSelectionStatusFor does not.
        /// </summary>
        public delegate void ItemStatusChangedEventHandler(PropEquipamento equip);
        public event ItemStatusChangedEventHandler ItemStatusChanged;

        /// <summary>
        /// Returns the list itself, not a copy; its order is the tile order used by layout,
        /// painting, hit testing and keyboard moves.
        /// </summary>
        public List<PropEquipamento> Items {
            get { return m_Equipamentos; }
        }

        /// <summary>
        /// Tile size in pixels, shared by ReLayout, GetItemBounds, HitTest, InvalidateItem and the
        /// tooltip width check.
        /// </summary>
        protected Size m_ItemSize = new Size(80, 48);

        /// <summary>
        /// Gap in pixels before the first tile and between tiles, both across and down.
        /// </summary>
        protected int m_ItemMargin = 5;

        /// <summary>
        /// Box that item images are scaled down into; smaller images are drawn at their own size.
        /// </summary>
        protected Size m_IconSize = new Size(32, 32);

        /// <summary>
        /// Set by ReLayout and never below 1 after it, so the divisions and remainders by it
        /// elsewhere stay defined.
        /// </summary>
        protected int m_nCols = 1;

        #region Item info
        /// <summary>
        /// Kept in step with m_EquipDict by AddItem, which rejects a second item with an existing
        /// Codigo.
        /// </summary>
        protected List<PropEquipamento> m_Equipamentos = new List<PropEquipamento>();
        protected Dictionary<int, PropEquipamento> m_EquipDict = new Dictionary<int, PropEquipamento>();
        #endregion

        #region Colors
        /// <summary>
        /// Fill of the rounded panel behind the tiles; Control.BackColor fills only the corners
        /// outside it.
        /// </summary>
        protected Color m_BackColor = Color.Black;

        protected Color m_CheckedColor = Color.DarkBlue;

        protected Color m_UncheckedColor = Color.DarkSlateGray;

        /// <summary>
        /// Also used for every tile while the control is disabled, whatever its status.
        /// </summary>
        protected Color m_VariousColor = Color.Gray;

        protected Color m_HighlightColor = Color.White;

        /// <summary>
        /// Weight of m_HighlightColor in the top colour of each tile's gradient; the base colour
        /// keeps the remaining 0.2.
        /// </summary>
        protected float m_HighlightIntensity = 0.8f;

        protected Color m_SelectedColor = Color.White;
        #endregion

        #region Internal objects
        private IContainer components;
        VScrollBar vScroll;
        #endregion

        #region Interaction data
        /// <summary>
        /// Index of the tile that keyboard moves start from, or -1 for none; clicks also set it.
        /// </summary>
        protected int m_SelectedIndex = -1;
        /// <summary>
        /// Updated on every mouse move and read by OnMouseHover to pick the tooltip text.
        /// </summary>
        protected int m_MouseOverIndex = -1;
        protected int m_MouseDownIndex = -1;
        protected ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// True after arrow, Space or Enter and false after a left click, so the selection border
        /// appears only during keyboard use.
        /// </summary>
        protected bool m_ShowSelection;
        /// <summary>
        /// Used to tell real moves from repeated move messages, and as the tooltip's anchor.
        /// </summary>
        protected Point m_LastMousePos;
        protected bool m_IsMouseDown;
        #endregion

        public EquipamentoChooser() {
            InitializeComponent();
        }

        /// <summary>
        /// A duplicate Codigo is ignored and the first item kept; every accepted add runs ReLayout,
        /// so the grid and scroll range are recomputed each time.
        /// </summary>
        public void AddItem(PropEquipamento equip) {
            if (m_EquipDict.ContainsKey(equip.Codigo)) {
                return;
            }
            m_Equipamentos.Add(equip);
            m_EquipDict.Add(equip.Codigo, equip);
            ReLayout();
        }

        /// <summary>
        /// An unknown code yields Various, the same answer as a known item in that state.
        /// </summary>
        public PropEquipamento.SelectionStatus GetSelectionStatusFor(int codigo) {
            if (m_EquipDict.ContainsKey(codigo)) {
                return m_EquipDict[codigo].Status;
            }
            return PropEquipamento.SelectionStatus.Various;
        }

        /// <summary>
        /// Unknown codes are ignored; the linear search by reference finds the tile index so only
        /// that tile is repainted, and no event is raised.
        /// </summary>
        public void SetSelectionStatusFor(int codigo, PropEquipamento.SelectionStatus status) {
            if (m_EquipDict.ContainsKey(codigo)) {
                PropEquipamento equip = m_EquipDict[codigo];
                equip.Status = status;
                for (int n = 0; n < m_Equipamentos.Count; n++) {
                    if (equip == m_Equipamentos[n]) {
                        InvalidateItem(n);
                        break;
                    }
                }
            }
        }

        public void SelectAll() {
            SelectAll(false);
        }

        /// <summary>
        /// Only items whose status actually changes raise the event, in list order, and a single
        /// full repaint follows; the Deselect and Reset overloads below work the same way.
        /// </summary>
        public void SelectAll(bool suppressEvents) {
            for (int n = 0; n < m_Equipamentos.Count; n++) {
                PropEquipamento equip = m_Equipamentos[n];
                if (equip.Status != PropEquipamento.SelectionStatus.Selected) {
                    equip.Status = PropEquipamento.SelectionStatus.Selected;
                    if (!suppressEvents) { OnItemStatusChanged(n); }
                }
            }
            Invalidate();
        }

        public void DeselectAll() {
            DeselectAll(false);
        }

        public void DeselectAll(bool suppressEvents) {
            for (int n = 0; n < m_Equipamentos.Count; n++) {
                PropEquipamento equip = m_Equipamentos[n];
                if (equip.Status != PropEquipamento.SelectionStatus.Unselected) {
                    equip.Status = PropEquipamento.SelectionStatus.Unselected;
                    if (!suppressEvents) { OnItemStatusChanged(n); }
                }
            }
            Invalidate();
        }

        public void ResetAll() {
            ResetAll(false);
        }

        public void ResetAll(bool suppressEvents) {
            for (int n = 0; n < m_Equipamentos.Count; n++) {
                PropEquipamento equip = m_Equipamentos[n];
                if (equip.Status != PropEquipamento.SelectionStatus.Various) {
                    equip.Status = PropEquipamento.SelectionStatus.Various;
                    if (!suppressEvents) { OnItemStatusChanged(n); }
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Only changes how later toggles cycle; the current status and the tile's look are left as
        /// they are.
        /// </summary>
        public void SetIsTriStateFor(int codigo, bool triState) {
            if (m_EquipDict.ContainsKey(codigo)) {
                m_EquipDict[codigo].IsTriState = triState;
            }
        }

        #region Overrides

        protected override void OnPaintBackground(PaintEventArgs e) {
            // Suppress the control's underlying drawing.
            // We're dealing with transparency by hand and we do not want any
            // background behind this control.
        }

        protected override void OnPaint(PaintEventArgs e) {
            // The float clip is truncated to whole pixels and cut to the client area; an empty
            // result means there is nothing to draw.
            RectangleF rcClip = e.Graphics.ClipBounds;
            Rectangle rcClip2 = new Rectangle((int)rcClip.X, (int)rcClip.Y, (int)rcClip.Width, (int)rcClip.Height);
            rcClip2.Intersect(ClientRectangle);
            if (rcClip2.Width <= 0 || rcClip2.Height <= 0) {
                base.OnPaint(e);
                return;
            }
            // The buffer is only as large as the clipped area, so repainting one tile allocates a
            // tile-sized bitmap; the image is copied to the screen in a single call at the end.
            Bitmap bmpBuffer = new Bitmap(rcClip2.Width, rcClip2.Height);
            Graphics graph = Graphics.FromImage(bmpBuffer);
            // Fills the corners that fall outside the rounded panel drawn next.
            graph.Clear(BackColor);
            graph.SmoothingMode = SmoothingMode.HighQuality;
            // Draw the area
            Rectangle rcArea = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            // The panel stops at the scroll bar so tiles never paint under it.
            if (vScroll.Visible) {
                rcArea.Width -= vScroll.Width;
            }
            // Client coordinates to the buffer's, whose origin is the clip's top-left corner.
            rcArea.Offset(-rcClip2.X, -rcClip2.Y);
            GraphicsPath pathArea = CreateRoundedRectPath(rcArea, 9);
            graph.FillPath(new SolidBrush(m_BackColor), pathArea);
            // Disable antialiasing from now on
            graph.SmoothingMode = SmoothingMode.Default;
            // Set up clipping such that we do not draw outside the area
            Region region = new Region(pathArea);
            // Tiles are clipped to the rounded panel, so they cannot cover its corners or the
            // scroll bar's strip.
            region.Intersect(graph.Clip);
            graph.Clip = region;
            bool outOfRange = false;
            // First row that reaches the clip: with 48-pixel tiles and a 5-pixel margin the row
            // stride is 53, so clip Y 120 at scroll 0 gives (120 - 5) / 53 = 2, a row spanning y
            // 111 to 159.
            int row = (rcClip2.Y + vScroll.Value - m_ItemMargin) / (m_ItemSize.Height + m_ItemMargin);
            // Ends once the tile index passes the item count or the row holding the last item is
            // done, so every row from the first visible one down to the last item is drawn; tiles
            // outside the buffer are cut away by the clip.
            while (true) {
                if (row < 0) { row = 0; }
                // The start column is worked out again for each row from the clip's left edge, the
                // same way as the row.
                for (int col = (rcClip2.X - m_ItemMargin) / (m_ItemSize.Width + m_ItemMargin); col < m_nCols; col++) {
                    if (col < 0) { col = 0; }
                    int i = row * m_nCols + col;
                    // An index past the last item ends both loops, since later tiles in this row
                    // and all later rows are empty.
                    if (i >= m_Equipamentos.Count) {
                        outOfRange = true;
                        break;
                    }
                    Rectangle rcItem = GetItemBounds(i);
                    rcItem.Offset(-rcClip2.X, -rcClip2.Y);
                    // The selected tile gets its border only if m_ShowSelection is also true,
                    // which DrawItem checks.
                    DrawItem(m_Equipamentos[i], (i == m_SelectedIndex), graph, rcItem);
                }
                if (outOfRange || (row + 1) * m_nCols >= m_Equipamentos.Count) {
                    break;
                }
                row++;
            }
            if (!Enabled) {
                // A half-transparent layer (alpha 128 of 255) dims the whole control while it is
                // disabled; it covers the whole buffer.
                graph.FillRectangle(
                    new SolidBrush(Color.FromArgb(128, m_BackColor)),
                    new Rectangle(Point.Empty, rcClip2.Size));
            }
            // Drawn at the clip corner, which undoes the shift applied to every rectangle above.
            e.Graphics.DrawImageUnscaled(bmpBuffer, rcClip2.X, rcClip2.Y);
            graph.Dispose();
            bmpBuffer.Dispose();
            base.OnPaint(e);
        }

        /// <summary>
        /// Client-space rectangle of a tile: with 3 columns, index 5 is column 2, row 1, giving x =
        /// 5 + 2 * 85 = 175 and y = 5 + 53 - scroll = 58 - scroll.
        /// </summary>
        protected Rectangle GetItemBounds(int index) {
            int col = index % m_nCols;
            int row = index / m_nCols;
            return new Rectangle(
                m_ItemMargin + col * (m_ItemSize.Width + m_ItemMargin),
                m_ItemMargin + row * (m_ItemSize.Height + m_ItemMargin) - vScroll.Value,
                m_ItemSize.Width,
                m_ItemSize.Height);
        }

        /// <summary>
        /// The index must be a valid list position; nothing is raised when no handler is attached.
        /// </summary>
        protected void OnItemStatusChanged(int index) {
            if (ItemStatusChanged != null) {
                ItemStatusChanged(m_Equipamentos[index]);
            }
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            ReLayout();
        }

        /// <summary>
        /// A left click selects and toggles the tile on press, not release; a click on empty space
        /// leaves the selection index as it was. The old tile is repainted only if its border was
        /// showing, since hiding m_ShowSelection removes it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                m_IsMouseDown = true;
                bool showSelectionOld = m_ShowSelection;
                m_ShowSelection = false;
                int indexOld = m_SelectedIndex;
                int index = HitTest(e.X, e.Y);
                if (index >= 0) {
                    m_SelectedIndex = index;
                    ToggleItem(index);
                    InvalidateItem(index);
                }
                if (indexOld >= 0 && showSelectionOld) {
                    InvalidateItem(indexOld);
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Base OnMouseMove is not called, so the MouseMove event is not raised to subscribers. On
        /// a real move ResetMouseEventArgs re-arms MouseHover so a new tooltip can appear, and the
        /// current one is hidden.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            m_MouseOverIndex = HitTest(e.X, e.Y);
            if (m_LastMousePos.X != e.X || m_LastMousePos.Y != e.Y) {
                this.ResetMouseEventArgs();
                m_ToolTip.Hide(this);
            }
            m_LastMousePos.X = e.X;
            m_LastMousePos.Y = e.Y;
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left && m_IsMouseDown) {
                m_IsMouseDown = false;
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// One wheel notch reports Delta 120, so with 3 scroll lines and SmallChange 10 the value
        /// drops by 30. The result is clamped to Maximum - LargeChange + 1, the highest value the
        /// bar itself can reach.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            if (!vScroll.Visible || !ClientRectangle.Contains(e.X, e.Y)) {
                return;
            }
            int value = vScroll.Value - e.Delta * SystemInformation.MouseWheelScrollLines * vScroll.SmallChange / 120;
            if (value < vScroll.Minimum) { value = vScroll.Minimum; }
            if (value > vScroll.Maximum - vScroll.LargeChange + 1) { value = vScroll.Maximum - vScroll.LargeChange + 1; }
            if (vScroll.Value != value) {
                vScroll.Value = value;
            }
        }

        /// <summary>
        /// The tooltip shows only when the name is at least as wide as a tile, that is when the
        /// drawn label is cut with an ellipsis, and it stays for 2000 ms.
        /// </summary>
        protected override void OnMouseHover(EventArgs e) {
            base.OnMouseHover(e);
            if (m_MouseOverIndex >= 0) {
                string strName = m_Equipamentos[m_MouseOverIndex].Nome;
                Graphics graph = CreateGraphics();
                int nWidth = (int)Math.Ceiling(graph.MeasureString(strName, this.Font).Width);
                graph.Dispose();
                if (nWidth >= m_ItemSize.Width) {
                    m_ToolTip.Show(m_Equipamentos[m_MouseOverIndex].Nome, this, m_LastMousePos, 2000);
                }
            }
        }

        /// <summary>
        /// Marking arrow keys as input keys sends them to OnKeyDown instead of letting them move
        /// focus to another control.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
            base.OnPreviewKeyDown(e);
            switch (e.KeyCode) {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    e.IsInputKey = true;
                    break;
            }
        }

        /// <summary>
        /// Only arrow keys reach base.OnKeyDown, so Space, Enter and all other keys never raise the
        /// KeyDown event.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                    m_ShowSelection = true;
                    int indexOld = m_SelectedIndex;
                    // The first arrow press selects the first item, if any, whatever its direction.
                    if (m_SelectedIndex == -1) {
                        m_SelectedIndex = m_Equipamentos.Count > 0 ? 0 : -1;
                    } else {
                        // Left and Right move by one index, so they wrap across rows; Up and Down
                        // move by a whole row. With 3 columns and 4 items, Down from index 2 gives
                        // 5, clamped below to 3.
                        switch (e.KeyCode) {
                            case Keys.Left:
                                m_SelectedIndex--;
                                break;
                            case Keys.Right:
                                m_SelectedIndex++;
                                break;
                            case Keys.Up:
                                m_SelectedIndex -= m_nCols;
                                break;
                            case Keys.Down:
                                m_SelectedIndex += m_nCols;
                                break;
                        }
                        if (m_SelectedIndex < 0) { m_SelectedIndex = 0; }
                        if (m_SelectedIndex >= m_Equipamentos.Count) { m_SelectedIndex = m_Equipamentos.Count - 1; }
                    }
                    // The old tile is always repainted so its border reflects the new state.
                    if (indexOld != -1) {
                        InvalidateItem(indexOld);
                    }
                    if (m_SelectedIndex >= 0 && m_SelectedIndex != indexOld) {
                        EnsureVisible(m_SelectedIndex);
                        InvalidateItem(m_SelectedIndex);
                    }
                    break;
                case Keys.Space:
                case Keys.Enter:
                    if (m_SelectedIndex >= 0) {
                        m_ShowSelection = true;
                        ToggleItem(m_SelectedIndex);
                        InvalidateItem(m_SelectedIndex);
                    }
                    return;
                default:
                    return;
            }
            base.OnKeyDown(e);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Undoes scroll and margin, then rejects points in the gaps: with an 85-by-53 stride,
        /// client (90, 60) at scroll 0 becomes (85, 55), which is column 1, row 1, with remainders
        /// 0 and 2 inside the tile; x 87 becomes 82, whose remainder 82 is at least 80, so it lands
        /// in a gap and returns -1.
        /// </summary>
        int HitTest(int x, int y) {
            y += vScroll.Value;
            x -= m_ItemMargin;
            y -= m_ItemMargin;
            if (x < 0 || y < 0) {
                return -1;
            }
            int col = x / (m_ItemSize.Width + m_ItemMargin);
            if (col >= m_nCols) {
                return -1;
            }
            int index = (y / (m_ItemSize.Height + m_ItemMargin)) * m_nCols + col;
            if (index < 0 || index >= m_Equipamentos.Count
                || x % (m_ItemSize.Width + m_ItemMargin) >= m_ItemSize.Width
                || y % (m_ItemSize.Height + m_ItemMargin) >= m_ItemSize.Height) {
                return -1;
            }
            return index;
        }

        /// <summary>
        /// Tri-state items cycle Selected, Unselected, Various, then back to Selected; two-state
        /// items alternate, and a Various item becomes Selected. The event is raised every time.
        /// </summary>
        void ToggleItem(int index) {
            PropEquipamento equip = m_Equipamentos[index];
            if (equip.IsTriState) {
                if (equip.Status == PropEquipamento.SelectionStatus.Selected) {
                    equip.Status = PropEquipamento.SelectionStatus.Unselected;
                } else if (equip.Status == PropEquipamento.SelectionStatus.Unselected) {
                    equip.Status = PropEquipamento.SelectionStatus.Various;
                } else {
                    equip.Status = PropEquipamento.SelectionStatus.Selected;
                }
            } else {
                if (equip.Status == PropEquipamento.SelectionStatus.Selected) {
                    equip.Status = PropEquipamento.SelectionStatus.Unselected;
                } else {
                    equip.Status = PropEquipamento.SelectionStatus.Selected;
                }
            }
            OnItemStatusChanged(index);
        }

        /// <summary>
        /// Scrolls the item at the given index into view.
        /// </summary>
        private void EnsureVisible(int index) {
            // With no scroll bar every tile is already on screen.
            if (!vScroll.Visible) {
                return;
            }
            Rectangle bounds = GetItemBounds(index);
            // A tile taller than the view is scrolled so its bottom edge is shown.
            if (bounds.Height > ClientSize.Height) {
                vScroll.Value += bounds.Bottom - ClientSize.Height + 1;
                return;
            }
            // Scrolling up leaves one margin above the tile; for row 0, bounds.Y is 5 - Value, so
            // the value drops back to 0.
            if (bounds.Y < 0) {
                vScroll.Value += bounds.Y - m_ItemMargin;
                return;
            }
            // Scrolling down leaves one margin plus a pixel below the tile, which keeps its bottom
            // border visible.
            if (bounds.Bottom > ClientSize.Height) {
                vScroll.Value += bounds.Bottom - ClientSize.Height + 1 + m_ItemMargin;
            }
        }

        /// <summary>
        /// Draws one tile: a vertical gradient from a lightened tone at the top to the status
        /// colour at the bottom, a border, the name centred at the bottom, and the image centred in
        /// the space above the name.
        /// </summary>
        void DrawItem(PropEquipamento equip, bool selected, Graphics g, Rectangle rc) {
            Color colorHighlight;
            Color color;
            if (Enabled && equip.Status == PropEquipamento.SelectionStatus.Selected) {
                color = m_CheckedColor;
            } else if (Enabled && equip.Status == PropEquipamento.SelectionStatus.Unselected) {
                color = m_UncheckedColor;
            } else {
                color = m_VariousColor;
            }
            // Blends per channel: DarkBlue (0, 0, 139) with white at 0.8 gives 204, 204 and 139 *
            // 0.2 + 204 = 231 after truncation.
            colorHighlight = Color.FromArgb(
                (int)(color.R * (1.0f - m_HighlightIntensity) + m_HighlightColor.R * m_HighlightIntensity),
                (int)(color.G * (1.0f - m_HighlightIntensity) + m_HighlightColor.G * m_HighlightIntensity),
                (int)(color.B * (1.0f - m_HighlightIntensity) + m_HighlightColor.B * m_HighlightIntensity)
            );
            LinearGradientBrush brushGradient = new LinearGradientBrush(rc, colorHighlight, color, LinearGradientMode.Vertical);
            GraphicsPath path = CreateRoundedRectPath(rc, 4);
            g.FillPath(brushGradient, path);
            if (!selected || !m_ShowSelection) {
                g.DrawPath(new Pen(color), path);
            } else {
                g.DrawPath(new Pen(m_SelectedColor), path);
            }
            SizeF szText = g.MeasureString(equip.Nome, this.Font);
            RectangleF rcText = new RectangleF(
                rc.X + (rc.Width - szText.Width) / 2,
                rc.Bottom - szText.Height,
                szText.Width, szText.Height);
            // A name wider than the tile is cut to the tile's width, where the ellipsis trimming
            // below takes effect.
            rcText.Intersect(rc);
            if (equip.Image != null) {
                int nWidth = equip.Image.Size.Width;
                int nHeight = equip.Image.Size.Height;
                // Resize all images so they fit the icon size
                float fAspectRatio = (float)nWidth / nHeight;
                if (nWidth > m_IconSize.Width) { nWidth = m_IconSize.Width; }
                if (nHeight > m_IconSize.Height) { nHeight = m_IconSize.Height; }
                // Make sure we preserve a uniform zoom factor
                float fAspectRatio2 = (float)nWidth / nHeight;
                if (fAspectRatio > fAspectRatio2) {
                    nHeight = (int)(nWidth / fAspectRatio);
                } else if (fAspectRatio < fAspectRatio2) {
                    nWidth = (int)(nHeight * fAspectRatio);
                }
                g.DrawImage(equip.Image,
                    rc.X + (rc.Width - nWidth) / 2,
                    rc.Y + (rcText.Y - rc.Y - nHeight) / 2,
                    nWidth, nHeight);
            }
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.EllipsisCharacter;
            g.DrawString(equip.Nome, this.Font, Brushes.White, rcText, format);
        }

        /// <summary>
        /// Same rectangle as GetItemBounds but one pixel wider and taller, since the rounded
        /// outline reaches the right and bottom edge pixels; child controls are not invalidated.
        /// </summary>
        void InvalidateItem(int index) {
            Rectangle rc = new Rectangle(
                m_ItemMargin + (index % m_nCols) * (m_ItemSize.Width + m_ItemMargin),
                m_ItemMargin + (index / m_nCols) * (m_ItemSize.Height + m_ItemMargin) - vScroll.Value,
                m_ItemSize.Width + 1,
                m_ItemSize.Height + 1);
            Invalidate(rc, false);
        }

        /// <summary>
        /// Recalculates the layout of items inside the control.
        /// Call this as often as required.
        /// </summary>
        void ReLayout() {
            // Columns are first fitted to the full width and fitted again only after the bar
            // appears. For the default 276-by-186 size, (276 - 5) / 85 gives 3 columns; 10 items
            // then need 4 rows, 217 pixels, so the bar appears at Left 259, columns drop to 2,
            // rows rise to 5 and Maximum becomes 270.
            m_nCols = (ClientSize.Width - m_ItemMargin) / (m_ItemSize.Width + m_ItemMargin);
            if (m_nCols <= 0) {
                m_nCols = 1;
            }
            int nRows = m_Equipamentos.Count / m_nCols;
            if (m_Equipamentos.Count % m_nCols > 0) {
                nRows++;
            }
            int nHeight = (m_ItemSize.Height + m_ItemMargin) * nRows + m_ItemMargin;
            if (ClientSize.Height < nHeight) {
                if (!vScroll.Visible) {
                    // The view starts at the top only when the bar first appears; an existing
                    // offset is kept on later relayouts.
                    vScroll.Value = 0;
                    vScroll.Visible = true;
                }
                m_nCols = (vScroll.Left - m_ItemMargin) / (m_ItemSize.Width + m_ItemMargin);
                if (m_nCols <= 0) {
                    m_nCols = 1;
                }
                nRows = m_Equipamentos.Count / m_nCols;
                if (m_Equipamentos.Count % m_nCols > 0) {
                    nRows++;
                }
                nHeight = (m_ItemSize.Height + m_ItemMargin) * nRows + m_ItemMargin;
                vScroll.Maximum = nHeight;
                // With Maximum as the content height and LargeChange as the view height, the
                // highest reachable value (270 - 186 + 1 = 85 above) keeps the last row in view.
                vScroll.LargeChange = ClientSize.Height;
            } else {
                // All items fit, so no offset may stay behind the hidden bar.
                vScroll.Value = 0;
                vScroll.Visible = false;
            }
            Invalidate();
        }

        /// <summary>
        /// A scroll moves every tile, so the whole control is repainted.
        /// </summary>
        void vScroll_ValueChanged(object sender, EventArgs e) {
            Invalidate();
        }
        #endregion

        #region Drawing Routines
        /// <summary>
        /// Builds a closed outline clockwise from the top-left corner, with quarter arcs of
        /// diameter 2 * radius at each corner and straight edges between them; it spans X to X +
        /// Width and Y to Y + Height inclusive.
        /// </summary>
        static System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectPath(System.Drawing.Rectangle rc, int radius) {
            int right = rc.X + rc.Width;
            int bottom = rc.Y + rc.Height;
            int left_rightinner = right - radius;
            int top_bottominner = bottom - radius;
            int left_leftinner = rc.X + radius;
            int top_topinner = rc.Y + radius;
            int diameter = radius * 2;
            int right_leftinner = right - diameter;
            int bottom_topinner = bottom - diameter;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.StartFigure();
            path.AddArc(rc.X, rc.Y, diameter, diameter, 180, 90);
            path.AddLine(left_leftinner, rc.Y, left_rightinner, rc.Y);
            path.AddArc(right_leftinner, rc.Y, diameter, diameter, 270, 90);
            path.AddLine(right, top_topinner, right, top_bottominner);
            path.AddArc(right_leftinner, bottom_topinner, diameter, diameter, 0, 90);
            path.AddLine(left_rightinner, bottom, left_leftinner, bottom);
            path.AddArc(rc.X, bottom_topinner, diameter, diameter, 90, 90);
            path.AddLine(rc.X, top_bottominner, rc.X, top_topinner);
            path.CloseFigure();
            return path;
        }
        #endregion

        #region InitializeComponent

        /// <summary>
        /// The scroll bar is a child in Controls and is disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Anchoring keeps the scroll bar on the right edge at full height as the control resizes;
        /// ReLayout reads its Left for the narrower column count. It starts hidden, and its
        /// SmallChange of 10 is the step used by the wheel.
        /// </summary>
        void InitializeComponent() {
            this.vScroll = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // vScroll
            // 
            this.vScroll.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Right)));
            this.vScroll.Location = new System.Drawing.Point(259, 0);
            this.vScroll.Name = "vScroll";
            this.vScroll.Size = new System.Drawing.Size(17, 186);
            this.vScroll.SmallChange = 10;
            this.vScroll.TabIndex = 0;
            this.vScroll.Visible = false;
            this.vScroll.ValueChanged += new System.EventHandler(this.vScroll_ValueChanged);
            // 
            // EquipamentoChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.vScroll);
            this.Name = "EquipamentoChooser";
            this.Size = new System.Drawing.Size(276, 186);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
