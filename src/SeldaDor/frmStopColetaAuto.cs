using System;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Stops the automatic collection before an interactive job uses the devices. When a
    /// collection is running, a modal window waits for its end; the job restarts the collection
    /// with ColetaAutoNew.Start afterwards.
    /// </summary>
    public class frmStopColetaAuto : Form
    {
        private ColetaAutoNew m_Coleta;

        private System.ComponentModel.IContainer components = null;
        private Label lblMsg;
        private ProgressBar progressBar1;
        private Timer timer1;

        public frmStopColetaAuto()
        {
            InitializeComponent();
        }

        private frmStopColetaAuto(ColetaAutoNew coleta) : this()
        {
            m_Coleta = coleta;
        }

        /// <summary>
        /// Returns once the collector of the owner (or of the main window) is stopped and no
        /// collection is running.
        /// </summary>
        public static void EnsureStopped(IWin32Window owner)
        {
            ColetaAutoNew coleta = null;
            Principal p = owner as Principal;
            if (p != null)
                coleta = p.ColetaAuto;
            if (coleta == null && Program.FormPrincipal != null)
                coleta = Program.FormPrincipal.ColetaAuto;
            if (coleta == null)
                return;

            coleta.Stop();
            if (!coleta.IsRunning)
                return;

            frmStopColetaAuto frm = new frmStopColetaAuto(coleta);
            frm.ShowDialog(owner);
            frm.Dispose();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (m_Coleta == null || !m_Coleta.IsRunning)
            {
                timer1.Enabled = false;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void frmStopColetaAuto_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The window closes only when the collection has ended.
            if (m_Coleta != null && m_Coleta.IsRunning)
                e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMsg = new Label();
            this.progressBar1 = new ProgressBar();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            //
            // lblMsg
            //
            this.lblMsg.Location = new Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(320, 32);
            this.lblMsg.TabIndex = 0;
            this.lblMsg.Text = "Aguardando o fim da coleta automática em andamento...";
            //
            // progressBar1
            //
            this.progressBar1.Location = new Point(12, 50);
            this.progressBar1.MarqueeAnimationSpeed = 50;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(320, 18);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 1;
            //
            // timer1
            //
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            //
            // frmStopColetaAuto
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(344, 80);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblMsg);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmStopColetaAuto";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Coleta automática";
            this.FormClosing += new FormClosingEventHandler(this.frmStopColetaAuto_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
