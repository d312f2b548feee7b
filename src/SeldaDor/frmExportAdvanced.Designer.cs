namespace SeldaDor
{
    partial class frmExportAdvanced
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportAdvanced));
            this.pctWarning = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.radOverwrite = new System.Windows.Forms.RadioButton();
            this.radAppend = new System.Windows.Forms.RadioButton();
            this.btnChangeFileName = new System.Windows.Forms.Button();
            this.btnChangeLayout = new System.Windows.Forms.Button();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtLayout = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnLoadAfd = new System.Windows.Forms.Button();
            this.btnDev = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnViewTXT = new System.Windows.Forms.Button();
            this.btnGerarTXT = new System.Windows.Forms.Button();
            this.chkExcludeSaved = new System.Windows.Forms.CheckBox();
            this.chkRestrictDate = new System.Windows.Forms.CheckBox();
            this.data2 = new System.Windows.Forms.DateTimePicker();
            this.label21 = new System.Windows.Forms.Label();
            this.data1 = new System.Windows.Forms.DateTimePicker();
            this.label20 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblFilters = new System.Windows.Forms.Label();
            this.btnFilter = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lnkShowAll = new System.Windows.Forms.LinkLabel();
            this.lblSummary = new System.Windows.Forms.Label();
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.chkShowPis = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btnViewExcel = new System.Windows.Forms.Button();
            this.chkColDep = new System.Windows.Forms.CheckBox();
            this.btnExcel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnGerarArquivo = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pctWarning)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // pctWarning
            // 
            this.pctWarning.Image = global::SeldaDor.Properties.Resources.warning;
            this.pctWarning.Location = new System.Drawing.Point(237, 146);
            this.pctWarning.Name = "pctWarning";
            this.pctWarning.Size = new System.Drawing.Size(16, 16);
            this.pctWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pctWarning.TabIndex = 119;
            this.pctWarning.TabStop = false;
            this.toolTip1.SetToolTip(this.pctWarning, "Cuidado: Quando o arquivo for gerado, os dados anteriormente no arquivo serão excluídos.");
            this.pctWarning.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(498, 375);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Fechar";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // radOverwrite
            // 
            this.radOverwrite.AutoSize = true;
            this.radOverwrite.Location = new System.Drawing.Point(96, 145);
            this.radOverwrite.Name = "radOverwrite";
            this.radOverwrite.Size = new System.Drawing.Size(135, 17);
            this.radOverwrite.TabIndex = 115;
            this.radOverwrite.Text = "&Sobrescrever o arquivo";
            this.radOverwrite.UseVisualStyleBackColor = true;
            this.radOverwrite.CheckedChanged += new System.EventHandler(this.radOverwrite_CheckedChanged);
            // 
            // radAppend
            // 
            this.radAppend.AutoSize = true;
            this.radAppend.Checked = true;
            this.radAppend.Location = new System.Drawing.Point(96, 122);
            this.radAppend.Name = "radAppend";
            this.radAppend.Size = new System.Drawing.Size(106, 17);
            this.radAppend.TabIndex = 116;
            this.radAppend.TabStop = true;
            this.radAppend.Text = "&Incluir no arquivo";
            this.radAppend.UseVisualStyleBackColor = true;
            // 
            // btnChangeFileName
            // 
            this.btnChangeFileName.Location = new System.Drawing.Point(154, 97);
            this.btnChangeFileName.Name = "btnChangeFileName";
            this.btnChangeFileName.Size = new System.Drawing.Size(99, 22);
            this.btnChangeFileName.TabIndex = 113;
            this.btnChangeFileName.Text = "Alterar &destino...";
            this.btnChangeFileName.UseVisualStyleBackColor = true;
            this.btnChangeFileName.Click += new System.EventHandler(this.btnChangeFileName_Click);
            // 
            // btnChangeLayout
            // 
            this.btnChangeLayout.Location = new System.Drawing.Point(154, 43);
            this.btnChangeLayout.Name = "btnChangeLayout";
            this.btnChangeLayout.Size = new System.Drawing.Size(99, 22);
            this.btnChangeLayout.TabIndex = 112;
            this.btnChangeLayout.Text = "Alterar &layout...";
            this.btnChangeLayout.UseVisualStyleBackColor = true;
            this.btnChangeLayout.Click += new System.EventHandler(this.btnChangeLayout_Click);
            // 
            // txtFilename
            // 
            this.txtFilename.Location = new System.Drawing.Point(103, 75);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.ReadOnly = true;
            this.txtFilename.Size = new System.Drawing.Size(150, 20);
            this.txtFilename.TabIndex = 111;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 78);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(91, 13);
            this.label17.TabIndex = 110;
            this.label17.Text = "Destino de saída:";
            // 
            // txtLayout
            // 
            this.txtLayout.Location = new System.Drawing.Point(103, 21);
            this.txtLayout.Name = "txtLayout";
            this.txtLayout.ReadOnly = true;
            this.txtLayout.Size = new System.Drawing.Size(150, 20);
            this.txtLayout.TabIndex = 109;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(6, 24);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(87, 13);
            this.label14.TabIndex = 108;
            this.label14.Text = "Layout de saída:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnLoadAfd);
            this.groupBox1.Controls.Add(this.btnDev);
            this.groupBox1.Location = new System.Drawing.Point(314, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(259, 77);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Baixar apontamentos";
            // 
            // btnLoadAfd
            // 
            this.btnLoadAfd.Location = new System.Drawing.Point(6, 48);
            this.btnLoadAfd.Name = "btnLoadAfd";
            this.btnLoadAfd.Size = new System.Drawing.Size(140, 23);
            this.btnLoadAfd.TabIndex = 1;
            this.btnLoadAfd.Text = "&Carregar AFD...";
            this.btnLoadAfd.UseVisualStyleBackColor = true;
            this.btnLoadAfd.Click += new System.EventHandler(this.btnLoadAfd_Click);
            // 
            // btnDev
            // 
            this.btnDev.Location = new System.Drawing.Point(6, 19);
            this.btnDev.Name = "btnDev";
            this.btnDev.Size = new System.Drawing.Size(140, 23);
            this.btnDev.TabIndex = 0;
            this.btnDev.Text = "&Baixar de equipamentos...";
            this.btnDev.UseVisualStyleBackColor = true;
            this.btnDev.Click += new System.EventHandler(this.btnDev_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.btnViewTXT);
            this.groupBox2.Controls.Add(this.btnGerarTXT);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.txtLayout);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.txtFilename);
            this.groupBox2.Controls.Add(this.btnChangeLayout);
            this.groupBox2.Controls.Add(this.btnChangeFileName);
            this.groupBox2.Controls.Add(this.radAppend);
            this.groupBox2.Controls.Add(this.pctWarning);
            this.groupBox2.Controls.Add(this.radOverwrite);
            this.groupBox2.Location = new System.Drawing.Point(579, 95);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(259, 197);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Arquivo de bilhetagem";
            this.groupBox2.Visible = false;
            // 
            // btnViewTXT
            // 
            this.btnViewTXT.Enabled = false;
            this.btnViewTXT.Location = new System.Drawing.Point(103, 168);
            this.btnViewTXT.Name = "btnViewTXT";
            this.btnViewTXT.Size = new System.Drawing.Size(150, 23);
            this.btnViewTXT.TabIndex = 0;
            this.btnViewTXT.Text = "&Visualizar arquivo gerado...";
            this.btnViewTXT.UseVisualStyleBackColor = true;
            this.btnViewTXT.Click += new System.EventHandler(this.btnViewTXT_Click);
            // 
            // btnGerarTXT
            // 
            this.btnGerarTXT.Location = new System.Drawing.Point(6, 168);
            this.btnGerarTXT.Name = "btnGerarTXT";
            this.btnGerarTXT.Size = new System.Drawing.Size(91, 23);
            this.btnGerarTXT.TabIndex = 0;
            this.btnGerarTXT.Text = "Gerar &TXT";
            this.btnGerarTXT.UseVisualStyleBackColor = true;
            this.btnGerarTXT.Click += new System.EventHandler(this.btnGerarTXT_Click);
            // 
            // chkExcludeSaved
            // 
            this.chkExcludeSaved.AutoSize = true;
            this.chkExcludeSaved.Checked = true;
            this.chkExcludeSaved.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExcludeSaved.Location = new System.Drawing.Point(9, 91);
            this.chkExcludeSaved.Name = "chkExcludeSaved";
            this.chkExcludeSaved.Size = new System.Drawing.Size(184, 17);
            this.chkExcludeSaved.TabIndex = 3;
            this.chkExcludeSaved.Text = "&Não incluir registros já exportados";
            this.chkExcludeSaved.UseVisualStyleBackColor = true;
            this.chkExcludeSaved.CheckedChanged += new System.EventHandler(this.chkExcludeSaved_CheckedChanged);
            // 
            // chkRestrictDate
            // 
            this.chkRestrictDate.AutoSize = true;
            this.chkRestrictDate.Checked = true;
            this.chkRestrictDate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRestrictDate.Location = new System.Drawing.Point(9, 19);
            this.chkRestrictDate.Name = "chkRestrictDate";
            this.chkRestrictDate.Size = new System.Drawing.Size(115, 17);
            this.chkRestrictDate.TabIndex = 0;
            this.chkRestrictDate.Text = "&Restrição de datas";
            this.chkRestrictDate.UseVisualStyleBackColor = true;
            this.chkRestrictDate.CheckedChanged += new System.EventHandler(this.chkRestrictDate_CheckedChanged);
            // 
            // data2
            // 
            this.data2.Location = new System.Drawing.Point(57, 65);
            this.data2.Name = "data2";
            this.data2.Size = new System.Drawing.Size(232, 20);
            this.data2.TabIndex = 2;
            this.data2.ValueChanged += new System.EventHandler(this.data_ValueChanged);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(26, 68);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(26, 13);
            this.label21.TabIndex = 128;
            this.label21.Text = "Até:";
            // 
            // data1
            // 
            this.data1.Location = new System.Drawing.Point(57, 42);
            this.data1.Name = "data1";
            this.data1.Size = new System.Drawing.Size(232, 20);
            this.data1.TabIndex = 1;
            this.data1.ValueChanged += new System.EventHandler(this.data_ValueChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(26, 45);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(24, 13);
            this.label20.TabIndex = 127;
            this.label20.Text = "De:";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.lblFilters);
            this.groupBox3.Controls.Add(this.btnFilter);
            this.groupBox3.Controls.Add(this.chkRestrictDate);
            this.groupBox3.Controls.Add(this.chkExcludeSaved);
            this.groupBox3.Controls.Add(this.label20);
            this.groupBox3.Controls.Add(this.data1);
            this.groupBox3.Controls.Add(this.data2);
            this.groupBox3.Controls.Add(this.label21);
            this.groupBox3.Location = new System.Drawing.Point(12, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(296, 143);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Filtros";
            // 
            // lblFilters
            // 
            this.lblFilters.AutoSize = true;
            this.lblFilters.Location = new System.Drawing.Point(109, 119);
            this.lblFilters.Name = "lblFilters";
            this.lblFilters.Size = new System.Drawing.Size(102, 13);
            this.lblFilters.TabIndex = 134;
            this.lblFilters.Text = "Filtros estão ligados.";
            this.lblFilters.Visible = false;
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(6, 114);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(97, 23);
            this.btnFilter.TabIndex = 4;
            this.btnFilter.Text = "Mais &filtros...";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.lnkShowAll);
            this.groupBox4.Controls.Add(this.lblSummary);
            this.groupBox4.Controls.Add(this.dgv1);
            this.groupBox4.Controls.Add(this.chkShowPis);
            this.groupBox4.Location = new System.Drawing.Point(12, 161);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(561, 208);
            this.groupBox4.TabIndex = 1;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Visualização";
            // 
            // lnkShowAll
            // 
            this.lnkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkShowAll.Location = new System.Drawing.Point(479, 190);
            this.lnkShowAll.Name = "lnkShowAll";
            this.lnkShowAll.Size = new System.Drawing.Size(79, 15);
            this.lnkShowAll.TabIndex = 2;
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
            this.lblSummary.Location = new System.Drawing.Point(3, 190);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(135, 13);
            this.lblSummary.TabIndex = 2;
            this.lblSummary.Text = "Mostrando 0 de 0 registros.";
            // 
            // dgv1
            // 
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.AllowUserToDeleteRows = false;
            this.dgv1.AllowUserToResizeRows = false;
            this.dgv1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1.Location = new System.Drawing.Point(6, 42);
            this.dgv1.Name = "dgv1";
            this.dgv1.ReadOnly = true;
            this.dgv1.RowHeadersVisible = false;
            this.dgv1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv1.ShowEditingIcon = false;
            this.dgv1.Size = new System.Drawing.Size(549, 145);
            this.dgv1.TabIndex = 1;
            this.dgv1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgv1_CellFormatting);
            // 
            // chkShowPis
            // 
            this.chkShowPis.AutoSize = true;
            this.chkShowPis.Checked = true;
            this.chkShowPis.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowPis.Location = new System.Drawing.Point(9, 19);
            this.chkShowPis.Name = "chkShowPis";
            this.chkShowPis.Size = new System.Drawing.Size(106, 17);
            this.chkShowPis.TabIndex = 0;
            this.chkShowPis.Text = "&Mostrar PIS/CPF";
            this.chkShowPis.UseVisualStyleBackColor = true;
            this.chkShowPis.CheckedChanged += new System.EventHandler(this.chkShowPis_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.btnViewExcel);
            this.groupBox5.Controls.Add(this.chkColDep);
            this.groupBox5.Controls.Add(this.btnExcel);
            this.groupBox5.Location = new System.Drawing.Point(579, 298);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(259, 71);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Arquivo Excel™";
            this.groupBox5.Visible = false;
            // 
            // btnViewExcel
            // 
            this.btnViewExcel.Enabled = false;
            this.btnViewExcel.Location = new System.Drawing.Point(103, 42);
            this.btnViewExcel.Name = "btnViewExcel";
            this.btnViewExcel.Size = new System.Drawing.Size(150, 23);
            this.btnViewExcel.TabIndex = 0;
            this.btnViewExcel.Text = "Visuali&zar arquivo gerado...";
            this.btnViewExcel.UseVisualStyleBackColor = true;
            this.btnViewExcel.Click += new System.EventHandler(this.btnViewExcel_Click);
            // 
            // chkColDep
            // 
            this.chkColDep.AutoSize = true;
            this.chkColDep.Location = new System.Drawing.Point(9, 19);
            this.chkColDep.Name = "chkColDep";
            this.chkColDep.Size = new System.Drawing.Size(156, 17);
            this.chkColDep.TabIndex = 1;
            this.chkColDep.Text = "C&oluna para departamentos";
            this.chkColDep.UseVisualStyleBackColor = true;
            // 
            // btnExcel
            // 
            this.btnExcel.Location = new System.Drawing.Point(6, 42);
            this.btnExcel.Name = "btnExcel";
            this.btnExcel.Size = new System.Drawing.Size(91, 23);
            this.btnExcel.TabIndex = 0;
            this.btnExcel.Text = "&Gravar Excel™";
            this.btnExcel.UseVisualStyleBackColor = true;
            this.btnExcel.Click += new System.EventHandler(this.btnExcel_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 410);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(593, 22);
            this.statusStrip1.TabIndex = 136;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(578, 17);
            this.lblStatus.Spring = true;
            this.lblStatus.Text = "Pronto";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Controls.Add(this.btnGerarArquivo);
            this.groupBox6.Location = new System.Drawing.Point(314, 95);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(259, 60);
            this.groupBox6.TabIndex = 3;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Gerar arquivo";
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(112, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(142, 44);
            this.label1.TabIndex = 138;
            this.label1.Text = "Arquivo TXT padrão, separado por equipamentos ou arquivo Excel.";
            // 
            // btnGerarArquivo
            // 
            this.btnGerarArquivo.Location = new System.Drawing.Point(6, 21);
            this.btnGerarArquivo.Name = "btnGerarArquivo";
            this.btnGerarArquivo.Size = new System.Drawing.Size(100, 23);
            this.btnGerarArquivo.TabIndex = 0;
            this.btnGerarArquivo.Text = "Gerar arquivo...";
            this.btnGerarArquivo.UseVisualStyleBackColor = true;
            this.btnGerarArquivo.Click += new System.EventHandler(this.btnGerarArquivo_Click);
            // 
            // frmExportAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(593, 432);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(601, 459);
            this.Name = "frmExportAdvanced";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exportar apontamentos";
            this.Load += new System.EventHandler(this.frmExportAdvanced_Load);
            this.Shown += new System.EventHandler(this.frmExportAdvanced_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pctWarning)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pctWarning;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton radOverwrite;
        private System.Windows.Forms.RadioButton radAppend;
        private System.Windows.Forms.Button btnChangeFileName;
        private System.Windows.Forms.Button btnChangeLayout;
        private System.Windows.Forms.TextBox txtFilename;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtLayout;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnLoadAfd;
        private System.Windows.Forms.Button btnDev;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkExcludeSaved;
        private System.Windows.Forms.CheckBox chkRestrictDate;
        private System.Windows.Forms.DateTimePicker data2;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.DateTimePicker data1;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.DataGridView dgv1;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.LinkLabel lnkShowAll;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btnGerarTXT;
        private System.Windows.Forms.Button btnExcel;
        private System.Windows.Forms.CheckBox chkColDep;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnViewTXT;
        private System.Windows.Forms.Button btnViewExcel;
        private System.Windows.Forms.Label lblFilters;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.CheckBox chkShowPis;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnGerarArquivo;
        private System.Windows.Forms.Label label1;
    }
}
