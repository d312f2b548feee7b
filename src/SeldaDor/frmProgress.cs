/*
 * Shows a fixed wait dialog with two text lines and a marquee bar while long work runs. The worker
 * sets CurStep and CurStatus, which both go through SetLabel so they can be called from any
 * thread, and polls Cancelled, which only the Cancel button sets.
 */
using System;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Janela de progresso das tarefas longas (download de AFD dos equipamentos): etapa atual,
    /// situação atual e uma barra contínua. As propriedades podem ser alteradas de outra thread.
    /// </summary>
    public class frmProgress : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblStep;
        private Label lblStatus;
        private ProgressBar progressBar1;
        private Button btnCancel;

        /// <summary>
        /// Kept apart from the label so the getter returns the latest value even while a
        /// cross-thread label update is still queued.
        /// </summary>
        private string m_CurStatus = "";

        public frmProgress()
        {
            InitializeComponent();
        }

        /// <summary> Mostra ou esconde o botão Cancelar. </summary>
        public bool AllowCancel
        {
            set { btnCancel.Visible = value; }
        }

        /// <summary> Cancelar foi pressionado. </summary>
        public bool Cancelled { get; private set; }

        public string CurStatus
        {
            get { return m_CurStatus; }
            set
            {
                m_CurStatus = value;
                SetLabel(lblStatus, value);
            }
        }

        public string CurStep
        {
            set { SetLabel(lblStep, value); }
        }

        private void SetLabel(Label lbl, string text)
        {
            // Off the UI thread the update is posted with BeginInvoke and the caller does not
            // wait. On the UI thread the text is set and Refresh repaints at once, so it shows
            // even while that thread is busy.
            if (lbl.InvokeRequired)
            {
                lbl.BeginInvoke(new MethodInvoker(delegate { lbl.Text = text; }));
                return;
            }
            lbl.Text = text;
            lbl.Refresh();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Cancelled = true;
            // Disabling the button means the flag is set by one click; nothing in this class
            // clears it again.
            btnCancel.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblStep = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStep
            // 
            this.lblStep.AutoEllipsis = true;
            this.lblStep.Location = new System.Drawing.Point(12, 12);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(360, 18);
            this.lblStep.Text = "";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 36);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(360, 18);
            this.lblStatus.Text = "";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 62);
            this.progressBar1.MarqueeAnimationSpeed = 50;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(360, 20);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(297, 92);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmProgress
            // 
            this.ClientSize = new System.Drawing.Size(384, 124);
            this.ControlBox = false;
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Aguarde...";
            this.ResumeLayout(false);
        }
    }
}
