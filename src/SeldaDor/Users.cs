/*
 * Lists, filters, edits, removes, imports, exports and transfers the local USUARIOS records in a
 * Windows Forms window. The constructor and Load build the UI and the grid columns, Shown runs the
 * first load, and AtualizaUsers rebuilds the grid from the database using CreateWhereClause. The
 * CSV/TXT/XLS exports reuse that clause, so files follow the on-screen filter. Grid rows are
 * filled only through dgv1Add, whose positional values must match the column order set in
 * Users_Load. Removal can also delete users from linked devices through ApagadeEquipamentos, which
 * reports skipped devices through the shared erro_exclusao flag, and device operations run between
 * BaseDados.HandleEnterCriticalSection and LeaveCriticalSection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Briledex;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
	/// <summary>
	/// Summary description for Users.
	/// </summary>
	public class Users : Form
	{
		/// <summary>
		/// Public static user id shared outside this form; AddUser_Click sets it to -1 right before
		/// opening frmEditUser for a new user.
		/// </summary>
		public static int id;
		private bool m_ShowPartial;
		/// <summary>
		/// Reset to false at the start of each removal and set true by ApagadeEquipamentos when the
		/// user chose Ignore for a device, so RemUser_Click can warn afterwards.
		/// </summary>
		private bool erro_exclusao;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private GroupBox Usuários;
		private DataGridView dgv1;
		private GroupBox groupBox2;
		private Button RemUser;
		private Button AddUser;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel status;
		private Button Editar;
		private Button btnExportar;
		private SaveFileDialog saveFileDialog1;
		private OpenFileDialog openFileDialog1;
		private Button btnImportar;
		private Button btnTransmitir;
		private Button btnEnviarNomes;
		private Button button1;
		private Button button2;
		private Button btnUserAccessReport;
		private LinkLabel lnkShowAll;
		private Label lblSummary;
		private ComboBox cmbFilterSecullum;
		private Label lblFiltro;
		private Button btnFilter;
		private TextBox txtFilter;
		private ComboBox cmbFilter;
		private Label label1;
		private Button btnExportarIdAccess;
		private SaveFileDialog saveFileDialog2;

		/// <summary>
		/// Construtor do form Users. Inicializa os componentes do form e seleciona o item 0 do enum de filtro (Todos os usuários). Caso não exista nenhum 'Ponto Secullum', oculta o filtro correspondente
		/// </summary>
		public Users()
		{
			//
			// Required for Windows Forms Designer support
			//
			InitializeComponent();
			// Applies the permission-based enabled states as soon as the controls exist;
			// AtualizaUsers later re-evaluates Editar, RemUser and the access report button
			// against the loaded user count.
			ResetUIState();

			// Caso não existam usuários com id do ponto Secullum, oculta o filtro correspondente
			if (BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM USUARIOS WHERE IDSECULLUM <> ''").Rows[0][0].ToString().Equals("0")) 
                cmbFilterSecullum.Visible = lblFiltro.Visible = false;		

			// Index 0 is the "Nome" entry, so a typed filter searches by name until the user picks
			// PIS or "Nome ou PIS".
			cmbFilter.SelectedIndex = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are disposed only on an explicit Dispose call, not on the
			// finalizer path.
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Users));
            this.Usuários = new System.Windows.Forms.GroupBox();
            this.btnFilter = new System.Windows.Forms.Button();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.cmbFilter = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFiltro = new System.Windows.Forms.Label();
            this.lnkShowAll = new System.Windows.Forms.LinkLabel();
            this.lblSummary = new System.Windows.Forms.Label();
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.btnEnviarNomes = new System.Windows.Forms.Button();
            this.btnTransmitir = new System.Windows.Forms.Button();
            this.btnImportar = new System.Windows.Forms.Button();
            this.btnExportar = new System.Windows.Forms.Button();
            this.Editar = new System.Windows.Forms.Button();
            this.RemUser = new System.Windows.Forms.Button();
            this.AddUser = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.status = new System.Windows.Forms.ToolStripStatusLabel();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.btnUserAccessReport = new System.Windows.Forms.Button();
            this.cmbFilterSecullum = new System.Windows.Forms.ComboBox();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.btnExportarIdAccess = new System.Windows.Forms.Button();
            this.Usuários.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Usuários
            // 
            this.Usuários.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.Usuários.Controls.Add(this.btnFilter);
            this.Usuários.Controls.Add(this.txtFilter);
            this.Usuários.Controls.Add(this.cmbFilter);
            this.Usuários.Controls.Add(this.label1);
            this.Usuários.Controls.Add(this.cmbFilterSecullum);
            this.Usuários.Controls.Add(this.lblFiltro);
            this.Usuários.Controls.Add(this.lnkShowAll);
            this.Usuários.Controls.Add(this.lblSummary);
            this.Usuários.Controls.Add(this.dgv1);
            this.Usuários.Location = new System.Drawing.Point(12, 12);
            this.Usuários.Name = "Usuários";
            this.Usuários.Size = new System.Drawing.Size(814, 383);
            this.Usuários.TabIndex = 0;
            this.Usuários.TabStop = false;
            this.Usuários.Text = "Usuários";
            // 
            // btnFilter
            // 
            this.btnFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilter.Location = new System.Drawing.Point(761, 12);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(47, 23);
            this.btnFilter.TabIndex = 3;
            this.btnFilter.Text = "OK";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // txtFilter
            // 
            this.txtFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilter.Location = new System.Drawing.Point(632, 14);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(123, 20);
            this.txtFilter.TabIndex = 2;
            // 
            // cmbFilter
            // 
            this.cmbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilter.FormattingEnabled = true;
            this.cmbFilter.Items.AddRange(new object[] {
            "Nome",
            "PIS",
            "Nome ou PIS"});
            this.cmbFilter.Location = new System.Drawing.Point(505, 14);
            this.cmbFilter.Name = "cmbFilter";
            this.cmbFilter.Size = new System.Drawing.Size(121, 21);
            this.cmbFilter.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(464, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Filtrar:";
            // 
            // lblFiltro
            // 
            this.lblFiltro.AutoSize = true;
            this.lblFiltro.Location = new System.Drawing.Point(59, 19);
            this.lblFiltro.Name = "lblFiltro";
            this.lblFiltro.Size = new System.Drawing.Size(35, 13);
            this.lblFiltro.TabIndex = 6;
            this.lblFiltro.Text = "Exibir:";
            // 
            // lnkShowAll
            // 
            this.lnkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkShowAll.AutoSize = false;
            this.lnkShowAll.Location = new System.Drawing.Point(732, 365);
            this.lnkShowAll.Name = "lnkShowAll";
            this.lnkShowAll.Size = new System.Drawing.Size(79, 15);
            this.lnkShowAll.TabIndex = 5;
            this.lnkShowAll.TabStop = true;
            this.lnkShowAll.Text = "Mostrar todos";
            this.lnkShowAll.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkShowAll.Visible = false;
            this.lnkShowAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowAll_LinkClicked);
            // 
            // lblSummary
            // 
            this.lblSummary.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSummary.AutoSize = true;
            this.lblSummary.Location = new System.Drawing.Point(3, 365);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(135, 13);
            this.lblSummary.TabIndex = 4;
            this.lblSummary.Text = "Mostrando 0 de 0 usuários.";
            // 
            // dgv1
            // 
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.AllowUserToDeleteRows = false;
            this.dgv1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgv1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv1.BackgroundColor = System.Drawing.Color.White;
            this.dgv1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv1.Location = new System.Drawing.Point(6, 40);
            this.dgv1.Name = "dgv1";
            this.dgv1.RowHeadersVisible = false;
            this.dgv1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            this.dgv1.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv1.ShowEditingIcon = false;
            this.dgv1.Size = new System.Drawing.Size(802, 310);
            this.dgv1.StandardTab = true;
            this.dgv1.TabIndex = 4;
            this.dgv1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv1_CellDoubleClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.btnExportarIdAccess);
            this.groupBox2.Controls.Add(this.btnUserAccessReport);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.button2);
            this.groupBox2.Controls.Add(this.btnEnviarNomes);
            this.groupBox2.Controls.Add(this.btnTransmitir);
            this.groupBox2.Controls.Add(this.btnImportar);
            this.groupBox2.Controls.Add(this.btnExportar);
            this.groupBox2.Controls.Add(this.Editar);
            this.groupBox2.Controls.Add(this.RemUser);
            this.groupBox2.Controls.Add(this.AddUser);
            this.groupBox2.Location = new System.Drawing.Point(12, 401);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(814, 77);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Geral";
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button1.Location = new System.Drawing.Point(473, 19);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(112, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Equipamento->PC";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // button2
            // 
            this.button2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button2.Location = new System.Drawing.Point(473, 48);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(112, 23);
            this.button2.TabIndex = 8;
            this.button2.Text = "PC->Equipamento";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnEnviarNomes
            // 
            this.btnEnviarNomes.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnEnviarNomes.Location = new System.Drawing.Point(71, 48);
            this.btnEnviarNomes.Name = "btnEnviarNomes";
            this.btnEnviarNomes.Size = new System.Drawing.Size(161, 23);
            this.btnEnviarNomes.TabIndex = 5;
            this.btnEnviarNomes.Text = "Enviar Nomes e Senhas";
            this.btnEnviarNomes.UseVisualStyleBackColor = true;
            this.btnEnviarNomes.Visible = false;
            this.btnEnviarNomes.Click += new System.EventHandler(this.btnEnviarNomes_Click);
            // 
            // btnTransmitir
            // 
            this.btnTransmitir.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnTransmitir.Location = new System.Drawing.Point(591, 48);
            this.btnTransmitir.Name = "btnTransmitir";
            this.btnTransmitir.Size = new System.Drawing.Size(140, 23);
            this.btnTransmitir.TabIndex = 9;
            this.btnTransmitir.Text = "Transmitir para Site";
            this.btnTransmitir.UseVisualStyleBackColor = true;
            this.btnTransmitir.Click += new System.EventHandler(this.btnTransmitir_Click);
            // 
            // btnImportar
            // 
            this.btnImportar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnImportar.Location = new System.Drawing.Point(247, 48);
            this.btnImportar.Name = "btnImportar";
            this.btnImportar.Size = new System.Drawing.Size(102, 23);
            this.btnImportar.TabIndex = 6;
            this.btnImportar.Text = "Importar";
            this.btnImportar.UseVisualStyleBackColor = true;
            this.btnImportar.Click += new System.EventHandler(this.btnImportar_Click);
            // 
            // btnExportar
            // 
            this.btnExportar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExportar.Location = new System.Drawing.Point(355, 48);
            this.btnExportar.Name = "btnExportar";
            this.btnExportar.Size = new System.Drawing.Size(112, 23);
            this.btnExportar.TabIndex = 7;
            this.btnExportar.Text = "Exportar";
            this.btnExportar.UseVisualStyleBackColor = true;
            this.btnExportar.Click += new System.EventHandler(this.btnExportar_Click);
            // 
            // Editar
            // 
            this.Editar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Editar.Enabled = false;
            this.Editar.Location = new System.Drawing.Point(247, 19);
            this.Editar.Name = "Editar";
            this.Editar.Size = new System.Drawing.Size(102, 23);
            this.Editar.TabIndex = 1;
            this.Editar.Text = "Editar";
            this.Editar.UseVisualStyleBackColor = true;
            this.Editar.Click += new System.EventHandler(this.Editar_Click);
            // 
            // RemUser
            // 
            this.RemUser.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.RemUser.Enabled = false;
            this.RemUser.Location = new System.Drawing.Point(355, 19);
            this.RemUser.Name = "RemUser";
            this.RemUser.Size = new System.Drawing.Size(112, 23);
            this.RemUser.TabIndex = 2;
            this.RemUser.Text = "Remover Usuário";
            this.RemUser.UseVisualStyleBackColor = true;
            this.RemUser.Click += new System.EventHandler(this.RemUser_Click);
            // 
            // AddUser
            // 
            this.AddUser.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.AddUser.Location = new System.Drawing.Point(71, 19);
            this.AddUser.Name = "AddUser";
            this.AddUser.Size = new System.Drawing.Size(161, 23);
            this.AddUser.TabIndex = 0;
            this.AddUser.Text = "Adicionar Usuário";
            this.AddUser.UseVisualStyleBackColor = true;
            this.AddUser.Click += new System.EventHandler(this.AddUser_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.status});
            this.statusStrip1.Location = new System.Drawing.Point(0, 488);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(846, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // status
            // 
            this.status.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(0, 17);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.FileName = "briledex";
            this.saveFileDialog1.Filter = "Texto (separado por ponto-e-vírgula) (.csv)|*.csv|Texto (separado por tabulações)" +
    " (.txt)|*.txt|Arquivo Excel (.xls)|*.xls";
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "csv";
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Texto (separado por ponto-e-vírgula) (.csv)|*.csv|Texto (separado por tabulações)" +
    " (.txt)|*.txt";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // btnUserAccessReport
            // 
            this.btnUserAccessReport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnUserAccessReport.Location = new System.Drawing.Point(591, 19);
            this.btnUserAccessReport.Name = "btnUserAccessReport";
            this.btnUserAccessReport.Size = new System.Drawing.Size(140, 23);
            this.btnUserAccessReport.TabIndex = 4;
            this.btnUserAccessReport.Text = "Relatório de acessos...";
            this.btnUserAccessReport.UseVisualStyleBackColor = true;
            this.btnUserAccessReport.Visible = false;
            this.btnUserAccessReport.Click += new System.EventHandler(this.btnUserAccessReport_Click);
            // 
            // cmbFilterSecullum
            // 
            this.cmbFilterSecullum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilterSecullum.FormattingEnabled = true;
            this.cmbFilterSecullum.Items.AddRange(new object[] {
            "Todos",
            "Gerenciador",
            "Ponto Secullum"});
            this.cmbFilterSecullum.Location = new System.Drawing.Point(100, 14);
            this.cmbFilterSecullum.Name = "cmbFilterSecullum";
            this.cmbFilterSecullum.Size = new System.Drawing.Size(143, 21);
            this.cmbFilterSecullum.TabIndex = 0;
            // 
            // saveFileDialog2
            // 
            this.saveFileDialog2.DefaultExt = "csv";
            this.saveFileDialog2.FileName = "briledex";
            this.saveFileDialog2.Filter = "Texto (separado por ponto-e-vírgula) (.csv)|*.csv|Texto (separado por tabulações)" +
    " (.txt)|*.txt|Arquivo Excel (.xls)|*.xls";
            this.saveFileDialog2.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog2_FileOk);
            // 
            // btnExportarIdAccess
            // 
            this.btnExportarIdAccess.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExportarIdAccess.Location = new System.Drawing.Point(591, 19);
            this.btnExportarIdAccess.Name = "btnExportarIdAccess";
            this.btnExportarIdAccess.Size = new System.Drawing.Size(140, 23);
            this.btnExportarIdAccess.TabIndex = 10;
            this.btnExportarIdAccess.Text = "Exportar para iDAccess";
            this.btnExportarIdAccess.UseVisualStyleBackColor = true;
            this.btnExportarIdAccess.Click += new System.EventHandler(this.btnExportarIdAccess_Click);
            // 
            // Users
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(846, 510);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Usuários);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(732, 535);
            this.Name = "Users";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gerenciamento de usuários locais";
            this.Load += new System.EventHandler(this.Users_Load);
            this.Shown += new System.EventHandler(this.Users_Shown);
            this.Usuários.ResumeLayout(false);
            this.Usuários.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// Ajusta o combo de filtro por Secullum no index 2, referente ao valor 'Ponto Secullum'
		/// Usado no Form principal, antes de chamar esse form.
		/// </summary>
		public void SetFiltroSecullum()
		{
			// Must be called before the form loads. Users_Load keeps an index that is already
			// chosen and attaches the change handler only afterwards, so this selection triggers
			// no reload of its own and is applied by the first load in Users_Shown.
			cmbFilterSecullum.SelectedIndex = 2;
		}

		/// <summary>
		/// Enables buttons from the current manager's permissions. Managing users covers add, edit,
		/// remove, import, export and transmit; device transfer and the access report each have
		/// their own flag.
		/// </summary>
		private void ResetUIState() {
			btnExportar.Enabled = btnTransmitir.Enabled = Principal.Manager.AllowManageUsers;

			bool enabled = Principal.Manager.AllowManageUsers;
			AddUser.Enabled = btnEnviarNomes.Enabled = Editar.Enabled = btnImportar.Enabled = RemUser.Enabled = enabled;
			button1.Enabled = button2.Enabled = Principal.Manager.AllowTransferUsers;
			btnUserAccessReport.Enabled = Principal.Manager.AllowAppointmentsReport;
		}

		private void Users_Load(object sender, EventArgs e)
		{
			// The transmit button appears only when a "webservice" entry exists in appSettings;
			// btnTransmitir_Click uses that entry as the service URL.
			btnTransmitir.Visible = (ConfigurationManager.AppSettings["webservice"] != null);

			// Column order here is the positional order dgv1Add passes to Rows.Add and
			// Rows.Insert, so adding or moving a column means changing both. Eleven values are
			// passed, which leaves the hidden last column "oculta" empty.
			dgv1.Columns.Add("ID", "ID");
			dgv1.Columns.Add("NOME","Nome");
			dgv1.Columns.Add("PIS","PIS");
			dgv1.Columns.Add("SENHA","Senha");
			dgv1.Columns.Add("PRIVILEGIO","Privilegio");
			dgv1.Columns.Add("DEPARTAMENTO","Depart.");
			dgv1.Columns.Add("NDIGITAIS","No. de digitais");
			dgv1.Columns.Add("CARTAO","Barras");
			dgv1.Columns.Add("RFID","RFID");
			dgv1.Columns.Add("MATRICULA","Matricula");
			dgv1.Columns.Add("TEMFOTO","Foto");
			dgv1.Columns.Add("oculta","oculta");

			// ValueType lets the grid sort ID, MATRICULA and NDIGITAIS as numbers instead of as
			// text.
			dgv1.Columns["ID"].ValueType = typeof(int);
			dgv1.Columns["MATRICULA"].ValueType = typeof(long);
			dgv1.Columns["NOME"].ValueType = typeof(string);
			dgv1.Columns["PIS"].ValueType = typeof(string);
			dgv1.Columns["SENHA"].ValueType = typeof(string);
			dgv1.Columns["PRIVILEGIO"].ValueType = typeof(string);
			dgv1.Columns["DEPARTAMENTO"].ValueType = typeof(string);
			dgv1.Columns["NDIGITAIS"].ValueType = typeof(int);
			dgv1.Columns["CARTAO"].ValueType = typeof(string);
			dgv1.Columns["RFID"].ValueType = typeof(string);
			dgv1.Columns["TEMFOTO"].ValueType = typeof(string);
			dgv1.Columns["oculta"].ValueType = typeof(string);

			dgv1.Columns["MATRICULA"].Width = 50;
			dgv1.Columns["NOME"].Width = 130;		
			dgv1.Columns["PIS"].Width = 70;
			dgv1.Columns["SENHA"].Width = 40;
			dgv1.Columns["PRIVILEGIO"].Width = 50;
			dgv1.Columns["DEPARTAMENTO"].Width = 50;
			dgv1.Columns["NDIGITAIS"].Width = 50;			
			dgv1.Columns["CARTAO"].Width = 50;
			dgv1.Columns["RFID"].Width = 65;
			dgv1.Columns["TEMFOTO"].Width = 35;
			dgv1.Columns["oculta"].Visible = false;

			// The MATRICULA column is hidden unless Principal.MAPPING is true.
			if(Principal.MAPPING == false)
				dgv1.Columns["MATRICULA"].Visible = false;

			if (cmbFilterSecullum.SelectedIndex < 0) cmbFilterSecullum.SelectedIndex = 0;
			// Subscribed only now, so the selections made during construction and Load do not each
			// fire a database reload before the form is shown.
			cmbFilterSecullum.SelectedIndexChanged += new EventHandler(cmbFiltro_SelectedIndexChanged);
		}

		/// <summary>
		/// First population of the grid. It runs on Shown rather than Load, so the window is
		/// already visible while the query runs.
		/// </summary>
		private void Users_Shown(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// DoEvents lets the window repaint and show the wait cursor before the blocking query.
			Application.DoEvents();
			m_ShowPartial = true;
			AtualizaUsers();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Appends a condition joined by AND, or starts the clause when it is empty. For example,
		/// "" plus "a" gives "a", and adding "b" then gives "a AND b".
		/// </summary>
		private void AddWhereClause(ref string oldClause, string newElement)
		{
			if (oldClause != "") oldClause += " AND " + newElement;
			else oldClause = newElement;
		}

		/// <summary>
		/// Builds the WHERE clause from the origin combo and the text filter, or returns "" when
		/// neither applies. Example: origin index 2 with "ana" in name mode yields " WHERE
		/// u.IDSECULLUM &lt;&gt; '' AND UPPER(u.NOME) LIKE UPPER('%ana%') ". Every query that
		/// appends it must use the u alias.
		/// </summary>
		private string CreateWhereClause()
		{
			string whereClause = "";

			switch (cmbFilterSecullum.SelectedIndex)
			{
				// Index 1 keeps users whose IDSECULLUM is empty and index 2 those with a value;
				// index 0 or no selection adds nothing.
				case 1:
					AddWhereClause(ref whereClause, "u.IDSECULLUM = ''");
					break;
				case 2:
					AddWhereClause(ref whereClause, "u.IDSECULLUM <> ''");
					break;
				default:
					break;
			}

			if (txtFilter.Text != "")
			{
				// Name matching compares upper-cased text, so it ignores case; PIS matching is a
				// plain substring test. The typed text passes through BaseDados.FormatStringForSql
				// before it is placed inside the quoted literal.
				if (cmbFilter.SelectedIndex == 0) AddWhereClause(ref whereClause, "UPPER(u.NOME) LIKE UPPER('%" + BaseDados.FormatStringForSql(txtFilter.Text) + "%')");
				else if (cmbFilter.SelectedIndex == 1) AddWhereClause(ref whereClause, "u.PIS LIKE '%" + BaseDados.FormatStringForSql(txtFilter.Text) + "%'");
				else AddWhereClause(ref whereClause, "(UPPER(u.NOME) LIKE UPPER('%" + BaseDados.FormatStringForSql(txtFilter.Text) + "%') OR u.PIS LIKE '%" + BaseDados.FormatStringForSql(txtFilter.Text) + "%')");
			}

			// The leading and trailing spaces let callers concatenate the clause directly between
			// the FROM/JOIN text and GROUP BY.
			if (whereClause != "")
				whereClause = " WHERE " + whereClause + " ";

			return whereClause;
		}

		/// <summary>
		/// Rebuilds the grid. It counts the matching users, updates the summary label and link,
		/// loads the rows (at most 100 when m_ShowPartial is set), flags repeated PIS values and
		/// refreshes the button states.
		/// </summary>
		private void AtualizaUsers()
		{
			// The grid is cleared first, so an early return below leaves it empty rather than
			// showing stale rows.
			dgv1.Rows.Clear();

			string whereClause = CreateWhereClause();

			DataTable dt = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM USUARIOS u " + whereClause);
			// A COUNT query returns exactly one row; anything else ends the refresh and leaves
			// labels and buttons untouched.
			if (dt.Rows.Count != 1) return;
			int totalUsers = Convert.ToInt32(dt.Rows[0][0]);
			// Example: 250 matching users in partial mode show "Mostrando 100 de 250 usuários."
			// with the link visible; 1 user shows "1 usuário." and 0 users show "0 usuários.".
			if (m_ShowPartial && totalUsers > 100)
			{
				lblSummary.Text = "Mostrando 100 de " + totalUsers.ToString() + " usuários.";
				lnkShowAll.Visible = true;
			}
			else
			{
				lblSummary.Text = String.Format("{0} usuário{1}.", totalUsers, totalUsers != 1 ? "s" : "");
				lnkShowAll.Visible = false;
			}

			string sql;

			// FIRST 100 is Firebird's row-limiting syntax.
			if (m_ShowPartial == true) sql = "SELECT FIRST 100";
			else sql = "SELECT";

			// The LEFT JOINs keep users that have no fingerprints or no department.
			// COUNT(dig.USUARIO) counts only matched fingerprint rows, so such users get 0 in
			// CONTA. TEMFOTO is computed as 'Sim' or 'Não' depending on whether FOTO is null or
			// empty.
			sql += " u.ID,u.NOME,u.PIS,u.SENHA,u.PRIVILEGIO,COUNT(dig.USUARIO) AS CONTA,u.CARTAO,u.RFID,u.MATRICULA,d.NOME AS DEPARTAMENTO, u.IDSECULLUM, IIF(u.FOTO IS NULL OR u.FOTO='', 'Não', 'Sim') AS TEMFOTO FROM USUARIOS u LEFT JOIN DIGITAIS dig ON u.ID=dig.USUARIO LEFT JOIN DEPARTAMENTOS d ON u.DEPARTAMENTOID=d.CODDEP ";
			sql += whereClause;
			// The fingerprint join is aggregated, so every non-aggregated selected column must
			// appear in the GROUP BY.
			sql += " GROUP BY u.ID,u.NOME,u.SENHA,u.PRIVILEGIO,u.CARTAO,u.RFID,u.CARTAO,u.RFID,u.MATRICULA,u.PIS,d.NOME,u.IDSECULLUM,TEMFOTO";

			dt = BaseDados.ExecuteDataTable(sql);
			foreach (DataRow dr in dt.Rows)
			{
				// Null name and PIS become empty strings before the grid row is built.
				if (dr["NOME"] == DBNull.Value) dr["NOME"] = "";
				if (dr["PIS"] == DBNull.Value) dr["PIS"] = "";

				dgv1Add(dr, -1);
			}
			// Runs after all rows exist because it scans every grid row.
			AtualizaPisRepetidos();

			Usuários.Text = "Usuários (" + totalUsers.ToString() + ")";
			// Edit, remove and report need both the permission and at least one user in the
			// current filter.
			Editar.Enabled = Principal.Manager.AllowManageUsers && totalUsers > 0;
			RemUser.Enabled = Principal.Manager.AllowManageUsers && totalUsers > 0;
			btnUserAccessReport.Enabled = Principal.Manager.AllowAppointmentsReport && totalUsers > 0;
			dgv1.ReadOnly = true;
		}

		/// <summary>
		/// Highlights the PIS cell of each grid row whose PIS occurs more than once in the whole
		/// USUARIOS table, not only in the filtered view. Setting the primary key on PIS lets
		/// Rows.Find look up each row's PIS directly. Rows with an empty PIS are skipped, and a
		/// failure on one row is ignored so the scan continues.
		/// </summary>
		private void AtualizaPisRepetidos()
		{
			DataTable dt = BaseDados.ExecuteDataTable("SELECT PIS,COUNT(PIS) AS N FROM USUARIOS GROUP BY PIS HAVING(COUNT(PIS)>1)");
			dt.PrimaryKey = new DataColumn[] {dt.Columns["PIS"]};
			foreach (DataGridViewRow dgvr in dgv1.Rows)
			{
				try 
				{
					string pis = dgvr.Cells["PIS"].Value.ToString();
					if(pis == null || pis == "")
						continue;
					if(dt.Rows.Find(pis) != null)
						HighlightCell(dgvr.Cells["PIS"],true);
					else
						HighlightCell(dgvr.Cells["PIS"],false);
				}
				catch	
				{
				}
			}

		}

		/// <summary>
		/// Overload used after editing. It ignores its arguments and re-scans every row through the
		/// parameterless version.
		/// </summary>
		private void AtualizaPisRepetidos(int pin,int idx)
		{
			AtualizaPisRepetidos();
		}

		/// <summary>
		/// Only highlight == true changes the style, giving a pink background and matching
		/// selection colours. Rows rebuilt by dgv1Add start from default cell styles, so old
		/// highlights disappear on reload.
		/// </summary>
		private void HighlightCell(DataGridViewCell cell, bool highlight)
		{
			if(cell == null) 
				return;
			if (highlight)
			{
				cell.Style.SelectionBackColor = Color.FromArgb(255, 168, 168);
				cell.Style.SelectionForeColor = Color.Black;
				cell.Style.BackColor = Color.FromArgb(255, 192, 192);
			}
		}


		/// <summary>
		/// After a successful add, reloads the full list with partial mode off, so the 100-row
		/// limit cannot hide the new user. It then moves the current cell to the new user's row by
		/// matching the PIN against column 0.
		/// </summary>
		private void AddUser_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowManageUsers) return;

			id = -1;
			frmEditUser frmEU = new frmEditUser();
			// A negative PIN from the editor is treated as no user created.
			if (frmEU.ShowDialog() == DialogResult.OK && frmEU.User.PIN >= 0)
			{
				m_ShowPartial = false;
				AtualizaUsers();

				foreach (DataGridViewRow dgvr in dgv1.Rows)
					if (Convert.ToInt32(dgvr.Cells[0].Value) == frmEU.User.PIN)
					{
						// Column 1 (Nome) becomes the current cell; with full-row selection this
						// selects the whole row.
						dgv1.CurrentCell = dgvr.Cells[1];
						break;
					}
			}
			frmEU.Dispose();
		}

		/// <summary>
		/// Removes the selected users from the local database and, if asked, from every device
		/// linked in USEREQUIP. Answering Yes to the second prompt tries to enter the critical
		/// section; if that fails, removal proceeds on the PC only. Cancel stops without changes.
		/// </summary>
		private void RemUser_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowManageUsers) return;

			if (dgv1.SelectedRows.Count == 0)
			{
				MessageBox.Show("Selecione um ou mais usuários e clique novamente em Remover.", "Nenhum usuário selecionado", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			// The "{0}" placeholders add "s" when more than one row is selected, e.g. "os
			// usuários" versus "o usuário".
			if (MessageBox.Show(String.Format("Tem certeza de que deseja remover o{0} usuário{0} do PC?", dgv1.SelectedRows.Count > 1 ? "s" : ""), "Confirmação de exclusão", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				bool bPurgeEquipment = false;
				DialogResult result = MessageBox.Show(String.Format("Deseja também remover o{0} usuário{0} de todos os equipamentos?", dgv1.SelectedRows.Count > 1 ? "s" : ""), "Equipamentos", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				switch (result)
				{
					case DialogResult.Cancel:
						return;
					case DialogResult.Yes:
						bPurgeEquipment = BaseDados.HandleEnterCriticalSection();
						break;
				}

				erro_exclusao = false;
				foreach(DataGridViewRow dgvr in dgv1.SelectedRows)
				{
					// The ID comes from column 0 and the PIS from the PIS column; devices identify
					// users by PIS, the database by ID.
					int oldid = Convert.ToInt32(dgvr.Cells[0].Value);
					long oldpis = Convert.ToInt64(dgvr.Cells["PIS"].Value);
						
					if (bPurgeEquipment) {
						// An Abort on any device stops here. Users already processed in this loop
						// stay deleted, while the current one and the rest are kept, and the
						// critical section is released before reloading.
						if (!ApagadeEquipamentos(oldid, oldpis)) {
							MessageBox.Show("Falha ao excluir usuário dos equipamentos.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
							BaseDados.LeaveCriticalSection();
							AtualizaUsers();
							return;
						}
					}

					// Dependent rows in USEREQUIP, USERTIME and DIGITAIS are deleted before the
					// USUARIOS row itself.
					BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP    WHERE ID = " + oldid.ToString());
					BaseDados.ExecuteNonQuery("DELETE FROM USERTIME     WHERE ID = " + oldid.ToString());
					BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS     WHERE USUARIO = " + oldid.ToString());
					BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS     WHERE ID = " + oldid.ToString());
						
					// Each deletion is logged with the manager's username, the old ID and the name
					// shown in the grid.
					ActionLog.LogUsuarioApagado(Principal.Manager.Username, oldid, dgvr.Cells["NOME"].Value.ToString());
				}
				// The critical section is left only when it was entered above.
				if (bPurgeEquipment)
					BaseDados.LeaveCriticalSection();

				// ApagadeEquipamentos sets this flag when at least one device was skipped with
				// Ignore; the message then tells the user to remove those users through the device
				// download screen.
				if (erro_exclusao) {
					MessageBox.Show(String.Format("Não foi possível excluir o{0} usuário{0} de todos os equipamentos. Não se esqueça de excluí-lo{0} do equipamento pelo menu 'Gerenciamento > Usuários > Equipamento->PC'.", dgv1.SelectedRows.Count > 1 ? "s" : ""), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				AtualizaUsers();
			}
		}

		/// <summary>
		/// Connects to each device linked to the user in USEREQUIP and removes the user by PIS,
		/// retrying while the user answers Retry. Returns false only when Abort is chosen. Ignore
		/// moves on to the next device and sets erro_exclusao, and a link to a missing EQUIPAMENTOS
		/// row is skipped.
		/// </summary>
		private bool ApagadeEquipamentos(int oldid, long oldpis)
		{			
			DataTable dtUserEquip = BaseDados.ExecuteDataTable("SELECT * FROM USEREQUIP WHERE ID=" + oldid.ToString());
			foreach (DataRow drEquip in dtUserEquip.Rows)
			{
				// Joins MODELOS for the communication mode; only the first matching equipment row
				// is used.
				DataTable dt = BaseDados.ExecuteDataTable("SELECT e.CODIGO,e.NOME,e.MODELNO,e.COMUNICACAO,e.IP,e.BAUDRATE,e.PORTACOM,e.CHAVECOM,e.PORTA_TCP,e.EQUIP_RS485,m.COMM_MODE,e.LOGIN,e.SENHA from EQUIPAMENTOS e LEFT JOIN MODELOS m ON e.MODELNO=m.CODIGO where e.CODIGO=" + drEquip["EQUIPAMENTO"].ToString());
				if(dt.Rows.Count == 0)
					continue;
				DataRow dr = dt.Rows[0];
				status.Text = "Conectando com: " + dr["NOME"].ToString();
				RepCid rep;
				bool _removida;
				DialogResult dlgres = DialogResult.None;
				// Each attempt builds a new RepCid. The loop ends on success, on Abort (by
				// returning) or on any answer other than Retry.
				while (true)
				{
					rep = new RepCid();
					string ip;
					// When GetIpFromName yields an empty address, no connection is attempted, erro
					// stays null and the generic connection failure message is shown.
					BriledexUtil.GetIpFromName(dr["IP"].ToString(), out ip);
					RepCid.ErrosRep? erro = null;
					if (ip.Length > 0)
					{
						int modelno = Convert.ToInt32(dr["MODELNO"]);
						int port = Convert.ToInt32(dr["PORTA_TCP"]);

						// For models 25 to 28, the port and the login and password from the
						// equipment row are also set on RepCid, with blank values replaced by
						// "admin".
						if (modelno == 25 || modelno == 26 ||
							modelno == 27 || modelno == 28) {
							rep.iDClassPort = port;
							rep.iDClassLogin = dr["LOGIN"].ToString() == "" ? "admin" : dr["LOGIN"].ToString();
							rep.iDClassPassword = dr["SENHA"].ToString() == "" ? "admin" : dr["SENHA"].ToString();
						}

						// CHAVECOM is passed as an unsigned 32-bit communication key.
						erro = rep.Conectar(ip, port, Convert.ToUInt32(dr["CHAVECOM"]));
					}
					if (erro == RepCid.ErrosRep.EOK)
					{
						// Marks the device Ok in StatusEquipamentos as soon as the connection
						// succeeds.
						StatusEquipamentos.SetStatus(Convert.ToInt32(drEquip["EQUIPAMENTO"]), StatusEquipamentos.Status.Ok);

						status.Text = "Apagando usuário...";
						// DoEvents repaints the status label between the blocking device calls.
						Application.DoEvents();
						rep.RemoverUsuario(oldpis, out _removida);

						status.Text = "Desconectando...";
						Application.DoEvents();
						rep.Desconectar();
						status.Text = "Ok";
						break;
					}
					// Any non-EOK result marks the device status as Error. The message then
					// depends on the error code: busy device, authentication failure, or a generic
					// connection failure.
					StatusEquipamentos.SetStatus(Convert.ToInt32(drEquip["EQUIPAMENTO"]), StatusEquipamentos.Status.Error);
					status.Text = "Erro";
					if (erro == RepCid.ErrosRep.EEQUIPAMENTO_OCUPADO)
						dlgres = MessageBox.Show("Erro na conexão com " + dr["NOME"].ToString() + ". O REP não está ocioso.", "Erro", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
					else if (erro == RepCid.ErrosRep.EPROTOCOLO_INVALIDO)
						dlgres = MessageBox.Show("Falha na autenticação com " + dr["NOME"].ToString() + ". Verifique a chave de comunicação.", "Erro", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
					else
						dlgres = MessageBox.Show("Falha na conexão com " + dr["NOME"].ToString() + ", verifique os parâmetros e tente novamente.", "Erro", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);

					if (dlgres == DialogResult.Abort)
					{
						status.Text = "Erro";
						Application.DoEvents();
						return false;
					}
					// Ignore leaves the retry loop; Retry updates the status and connects again.
					if (dlgres != DialogResult.Retry)
						break;
					status.Text = "Conectando com: " + dr["NOME"].ToString();
					Application.DoEvents();
				}
				// dlgres keeps the last answer, so a device that succeeded after a Retry is not
				// counted as skipped.
				if( dlgres == DialogResult.Ignore)
                { 
						erro_exclusao = true;				
                }
			}
			
			return true;
		}


		/// <summary>
		/// Opens the editor for exactly one selected user, then refreshes only that grid row from
		/// the database. It re-runs the repeated-PIS scan and reselects the row at the same
		/// position.
		/// </summary>
		private void Editar_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowManageUsers) return;

			if (dgv1.SelectedRows.Count == 0)
			{
				MessageBox.Show("Selecione um usuário e clique em editar novamente", "Nenhum usuário selecionado", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (dgv1.SelectedRows.Count > 1)
			{
				MessageBox.Show("Selecione somente um usuário e clique em editar novamente", "Erro selecionando usuário", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// The row position is saved before the dialog so the selection can be restored after
			// the row is replaced.
			int idx = dgv1.SelectedRows[0].Index;
			frmEditUser frmEU = new frmEditUser(Usuario.GetByCod((int)dgv1.SelectedRows[0].Cells[0].Value));
			frmEU.ShowDialog();
			// This local shadows the static id field; the ID is read again from the still-selected
			// row after the dialog closes.
			int id = (int)dgv1.SelectedRows[0].Cells[0].Value;
			AtualizaEDIT(id);
			AtualizaPisRepetidos(id,idx);
			dgv1.ClearSelection();
			// Selecting by the saved index can fail if the grid changed, so the exception is
			// ignored.
			try
			{
				dgv1.Rows[idx].Selected = true;
			}
			catch 
			{
			}
			frmEU.Dispose();
		}

		/// <summary>
		/// Re-reads one user with the same columns as AtualizaUsers and replaces the currently
		/// selected grid row with it. The selection must still be on the edited row.
		/// </summary>
		private void AtualizaEDIT(int id)
		{
			string cmd = "select u.id,u.nome,u.pis,u.senha,u.privilegio,count(dig.usuario) AS CONTA,u.cartao,u.rfid,u.matricula,d.nome as DEPARTAMENTO, u.IDSECULLUM, IIF(u.FOTO IS NULL OR u.FOTO='', 'Não', 'Sim') AS TEMFOTO from usuarios u left join digitais dig on u.id=dig.usuario left join DEPARTAMENTOS d on u.departamentoid=d.coddep WHERE u.ID=" + id.ToString() + " group by u.id,u.nome,u.senha,u.privilegio,u.cartao,u.rfid,u.matricula,u.pis,d.nome,u.IDSECULLUM,TEMFOTO";
			DataTable dt = BaseDados.ExecuteDataTable(cmd);
			int rowIdx = dgv1.SelectedRows[0].Index;
			dgv1Add(dt.Rows[0],rowIdx);
		}

		/// <summary>
		/// Appends a user row to the grid when idx is -1, or replaces the row at idx in place.
		/// Values are passed positionally in the column order set in Users_Load, with nulls
		/// replaced by 0 or "". The grid shows only whether a password exists ("Sim"/"Não"), never
		/// its value.
		/// </summary>
		private void dgv1Add(DataRow dr,int idx)
		{
			string senha = "";
			string priv = "";

			if(dr["SENHA"].ToString() == "")
				senha = "Não";
			else
				senha = "Sim";

            // A non-blank RFID is converted to its display form with
            // BriledexUtil.ConvertRfidToUser, overwriting the value in the passed DataRow.
            if (dr["RFID"] != DBNull.Value && !string.IsNullOrWhiteSpace(dr["RFID"].ToString()))
            {
                dr["RFID"] = BriledexUtil.ConvertRfidToUser(Convert.ToUInt64(dr["RFID"]));
            }
                
            // A null PRIVILEGIO is read as 0 before being turned into a label.
            priv = BriledexUtil.privilegioStr(Convert.ToInt32(dr["PRIVILEGIO"] == DBNull.Value? "0" : dr["PRIVILEGIO"]));
			if(idx == -1)
			{
				dgv1.Rows.Add(
					Convert.ToInt32(dr["ID"] == DBNull.Value ? "0": dr["ID"]),
					Convert.ToString(dr["NOME"] == DBNull.Value ? "": dr["NOME"]),
					Convert.ToString(dr["PIS"] == DBNull.Value ? "": dr["PIS"]),
					senha,
					priv,
					Convert.ToString(dr["DEPARTAMENTO"] == DBNull.Value ? "": dr["DEPARTAMENTO"]),
					Convert.ToInt32(dr["CONTA"] == DBNull.Value ? "0": dr["CONTA"]),
					Convert.ToString(dr["CARTAO"] == DBNull.Value ? "" : dr["CARTAO"]),
					dr["RFID"].ToString(),
					Convert.ToInt64(dr["MATRICULA"] == DBNull.Value ? "0": dr["MATRICULA"]),
					Convert.ToString(dr["TEMFOTO"]));
				// Records the index of the appended row so the background colour below applies to
				// it.
				idx = dgv1.Rows.Count-1;
			}
			else
			{
				// Removing and then inserting at the same index replaces the row and resets its
				// cell styles.
				dgv1.Rows.RemoveAt(idx);
				dgv1.Rows.Insert(idx,
					Convert.ToInt32(dr["ID"] == DBNull.Value ? "0": dr["ID"]),
					Convert.ToString(dr["NOME"] == DBNull.Value ? "": dr["NOME"]),
					Convert.ToString(dr["PIS"] == DBNull.Value ? "": dr["PIS"]),
					senha,
					priv,
					Convert.ToString(dr["DEPARTAMENTO"] == DBNull.Value ? "": dr["DEPARTAMENTO"]),
					Convert.ToInt32(dr["CONTA"] == DBNull.Value ? "0": dr["CONTA"]),
					Convert.ToString(dr["CARTAO"] == DBNull.Value ? "" : dr["CARTAO"]),
					dr["RFID"].ToString(),
					Convert.ToInt64(dr["MATRICULA"] == DBNull.Value ? "0": dr["MATRICULA"]),
					Convert.ToString(dr["TEMFOTO"]));
			}

			// Rows with a non-blank IDSECULLUM are shaded light gray; all others are white.
			if (String.IsNullOrWhiteSpace(dr["IDSECULLUM"].ToString())){
				dgv1.Rows[idx].DefaultCellStyle.BackColor = Color.White;
			}
			else
			{
				dgv1.Rows[idx].DefaultCellStyle.BackColor = Color.LightGray;
			}
			
		}

		private void btnExportar_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowManageUsers) return;

			// Clearing FileName makes the user choose a name; the export itself runs in
			// saveFileDialog1_FileOk.
			saveFileDialog1.FileName = "";
			saveFileDialog1.ShowDialog();
		}		

		/// <summary>
		/// Exports the users that match the current grid filter, with all USUARIOS columns, to a
		/// delimited text file or an Excel sheet. The format is chosen from the last four
		/// characters of the file name. Each user's fingerprint templates from DIGITAIS are
		/// appended after that user's columns, which is the layout openFileDialog1_FileOk reads
		/// back. Errors are shown in a message box.
		/// </summary>
		private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			StreamWriter sw = null;
			try
			{
				string fileName = this.saveFileDialog1.FileName;
				// A name shorter than four characters cannot hold an extension such as ".csv".
				if (fileName.Length < 4) throw(new Exception("Nome de arquivo inválido"));
				string fileExt = fileName.Substring(fileName.Length - 4, 4).ToUpper();
				string cmd = "SELECT u.* FROM USUARIOS u ";
				cmd += this.CreateWhereClause();
				DataTable dt = null;
				switch(fileExt)
				{
					case ".TXT":
					case ".CSV":
						// .TXT is tab-separated and .CSV is semicolon-separated. Files are written
						// in Windows-1252 (code page 1252), the encoding the importer reads.
						string delim = "\t";
						if(fileExt == ".CSV")
							delim = ";";
						sw = new StreamWriter(fileName,false,Encoding.GetEncoding(1252));
						dt = BaseDados.ExecuteDataTable(cmd);
						// Every header field, including the last, is followed by the delimiter.
						// The header therefore ends with an empty field, which the importer maps
						// to DIGITAL, and the extra trailing template fields are read back as
						// fingerprints.
						foreach (DataColumn dc in dt.Columns)
							sw.Write(dc.ColumnName + delim);
						sw.WriteLine();
						foreach (DataRow dr in dt.Rows)
						{
							// RFID is written as its raw 64-bit number, not in the display form
							// the grid shows.
							if(dr["RFID"] != DBNull.Value && !string.IsNullOrWhiteSpace(dr["RFID"].ToString()))
								dr["RFID"] =  Convert.ToInt64(dr["RFID"]);
							foreach (DataColumn dc in dt.Columns)
								sw.Write(dr[dc.ColumnName].ToString() + delim);
							// One query per exported user fetches its templates, and each template
							// becomes one extra field. Example: a user with two templates gets two
							// fields after the column values.
							DataTable dtDig = BaseDados.ExecuteDataTable("SELECT * FROM DIGITAIS WHERE USUARIO = " + dr["id"].ToString());
							foreach (DataRow drDig in dtDig.Rows)
								sw.Write(drDig["digital"].ToString() + delim);				
							sw.WriteLine();
						}
						sw.Close();
						break;
					case ".XLS":
						int iRow = 1;
						int iCol = 1;
						// FlexCel XlsFile uses 1-based row and column indices; row 1 holds the
						// column names and each user fills one row below.
						XlsFile xls = new XlsFile(true);
						xls.NewFile();
						dt = BaseDados.ExecuteDataTable(cmd);
						foreach (DataColumn dc in dt.Columns)
						{
							xls.SetCellValue(iRow,iCol,dc.ColumnName);
							iCol++;
						}
						iRow++;
						foreach (DataRow dr in dt.Rows)
						{
							if(dr["RFID"] != DBNull.Value && !string.IsNullOrWhiteSpace(dr["RFID"].ToString()))
								dr["RFID"] =  Convert.ToInt64(dr["RFID"]);
							iCol = 1;
							foreach (DataColumn dc in dt.Columns)
							{
								xls.SetCellValue(iRow,iCol,dr[dc.ColumnName].ToString());
								iCol++;
							}
							// Templates continue in the cells right after the last column,
							// mirroring the text layout.
							DataTable dtDig = BaseDados.ExecuteDataTable("SELECT * FROM DIGITAIS WHERE USUARIO = " + dr["id"].ToString());
							foreach (DataRow drDig in dtDig.Rows)
							{
								xls.SetCellValue(iRow,iCol,drDig["digital"].ToString());
								iCol++;
							}
							iRow++;
						}
						xls.Save(fileName,TFileFormats.Xls);
						break;
					// Any other extension is rejected with an exception that is caught below.
					default:
						throw(new Exception("Obrigatória extensão .CSV, .TXT ou .XLS"));
				}
			}
			catch(Exception err)
			{
				MessageBox.Show(err.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Closes the writer if an exception skipped the close above. The empty catch also
			// absorbs the call when no writer exists or it was already closed.
			try
			{
				sw.Close();
			}
			catch{}
		}

		/// <summary>
		/// Shows the expected file layout before opening the file dialog; the import itself runs in
		/// openFileDialog1_FileOk.
		/// </summary>
		private void btnImportar_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowManageUsers) return;

			MessageBox.Show(
			"Formato do arquivo deve ser: \n" +
			".TXT (arquivo texto separado por tabulação); ou\n" +
			".CSV (arquivo texto separado por ponto-e-vírgula).\n\n" +
			"O único campo obrigatório é 'PIS'.\n" +
			"Os seguintes campos são opcionais:\n" +
			"'NOME', 'PIS', 'SENHA', 'PRIV', 'MATRICULA', 'CARTAO', 'RFID'\n\n" +
			" Opcionalmente após a última coluna podem ser colocados os templates das digitais.",
			"Aviso",
			MessageBoxButtons.OK,
			MessageBoxIcon.Information
			);
			openFileDialog1.FileName = "";
			openFileDialog1.ShowDialog();
		}

		/// <summary>
		/// Imports users from a .TXT or .CSV file. The header is normalised first, then each data
		/// line becomes one user. The PIN is the existing ID for that PIS or MAX(ID)+1; any user
		/// with that ID or that MATRICULA is deleted, and a new USUARIOS row is inserted. Missing
		/// departments are created on the fly, and fingerprint templates are replaced when the user
		/// agreed. Errors name the failing line, and the grid is fully reloaded at the end.
		/// </summary>
		private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Asked once, before the file is read; the answer applies to every line.
			bool importDigitais = MessageBox.Show("Deseja importar digitais?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes;
			StreamReader sr = null;
			try
			{
				string fileName = this.openFileDialog1.FileName;
				if (fileName.Length < 4) throw(new Exception("Nome de arquivo inválido"));
				string fileExt = fileName.Substring(fileName.Length - 4, 4).ToUpper();
				switch(fileExt)
				{
					case ".TXT":
					case ".CSV":
						// Delimiters match the exporter: tab for .TXT and semicolon for .CSV. The
						// file is read as Windows-1252.
						char[] delim = new char[1] {'\t'};
						if(fileExt == ".CSV")
							delim[0] = ';';
						sr = new StreamReader(fileName,Encoding.GetEncoding(1252));
						string strLine1 = sr.ReadLine();
						string[] colunas = strLine1.Split(delim);
						int pisIndex = -1;
						for(int i = 0; i < colunas.Length; i++)
						{			
							// Header names are trimmed and upper-cased so matching ignores case
							// and surrounding spaces.
							colunas[i] = colunas[i].Trim().ToUpper();
							switch(colunas[i])
							{
								// ID and PIN are both normalised to ID. The value loop has no case
								// for ID, so the PIN always comes from the PIS lookup.
								case "ID":
								case "PIN":
									colunas[i] = "ID";
									break;
								// The columns listed here are accepted without a prompt. Those
								// without a case in the value loop, such as CPF, RG and FOTO, are
								// then ignored.
								case "CPF":
								case "RG":
								case "FOTO":
								case "BIRTH":
								case "EMAIL":
								case "TELEFONE":
									break;
								case "NOME":
								case "RFID":
								case "SENHA":
								case "PRIVILEGIO":
								case "MATRICULA":
								case "CARTAO":
								case "CODIGO":
								case "DEPARTAMENTOID":
									break;
								case "PRIV":
									colunas[i] = "PRIVILEGIO";
									break;
								// PIS must appear exactly once; its position is used to look up
								// the existing user before the other columns are read.
								case "PIS":
									if(pisIndex >= 0)
									{
										MessageBox.Show("Campo PIS aparece mais de uma vez no arquivo!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
										return;
									}
									pisIndex = i;
									break;
								// An empty header field marks a fingerprint template column, as
								// produced by the exporter's trailing delimiter.
								case "":
									colunas[i] = "DIGITAL";
									break;
								case "IDSECULLUM":
									break;
								// Unknown columns ask for confirmation; setting the name to null
								// makes the value loop skip them.
								default:
									if(MessageBox.Show(string.Format("Coluna {0}:'{1}' desconhecida. Os valores nessa coluna serão desprezados, deseja continuar?", i, colunas[i]), "Coluna desconhecida", MessageBoxButtons.YesNo,MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
										return;
									colunas[i] = null;
									break;
							}
						}
				
						if(pisIndex < 0)
						{
							MessageBox.Show("Campo PIS é obrigatório, mas não existe no arquivo!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					
					    // Department IDs are loaded once, so lines that refer to the same new
					    // department create it only once.
					    ArrayList departments = ListarDepartamentos.Listar();
					    List<int> departmentIds = new List<int>();
					    foreach (Departamento dep in departments)
					    {
					        departmentIds.Add(dep.ID);
					    }
					
						// Starts at 1 for the header and is incremented for each data line, so the
						// success message shows lineNumber-1 users.
						int lineNumber = 1;
						try
						{
							while((strLine1 = sr.ReadLine()) != null)
							{
								lineNumber++;

								string[] valores = strLine1.Split(delim);
								int pin = 0;
								string nome = "''";
									
								// The PIS field must parse as a plain Int64 here; a failure aborts
								// the import and reports the line number.
								long pis = Convert.ToInt64(valores[pisIndex]);
								DataTable dt = BaseDados.ExecuteDataTable("SELECT ID FROM USUARIOS WHERE PIS = '" + pis.ToString() + "'");
								// Example: PIS 12345 already stored with ID 7 gives pin 7. An
								// unknown PIS with MAX(ID) 40 gives pin 41. With an empty table
								// MAX(ID) is null, TryParse fails and pin becomes 1.
								if (dt.Rows.Count == 0 || !int.TryParse(dt.Rows[0][0].ToString(), out pin) || pin <= 0)
								{
									if(!int.TryParse(BaseDados.ExecuteDataTable("SELECT MAX(ID) FROM USUARIOS").Rows[0][0].ToString(), out pin))
										pin = 0;
									pin++;
								}

								// Defaults are SQL literals ready for String.Format: NULL is
								// unquoted, and strings are quoted when they are set below.
								string senha = "NULL";
								int privilegio = 0;
								// MATRICULA defaults to the PIS value when the line has no
								// matricula.
								long other_pis = pis;
								int cod = 0;
								string cartao = "NULL";
								string rfid = "NULL";
								int fingerid = 0;
								int coddep = 0;

								int departmentRelation = 0;
								int createdDepartments = 0;

								for(int i = 0; i < valores.Length; i++)
								{
									bool desconhecido = false;

									// Fields beyond the header's length are treated like template
									// columns.
									if (i >= colunas.Length) {
										desconhecido = true;
									}
									else
									{
										switch(colunas[i])
										{
											case "NOME":
												if(valores[i].Length > 0)
													nome = "'" + BaseDados.FormatStringForSql(valores[i]) + "'";
												break;
											case "RFID":
												if(valores[i].Length > 0)
												{
													long rfidValue;
													// A non-numeric RFID aborts the import with the line
													// number; an empty one stores NULL.
													if(!long.TryParse(valores[i].Trim(), out rfidValue))
														throw(new ApplicationException("RFID inválido!"));
													rfid = rfidValue.ToString();
												}
												else
													rfid = "NULL";
												break;
											// Dots, commas and slashes are stripped before
											// parsing; an unparseable value becomes 0.
											case "CODIGO":
												if(!int.TryParse(valores[i].Trim().Replace(".","").Replace(",","").Replace("/",""),out cod))
													cod = 0;
												break;
											// Dots, commas and slashes are stripped; an
											// unparseable or negative PIS is stored as 1. The
											// user's PIN was already chosen from the raw value
											// above.
											case "PIS":
												if(!long.TryParse(valores[i].Trim().Replace(".","").Replace(",","").Replace("/",""),out pis) || pis < 0)
													pis = 1;
												break;
											case "CARTAO":
												if(valores[i].Length > 0)
													cartao = "'" + BaseDados.FormatStringForSql(valores[i]) + "'";
												else
													cartao = "NULL";
												break;
											case "SENHA":
												if(valores[i].Length > 0)
												{
													int sen = 0;
													// Passwords must be integers from 0 to 99999. 0 is
													// stored as NULL, and other values keep the trimmed
													// text, so "007" stays "007".
													if(int.TryParse(valores[i], out sen) == false || sen < 0 || sen > 99999)
														throw(new ApplicationException("Senha inválida!"));
													if(sen == 0)
														senha = "NULL";
													else
													    senha = "'" + BaseDados.FormatStringForSql(valores[i].Trim()) + "'";
												}
												else
													senha = "NULL";
												break;
											case "PRIVILEGIO":
												if(valores[i].Length > 0)
												{
													privilegio = Convert.ToInt32(valores[i]);
													// Any privilege above 1 is capped at 1; a
													// non-numeric value throws and aborts the import
													// with the line number.
													if(privilegio > 1) privilegio = 1;
												}
												else
													privilegio = 0;
												break;
											case "MATRICULA":
												if(valores[i].Length > 0)
												{
													long mat = 0;
													if(!long.TryParse(valores[i], out mat))
														throw(new ApplicationException("Matrícula inválida!"));
													// other_pis receives the matricula and serves both
													// as the stored MATRICULA and as the key of the
													// delete below.
													other_pis = mat;
												}
												break;
											case null:
												break;
											// Only a positive integer sets the user's department;
											// otherwise DEPARTAMENTOID stays 0.
											case "DEPARTAMENTOID":
											    if (valores[i].Length > 0 && Int32.TryParse(valores[i], out coddep) && coddep > 0)
											    {
											        // Cria o departamento caso ainda não exista
											        if (departmentIds.Contains(coddep) == false)
											        {
	                                                    Departamento dep = new Departamento();
											            dep.ID = coddep;
	                                                    createdDepartments++;
											            // The created department's name is built from
											            // "Importado_", the current time and a counter that
											            // restarts for each line.
											            dep.Nome = "Importado_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + createdDepartments;
											            dep.Descricao = "Criado automaticamente";
											            ListarDepartamentos.SalvarNovo(dep);
											            departmentIds.Add(coddep);
											        }

											        departmentRelation = coddep;
											    }
												break;
											// Template columns are routed to the same handling as
											// fields beyond the header.
											case "DIGITAL":
												desconhecido = true;
												break;
												
										}
									}
									if (desconhecido && importDigitais && valores[i].Length > 0) {
										// Existing templates for this PIN are deleted once, at the
										// first non-empty template field, so the file's templates
										// replace them.
										if (fingerid == 0) {
											BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS WHERE USUARIO=" + pin.ToString());
										}
										// Evita a inserção de templates vazios
										if (!string.IsNullOrWhiteSpace(valores[i])) {
											FirebirdSql.Data.FirebirdClient.FbParameter[] parms = new FirebirdSql.Data.FirebirdClient.FbParameter[3];
											parms[0] = new FirebirdSql.Data.FirebirdClient.FbParameter("USUARIO", pin);
											parms[1] = new FirebirdSql.Data.FirebirdClient.FbParameter("FINGERID", fingerid++);
											parms[2] = new FirebirdSql.Data.FirebirdClient.FbParameter("DIGITAL", valores[i]);
											// Templates are inserted as parameters, with FINGERID
											// numbered from 0 in file order.
											BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS(USUARIO,FINGERID,DIGITAL) VALUES(?,?,?)", parms);
										}
									}
								}
								// If all templates are empty, make sure we remove them (if importing) or else we keep the old ones (not importing)
								if (importDigitais && fingerid == 0) {
									BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS WHERE USUARIO=" + pin.ToString());
								}

								// Replaces rather than updates: any row with this ID or with this
								// MATRICULA is removed, then the user is inserted with the
								// imported values. Example: a line with PIS 100 and no MATRICULA
								// removes any user whose MATRICULA is 100.
								BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS WHERE ID=" + pin.ToString() + " OR MATRICULA=" + other_pis.ToString());
								//Vinculos de empregado x departamento
								BaseDados.ExecuteNonQuery(String.Format("INSERT INTO USUARIOS (CODIGO,ID,NOME,PIS,SENHA,PRIVILEGIO,MATRICULA,CARTAO,RFID,DEPARTAMENTOID) VALUES({0},{1},{2},{3},{4},{5},{6},{7},{8},{9})"
								,cod, pin.ToString(), nome, pis, senha, privilegio.ToString(), other_pis.ToString(), cartao, rfid, departmentRelation));					
							}
						}
						catch(Exception err)
						{
							// Wraps any failure with the line number; lines before it are already
							// saved, and the outer catch shows the message.
							throw (new Exception("Falha na importação da linha " + lineNumber.ToString() + ": " + err.Message));
						}
						sr.Close();
						MessageBox.Show("Arquivo importado com sucesso (" + (lineNumber-1).ToString() + " usuários).", "Importação concluída", MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;
					default:
						throw(new Exception("Obrigatória extensão .CSV ou .TXT"));

				}
			}
			catch(Exception err)
			{
				MessageBox.Show(err.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			// Same close pattern as the export: the empty catch absorbs the call when no reader
			// was opened or it is already closed.
			try
			{
				sr.Close();
			}
			catch{}
			// A full reload, so imported users appear beyond the 100-row limit. The returns from
			// the header checks above skip this reload.
			m_ShowPartial = false;
			AtualizaUsers();
		}

		/// <summary>
		/// Sends the whole USUARIOS table as a DataSet, ignoring the grid filter, to the web
		/// service at the "webservice" setting, together with the "codempresa" and "chavecripto"
		/// settings. Any failure is shown in the status bar and in a message box.
		/// </summary>
		private void btnTransmitir_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowManageUsers) return;
			try
			{
				// Recupera os dados do gerenciador
				DataSet ds = BaseDados.ExecuteDataSet("select * from usuarios");

				// Cria a referência do Web Service
				wsSincroniza.wsSincroniza ws = new wsSincroniza.wsSincroniza();

				// Recupera a URL do Web Service de uma string do arquivo de configuração
				ws.Url = ConfigurationManager.AppSettings["webservice"];
				
				// The timeout defaults to 100000 ms and is replaced by the "timeout" setting when
				// present.
				ws.Timeout = 100000;
				if (ConfigurationManager.AppSettings["timeout"] != null)
				{
					ws.Timeout = Convert.ToInt32(ConfigurationManager.AppSettings["timeout"]);
				}

				// Recupera o código da empresa no sistema via Web Service
				int codempresa = Convert.ToInt32(ConfigurationManager.AppSettings["codempresa"]);
				// Recupera a chave de criptografia dos dados do Web Service
				string chavecripto = ConfigurationManager.AppSettings["chavecripto"];
				// Chama o método do Web Service para gravar os dados dos usuários do gerenciador
				ws.wsRecebeUsuarios(ds, codempresa, chavecripto);

				status.Text = "Informações transmitidas com sucesso";
				MessageBox.Show("Informações transmitidas com sucesso","Transferência conculída", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch(Exception err)
			{	
				status.Text = err.Message;
				MessageBox.Show(err.Message,"Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Always shows a not-supported message; the designer also creates this button hidden.
		/// </summary>
		private void btnEnviarNomes_Click(object sender, EventArgs e)
		{
			MessageBox.Show("Não suportado nessa versão!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return;
		}

		/// <summary>
		/// Downloads users from devices to the PC in frmDownloadUsers while holding the critical
		/// section, and does nothing if the section cannot be entered. Exceptions are logged, and
		/// the grid is reloaded in partial mode before the section is released.
		/// </summary>
		private void button1_Click_1(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowTransferUsers) return;
			if (BaseDados.HandleEnterCriticalSection() == false) return;
			try
			{
				frmDownloadUsers frmGU = new frmDownloadUsers();
				frmGU.ShowDialog(this);
				frmGU.Dispose();
			}
			catch(Exception err)
			{
				BaseDados.gravaLog(err.Message,true);
			}
			m_ShowPartial = true;
			AtualizaUsers();
			BaseDados.LeaveCriticalSection();
		}

		/// <summary>
		/// Uploads users to devices in frmUploadUsers under the critical section; the grid is not
		/// reloaded afterwards.
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
			if (!Principal.Manager.AllowTransferUsers) return;
			if (BaseDados.HandleEnterCriticalSection() == false) return;
			frmUploadUsers frmUP = new frmUploadUsers();
			frmUP.ShowDialog(this);
			frmUP.Dispose();
			BaseDados.LeaveCriticalSection();
		}

		private void dgv1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex -1 is the header row. A double-click opens the editor only when exactly one
			// row is selected.
			if(e.RowIndex >= 0)
			{
				if(dgv1.SelectedRows.Count == 0 || dgv1.SelectedRows.Count > 1)
					return;
				Editar_Click(null,null);
			}
		}

        /// <summary>
        /// Always reports not supported; the button starts hidden.
        /// </summary>
        private void btnUserAccessReport_Click(object sender, EventArgs e)
        {
			MessageBox.Show("Não suportado nessa versão!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

		/// <summary>
		/// Reloads every matching user with the 100-row limit off, then returns focus to the grid.
		/// </summary>
		private void lnkShowAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			m_ShowPartial = false;
			AtualizaUsers();
			dgv1.Focus();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Reloads with the current partial or full mode unchanged.
		/// </summary>
		private void cmbFiltro_SelectedIndexChanged(object sender, EventArgs e)
		{
			AtualizaUsers();
		}

		/// <summary>
		/// Applying a text filter returns to the 100-row partial view.
		/// </summary>
		private void btnFilter_Click(object sender, EventArgs e)
		{
			m_ShowPartial = true;
			AtualizaUsers();
		}

		private void btnExportarIdAccess_Click(object sender, EventArgs e) {
			if (!Principal.Manager.AllowManageUsers) return;

			// Presets the file name; saveFileDialog2_FileOk rejects a FileName that is exactly
			// this preset.
			saveFileDialog2.FileName = "users.csv";
			saveFileDialog2.ShowDialog();
		}

		/// <summary>
		/// Exports the filtered users as a comma-separated file split into sections: "users",
		/// "templates", "cards" and an empty "user_roles". Each section is a title line, a header
		/// line and data lines, and sections are separated by blank lines. Users are keyed by PIS,
		/// which is written as id and as user_id in the template and card sections. Errors are
		/// shown and also written with BaseDados.gravaLog.
		/// </summary>
		private void saveFileDialog2_FileOk(object sender, System.ComponentModel.CancelEventArgs e) {
			StreamWriter sw = null;
			try {
				string fileName = this.saveFileDialog2.FileName;
				if (fileName == "users.csv") throw new Exception("Nome de arquivo inválido");
				// Only .CSV is accepted; other extensions throw below.
				string fileExt = fileName.Substring(fileName.Length - 4, 4).ToUpper();
				DataTable dt = null;
				switch (fileExt) {
					case ".CSV":
						string delim = "\t";
						if (fileExt == ".CSV")
							delim = ",";
						// No encoding is given, so StreamWriter writes UTF-8, unlike the
						// Windows-1252 files of the other export.
						sw = new StreamWriter(fileName, false);
						dt = BaseDados.ExecuteDataTable("SELECT u.* FROM USUARIOS u " + CreateWhereClause());
						sw.Write("users");
						sw.WriteLine();
						sw.Write("id" + delim + "registration" + delim + "name" + delim + "password" + delim + "salt" + delim +
						            "expires" + delim + "user_type_id");
						sw.WriteLine();
						// Maps each exported user ID to its PIS, so that templates (stored by user
						// ID) can be limited to the exported users and written with the PIS. Add
						// throws on a repeated ID.
						Dictionary<string, string> usersMap = new Dictionary<string, string>();
						foreach (DataRow dr in dt.Rows) {
							usersMap.Add(dr["ID"].ToString().Trim(), dr["PIS"].ToString().Trim());

							// Each user gets seven fields: PIS, MATRICULA, NOME, then empty
							// password, salt, expires and user_type_id, e.g. "123,45,Ana,,,,".
							sw.Write(dr["PIS"].ToString().Trim() + delim);
							sw.Write(dr["MATRICULA"].ToString().Trim() + delim);
							sw.Write(dr["NOME"].ToString().Trim() + delim);

							sw.Write(delim + delim + delim);
							sw.WriteLine();
						}

						sw.WriteLine();
						sw.Write("templates");
						sw.WriteLine();
						sw.Write("finger_position" + delim + "finger_type" + delim + "template" + delim + "user_id");
						sw.WriteLine();
						// All DIGITAIS rows are read, and only those of exported users are
						// written, each with finger position and finger type 0.
						foreach (DataRow dr in BaseDados.ExecuteDataTable("SELECT * FROM DIGITAIS").Rows) {
							if (usersMap.ContainsKey(dr["USUARIO"].ToString().Trim())) {
								sw.Write("0" + delim + "0" + delim);
								sw.Write(dr["DIGITAL"].ToString() + delim);
								sw.Write(usersMap[dr["USUARIO"].ToString().Trim()]);
								sw.WriteLine();
							}
						}

						sw.WriteLine();
						sw.Write("cards");
						sw.WriteLine();
						sw.Write("value" + delim + "user_id");
						sw.WriteLine();
						foreach (DataRow dr in dt.Rows) {
							// Only RFID values greater than 0 are exported. A card whose
							// conversion fails is skipped without stopping the export.
							if (dr["RFID"] != DBNull.Value && !string.IsNullOrWhiteSpace(dr["RFID"].ToString()) && Convert.ToInt64(dr["RFID"].ToString().Trim()) > 0) {
								try {
									// Write it as a 64 bits number built from two 32 bits numbers
									string[] numbers = BriledexUtil.ConvertRfidToUser(Convert.ToUInt64(dr["RFID"].ToString().Trim())).Split(',');
									// The two comma-separated parts from ConvertRfidToUser become
									// the high and low 32-bit halves. Example: "3,5" gives 3 *
									// 4294967296 + 5 = 12884901893.
									long cardAsNumber = Convert.ToInt64(numbers[0]) * (4294967296) /* (0xFFFFFFFF+1) */ + Convert.ToInt64(numbers[1]);
									sw.Write(cardAsNumber.ToString() + delim);
									sw.Write(dr["PIS"].ToString().Trim());
									sw.WriteLine();
								}
								catch (Exception) {
									// We just ignore the card
								}
							}
						}

						// The user_roles section is written with its header but no rows.
						sw.WriteLine();
						sw.Write("user_roles");
						sw.WriteLine();
						sw.Write("user_id" + delim + "role");
						sw.WriteLine();
						sw.WriteLine();

						sw.Close();
						break;
					default:
						throw (new Exception("Obrigatória extensão .CSV"));
				}
			}
			catch (Exception err) {
				MessageBox.Show(err.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
				BaseDados.gravaLog(err.Message, true);
			}
			// As in the other export, this closes a writer left open by an exception and absorbs
			// the call otherwise.
			try {
				sw.Close();
			}
			catch {
			}
		}
	}
}
