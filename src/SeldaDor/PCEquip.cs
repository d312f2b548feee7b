/*
 * Lists active users from the database in a checkbox grid and the registered devices in a second
 * one, and lets the operator pick from both. For each checked device it then writes the checked
 * users' records, card numbers and fingerprint templates, and records each user/device pair in
 * USEREQUIP. Load builds the grid columns, and Shown fills the grids and the department combo once
 * the form is visible. The filter radio buttons and the combo re-run the user query. The transfer
 * drives the shared Principal.cid object in a fixed order: set the password, connect, write,
 * refresh and disconnect. A second button hands the checked IDs to frmSaveUsersUSB.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
	public class PCEquip : Form
	{
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button transferir;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel status;
        private DataGridView dgv1;
        private DataGridView dgv2;
        /// <summary>
        /// Column 0 of dgv2; its checked state marks which devices receive the transfer.
        /// </summary>
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private Button button3;
        private Button button4;
        /// <summary>
        /// Column 0 of dgv1; its checked state is the user selection read by both transfer buttons.
        /// </summary>
        private DataGridViewCheckBoxColumn Column1;
        private RadioButton radFilterUsers;
        private RadioButton radAllUsers;
        private ComboBox cmbDeparts;
        private Label label1;
        private Button btnPenDrive;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// radAllUsers starts checked and cmbDeparts starts disabled, so the first user load is
        /// unfiltered.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PCEquip));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radFilterUsers = new System.Windows.Forms.RadioButton();
            this.radAllUsers = new System.Windows.Forms.RadioButton();
            this.cmbDeparts = new System.Windows.Forms.ComboBox();
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dgv2 = new System.Windows.Forms.DataGridView();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.transferir = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.status = new System.Windows.Forms.ToolStripStatusLabel();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnPenDrive = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv2)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radFilterUsers);
            this.groupBox1.Controls.Add(this.radAllUsers);
            this.groupBox1.Controls.Add(this.cmbDeparts);
            this.groupBox1.Controls.Add(this.dgv1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(465, 216);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Usuários no PC";
            // 
            // radFilterUsers
            // 
            this.radFilterUsers.AutoSize = true;
            this.radFilterUsers.Location = new System.Drawing.Point(6, 42);
            this.radFilterUsers.Name = "radFilterUsers";
            this.radFilterUsers.Size = new System.Drawing.Size(232, 17);
            this.radFilterUsers.TabIndex = 25;
            this.radFilterUsers.Text = "Somente mostrar usuários do departamento:";
            this.radFilterUsers.UseVisualStyleBackColor = true;
            this.radFilterUsers.CheckedChanged += new System.EventHandler(this.radFilterUsers_CheckedChanged);
            // 
            // radAllUsers
            // 
            this.radAllUsers.AutoSize = true;
            this.radAllUsers.Checked = true;
            this.radAllUsers.Location = new System.Drawing.Point(6, 19);
            this.radAllUsers.Name = "radAllUsers";
            this.radAllUsers.Size = new System.Drawing.Size(145, 17);
            this.radAllUsers.TabIndex = 24;
            this.radAllUsers.TabStop = true;
            this.radAllUsers.Text = "Mostrar todos os usuários";
            this.radAllUsers.UseVisualStyleBackColor = true;
            // 
            // cmbDeparts
            // 
            this.cmbDeparts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeparts.Enabled = false;
            this.cmbDeparts.FormattingEnabled = true;
            this.cmbDeparts.Location = new System.Drawing.Point(241, 41);
            this.cmbDeparts.Name = "cmbDeparts";
            this.cmbDeparts.Size = new System.Drawing.Size(121, 21);
            this.cmbDeparts.TabIndex = 23;
            this.cmbDeparts.SelectedIndexChanged += new System.EventHandler(this.cmbDeparts_SelectedIndexChanged);
            // 
            // dgv1
            // 
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.AllowUserToDeleteRows = false;
            this.dgv1.AllowUserToResizeColumns = false;
            this.dgv1.AllowUserToResizeRows = false;
            this.dgv1.AlternatingRowsDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle {Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)))};
            this.dgv1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv1.BackgroundColor = System.Drawing.Color.White;
            this.dgv1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1});
            this.dgv1.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, BackColor = System.Drawing.Color.White, Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))), ForeColor = System.Drawing.SystemColors.ControlText, SelectionBackColor = System.Drawing.Color.White, SelectionForeColor = System.Drawing.SystemColors.HighlightText, WrapMode = System.Windows.Forms.DataGridViewTriState.False};
            this.dgv1.Location = new System.Drawing.Point(6, 68);
            this.dgv1.Name = "dgv1";
            this.dgv1.RowHeadersVisible = false;
            this.dgv1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv1.RowsDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { BackColor = System.Drawing.Color.White, Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))), SelectionBackColor = System.Drawing.Color.White, SelectionForeColor = System.Drawing.Color.Black};
            this.dgv1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv1.Size = new System.Drawing.Size(453, 142);
            this.dgv1.TabIndex = 0;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Column1.HeaderText = "";
            this.Column1.MinimumWidth = 20;
            this.Column1.Name = "Column1";
            this.Column1.Width = 20;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dgv2);
            this.groupBox2.Location = new System.Drawing.Point(12, 263);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(465, 149);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Equipamentos";
            // 
            // dgv2
            // 
            this.dgv2.AllowUserToAddRows = false;
            this.dgv2.AllowUserToDeleteRows = false;
            this.dgv2.AllowUserToResizeColumns = false;
            this.dgv2.AllowUserToResizeRows = false;
            this.dgv2.AlternatingRowsDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))) };
            this.dgv2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv2.BackgroundColor = System.Drawing.Color.White;
            this.dgv2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1});
            this.dgv2.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, BackColor = System.Drawing.Color.White, Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))), ForeColor = System.Drawing.SystemColors.ControlText, SelectionBackColor = System.Drawing.Color.White, SelectionForeColor = System.Drawing.SystemColors.HighlightText, WrapMode = System.Windows.Forms.DataGridViewTriState.False };
            this.dgv2.Location = new System.Drawing.Point(6, 19);
            this.dgv2.Name = "dgv2";
            this.dgv2.RowHeadersVisible = false;
            this.dgv2.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv2.RowsDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { BackColor = System.Drawing.Color.White, Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))), SelectionBackColor = System.Drawing.Color.White, SelectionForeColor = System.Drawing.Color.Black };
            this.dgv2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv2.Size = new System.Drawing.Size(453, 124);
            this.dgv2.TabIndex = 1;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewCheckBoxColumn1.HeaderText = "";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Width = 5;
            // 
            // transferir
            // 
            this.transferir.Location = new System.Drawing.Point(12, 418);
            this.transferir.Name = "transferir";
            this.transferir.Size = new System.Drawing.Size(138, 23);
            this.transferir.TabIndex = 5;
            this.transferir.Text = "Transferir";
            this.transferir.UseVisualStyleBackColor = true;
            this.transferir.Click += new System.EventHandler(this.button1_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.status});
            this.statusStrip1.Location = new System.Drawing.Point(0, 479);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(489, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // status
            // 
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(0, 17);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(12, 234);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(181, 23);
            this.button3.TabIndex = 8;
            this.button3.Text = "Marcar todos os usuários";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(290, 234);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(181, 23);
            this.button4.TabIndex = 9;
            this.button4.Text = "Desmarcar todos os usuários";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(156, 430);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(321, 28);
            this.label1.TabIndex = 10;
            this.label1.Text = "Nota: Digitais já cadastradas nos equipamentos serão substituídas pelas armazenada" +
    "s na base de dados do sistema.";
            // 
            // btnPenDrive
            // 
            this.btnPenDrive.Location = new System.Drawing.Point(12, 447);
            this.btnPenDrive.Name = "btnPenDrive";
            this.btnPenDrive.Size = new System.Drawing.Size(138, 23);
            this.btnPenDrive.TabIndex = 5;
            this.btnPenDrive.Text = "Gravar em Pen Drive";
            this.btnPenDrive.UseVisualStyleBackColor = true;
            this.btnPenDrive.Click += new System.EventHandler(this.btnPenDrive_Click);
            // 
            // PCEquip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 501);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnPenDrive);
            this.Controls.Add(this.transferir);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "PCEquip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Usuários do PC para o equipamento";
            this.Load += new System.EventHandler(this.PCEquip_Load);
            this.Shown += new System.EventHandler(this.PCEquip_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv2)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		public PCEquip()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The data columns are added after the designer checkbox column, so ID lands at index 1.
		/// The transfer and the sort rely on that index, and the row arrays in FillUsuarios must
		/// follow this exact order.
		/// </summary>
		private void PCEquip_Load(object sender, EventArgs e)
		{
			this.status.Text = "";
			this.dgv1.Columns.Add("ID", "ID");
			this.dgv1.Columns.Add("NOMECURTO", "Nome curto");
			this.dgv1.Columns.Add("SENHA", "Senha");
			this.dgv1.Columns.Add("PRIVILEGIO", "Privilegio");
			this.dgv1.Columns.Add("DEPARTAMENTO", "Depart.");
			this.dgv1.Columns.Add("NDIGITAIS", "No. de digitais");
			this.dgv1.Columns.Add("MATRICULA", "Matricula");
			this.dgv1.Columns["ID"].ValueType = typeof(int);
			this.dgv1.Columns["NOMECURTO"].ValueType = typeof(string);
			this.dgv1.Columns["SENHA"].ValueType = typeof(string);
			this.dgv1.Columns["PRIVILEGIO"].ValueType = typeof(string);
			this.dgv1.Columns["DEPARTAMENTO"].ValueType = typeof(string);
			this.dgv1.Columns["NDIGITAIS"].ValueType = typeof(int);
			this.dgv1.Columns["MATRICULA"].ValueType = typeof(long);
			// MATRICULA is still filled for every row; it is only hidden from view.
			if (!Principal.MAPPING)
			{
				this.dgv1.Columns["MATRICULA"].Visible = false;
			}
			this.dgv2.Columns.Add("NOME", "Nome do equipamento");
			// Index 1 is NOME because index 0 is the checkbox column.
			this.dgv2.Columns[1].ValueType = typeof(string);
		}

		private void PCEquip_Shown(object sender, EventArgs e)
		{
			// DoEvents lets the form paint before the database queries block the UI thread.
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			this.FillUsuarios();
			this.FillEquipamentos();
            // Filling the combo selects index 0, which raises SelectedIndexChanged. With
            // radAllUsers checked at this point, that event does not reload the users.
            this.FillDepartamentos();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// count(dig.usuario) counts only matched fingerprint rows, so a user with no fingerprints
		/// still appears, with NDIGITAIS 0. Only users with ATIVADO above 0 are listed.
		/// </summary>
		private void FillUsuarios()
		{
			string sqlStr;
            sqlStr =
				@"
				SELECT u.ID,
				u.NOMECURTO,
				u.SENHA,
				u.PRIVILEGIO,
				u.MATRICULA,
				count(dig.usuario) AS NDIGITAIS,
				d.nome AS DEPARTAMENTO 

				FROM USUARIOS u 
				LEFT JOIN DIGITAIS dig on u.id=dig.usuario 
				LEFT JOIN DEPARTAMENTOS d on u.departamentoid=d.coddep
				WHERE u.ATIVADO>0";

            if (radFilterUsers.Checked)
            {
                // Items have the form "ID : Nome". For "12 : Vendas" the text before ':' is "12 ",
                // which parses to 12. If no number is found, departmentID stays 0. With no
                // department to select the text is empty and no filter is added.
                string SelectedDepartment = Convert.ToString(cmbDeparts.SelectedItem);
                if (SelectedDepartment.Length > 0)
                {
                    int departmentID = 0;
                    int pos = SelectedDepartment.IndexOf(':');
                    if (pos > 0)
                        Int32.TryParse(SelectedDepartment.Substring(0, pos), out departmentID);
                    // If the item text holds no number before ':', the filter becomes
                    // departamentoid=0.
                    sqlStr += " AND u.departamentoid=" + departmentID.ToString();
                }
            }

            // The GROUP BY must be appended after the optional department condition, since it ends
            // the WHERE clause.
            sqlStr += 
				@"
				GROUP BY 
				u.ID,
				u.NOMECURTO,
				u.SENHA,
				u.PRIVILEGIO,
				u.MATRICULA,
				d.NOME";

			DataTable dt = BaseDados.ExecuteDataTable(sqlStr);
			// Rows are rebuilt from scratch, so any checks the user had made are lost each time
			// the filter changes.
			this.dgv1.Rows.Clear();
			foreach (DataRow r in dt.Rows)
			{
				string senha = r["SENHA"].ToString();
				// The grid shows only whether a password exists ("Sim"/"Não"), never the password
				// itself.
				if (senha == "")
				{
					senha = "Não";
				}
				else
				{
					senha = "Sim";
				}
				string nomecurto = r["NOMECURTO"].ToString();
				string privilegio = BriledexUtil.privilegioStr(Convert.ToInt32(r["PRIVILEGIO"]));
				// The leading false leaves the checkbox column unchecked for each new row.
				this.dgv1.Rows.Add(new object[]
				{
					false,
					r["ID"],
					nomecurto,
					senha,
					privilegio,
					r["DEPARTAMENTO"],
					r["NDIGITAIS"],
					r["MATRICULA"]
				});
			}
			// Only the checkbox column stays editable; every data column is locked.
			this.dgv1.ReadOnly = false;
			this.dgv1.Columns[0].ReadOnly = false;
			for (int i = 1; i < this.dgv1.Columns.Count; i++)
			{
				this.dgv1.Columns[i].ReadOnly = true;
			}
			// Column 1 is ID, so the rows sort by numeric user ID.
			this.dgv1.Sort(this.dgv1.Columns[1], ListSortDirection.Ascending);
		}

		private void FillEquipamentos()
		{
			// The rows are not cleared first; this is called only from Shown.
			DataTable dt = BaseDados.ExecuteDataTable("SELECT NOME FROM EQUIPAMENTOS");
            foreach (DataRow row in dt.Rows)
            {
                this.dgv2.Rows.Add(new object[]
                {
                    dt.Rows.Count == 1, // se tiver apenas 1 equipamento...marca para ser transferido.
				    row["NOME"]
                });
            }
			
			this.dgv2.ReadOnly = false;
			this.dgv2.Columns[0].ReadOnly = false;
			for (int i = 1; i < this.dgv2.Columns.Count; i++)
			{
				this.dgv2.Columns[i].ReadOnly = true;
			}
            
			this.dgv2.Sort(this.dgv2.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
		}

        /// <summary>
        /// Items are written as "ID : Nome", the form FillUsuarios parses back to get the
        /// department ID.
        /// </summary>
        private void FillDepartamentos()
        {
            cmbDeparts.BeginUpdate();
            cmbDeparts.Items.Clear();

            ArrayList departmentsToTransfer = ListarDepartamentos.Listar();
            foreach (Departamento dep in departmentsToTransfer)
            {
                cmbDeparts.Items.Add(dep.ID.ToString() + " : " + dep.Nome);
            }
            if (cmbDeparts.Items.Count > 0)
                cmbDeparts.SelectedIndex = 0;
            cmbDeparts.EndUpdate();
        }

		/// <summary>
		/// Checks every row currently in the grid; with the filter active, that means only that
		/// department's users.
		/// </summary>
		private void button3_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < this.dgv1.Rows.Count; i++)
			{
				this.dgv1.Rows[i].Cells[0].Value = true;
			}
		}

		private void button4_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < this.dgv1.Rows.Count; i++)
			{
				this.dgv1.Rows[i].Cells[0].Value = false;
			}
		}

		/// <summary>
		/// Collects the checked user IDs from column 1 and requires at least one user and one
		/// device. Then, for each checked device, it connects with a Retry/Cancel loop, writes each
		/// user and their fingerprints, records the pair, and disconnects.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			List<int> users = new List<int>();
			foreach (DataGridViewRow r in this.dgv1.Rows)
			{
				if (Convert.ToBoolean(r.Cells[0].Value))
				{
					users.Add(Convert.ToInt32(r.Cells[1].Value));
				}
			}
            if (users.Count == 0)
            {
                MessageBox.Show("Selecione ao menos um usuário", "Erro",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

			int j;
			// The loop only looks for any checked device; j ends equal to the row count when none
			// is checked.
			for (j = 0; j < this.dgv2.Rows.Count; j++)
			{
				if (Convert.ToBoolean(this.dgv2.Rows[j].Cells[0].Value))
				{
					break;
				}
			}
			if (j == this.dgv2.Rows.Count)
			{
                MessageBox.Show("Selecione ao menos um equipamento", "Erro",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
            ActionLog.LogUsuariosPCEquip(Principal.Manager.Username);

			foreach (DataGridViewRow row in this.dgv2.Rows)
			{
				if (Convert.ToBoolean(row.Cells[0].Value))
				{
					string nomecurto = "";
					string senha = "";
					int p = 0;
					// The device row is found by its displayed name, which is turned into a device
					// code.
					int equipamento = BriledexUtil.CodEquipamento(row.Cells[1].Value.ToString());
                    if (!Principal.Manager.AllowConnectToDev(equipamento))
                    {
                        MessageBox.Show(String.Format("Não é possível conectar com o equipamento {0}.", row.Cells[1].Value.ToString()), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        continue;
                    }
					this.status.Text = String.Format("Equipamento: {0}     Usuarios: {1}/{2}", row.Cells[1].Value.ToString(), p, users.Count);
					Application.DoEvents();
					DataTable equipamentos = BaseDados.ExecuteDataTable("SELECT e.CODIGO,e.NOME,e.MODELNO,e.COMUNICACAO,e.IP,e.BAUDRATE,e.PORTACOM,e.CHAVECOM,e.PORTA_TCP,e.EQUIP_RS485,m.COMM_MODE from EQUIPAMENTOS e LEFT JOIN MODELOS m ON e.MODELNO=m.CODIGO where e.CODIGO=" + equipamento.ToString());
					// Assumes the lookup by code returned a row.
					DataRow equip = equipamentos.Rows[0];
					this.status.Text = "Conectando com: " + row.Cells[1].Value.ToString();
					Application.DoEvents();
					bool ok;
					// Repeats the connection attempt until it succeeds (the break after
					// Disconnect) or the user chooses Cancel.
					while (true)
					{
						// The comm password is set before every attempt, including retries.
						Principal.cid.SetCommPassword(Convert.ToInt32(equip["CHAVECOM"].ToString()));
						try
						{
                            // Serial and RS485 devices connect through the COM port, using
                            // EQUIP_RS485 and the baud rate. Any other type resolves the IP field
                            // through DNS and uses the first address returned.
                            if (equip["COMUNICACAO"].ToString() == "Serial" || equip["COMUNICACAO"].ToString() == "RS485")
							{
								ok = Principal.cid.Connect_Com(Convert.ToInt32(equip["PORTACOM"].ToString()), Convert.ToInt32(equip["EQUIP_RS485"]), Convert.ToInt32(equip["BAUDRATE"].ToString()));
							}
                            else
                            {
                                System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(equip["IP"].ToString());
                                String ipAddress = ips[0].ToString(); // pegar o 1o (KISS)
                                ok = Principal.cid.Connect_Net(ipAddress, Convert.ToInt32(equip["PORTA_TCP"]));
                            }
						}
						catch
						{
							// Any exception while connecting, such as a failed DNS lookup, counts
							// as a failed attempt and leads to the Retry/Cancel prompt.
							ok = false;
						}
						if (ok)
						{
                            StatusEquipamentos.SetStatus(equipamento, StatusEquipamentos.Status.Ok);
							p = 0;
							int ManagerMode = Convert.ToInt32(equip["COMM_MODE"]);
							// Tablet and Catraca modes use the SSR_ calls with string user IDs and
							// keep the device enabled. The other branch disables the device while
							// writing.
							if (ManagerMode == (int)BriledexUtil.BriledexMode.Tablet || ManagerMode == (int)BriledexUtil.BriledexMode.Catraca)
							{
								//
								// primeiro apagamos as digitais dos usuários no equipamento.
								//
                                foreach (int userId in users)
                                {
                                    // If the call with 13 returns false, indexes 0 to 9 are
                                    // deleted one by one instead. This reuses j, which is no
                                    // longer needed for the device check.
                                    if (!Principal.cid.SSR_DelUserTmp(Convert.ToInt32(equip["EQUIP_RS485"]), userId.ToString(), 13))
                                    {
                                        for (j = 0; j < 10; j++)
                                        {
                                            Principal.cid.SSR_DelUserTmp(Convert.ToInt32(equip["EQUIP_RS485"]), userId.ToString(), j);
                                        }
                                    }
                                }
								//
								// Agora vamos atualizar os dados...
								//
								Principal.cid.RefreshData(Convert.ToInt32(equip["EQUIP_RS485"]));
                                foreach (int userId in users)
								{
									p++;
									this.status.Text = String.Format("Equipamento: {0}     Usuários: {1}/{2}", row.Cells[1].Value.ToString(), p, users.Count);
									Application.DoEvents();
                                    // The LEFT JOIN returns one row per fingerprint, or a single
                                    // row with null FINGERID and DIGITAL when the user has none.
                                    // For example, a user with two fingerprints gives two rows
                                    // with the same name, and two templates are written.
                                    DataTable usuarios = BaseDados.ExecuteDataTable("SELECT u.PRIVILEGIO,u.NOMECURTO,u.SENHA,u.CARTAO,d.FINGERID,d.DIGITAL FROM USUARIOS u LEFT JOIN DIGITAIS d ON d.USUARIO=u.ID WHERE u.ID=" + userId.ToString());
									DataRow usuario = usuarios.Rows[0];
									nomecurto = usuario["NOMECURTO"].ToString();
									senha = usuario["SENHA"].ToString();
									string cartaoProx = usuario["CARTAO"].ToString();
									// The card number is set for every user, empty when the user
									// has none, and always before the user record is written, so
									// no earlier user's card is written with this one.
									Principal.cid.SetStrCardNumber(cartaoProx);
                                    Principal.cid.SSR_SetUserInfo(Convert.ToInt32(equip["EQUIP_RS485"]), userId.ToString(), nomecurto, senha, Convert.ToInt32(usuario["PRIVILEGIO"].ToString()), true);
									j = 0;
									while (j < usuarios.Rows.Count)
									{
										DataRow u2 = usuarios.Rows[j];
										// Skips the null row produced for a user without
										// fingerprints.
										if (u2["FINGERID"] != DBNull.Value && u2["FINGERID"] != null && u2["DIGITAL"] != DBNull.Value && u2["DIGITAL"] != null)
										{
                                            if (!Principal.cid.SSR_SetUserTmpStr(Convert.ToInt32(equip["EQUIP_RS485"]), userId.ToString(), Convert.ToInt32(u2["FINGERID"]), u2["DIGITAL"].ToString()))
											{
												// A failed template shows a message but does not
												// stop the remaining fingerprints or users.
												MessageBox.Show(string.Format("Erro gravando a digital {1} do usuário {0}!", userId, Convert.ToInt32(u2["FINGERID"])), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
											}
										}
										j++;
									}
                                    //
                                    // Agora marcamos o dispositivo (pelo menos onde validamos)
                                    //
									BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=" + userId.ToString() + " AND EQUIPAMENTO=" + equipamento.ToString());
                                    BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) values (" + userId.ToString() + ", " + equipamento.ToString() + ")");
								}
							}
							else
							{
								// The device is disabled while writing; it is re-enabled further
								// down, only for modes outside Tablet and Catraca, which matches
								// this branch.
								Principal.cid.WriteLCD(Convert.ToInt32(equip["EQUIP_RS485"]), 1, "Trabalhando...");
								Principal.cid.EnableDevice(Convert.ToInt32(equip["EQUIP_RS485"]), false);
                                foreach (int userId in users)
								{
									p++;
									this.status.Text = String.Format("Equipamento: {0}     Usuários: {1}/{2}", row.Cells[1].Value.ToString(), p, users.Count);
									Application.DoEvents();
                                    DataTable usuarios = BaseDados.ExecuteDataTable("SELECT u.PRIVILEGIO,u.NOMECURTO,u.SENHA,u.CARTAO,d.FINGERID,d.DIGITAL FROM USUARIOS u LEFT JOIN DIGITAIS d ON d.USUARIO=u.ID WHERE u.ID=" + userId.ToString());
                                    DataRow usuario = usuarios.Rows[0];
									nomecurto = usuario["NOMECURTO"].ToString();
									senha = usuario["SENHA"].ToString();
									Principal.cid.DeleteEnrollData(Convert.ToInt32(equip["EQUIP_RS485"]), userId, 0, 12);
                                    string cartaoProx = usuario["CARTAO"].ToString();
                                    Principal.cid.SetStrCardNumber(cartaoProx);
									Principal.cid.SetUserInfo(Convert.ToInt32(equip["EQUIP_RS485"]), userId, nomecurto, senha, Convert.ToInt32(usuario["PRIVILEGIO"].ToString()), true);
                                    foreach (DataRow u3 in usuarios.Rows)
                                    {
                                        if (u3["FINGERID"] != DBNull.Value && u3["FINGERID"] != null && u3["DIGITAL"] != DBNull.Value && u3["DIGITAL"] != null)
                                        {
                                            // Each fingerprint index is deleted on the device just
                                            // before its template is written again.
                                            Principal.cid.DelUserTmp(Convert.ToInt32(equip["EQUIP_RS485"]), userId, Convert.ToInt32(u3["FINGERID"].ToString()));
                                            bool success = false;
                                            // Comercial mode writes through SetUserTmpExStr with a
                                            // string ID; every other mode in this branch uses
                                            // SetUserTmpStr with an int ID.
                                            if (ManagerMode == (int)BriledexUtil.BriledexMode.Comercial)
                                            {
                                                // Modo comercial exige o metodo antigo.
                                                success = Principal.cid.SetUserTmpExStr(Convert.ToInt32(equip["EQUIP_RS485"]), userId.ToString(), Convert.ToInt32(u3["FINGERID"]), 1, u3["DIGITAL"].ToString());
                                            }
                                            else
                                            {
                                                success = Principal.cid.SetUserTmpStr(Convert.ToInt32(equip["EQUIP_RS485"]), userId, Convert.ToInt32(u3["FINGERID"]), u3["DIGITAL"].ToString());
                                            }
                                            if (!success)
                                            {
                                                MessageBox.Show("Erro gravando a digital do usuário!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            }
                                        }
                                    }
                                    //
                                    // Agora marcamos o dispositivo (pelo menos onde validamos)
                                    //
                                    BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=" + userId.ToString() + " AND EQUIPAMENTO=" + equipamento.ToString());
                                    BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) values (" + userId.ToString() + ", " + equipamento.ToString() + ")");
								}
							}
							// Runs for every connected device, in both branches, after all users
							// are written.
							Principal.cid.SetUnlockGroups(Convert.ToInt32(equip["EQUIP_RS485"]), "1::::::::::");
							Principal.cid.RefreshData(Convert.ToInt32(equip["EQUIP_RS485"]));
							if (ManagerMode != (int)BriledexUtil.BriledexMode.Tablet && ManagerMode != (int)BriledexUtil.BriledexMode.Catraca)
							{
								Principal.cid.EnableDevice(Convert.ToInt32(equip["EQUIP_RS485"]), true);
							}
							this.status.Text = String.Format("Desconectando-se de: {0}", row.Cells[1].Value.ToString());
							Application.DoEvents();
							Principal.cid.Disconnect();
							// Leaves the retry loop after a successful transfer to this device.
							break;
						}
						else
						{
                            StatusEquipamentos.SetStatus(equipamento, StatusEquipamentos.Status.Error);
							this.status.Text = "Erro";
							DialogResult dr = MessageBox.Show("Erro na conexão com " + row.Cells[1].Value.ToString(), "Erro", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
							// Retry loops back to reconnect; Cancel leaves the loop with ok false,
							// and the next checked device is tried.
							if (dr != DialogResult.Retry)
							{
								break;
							}
							this.status.Text = "Conectando com: " + row.Cells[1].Value.ToString();
							Application.DoEvents();
						}
					}
					// After Cancel the status keeps "Erro": nothing was sent to this device.
					if (ok)
						this.status.Text = "Usuários transferidos com sucesso.";
				}
			}
			GC.Collect();
		}

        /// <summary>
        /// CheckedChanged also fires when this button is unchecked, so switching back to "all
        /// users" disables the combo and reloads the unfiltered list.
        /// </summary>
        private void radFilterUsers_CheckedChanged(object sender, EventArgs e)
        {
            this.cmbDeparts.Enabled = radFilterUsers.Checked;
            UpdateFiltering();
        }

        private void cmbDeparts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Without this check, a change of selection, such as the one made while filling the
            // combo, would reload users needlessly.
            if (this.radFilterUsers.Checked)
                UpdateFiltering();
        }

        /// <summary>
        /// Reloading rebuilds the whole user grid, clearing all checks.
        /// </summary>
        private void UpdateFiltering()
        {
            this.FillUsuarios();
        }

        /// <summary>
        /// Counts the checked rows first to size the array, then fills it in a second pass. Passes
        /// the filter state, the combo text and the IDs to frmSaveUsersUSB, shown modally and
        /// disposed after it closes.
        /// </summary>
        private void btnPenDrive_Click(object sender, EventArgs e)
        {
            int count = 0;

            for (int i = 0; i < this.dgv1.Rows.Count; i++)
                if ((bool)this.dgv1.Rows[i].Cells[0].Value == true)
                    count++;

            int[] UserIDs = new int[count];

            count = 0;
            for (int i = 0; i < this.dgv1.Rows.Count; i++)
                if ((bool)this.dgv1.Rows[i].Cells[0].Value == true)
                    UserIDs[count++] = Convert.ToInt32(this.dgv1.Rows[i].Cells["ID"].Value);

            frmSaveUsersUSB frmU = new frmSaveUsersUSB();
            frmU.SetSelection(this.radFilterUsers.Checked, Convert.ToString(cmbDeparts.SelectedItem), UserIDs);
            frmU.ShowDialog();
            frmU.Dispose();
        }
    }
}
