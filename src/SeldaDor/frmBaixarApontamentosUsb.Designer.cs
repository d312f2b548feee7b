namespace SeldaDor
{
    partial class frmBaixarApontamentosUsb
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBaixarApontamentosUsb));
            this.cmbDev = new System.Windows.Forms.ComboBox();
            this.cmbDrive = new System.Windows.Forms.ComboBox();
            this.txtAttFileName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnBrowseAtt = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tssStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssProg = new System.Windows.Forms.ToolStripProgressBar();
            this.txtUsrFileName = new System.Windows.Forms.TextBox();
            this.chkUsrs = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbDev
            // 
            this.cmbDev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDev.FormattingEnabled = true;
            this.cmbDev.Location = new System.Drawing.Point(134, 12);
            this.cmbDev.Name = "cmbDev";
            this.cmbDev.Size = new System.Drawing.Size(187, 21);
            this.cmbDev.TabIndex = 1;
            this.cmbDev.SelectedIndexChanged += new System.EventHandler(this.cmbDev_SelectedIndexChanged);
            // 
            // cmbDrive
            // 
            this.cmbDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDrive.FormattingEnabled = true;
            this.cmbDrive.Location = new System.Drawing.Point(134, 39);
            this.cmbDrive.Name = "cmbDrive";
            this.cmbDrive.Size = new System.Drawing.Size(187, 21);
            this.cmbDrive.TabIndex = 3;
            this.cmbDrive.SelectedIndexChanged += new System.EventHandler(this.cmbDrive_SelectedIndexChanged);
            // 
            // txtAttFileName
            // 
            this.txtAttFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAttFileName.Location = new System.Drawing.Point(134, 66);
            this.txtAttFileName.Name = "txtAttFileName";
            this.txtAttFileName.ReadOnly = true;
            this.txtAttFileName.Size = new System.Drawing.Size(187, 20);
            this.txtAttFileName.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Pen Drive:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Equipamento:";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(116, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Arquivo de marcações:";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(327, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Fechar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(246, 130);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 10;
            this.btnImport.Text = "Importar";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnBrowseAtt
            // 
            this.btnBrowseAtt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseAtt.Location = new System.Drawing.Point(327, 64);
            this.btnBrowseAtt.Name = "btnBrowseAtt";
            this.btnBrowseAtt.Size = new System.Drawing.Size(75, 22);
            this.btnBrowseAtt.TabIndex = 6;
            this.btnBrowseAtt.Text = "Buscar...";
            this.btnBrowseAtt.UseVisualStyleBackColor = true;
            this.btnBrowseAtt.Click += new System.EventHandler(this.btnBrowseAtt_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssStatus,
            this.tssProg});
            this.statusStrip1.Location = new System.Drawing.Point(0, 156);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(414, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tssStatus
            // 
            this.tssStatus.Name = "tssStatus";
            this.tssStatus.Size = new System.Drawing.Size(399, 17);
            this.tssStatus.Spring = true;
            this.tssStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssProg
            // 
            this.tssProg.MarqueeAnimationSpeed = 1;
            this.tssProg.Name = "tssProg";
            this.tssProg.Size = new System.Drawing.Size(100, 16);
            this.tssProg.Visible = false;
            // 
            // txtUsrFileName
            // 
            this.txtUsrFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUsrFileName.Location = new System.Drawing.Point(134, 92);
            this.txtUsrFileName.Name = "txtUsrFileName";
            this.txtUsrFileName.ReadOnly = true;
            this.txtUsrFileName.Size = new System.Drawing.Size(187, 20);
            this.txtUsrFileName.TabIndex = 8;
            // 
            // chkUsrs
            // 
            this.chkUsrs.AutoSize = true;
            this.chkUsrs.Enabled = false;
            this.chkUsrs.Location = new System.Drawing.Point(15, 94);
            this.chkUsrs.Name = "chkUsrs";
            this.chkUsrs.Size = new System.Drawing.Size(122, 17);
            this.chkUsrs.TabIndex = 7;
            this.chkUsrs.Text = "Arquivo de usuários:";
            this.chkUsrs.UseVisualStyleBackColor = true;
            // 
            // frmBaixarApontamentosUsb
            // 
            this.AcceptButton = this.btnImport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 178);
            this.Controls.Add(this.txtUsrFileName);
            this.Controls.Add(this.chkUsrs);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnBrowseAtt);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.txtAttFileName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbDev);
            this.Controls.Add(this.cmbDrive);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBaixarApontamentosUsb";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Marcações de Pen Drive";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBaixarApontamentosUsb_FormClosing);
            this.Load += new System.EventHandler(this.frmBaixarApontamentosUsb_Load);
            this.Shown += new System.EventHandler(this.frmBaixarApontamentosUsb_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pendrive_KeyUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmBaixarApontamentosUsb_MouseMove);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ComboBox cmbDev;
        private System.Windows.Forms.ComboBox cmbDrive;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtAttFileName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnBrowseAtt;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tssStatus;
        private System.Windows.Forms.ToolStripProgressBar tssProg;
        private System.Windows.Forms.TextBox txtUsrFileName;
        private System.Windows.Forms.CheckBox chkUsrs;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
