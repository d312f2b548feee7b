/*
 * Shows a read-only block of error text, assigned through Errors, so the user can read it, copy it
 * to the clipboard or close. Close, Enter and Esc all close the dialog with OK.
 */
using System;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Lista os erros de uma tarefa (por exemplo, os equipamentos que não puderam ser lidos).
    /// </summary>
    public class frmErrorLogReporter : Form
    {
        private System.ComponentModel.IContainer components = null;
        protected Label label1;
        protected TextBox txtLog;
        private Button btnCopy;
        private Button btnClose;

        public frmErrorLogReporter()
        {
            InitializeComponent();
        }

        public string Errors
        {
            // Line breaks become CRLF so that the multiline TextBox shows each line on its own.
            // The text is first collapsed to LF so that existing CRLF pairs are not doubled:
            // "a\r\nb" and "a\nb" both end up as "a\r\nb". Null shows as empty.
            set { txtLog.Text = value == null ? "" : value.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText rejects an empty string, so the copy is skipped when there is
            // nothing to copy.
            if (txtLog.Text.Length > 0)
                Clipboard.SetText(txtLog.Text);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Ocorreram os seguintes erros:";
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(12, 28);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(460, 250);
            this.txtLog.WordWrap = false;
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopy.Location = new System.Drawing.Point(12, 288);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(75, 23);
            this.btnCopy.Text = "Copiar";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(397, 288);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmErrorLogReporter
            // 
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(484, 321);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.Name = "frmErrorLogReporter";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Erros encontrados";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
