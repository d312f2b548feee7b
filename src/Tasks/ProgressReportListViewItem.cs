/*
 * Holds the state of one row in a ProgressReportListView (image, name, progress fraction, message
 * and an optional link) and paints that row. Most content setters store the value and then ask the
 * owner to invalidate the row, unless a BeginUpdate/EndUpdate batch is open. Draw lays out the
 * image, name, bar, message and link rectangles inside the given bounds and keeps them in fields.
 * MouseMove and MouseDown hit-test the link against the rectangle from the most recent Draw, so
 * they only work correctly after the row has been drawn. Fonts and brushes left null fall back to
 * the owner's defaults when drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Tasks
{
	public class ProgressReportListViewItem
	{
        #region Properties

        /// <summary>
        /// Raised from MouseDown when a press lands inside the link area while the link is visible.
        /// </summary>
        public event EventHandler LinkClicked;

        /// <summary>
        /// The font and brush properties do not trigger a repaint; a null value makes Draw use the
        /// matching owner default.
        /// </summary>
        public Font ItemNameFont
        {
            get { return m_NameFont; }
            set { m_NameFont = value; }
        }

        public Font ItemMsgFont
        {
            get { return m_MsgFont; }
            set { m_MsgFont = value; }
        }

        public Font ItemMoreDetailsFont
        {
            get { return m_MoreDetailsFont; }
            set { m_MoreDetailsFont = value; }
        }

        public Brush ItemNameBrush
        {
            get { return m_NameBrush; }
            set { m_NameBrush = value; }
        }

        public Brush ItemMsgBrush
        {
            get { return m_MsgBrush; }
            set { m_MsgBrush = value; }
        }

        public Brush ItemMoreDetailsBrush
        {
            get { return m_MoreDetailsBrush; }
            set { m_MoreDetailsBrush = value; }
        }

        /// <summary>
        /// Assigning Owner overwrites this with the owner's default, so a custom color must be set
        /// after Owner.
        /// </summary>
        public Color ItemProgressBarBaseColor
        {
            get { return m_ProgressBarBaseColor; }
            set { m_ProgressBarBaseColor = value; }
        }
        /// <summary>
        /// Gets/Sets the image of this item
        /// </summary>
        public Image Image
        {
            get { return m_Image; }
            set 
            { 
                m_Image = value; 
                // While a BeginUpdate batch is open, the repaint is skipped; EndUpdate then issues
                // a single one.
                if (!m_IsUpdating)
                    OnItemUpdated();
            }
        }

        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set 
            {
                m_Name = value;
                if (!m_IsUpdating)
                    OnItemUpdated();
            }
        }
        /// <summary>
        /// Gets or sets the progress percent (in rang [0, 1]).
        /// </summary>
        public float Progress 
        { 
            get { return m_Progress; }
            set 
            {
                // Out-of-range values are clamped, so 1.3 becomes 1.0 and -0.2 becomes 0.0.
                m_Progress = value;
                if (m_Progress > 1.0f)
                    m_Progress = 1.0f;
                else if (m_Progress < 0.0f)
                    m_Progress = 0.0f;
                if (!m_IsUpdating)
                    OnItemUpdated();
            }
        }

        /// <summary>
        /// Gets or sets the current progress info.
        /// </summary>
        public string Msg 
        { 
            get { return m_Msg; }
            set 
            {
                m_Msg = value;
                if (!m_IsUpdating)
                    OnItemUpdated();
            }
        }

        /// <summary>
        /// Gets/Sets the parent ProgressReportListView (can only be set once).
        /// </summary>
        public ProgressReportListView Owner
        {
            get { return m_Owner; }
            set
            {
                // A second assignment throws, even when it passes the same owner.
                if (m_Owner != null)
                    throw new InvalidOperationException("ProgressReportListViewItem.Parent can only be set once!");
                m_Owner = value;
                // Setting the owner does not request a repaint.
                m_ProgressBarBaseColor = m_Owner.DefaultItemProgressBarBaseColor;
            }
        }

        /// <summary>
        /// Get or set the text of the link.
        /// </summary>
        public string LinkText
        {
            get { return m_LinkText; }
            set 
            { 
                m_LinkText = value; 
                if (!m_IsUpdating)
                    OnItemUpdated();
            }
        }

        /// <summary>
        /// Get or set the visibility of the link.
        /// </summary>
        public bool LinkVisible
        {
            get { return m_LinkVisible; }
            set 
            { 
                m_LinkVisible = value; 
                if (!m_IsUpdating)
                    OnItemUpdated();
            }
        }

        /// <summary>
        /// Gets/Sets user-defined tag.
        /// </summary>
        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Gets the bounds of this item in ProgressReportListView.
        /// </summary>
        public Rectangle Bounds { get{return m_Bounds;}} 

		/// <summary>
		/// Gets item height (in pixels).
		/// </summary>
		public static int ItemHeight { get { return s_ItemHeight; } }
        #endregion		

		// Constructors
		
		#region Constructors

		public ProgressReportListViewItem()
		{
			// Name, image and message stay null, progress is 0 and the link text keeps its field
			// default.
			m_Owner = null;
		}

		public ProgressReportListViewItem(System.Drawing.Image img, string name)
		{
			m_Owner = null;
			m_Image = img;
			m_Name = name;
			m_Progress = 0.0f;
			// Default status message shown until a caller sets Msg.
			m_Msg = "Pendente";
		}

		public ProgressReportListViewItem(System.Drawing.Image img, string name, float progress, string msg)
		{
			m_Owner = null;
			m_Image = img;
			m_Name = name;
			// Goes through the property so the value is clamped; the owner is still null here, so
			// no repaint is requested.
			Progress = progress;
			m_Msg = msg;
		}

        #endregion // Constructors


		// Public functions

		#region Public functions

        public void MouseDown(MouseEventArgs e)
        {
            // rcLink is in the same coordinate space as the bounds passed to the last Draw, so the
            // mouse coordinates must use that space too.
            if (m_LinkVisible && rcLink.Contains(e.X, e.Y))
            {
                OnLinkClicked();
                // After a click, the hand cursor set by MouseMove is reset.
                m_Owner.Cursor = Cursors.Default;
            }
        }

        public void MouseMove(MouseEventArgs e)
        {
            // Every call sets the cursor, so moving off the link restores the default cursor.
            if (m_LinkVisible && rcLink.Contains(e.X, e.Y))
            {
                m_Owner.Cursor = Cursors.Hand;
                return;
            }

            m_Owner.Cursor = Cursors.Default;
        }

        public void MouseUp(MouseEventArgs e)
        {
        }

        private void OnLinkClicked()
        {
            if (LinkClicked != null)
                LinkClicked(this, EventArgs.Empty);
        }

        public void Draw(Graphics g, Rectangle bounds)
        {
            // Kept so that Bounds reports the area of the last paint.
            m_Bounds = bounds;

            // Each font and brush resolves to the item's own value first, then to the owner
            // default.
            Font fontName;
            if (m_NameFont != null)
                fontName = m_NameFont;
            else
                fontName = m_Owner.DefaultItemNameFont;
            Font fontMsg;
            if (m_MsgFont != null)
                fontMsg = m_MsgFont;
            else
                fontMsg = m_Owner.DefaultItemMsgFont;
            Font fontMoreDetails;
            if (m_MoreDetailsFont != null)
                fontMoreDetails = m_MoreDetailsFont;
            else
                fontMoreDetails = m_Owner.DefaultItemMoreDetailsFont;
            Brush brushName;
            if (m_NameBrush != null)
                brushName = m_NameBrush;
            else 
                brushName = m_Owner.DefaultItemNameBrush;
            Brush brushMsg;
            if(m_MsgBrush != null)
                brushMsg = m_MsgBrush;
            else
                brushMsg = m_Owner.DefaultItemMsgBrush;
            Brush brushMoreDetails;
            if (m_MoreDetailsBrush != null)
                brushMoreDetails = m_MoreDetailsBrush;
            else
                brushMoreDetails = m_Owner.DefaultItemMoreDetailsBrush;
            
            // The background goes first so that all later drawing paints over it.
            DrawBg(g, bounds);

            // The layout is built relative to the item's origin and then shifted by the offsets
            // below. The image box is a 52-pixel square at the left; the name, bar and message
            // take the rest of the width.
            rcImage = new Rectangle(3, 3, 52, 52);
            // Example with bounds.Width 300: the image box ends at 55, the name starts at 58 with
            // width 239, the message row spans y 42 to 55, and the bar spans y 24 to 39.
            rcName = new Rectangle(rcImage.Right + 3, 3, bounds.Width - rcImage.Right - 6, 14);
            rcMsg = new Rectangle(rcName.Left, rcImage.Bottom - 13, rcName.Width, 13);
            rcProgBar = new Rectangle(rcName.Left, rcMsg.Top - 3 - 15, rcName.Width, 15);
            // The link is measured and placed even when hidden; it is right-aligned on the message
            // row, and only a visible link takes width from the message (its width plus a 3-pixel
            // gap).
            SizeF szLink = g.MeasureString(m_LinkText, fontMoreDetails);
            rcLink = new Rectangle((int)(rcMsg.Right - szLink.Width), rcMsg.Top, (int)(szLink.Width + 1), rcMsg.Height);
            if (m_LinkVisible)
                rcMsg.Width -= rcLink.Width + 3;

            // Centers the fixed-height layout vertically: with a bounds height of 70, y0 is Top +
            // 5; bounds shorter than 59 give a negative offset.
            int x0 = bounds.Left, y0 = bounds.Top + (bounds.Height - s_ItemHeight) / 2;
            rcImage.Offset(x0, y0);
            rcName.Offset(x0, y0);
            rcProgBar.Offset(x0, y0);
            rcMsg.Offset(x0, y0);
            rcLink.Offset(x0, y0);
        
            // Draw icon
            if (m_Image != null)
            {
                // The image is scaled down to fit the box while keeping its aspect ratio, then
                // centered. Example: a 64x32 image in the 52x52 box becomes 52 wide and 26 high.
                int iw = m_Image.Size.Width, ih = m_Image.Size.Height;
                float imageAspect = (float)iw / (float)ih;
                if (iw > rcImage.Width)
                    iw = rcImage.Width;
                if (ih > rcImage.Height)
                    ih = rcImage.Height;
                // boxAspect is the ratio after clamping, so images that already fit keep their
                // size: a 30x20 image gives 1.5 for both ratios and is drawn at 30x20, not
                // enlarged.
                float boxAspect = (float)iw / (float)ih;
                if (imageAspect > boxAspect)
                    ih = (int)(iw / imageAspect);
                else if (imageAspect < boxAspect)
                    iw = (int)(ih * imageAspect);
                g.DrawImage(m_Image, rcImage.X + (rcImage.Width - iw) / 2, rcImage.Y + (rcImage.Height - ih) / 2, iw, ih);
            }

            // Ellipsis trimming cuts long names and messages to their rectangles; the link text is
            // drawn without this format.
            StringFormat sft = new StringFormat();
            sft.Trimming = StringTrimming.EllipsisCharacter;
            // If no font or brush can be resolved, a colored block is filled in place of the text.
            if (fontName != null && brushName != null)
                g.DrawString(m_Name, fontName, brushName, rcName, sft);
            else
                g.FillRectangle(Brushes.LightBlue, rcName);
            DrawProgressBar(g, rcProgBar);
            if (fontMsg != null && brushMsg != null)
                g.DrawString(m_Msg, fontMsg, brushMsg, rcMsg, sft);
            else
                g.FillRectangle(Brushes.DodgerBlue, rcMsg);
            sft.Dispose();
            if (m_LinkVisible)
                g.DrawString(m_LinkText, fontMoreDetails, brushMoreDetails, rcLink);
            // The separator sits on the bottom pixel row, which DrawBg leaves unpainted.
            g.DrawLine(m_ItemSeparatorPen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
        }
        #endregion // Public functions

        #region Private functions
               
        /// <summary>
        /// Does nothing until an owner is assigned.
        /// </summary>
        private void OnItemUpdated()
        {
            if (m_Owner != null)
				m_Owner.InvalidateItem(this);
        }

        private void DrawBg(Graphics g, Rectangle bounds)
        {
            // Rectangle is a struct, so shrinking it here does not change the caller's bounds; the
            // lost row is kept for the separator line.
            bounds.Height -= 1;
            Brush br = new LinearGradientBrush(bounds, Color.FromArgb(240, 255, 240), Color.FromArgb(203, 237, 255), LinearGradientMode.Vertical);
            g.FillRectangle(br, bounds);
            br.Dispose();
        }

        private void DrawProgressBar(Graphics g, Rectangle rc)
        {
			// The fill covers a fraction of the interior inside the 1-pixel border, e.g. width 239
			// at 0.5 progress gives (237 * 0.5) = 118 pixels.
			int w = (int)((rc.Width - 2) * m_Progress);
            if (w > 0)
            {
                Color topColor, bottomColor;
                // Both colors blend each channel toward white; for channel 0, the first gives 114
                // and the second gives 196, while 255 stays 255 in both.
                topColor = Color.FromArgb((byte)((m_ProgressBarBaseColor.R * 55 + 11475) / 100), (byte)((m_ProgressBarBaseColor.G * 55 + 11475) / 100), (byte)((m_ProgressBarBaseColor.B * 55 + 11475) / 100));
                bottomColor = Color.FromArgb((byte)((m_ProgressBarBaseColor.R * 23 + 19635) / 100), (byte)((m_ProgressBarBaseColor.G * 23 + 19635) / 100), (byte)((m_ProgressBarBaseColor.B * 23 + 19635) / 100));
                // The interior is split into an upper and a lower band; with a bar height of 15,
                // the upper band is 6 pixels high and the lower one 7.
                Rectangle rc2 = new Rectangle(rc.Left + 1, rc.Top + 1, w, (rc.Height - 2) / 2);

                // The vertical brush paints its first color at the top, so the upper band runs
                // from the palest color down to the less pale one.
                LinearGradientBrush lgb = new LinearGradientBrush(rc2, bottomColor, topColor, LinearGradientMode.Vertical);
                g.FillRectangle(lgb, rc2);
                lgb.Dispose();
                topColor = m_ProgressBarBaseColor;
                // The lower band runs from the base color darkened to 92 percent at its top back
                // to the base color at its bottom.
                bottomColor = Color.FromArgb((byte)(m_ProgressBarBaseColor.R * 92 / 100), (byte)(m_ProgressBarBaseColor.G * 92 / 100), (byte)(m_ProgressBarBaseColor.B * 92 / 100));
                Rectangle brc2 = new Rectangle(rc2.Left, rc2.Bottom, rc2.Width, rc.Height - 2 - rc2.Height);
                lgb = new LinearGradientBrush(brc2, bottomColor, topColor, LinearGradientMode.Vertical);
                g.FillRectangle(lgb, brc2);
                lgb.Dispose();
            }

            // The gray track fills whatever lies right of the progress fill, so it is skipped at
            // full progress.
            if (rc.Width - 2 - w > 0)
            {
                Color c1 = Color.FromArgb(243, 243, 243), c2 = Color.FromArgb(219, 219, 219);
                Rectangle rc3 = new Rectangle(rc.Left + 1 + w, rc.Top + 1, rc.Width - 2 - w, (rc.Height - 2) / 2);
                LinearGradientBrush lgb = new LinearGradientBrush(rc3, c1, c2, LinearGradientMode.Vertical);
                g.FillRectangle(lgb, rc3);
                lgb.Dispose();
                c1 = Color.FromArgb(202, 202, 202);
                c2 = Color.FromArgb(213, 213, 213);
                Rectangle brc3 = new Rectangle(rc3.Left, rc3.Bottom, rc3.Width, rc.Height - 2 - rc3.Height);
                lgb = new LinearGradientBrush(brc3, c1, c2, LinearGradientMode.Vertical);
                g.FillRectangle(lgb, brc3);
                lgb.Dispose();            
            }
            
            // The border is drawn as four separate lines that leave the four corner pixels
            // undrawn.
            g.DrawLine(m_ProgressBarBorderPen, rc.Left + 1, rc.Top     , rc.Right - 2, rc.Top        );
            g.DrawLine(m_ProgressBarBorderPen, rc.Right - 1, rc.Top + 1, rc.Right - 1, rc.Bottom - 2);
            g.DrawLine(m_ProgressBarBorderPen, rc.Left + 1, rc.Bottom - 1, rc.Right - 2, rc.Bottom - 1);
            g.DrawLine(m_ProgressBarBorderPen, rc.Left, rc.Top + 1, rc.Left, rc.Bottom - 2);
        }

        #endregion // Private functions
        
        #region Public members

        /// <summary>
        /// Batching is not counted: one EndUpdate ends it regardless of how many BeginUpdate calls
        /// came before.
        /// </summary>
        public void BeginUpdate()
        {
            m_IsUpdating = true;
        }

        public void EndUpdate()
        {
            m_IsUpdating = false;
			// Repaints once even if no property changed during the batch.
			OnItemUpdated();
        }
        #endregion // Public members

		// Private members

		#region Private members
		
		private ProgressReportListView m_Owner;
		private System.Drawing.Image m_Image;
		private string m_Name;
		private float m_Progress;
		private string m_Msg;
        bool m_IsUpdating;
        bool m_LinkVisible;
        object m_Tag;
        Brush m_NameBrush;
        Brush m_MsgBrush;
        Brush m_MoreDetailsBrush;
        Font m_NameFont;
        Font m_MsgFont;
        Font m_MoreDetailsFont;
        Color m_ProgressBarBaseColor;
        Rectangle m_Bounds;
        /// <summary>
        /// Default link text; LinkVisible starts false, so the link is hidden until enabled.
        /// </summary>
        string m_LinkText = "Detalhes";


		private Pen m_ItemSeparatorPen = new Pen(Color.FromArgb(227, 227, 227));
        
        /// <summary>
        /// Layout rectangles are recomputed on every Draw; rcLink is read by the mouse handlers.
        /// </summary>
        private Rectangle rcImage, rcName, rcMsg, rcProgBar, rcLink;
        private Pen m_ProgressBarBorderPen = new Pen(Color.FromArgb(180, 180, 180));
		
		#region Local Constants

        private static Font s_MoreDetailsFont = new Font("Microsoft Sans Serif", 8F, FontStyle.Underline);
        /// <summary>
        /// Draw centers its layout on this height, and the ItemHeight property exposes it.
        /// </summary>
        private static int s_ItemHeight = 59;
		#endregion // Local Constants

		#endregion
	}
}
