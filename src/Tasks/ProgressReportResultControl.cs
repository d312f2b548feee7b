/*
 * Shows a ProgressReportResult as a bordered panel with a bold summary label, a read-only
 * multiline details box, and an icon drawn by hand over a hidden placeholder panel. Setting Result
 * copies its text into the child controls and repaints. OnPaint draws the result's icon, or the
 * system information icon when there is none, scaled to fit the placeholder while keeping its
 * proportions. Popup lazily wraps the control in a drop-down so it can be shown floating.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Tasks
{
    public class ProgressReportResultControl :
        UserControl
    {
        protected ProgressReportResult m_Result;
        protected ToolStripDropDown m_Popup;

        public ProgressReportResult Result
        {
            get
            {
                return m_Result;
            }
            set
            {
                // Null is accepted here: UpdateData then shows a fixed fallback message and clears
                // the details box.
                m_Result = value;
                UpdateData();
            }
        }

        public ToolStripDropDown Popup
        {
            get
            {
                // provide the value on-demand
                if (m_Popup == null)
                {
                    m_Popup = new ToolStripDropDown();

                    // The host gets no padding, no margin and no auto-sizing, so the drop-down is
                    // exactly the size of this control.
                    ToolStripControlHost host = new ToolStripControlHost(this);
                    host.Padding = Padding.Empty;
                    host.Margin = Padding.Empty;
                    host.AutoSize = false;

                    m_Popup.Padding = Padding.Empty;
                    m_Popup.Items.Add(host);
                    // The Region is copied only when the drop-down is first built, so later
                    // changes to this control's Region do not reach it.
                    m_Popup.Region = Region;
                }

                return m_Popup;
            }
        }

        public ProgressReportResultControl()
        {
            InitializeComponent();
        }

        void UpdateData()
        {
            string lblText, txtText;

            if (m_Result != null)
            {
                if (m_Result.PopupIcon != null)
                {
                    // NOTE: this forces caching of the small icon
                    Bitmap bmp = m_Result.PopupIcon.ToBitmap();
                    // The converted bitmap is not kept, because only the conversion call matters.
                    bmp.Dispose();
                }

                lblText = m_Result.Summary;
                txtText = m_Result.Details;
            }
            else
            {
                lblText = "Nenhuma informação adicional disponível.";
                txtText = "";
            }

            this.lblSummary.Text = lblText;
            this.txtDetails.Text = txtText;
            // Invalidate is needed because the icon is not a child control: OnPaint draws it and
            // reads m_Result again.
            this.Invalidate(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Icon icon = m_Result != null ? m_Result.PopupIcon : null;

            if (icon == null)
            {
                icon = SystemIcons.Information;
            }

            if (icon != null)
            {
                // pnlIconBounds is invisible and serves only as a layout rectangle whose bounds
                // limit the icon size.
                Rectangle iconBound = this.pnlIconBounds.Bounds;
                int width = icon.Width, height = icon.Height;
                float iconAspect = (float)width / (float)height;

                // scale down to bounds, if necessary
                if (width > iconBound.Width)
                {
                    width = iconBound.Width;
                }
                if (height > iconBound.Height)
                {
                    height = iconBound.Height;
                }

                // Example: a 64x32 icon in 48x48 bounds is clamped to 48x32, so boundAspect is 1.5
                // and iconAspect is 2. Height then becomes 48 / 2 = 24, and the 48x24 icon is
                // centred at offset (0, 12). Icons smaller than the bounds keep their size and are
                // only centred.
                float boundAspect = (float)width / (float)height;

                // maintain aspect
                if (iconAspect > boundAspect)
                {
                    height = (int)((float)width / iconAspect);
                }
                else if (iconAspect < boundAspect)
                {
                    width = (int)((float)height * iconAspect);
                }

                iconBound = new Rectangle(
                    iconBound.X + (iconBound.Width - width) / 2,
                    iconBound.Y + (iconBound.Height - height) / 2,
                    width, height);

                e.Graphics.DrawIcon(icon, iconBound);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSummary = new System.Windows.Forms.Label();
            this.txtDetails = new System.Windows.Forms.TextBox();
            this.pnlIconBounds = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // lblSummary
            //
            this.lblSummary.Anchor =
                ((System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
            this.lblSummary.AutoEllipsis = true;
            this.lblSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSummary.Location = new System.Drawing.Point(57, 3);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(255, 48);
            this.lblSummary.TabIndex = 0;
            this.lblSummary.Text = "Erro ao tentar transferir usuários";
            this.lblSummary.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // txtDetails
            //
            this.txtDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDetails.BackColor = System.Drawing.Color.FromArgb(246, 246, 255);
            this.txtDetails.Location = new System.Drawing.Point(3, 57);
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetails.Size = new System.Drawing.Size(309, 107);
            this.txtDetails.TabIndex = 2;
            //
            // pnlIconBounds
            //
            this.pnlIconBounds.Location = new System.Drawing.Point(3, 3);
            this.pnlIconBounds.Name = "pnlIconBounds";
            this.pnlIconBounds.Size = new System.Drawing.Size(48, 48);
            this.pnlIconBounds.TabIndex = 3;
            this.pnlIconBounds.Visible = false;
            //
            // ProgressReportResultControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(246, 246, 255);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.pnlIconBounds);
            this.Name = "ProgressReportResultControl";
            this.Size = new System.Drawing.Size(315, 167);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Label lblSummary;
        private TextBox txtDetails;
        private Panel pnlIconBounds;
    }
}
