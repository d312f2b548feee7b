namespace SeldaDor
{
    partial class frmCheckUpdate
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCheckUpdate));
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblUpToDate = new System.Windows.Forms.Label();
            this.lnkUpdate = new System.Windows.Forms.LinkLabel();
            this.pnlUpToDate = new System.Windows.Forms.Panel();
            this.lblUpdate = new System.Windows.Forms.Label();
            this.pnlUpdate = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.pctStatus = new System.Windows.Forms.PictureBox();
            this.ctmCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuInstall = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.pnlUpToDate.SuspendLayout();
            this.pnlUpdate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctStatus)).BeginInit();
            this.ctmCopy.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(50, 28);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(105, 13);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Versão instalada: {0}";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(50, 15);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(150, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Buscando atualizações...";
            // 
            // lblUpToDate
            // 
            this.lblUpToDate.AutoSize = true;
            this.lblUpToDate.Location = new System.Drawing.Point(0, 0);
            this.lblUpToDate.Name = "lblUpToDate";
            this.lblUpToDate.Size = new System.Drawing.Size(336, 13);
            this.lblUpToDate.TabIndex = 0;
            this.lblUpToDate.Text = "Você já está executando a versão mais recente do Gerenciador.";
            // 
            // lnkUpdate
            // 
            this.lnkUpdate.ContextMenuStrip = this.ctmCopy;
            this.lnkUpdate.Location = new System.Drawing.Point(0, 19);
            this.lnkUpdate.Name = "lnkUpdate";
            this.lnkUpdate.Size = new System.Drawing.Size(389, 15);
            this.lnkUpdate.TabIndex = 4;
            this.lnkUpdate.TabStop = true;
            this.lnkUpdate.Text = "http://downloads.example/gerenciador/gerenciador-xxxxxxx-win.msi";
            this.lnkUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUpdate_LinkClicked);
            // 
            // pnlUpToDate
            // 
            this.pnlUpToDate.Controls.Add(this.lblUpToDate);
            this.pnlUpToDate.Location = new System.Drawing.Point(12, 50);
            this.pnlUpToDate.Name = "pnlUpToDate";
            this.pnlUpToDate.Size = new System.Drawing.Size(389, 16);
            this.pnlUpToDate.TabIndex = 5;
            this.pnlUpToDate.Visible = false;
            // 
            // lblUpdate
            // 
            this.lblUpdate.AutoSize = true;
            this.lblUpdate.Location = new System.Drawing.Point(0, 0);
            this.lblUpdate.Name = "lblUpdate";
            this.lblUpdate.Size = new System.Drawing.Size(393, 13);
            this.lblUpdate.TabIndex = 6;
            this.lblUpdate.Text = "A versão xxxxxxx (dd/MM/yyyy) está disponível. Utilize o link abaixo para baixá-la.";
            // 
            // pnlUpdate
            // 
            this.pnlUpdate.Controls.Add(this.lblUpdate);
            this.pnlUpdate.Controls.Add(this.lnkUpdate);
            this.pnlUpdate.Location = new System.Drawing.Point(12, 50);
            this.pnlUpdate.Name = "pnlUpdate";
            this.pnlUpdate.Size = new System.Drawing.Size(389, 34);
            this.pnlUpdate.TabIndex = 7;
            this.pnlUpdate.Visible = false;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(326, 93);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pctStatus
            // 
            this.pctStatus.Image = ((System.Drawing.Image)(resources.GetObject("pctStatus.Image")));
            this.pctStatus.Location = new System.Drawing.Point(12, 12);
            this.pctStatus.Name = "pctStatus";
            this.pctStatus.Size = new System.Drawing.Size(32, 32);
            this.pctStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pctStatus.TabIndex = 1;
            this.pctStatus.TabStop = false;
            // 
            // ctmCopy
            // 
            this.ctmCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuInstall,
            this.toolStripMenuItem1,
            this.mnuCopy});
            this.ctmCopy.Name = "ctmCopy";
            this.ctmCopy.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.ctmCopy.Size = new System.Drawing.Size(175, 76);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Image = global::SeldaDor.Properties.Resources.CopyHS;
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new System.Drawing.Size(174, 22);
            this.mnuCopy.Text = "Copiar link";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuInstall
            // 
            this.mnuInstall.Image = global::SeldaDor.Properties.Resources.update_icon;
            this.mnuInstall.Name = "mnuInstall";
            this.mnuInstall.Size = new System.Drawing.Size(174, 22);
            this.mnuInstall.Text = "Instalar atualização...";
            this.mnuInstall.Click += new System.EventHandler(this.mnuInstall_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(171, 6);
            // 
            // frmCheckUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(413, 128);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pctStatus);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.pnlUpdate);
            this.Controls.Add(this.pnlUpToDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCheckUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Verificar atualizações";
            this.Load += new System.EventHandler(this.frmCheckUpdate_Load);
            this.Shown += new System.EventHandler(this.frmCheckUpdate_Shown);
            this.pnlUpToDate.ResumeLayout(false);
            this.pnlUpToDate.PerformLayout();
            this.pnlUpdate.ResumeLayout(false);
            this.pnlUpdate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctStatus)).EndInit();
            this.ctmCopy.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.PictureBox pctStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblUpToDate;
        private System.Windows.Forms.LinkLabel lnkUpdate;
        private System.Windows.Forms.Panel pnlUpToDate;
        private System.Windows.Forms.Label lblUpdate;
        private System.Windows.Forms.Panel pnlUpdate;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ContextMenuStrip ctmCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuInstall;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
    }
}
