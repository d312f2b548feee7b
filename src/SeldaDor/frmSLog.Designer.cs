namespace SeldaDor
{
    public partial class frmSLog
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSLog));
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.button1 = new System.Windows.Forms.Button();
            this.chkRestrictDate = new System.Windows.Forms.CheckBox();
            this.label20 = new System.Windows.Forms.Label();
            this.data1 = new System.Windows.Forms.DateTimePicker();
            this.data2 = new System.Windows.Forms.DateTimePicker();
            this.label21 = new System.Windows.Forms.Label();
            this.chkDelAfter = new System.Windows.Forms.CheckBox();
            this.lnkShowAll = new System.Windows.Forms.LinkLabel();
            this.lblSummary = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbDev = new System.Windows.Forms.ComboBox();
            this.chkFilter = new System.Windows.Forms.CheckBox();
            this.cmbOps = new System.Windows.Forms.ComboBox();
            this.btnExport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            this.SuspendLayout();
            //
            // dgv1
            //
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.AllowUserToDeleteRows = false;
            this.dgv1.AllowUserToResizeRows = false;
            this.dgv1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1.Location = new System.Drawing.Point(12, 137);
            this.dgv1.Name = "dgv1";
            this.dgv1.ReadOnly = true;
            this.dgv1.RowHeadersVisible = false;
            this.dgv1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv1.ShowEditingIcon = false;
            this.dgv1.Size = new System.Drawing.Size(535, 175);
            this.dgv1.TabIndex = 12;
            this.dgv1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgv1_CellFormatting);
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(12, 109);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(148, 23);
            this.button1.TabIndex = 9;
            this.button1.Text = "Baixar de equipamentos...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.btnBaixar_Click);
            this.button1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnBaixar_MouseUp);
            //
            // chkRestrictDate
            //
            this.chkRestrictDate.AutoSize = true;
            this.chkRestrictDate.Checked = true;
            this.chkRestrictDate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRestrictDate.Location = new System.Drawing.Point(16, 39);
            this.chkRestrictDate.Name = "chkRestrictDate";
            this.chkRestrictDate.Size = new System.Drawing.Size(115, 17);
            this.chkRestrictDate.TabIndex = 2;
            this.chkRestrictDate.Text = "Restrição de datas";
            this.chkRestrictDate.UseVisualStyleBackColor = true;
            this.chkRestrictDate.CheckedChanged += new System.EventHandler(this.chkRestrictDate_CheckedChanged);
            //
            // label20
            //
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(33, 65);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(24, 13);
            this.label20.TabIndex = 3;
            this.label20.Text = "De:";
            //
            // data1
            //
            this.data1.Location = new System.Drawing.Point(64, 62);
            this.data1.Name = "data1";
            this.data1.Size = new System.Drawing.Size(232, 20);
            this.data1.TabIndex = 4;
            this.data1.ValueChanged += new System.EventHandler(this.data_ValueChanged);
            //
            // data2
            //
            this.data2.Location = new System.Drawing.Point(64, 85);
            this.data2.Name = "data2";
            this.data2.Size = new System.Drawing.Size(232, 20);
            this.data2.TabIndex = 6;
            this.data2.ValueChanged += new System.EventHandler(this.data_ValueChanged);
            //
            // label21
            //
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(33, 88);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(26, 13);
            this.label21.TabIndex = 5;
            this.label21.Text = "Até:";
            //
            // chkDelAfter
            //
            this.chkDelAfter.AutoSize = true;
            this.chkDelAfter.Location = new System.Drawing.Point(166, 113);
            this.chkDelAfter.Name = "chkDelAfter";
            this.chkDelAfter.Size = new System.Drawing.Size(114, 17);
            this.chkDelAfter.TabIndex = 10;
            this.chkDelAfter.Text = "Excluir após baixar";
            this.chkDelAfter.UseVisualStyleBackColor = true;
            this.chkDelAfter.Visible = false;
            //
            // lnkShowAll
            //
            this.lnkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkShowAll.Location = new System.Drawing.Point(468, 315);
            this.lnkShowAll.Name = "lnkShowAll";
            this.lnkShowAll.Size = new System.Drawing.Size(79, 15);
            this.lnkShowAll.TabIndex = 14;
            this.lnkShowAll.TabStop = true;
            this.lnkShowAll.Text = "Mostrar todos";
            this.lnkShowAll.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkShowAll.Visible = false;
            this.lnkShowAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowAll_LinkClicked);
            //
            // lblSummary
            //
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSummary.AutoSize = true;
            this.lblSummary.Location = new System.Drawing.Point(12, 315);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(135, 13);
            this.lblSummary.TabIndex = 13;
            this.lblSummary.Text = "Mostrando 0 de 0 registros.";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Equipamento:";
            //
            // cmbDev
            //
            this.cmbDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDev.FormattingEnabled = true;
            this.cmbDev.Location = new System.Drawing.Point(91, 12);
            this.cmbDev.Name = "cmbDev";
            this.cmbDev.Size = new System.Drawing.Size(141, 21);
            this.cmbDev.TabIndex = 1;
            this.cmbDev.SelectedIndexChanged += new System.EventHandler(this.cmbDev_SelectedIndexChanged);
            //
            // chkFilter
            //
            this.chkFilter.AutoSize = true;
            this.chkFilter.Location = new System.Drawing.Point(324, 39);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new System.Drawing.Size(125, 17);
            this.chkFilter.TabIndex = 7;
            this.chkFilter.Text = "Filtrar tipo de evento:";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            //
            // cmbOps
            //
            this.cmbOps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOps.Enabled = false;
            this.cmbOps.FormattingEnabled = true;
            this.cmbOps.Location = new System.Drawing.Point(344, 60);
            this.cmbOps.Name = "cmbOps";
            this.cmbOps.Size = new System.Drawing.Size(203, 21);
            this.cmbOps.TabIndex = 8;
            this.cmbOps.SelectedIndexChanged += new System.EventHandler(this.cmbOps_SelectedIndexChanged);
            //
            // btnExport
            //
            this.btnExport.Location = new System.Drawing.Point(471, 107);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 11;
            this.btnExport.Text = "Exportar...";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            //
            // frmSLog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(559, 339);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.cmbOps);
            this.Controls.Add(this.chkFilter);
            this.Controls.Add(this.cmbDev);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lnkShowAll);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.chkDelAfter);
            this.Controls.Add(this.chkRestrictDate);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.data1);
            this.Controls.Add(this.data2);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dgv1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(321, 300);
            this.Name = "frmSLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logs de sistema";
            this.Load += new System.EventHandler(this.frmSLog_Load);
            this.Shown += new System.EventHandler(this.frmSLog_Shown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmSLog_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.DataGridView dgv1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox chkRestrictDate;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.DateTimePicker data1;
        private System.Windows.Forms.DateTimePicker data2;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox chkDelAfter;
        private System.Windows.Forms.LinkLabel lnkShowAll;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbDev;
        private System.Windows.Forms.CheckBox chkFilter;
        private System.Windows.Forms.ComboBox cmbOps;
        private System.Windows.Forms.Button btnExport;
    }
}
