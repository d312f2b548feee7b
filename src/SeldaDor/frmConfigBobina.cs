/*
 * Loads the paper-roll check settings into the dialog and clamps them into the spin boxes' ranges.
 * The enabled flag decides whether the two values can be edited. On OK the values are written
 * back, saved, and copied into Principal.VerificarBobina. Cancel closes through the form's
 * CancelButton and leaves the settings untouched.
 */
using System;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Settings of the paper-roll sentinel (VerificacaoBobinaAuto): on/off, interval and the roll
    /// size under which a clock is reported. Saving starts or stops the sentinel.
    /// </summary>
    public class frmConfigBobina : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private CheckBox chkAtivar;
        private Label lblTempo;
        private NumericUpDown numTempo;
        private Label lblTempoUn;
        private Label lblTamanho;
        private NumericUpDown numTamanho;
        private Label lblTamanhoUn;
        private Button btnOk;
        private Button btnCancel;

        public frmConfigBobina()
        {
            InitializeComponent();
        }

        private void frmConfigBobina_Load(object sender, EventArgs e)
        {
            chkAtivar.Checked = Properties.Settings.Default.sentinelaBobina;
            // Clamped into Minimum..Maximum (1..1440) because assigning a NumericUpDown a value
            // outside its range throws ArgumentOutOfRangeException; a stored 0 is shown as 1 and a
            // stored 5000 as 1440.
            numTempo.Value = Math.Max(numTempo.Minimum, Math.Min(numTempo.Maximum, Properties.Settings.Default.bobinaTempo));
            // No Minimum is set for numTamanho, so the lower bound is the control's default of 0.
            numTamanho.Value = Math.Max(numTamanho.Minimum, Math.Min(numTamanho.Maximum, Properties.Settings.Default.bobinaTamanho));
            // Called directly because Load leaves Checked false when the setting is false, and
            // then no CheckedChanged is raised to disable the spin boxes.
            chkAtivar_CheckedChanged(null, null);
        }

        private void chkAtivar_CheckedChanged(object sender, EventArgs e)
        {
            numTempo.Enabled = numTamanho.Enabled = chkAtivar.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.sentinelaBobina = chkAtivar.Checked;
            Properties.Settings.Default.bobinaTempo = (int)numTempo.Value;
            Properties.Settings.Default.bobinaTamanho = (int)numTamanho.Value;
            Properties.Settings.Default.Save();
            // Taken from the just-saved setting, so the flag always matches what was stored.
            Principal.VerificarBobina = Properties.Settings.Default.sentinelaBobina;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkAtivar = new System.Windows.Forms.CheckBox();
            this.lblTempo = new System.Windows.Forms.Label();
            this.numTempo = new System.Windows.Forms.NumericUpDown();
            this.lblTempoUn = new System.Windows.Forms.Label();
            this.lblTamanho = new System.Windows.Forms.Label();
            this.numTamanho = new System.Windows.Forms.NumericUpDown();
            this.lblTamanhoUn = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numTempo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTamanho)).BeginInit();
            this.SuspendLayout();
            //
            // chkAtivar
            //
            this.chkAtivar.AutoSize = true;
            this.chkAtivar.Location = new System.Drawing.Point(12, 12);
            this.chkAtivar.Name = "chkAtivar";
            this.chkAtivar.TabIndex = 0;
            this.chkAtivar.Text = "Verificar automaticamente as bobinas dos equipamentos";
            this.chkAtivar.CheckedChanged += new System.EventHandler(this.chkAtivar_CheckedChanged);
            //
            // lblTempo
            //
            this.lblTempo.AutoSize = true;
            this.lblTempo.Location = new System.Drawing.Point(12, 45);
            this.lblTempo.Name = "lblTempo";
            this.lblTempo.Text = "Verificar a cada:";
            //
            // numTempo
            //
            this.numTempo.Location = new System.Drawing.Point(150, 43);
            this.numTempo.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            this.numTempo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numTempo.Name = "numTempo";
            this.numTempo.Size = new System.Drawing.Size(60, 20);
            this.numTempo.TabIndex = 1;
            this.numTempo.Value = new decimal(new int[] { 60, 0, 0, 0 });
            //
            // lblTempoUn
            //
            this.lblTempoUn.AutoSize = true;
            this.lblTempoUn.Location = new System.Drawing.Point(215, 45);
            this.lblTempoUn.Name = "lblTempoUn";
            this.lblTempoUn.Text = "minutos";
            //
            // lblTamanho
            //
            this.lblTamanho.AutoSize = true;
            this.lblTamanho.Location = new System.Drawing.Point(12, 74);
            this.lblTamanho.Name = "lblTamanho";
            this.lblTamanho.Text = "Avisar com bobina até:";
            //
            // numTamanho
            //
            this.numTamanho.Location = new System.Drawing.Point(150, 72);
            this.numTamanho.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numTamanho.Name = "numTamanho";
            this.numTamanho.Size = new System.Drawing.Size(60, 20);
            this.numTamanho.TabIndex = 2;
            this.numTamanho.Value = new decimal(new int[] { 10, 0, 0, 0 });
            //
            // lblTamanhoUn
            //
            this.lblTamanhoUn.AutoSize = true;
            this.lblTamanhoUn.Location = new System.Drawing.Point(215, 74);
            this.lblTamanhoUn.Name = "lblTamanhoUn";
            this.lblTamanhoUn.Text = "m";
            //
            // btnOk
            //
            this.btnOk.Location = new System.Drawing.Point(136, 108);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(217, 108);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancelar";
            //
            // frmConfigBobina
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 143);
            this.Controls.Add(this.chkAtivar);
            this.Controls.Add(this.lblTempo);
            this.Controls.Add(this.numTempo);
            this.Controls.Add(this.lblTempoUn);
            this.Controls.Add(this.lblTamanho);
            this.Controls.Add(this.numTamanho);
            this.Controls.Add(this.lblTamanhoUn);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigBobina";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Verificar bobinas";
            this.Load += new System.EventHandler(this.frmConfigBobina_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numTempo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTamanho)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
