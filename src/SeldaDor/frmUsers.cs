/*
 * A form that binds users to devices. The grid lists users from USUARIOS with their fingerprint
 * count and department, and the chooser shows which devices the selected users are bound to. Edits
 * go into an in-memory copy of USEREQUIP: each selection change first writes the chooser state
 * back for the previous selection, then reads it for the new one. Apply compares that copy with
 * the database per device and passes the resulting add, update and delete lists to a confirmation
 * dialog, while Revert reloads the copy. The Shown handler fills the grid and the chooser before
 * loading the copy, since selection handling reads all three.
 */
namespace SeldaDor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;

	public class frmUsers : Form
	{
		/// <summary>
		/// In-memory copy of USEREQUIP, one row per (EQUIPAMENTO, ID) binding; chooser edits land
		/// here, and Apply compares it against the database.
		/// </summary>
		private DataTable m_BufferedUserEquip;

		/// <summary>
		/// Users whose bindings the chooser currently shows; ApplyChangesToBuffer writes the
		/// chooser state back for these rows, and setting it to null makes that write do nothing.
		/// </summary>
		private DataGridViewSelectedRowCollection m_OldSelection;

		private IContainer components;

		private CustControls.EquipamentoChooser equipamentoChooser1;

		private GroupBox Usuários;

		private DataGridView dgvUsers;

		private GroupBox groupBox1;

		private Button btnApply;

		private Button btnNoUsers;

		private Button btnAllUsers;

		private Button btnNoEquip;

		private Button btnAllEquip;

		private Button btnRevert;

		private Button btnReport;

		private CheckBox chkShowPis;

		private RadioButton radFilterUsers;

		private RadioButton radAllUsers;

		private ComboBox cmbDeparts;

		public frmUsers()
		{
			this.InitializeComponent();
			this.InitializeUsers();
		}

		/// <summary>
		/// Shows a wait cursor and lets it paint before the blocking queries. Users and devices
		/// load before the binding table because LoadUserEquipTable refreshes the chooser from the
		/// grid selection and the chooser items.
		/// </summary>
		private void frmUsers_Shown(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			this.FillUsuarios();
			this.FillEquipamentos();
			this.FillDepartamentos();
			this.LoadUserEquipTable();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Creates the grid columns once; FillUsuarios fills them by position in this order, and
		/// the hidden ID is the key used by every binding filter.
		/// </summary>
		private void InitializeUsers()
		{
			this.dgvUsers.Columns.Add("ID", "ID");
			this.dgvUsers.Columns.Add("PIS", "PIS");
			this.dgvUsers.Columns.Add("NOME", "Nome");
			this.dgvUsers.Columns.Add("SENHA", "Senha");
			this.dgvUsers.Columns.Add("PRIVILEGIO", "Privilegio");
			this.dgvUsers.Columns.Add("DEPARTAMENTO", "Depart.");
			this.dgvUsers.Columns.Add("NDIGITAIS", "No. de digitais");
			this.dgvUsers.Columns.Add("MATRICULA", "Matricula");
			this.dgvUsers.Columns["ID"].Visible = false;
			this.dgvUsers.Columns["ID"].ValueType = typeof(int);
			this.dgvUsers.Columns["PIS"].ValueType = typeof(string);
			this.dgvUsers.Columns["NOME"].ValueType = typeof(string);
			this.dgvUsers.Columns["SENHA"].ValueType = typeof(string);
			this.dgvUsers.Columns["PRIVILEGIO"].ValueType = typeof(string);
			this.dgvUsers.Columns["DEPARTAMENTO"].ValueType = typeof(string);
			this.dgvUsers.Columns["NDIGITAIS"].ValueType = typeof(int);
			this.dgvUsers.Columns["MATRICULA"].ValueType = typeof(long);
			// Starts true, so the MATRICULA column is hidden only when the setting lookup sets it
			// to false.
			bool mostrarMatricula = true;
			CidConfig.Global.TryGetBool("usuarios.mapeamento", ref mostrarMatricula);
			if (!mostrarMatricula)
			{
				this.dgvUsers.Columns["MATRICULA"].Visible = false;
			}
			// Syncs PIS visibility with the checkbox's initial unchecked state, so PIS starts
			// hidden.
			this.chkShowPis_CheckedChanged(null, null);
		}

		/// <summary>
		/// Rebuilds the grid from the database. count over the left-joined DIGITAIS gives each
		/// user's fingerprint count, 0 when there are none. The department filter applies only
		/// while the filter radio is checked.
		/// </summary>
		private void FillUsuarios()
		{
			string sql = @"
				SELECT u.ID,
				u.PIS,
				u.NOME,
				u.SENHA,
				u.PRIVILEGIO,
				u.MATRICULA,
				count(dig.usuario) AS NDIGITAIS,
				d.nome AS DEPARTAMENTO 

				FROM USUARIOS u 
				LEFT JOIN DIGITAIS dig on u.id=dig.usuario 
				LEFT JOIN DEPARTAMENTOS d on u.departamentoid=d.coddep ";
			if (this.radFilterUsers.Checked)
			{
				string itemDepart = Convert.ToString(this.cmbDeparts.SelectedItem);
				// Items have the form 'ID : Nome' from FillDepartamentos. For '5 : Vendas' the
				// text before ':' is '5 ', which int.TryParse accepts with its trailing space,
				// giving 5.
				if (itemDepart.Length > 0)
				{
					int codDepart = 0;
					int posDoisPontos = itemDepart.IndexOf(':');
					// With no ':' or an unparsable prefix, codDepart stays 0 and the filter uses
					// department 0.
					if (posDoisPontos > 0)
					{
						int.TryParse(itemDepart.Substring(0, posDoisPontos), out codDepart);
					}
					sql = sql + "WHERE u.departamentoid=" + codDepart.ToString();
				}
			}
			sql += "GROUP BY u.ID,u.NOME,u.SENHA,u.PRIVILEGIO,u.MATRICULA,u.PIS,d.NOME";
			DataTable dataTable = BaseDados.ExecuteDataTable(sql);
			this.dgvUsers.Rows.Clear();
			foreach (DataRow dataRow in dataTable.Rows)
			{
				// Only whether a password exists is shown: empty becomes 'Não', anything else
				// 'Sim'.
				string senha = dataRow["SENHA"].ToString();
				if (senha == "")
				{
					senha = "Não";
				}
				else
				{
					senha = "Sim";
				}
				string nome = dataRow["NOME"].ToString();
				string privilegio = BriledexUtil.privilegioStr(Convert.ToInt32(dataRow["PRIVILEGIO"]));
				this.dgvUsers.Rows.Add(new object[]
				{
					Convert.ToInt32(dataRow["ID"]),
					dataRow["PIS"].ToString(),
					nome,
					senha,
					privilegio,
					dataRow["DEPARTAMENTO"].ToString(),
					dataRow["NDIGITAIS"].ToString(),
					dataRow["MATRICULA"].ToString()
				});
			}
			// Only the hidden ID column stays editable and the rest are read-only; rows are then
			// sorted by ID ascending.
			this.dgvUsers.ReadOnly = false;
			this.dgvUsers.Columns[0].ReadOnly = false;
			for (int i = 1; i < this.dgvUsers.Columns.Count; i++)
			{
				this.dgvUsers.Columns[i].ReadOnly = true;
			}
			this.dgvUsers.Sort(this.dgvUsers.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
		}

		/// <summary>
		/// Adds each device, ordered by name, to the chooser; a lone device starts Selected,
		/// otherwise all start Unselected.
		/// </summary>
		private void FillEquipamentos()
		{
			DataTable dataTable = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME,MODELNO FROM EQUIPAMENTOS ORDER BY NOME ASC");
			foreach (DataRow dataRow in dataTable.Rows)
			{
				int modelo = Convert.ToInt32(dataRow["MODELNO"]);
				this.equipamentoChooser1.AddItem(new CustControls.PropEquipamento(Convert.ToInt32(dataRow["CODIGO"]), dataRow["NOME"].ToString(), modelo, 
					(dataTable.Rows.Count == 1) ? CustControls.PropEquipamento.SelectionStatus.Selected : CustControls.PropEquipamento.SelectionStatus.Unselected, null));
			}
		}

		/// <summary>
		/// Fills the department combo with 'ID : Nome' entries, the format FillUsuarios parses, and
		/// selects the first so a filter always has a department. BeginUpdate/EndUpdate suppress
		/// redraws while filling. Selecting fires cmbDeparts_SelectedIndexChanged, which refilters
		/// only when filtering is on.
		/// </summary>
		private void FillDepartamentos()
		{
			this.cmbDeparts.BeginUpdate();
			this.cmbDeparts.Items.Clear();
			foreach (GerenciadorOrientado.Business.Departamento departamento in GerenciadorOrientado.Business.ListarDepartamentos.Listar())
			{
				this.cmbDeparts.Items.Add(departamento.ID.ToString() + " : " + departamento.Nome);
			}
			if (this.cmbDeparts.Items.Count > 0)
			{
				this.cmbDeparts.SelectedIndex = 0;
			}
			this.cmbDeparts.EndUpdate();
		}

		/// <summary>
		/// Clears m_OldSelection first so the refresh below does not write the chooser's current
		/// state into the freshly loaded table. It then replaces the buffer with the database rows
		/// and refreshes the chooser for the current selection.
		/// </summary>
		private void LoadUserEquipTable()
		{
			this.m_OldSelection = null;
			if (this.m_BufferedUserEquip != null)
			{
				this.m_BufferedUserEquip.Dispose();
			}
			this.m_BufferedUserEquip = BaseDados.ExecuteDataTable("SELECT EQUIPAMENTO,ID FROM USEREQUIP");
			this.dgvUsers_SelectionChanged(null, null);
		}

		private void frmUsers_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Fires both when the radio is checked and when it is unchecked, so switching back to all
		/// users also reloads the unfiltered list; the combo is usable only while filtering.
		/// </summary>
		private void radFilterUsers_CheckedChanged(object sender, EventArgs e)
		{
			this.cmbDeparts.Enabled = this.radFilterUsers.Checked;
			this.UpdateFiltering();
		}

		private void cmbDeparts_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.radFilterUsers.Checked)
			{
				this.UpdateFiltering();
			}
		}

		private void UpdateFiltering()
		{
			this.FillUsuarios();
		}

		private void btnAllEquip_Click(object sender, EventArgs e)
		{
			this.equipamentoChooser1.SelectAll();
		}

		private void btnNoEquip_Click(object sender, EventArgs e)
		{
			this.equipamentoChooser1.DeselectAll();
		}

		/// <summary>
		/// Commits chooser edits for the previous selection first, then shows the new selection's
		/// bindings; with no user selected the chooser is disabled.
		/// </summary>
		private void dgvUsers_SelectionChanged(object sender, EventArgs e)
		{
			this.ApplyChangesToBuffer();
			this.m_OldSelection = this.dgvUsers.SelectedRows;
			this.equipamentoChooser1.DeselectAll(true);
			if (this.dgvUsers.SelectedRows.Count < 1)
			{
				this.equipamentoChooser1.Enabled = false;
				return;
			}
			this.equipamentoChooser1.Enabled = true;
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < this.dgvUsers.SelectedRows.Count; i++)
			{
				stringBuilder.Append(this.dgvUsers.SelectedRows[i].Cells["ID"].Value);
				if (i < this.dgvUsers.SelectedRows.Count - 1)
				{
					stringBuilder.Append(",");
				}
			}
			// Builds, e.g., 'ID IN (3,7,9)' as a DataTable.Select filter over the selected users.
			string idFilter = "ID IN (" + stringBuilder.ToString() + ")";
			foreach (CustControls.PropEquipamento propEquipamento in this.equipamentoChooser1.Items)
			{
				DataRow[] rows = this.m_BufferedUserEquip.Select(string.Concat(new string[]
				{
					idFilter,
					" AND EQUIPAMENTO=",
					propEquipamento.Codigo.ToString()
				}));
				// The row count is the number of selected users bound to the device, as long as
				// each pair appears once. 0 unchecks it, all of them checks it, and anything
				// between, e.g. 2 of 3, shows the tri-state Various.
				if (rows.Length == 0)
				{
					this.equipamentoChooser1.SetIsTriStateFor(propEquipamento.Codigo, false);
					this.equipamentoChooser1.SetSelectionStatusFor(propEquipamento.Codigo, CustControls.PropEquipamento.SelectionStatus.Unselected);
				}
				else if (rows.Length == this.dgvUsers.SelectedRows.Count)
				{
					this.equipamentoChooser1.SetIsTriStateFor(propEquipamento.Codigo, false);
					this.equipamentoChooser1.SetSelectionStatusFor(propEquipamento.Codigo, CustControls.PropEquipamento.SelectionStatus.Selected);
				}
				else
				{
					this.equipamentoChooser1.SetSelectionStatusFor(propEquipamento.Codigo, CustControls.PropEquipamento.SelectionStatus.Various);
					this.equipamentoChooser1.SetIsTriStateFor(propEquipamento.Codigo, true);
				}
			}
		}

		/// <summary>
		/// Writes the chooser state back for the users in m_OldSelection. Devices left in Various
		/// are skipped, so mixed bindings stay as they were. For any other device, every buffered
		/// pair for those users and that device is removed, then re-added for each user when the
		/// device is Selected. E.g. users 3 and 7 with device 10 Selected end with exactly rows
		/// (10,3) and (10,7), with no duplicates.
		/// </summary>
		private void ApplyChangesToBuffer()
		{
			if (this.m_OldSelection != null && this.m_OldSelection.Count > 0)
			{
				foreach (CustControls.PropEquipamento propEquipamento in this.equipamentoChooser1.Items)
				{
					if (propEquipamento.Status != CustControls.PropEquipamento.SelectionStatus.Various)
					{
						StringBuilder stringBuilder = new StringBuilder();
						for (int i = 0; i < this.m_OldSelection.Count; i++)
						{
							stringBuilder.Append(this.m_OldSelection[i].Cells["ID"].Value);
							if (i < this.m_OldSelection.Count - 1)
							{
								stringBuilder.Append(",");
							}
						}
						string idFilter = "ID IN (" + stringBuilder.ToString() + ")";
						DataRow[] rows = this.m_BufferedUserEquip.Select(idFilter + " AND EQUIPAMENTO=" + propEquipamento.Codigo.ToString());
						for (int i = 0; i < rows.Length; i++)
						{
							DataRow dataRow = rows[i];
							this.m_BufferedUserEquip.Rows.Remove(dataRow);
						}
						if (propEquipamento.Status == CustControls.PropEquipamento.SelectionStatus.Selected)
						{
							foreach (DataGridViewRow dataGridViewRow in this.m_OldSelection)
							{
								this.m_BufferedUserEquip.Rows.Add(new object[]
								{
									propEquipamento.Codigo,
									dataGridViewRow.Cells["ID"].Value 
								});
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops pending chooser edits by clearing m_OldSelection before the selection changes,
		/// then reloads the buffer from the database.
		/// </summary>
		private void btnRevert_Click(object sender, EventArgs e)
		{
			this.m_OldSelection = null;
			this.dgvUsers.ClearSelection();
			this.LoadUserEquipTable();
		}

		private void btnAllUsers_Click(object sender, EventArgs e)
		{
			this.dgvUsers.SelectAll();
		}

		private void btnNoUsers_Click(object sender, EventArgs e)
		{
			this.dgvUsers.ClearSelection();
		}

		/// <summary>
		/// Commits the chooser for the current selection and clears m_OldSelection so later
		/// refreshes do not reapply it. Then, per chooser device, it compares the buffer against
		/// USEREQUIP into one DeviceUserChanges and hands the array, in chooser order, to the
		/// confirmation dialog.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			this.ApplyChangesToBuffer();
			this.m_OldSelection = null;
			DeviceUserChanges[] changes = new DeviceUserChanges[this.equipamentoChooser1.Items.Count];
			for (int i = 0; i < this.equipamentoChooser1.Items.Count; i++)
			{
				CustControls.PropEquipamento item = this.equipamentoChooser1.Items[i];
				DataTable dataTable = BaseDados.ExecuteDataTable("SELECT ID FROM USEREQUIP WHERE EQUIPAMENTO=" + item.Codigo.ToString());
				StringBuilder stringBuilder = new StringBuilder();
				// The list is never left empty: with no rows it holds -1 alone.
				if (dataTable.Rows.Count == 0)
				{
					stringBuilder.Append("-1");
				}
				else
				{
					for (int j = 0; j < dataTable.Rows.Count; j++)
					{
						stringBuilder.Append(dataTable.Rows[j]["ID"]);
						if (j < dataTable.Rows.Count - 1)
						{
							stringBuilder.Append(",");
						}
					}
				}
				string idList = "(" + stringBuilder.ToString() + ")";
				dataTable.Dispose();
				// Buffered users already bound in the database become updates and the rest become
				// additions. E.g. database {1,2} and buffer {2,3} give update [2] and add [3].
				DataRow[] toUpdate = this.m_BufferedUserEquip.Select("ID IN" + idList + " AND EQUIPAMENTO=" + item.Codigo.ToString());
				DataRow[] toAdd = this.m_BufferedUserEquip.Select("ID NOT IN" + idList + " AND EQUIPAMENTO=" + item.Codigo.ToString());
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Remove(0, stringBuilder.Length);
				}
				// Rebuilds the list from the buffer's users for this device; database users
				// missing from it become deletions, e.g. 1 in the example above.
				DataRow[] buffered = this.m_BufferedUserEquip.Select("EQUIPAMENTO=" + item.Codigo.ToString());
				if (buffered.Length == 0)
				{
					stringBuilder.Append("-1");
				}
				else
				{
					for (int j = 0; j < buffered.Length; j++)
					{
						stringBuilder.Append(buffered[j]["ID"]);
						if (j < buffered.Length - 1)
						{
							stringBuilder.Append(",");
						}
					}
				}
				idList = "ID NOT IN (" + stringBuilder.ToString() + ")";
				dataTable = BaseDados.ExecuteDataTable("SELECT ID FROM USEREQUIP WHERE EQUIPAMENTO=" + item.Codigo.ToString() + " AND " + idList);
				changes[i] = new DeviceUserChanges(item);
				foreach (DataRow dataRow in toUpdate)
				{
					changes[i].UsersToUpdate.Add(Convert.ToInt32(dataRow["ID"]));
				}
				// Each list is sorted ascending by user ID.
				changes[i].UsersToUpdate.Sort();
				foreach (DataRow dataRow in toAdd)
				{
					changes[i].UsersToAdd.Add(Convert.ToInt32(dataRow["ID"]));
				}
				changes[i].UsersToAdd.Sort();
				foreach (DataRow dataRow in dataTable.Rows)
				{
					changes[i].UsersToDelete.Add(Convert.ToInt32(dataRow["ID"]));
				}
				changes[i].UsersToDelete.Sort();
			}
			frmConfirmPCEquipChanges frmConfirmPCEquipChanges = new frmConfirmPCEquipChanges(changes);
			frmConfirmPCEquipChanges.ShowDialog();
			frmConfirmPCEquipChanges.Dispose();
			// Refreshes the chooser from the buffer, which is not reloaded from the database here.
			this.dgvUsers_SelectionChanged(null, null);
		}

		/// <summary>
		/// Opens the export report as a modal dialog and disposes it once it closes.
		/// </summary>
		private void btnReport_Click(object sender, EventArgs e)
		{
			frmExportUserDevBindings frmExportUserDevBindings = new frmExportUserDevBindings();
			frmExportUserDevBindings.ShowDialog();
			frmExportUserDevBindings.Dispose();
		}

		/// <summary>
		/// The PIS column is shown only while the box is checked; InitializeUsers also calls this
		/// once with null arguments.
		/// </summary>
		private void chkShowPis_CheckedChanged(object sender, EventArgs e)
		{
			this.dgvUsers.Columns["PIS"].Visible = this.chkShowPis.Checked;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout that builds the controls and wires each event handler; the chooser and
		/// the department combo start disabled, and the all-users radio starts checked.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUsers));
			this.Usuários = new System.Windows.Forms.GroupBox();
			this.chkShowPis = new System.Windows.Forms.CheckBox();
			this.radFilterUsers = new System.Windows.Forms.RadioButton();
			this.radAllUsers = new System.Windows.Forms.RadioButton();
			this.cmbDeparts = new System.Windows.Forms.ComboBox();
			this.btnNoUsers = new System.Windows.Forms.Button();
			this.btnAllUsers = new System.Windows.Forms.Button();
			this.dgvUsers = new System.Windows.Forms.DataGridView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnNoEquip = new System.Windows.Forms.Button();
			this.btnAllEquip = new System.Windows.Forms.Button();
			this.equipamentoChooser1 = new CustControls.EquipamentoChooser();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnRevert = new System.Windows.Forms.Button();
			this.btnReport = new System.Windows.Forms.Button();
			this.Usuários.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).BeginInit();
			this.groupBox1.SuspendLayout();
			base.SuspendLayout();
			this.Usuários.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.Usuários.Controls.Add(this.chkShowPis);
			this.Usuários.Controls.Add(this.radFilterUsers);
			this.Usuários.Controls.Add(this.radAllUsers);
			this.Usuários.Controls.Add(this.cmbDeparts);
			this.Usuários.Controls.Add(this.btnNoUsers);
			this.Usuários.Controls.Add(this.btnAllUsers);
			this.Usuários.Controls.Add(this.dgvUsers);
			this.Usuários.Location = new System.Drawing.Point(12, 12);
			this.Usuários.Name = "Usuários";
			this.Usuários.Size = new System.Drawing.Size(374, 199);
			this.Usuários.TabIndex = 1;
			this.Usuários.TabStop = false;
			this.Usuários.Text = "Usuários";
			this.chkShowPis.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.chkShowPis.AutoSize = true;
			this.chkShowPis.Location = new System.Drawing.Point(287, 19);
			this.chkShowPis.Name = "chkShowPis";
			this.chkShowPis.Size = new System.Drawing.Size(81, 17);
			this.chkShowPis.TabIndex = 30;
			this.chkShowPis.Text = "Mostrar PIS";
			this.chkShowPis.UseVisualStyleBackColor = true;
			this.chkShowPis.CheckedChanged += new System.EventHandler(this.chkShowPis_CheckedChanged);
			this.radFilterUsers.AutoSize = true;
			this.radFilterUsers.Location = new System.Drawing.Point(6, 42);
			this.radFilterUsers.Name = "radFilterUsers";
			this.radFilterUsers.Size = new System.Drawing.Size(232, 17);
			this.radFilterUsers.TabIndex = 29;
			this.radFilterUsers.Text = "Somente mostrar usuários do departamento:";
			this.radFilterUsers.UseVisualStyleBackColor = true;
			this.radFilterUsers.CheckedChanged += new System.EventHandler(this.radFilterUsers_CheckedChanged);
			this.radAllUsers.AutoSize = true;
			this.radAllUsers.Checked = true;
			this.radAllUsers.Location = new System.Drawing.Point(6, 19);
			this.radAllUsers.Name = "radAllUsers";
			this.radAllUsers.Size = new System.Drawing.Size(145, 17);
			this.radAllUsers.TabIndex = 28;
			this.radAllUsers.TabStop = true;
			this.radAllUsers.Text = "Mostrar todos os usuários";
			this.radAllUsers.UseVisualStyleBackColor = true;
			this.cmbDeparts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDeparts.Enabled = false;
			this.cmbDeparts.FormattingEnabled = true;
			this.cmbDeparts.Location = new System.Drawing.Point(241, 41);
			this.cmbDeparts.Name = "cmbDeparts";
			this.cmbDeparts.Size = new System.Drawing.Size(121, 21);
			this.cmbDeparts.TabIndex = 27;
			this.cmbDeparts.SelectedIndexChanged += new System.EventHandler(this.cmbDeparts_SelectedIndexChanged);
			this.btnNoUsers.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnNoUsers.Location = new System.Drawing.Point(187, 170);
			this.btnNoUsers.Name = "btnNoUsers";
			this.btnNoUsers.Size = new System.Drawing.Size(181, 23);
			this.btnNoUsers.TabIndex = 11;
			this.btnNoUsers.Text = "Limpar seleção";
			this.btnNoUsers.UseVisualStyleBackColor = true;
			this.btnNoUsers.Click += new System.EventHandler(this.btnNoUsers_Click);
			this.btnAllUsers.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnAllUsers.Location = new System.Drawing.Point(6, 170);
			this.btnAllUsers.Name = "btnAllUsers";
			this.btnAllUsers.Size = new System.Drawing.Size(173, 23);
			this.btnAllUsers.TabIndex = 10;
			this.btnAllUsers.Text = "Selecionar todos";
			this.btnAllUsers.UseVisualStyleBackColor = true;
			this.btnAllUsers.Click += new System.EventHandler(this.btnAllUsers_Click);
			this.dgvUsers.AllowUserToAddRows = false;
			this.dgvUsers.AllowUserToDeleteRows = false;
			this.dgvUsers.AllowUserToResizeRows = false;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.dgvUsers.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle;
			this.dgvUsers.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.dgvUsers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvUsers.BackgroundColor = System.Drawing.Color.White;
			this.dgvUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvUsers.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgvUsers.Location = new System.Drawing.Point(6, 71);
			this.dgvUsers.Name = "dgvUsers";
			this.dgvUsers.RowHeadersVisible = false;
			this.dgvUsers.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			this.dgvUsers.RowsDefaultCellStyle = dataGridViewCellStyle3;
			this.dgvUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvUsers.ShowEditingIcon = false;
			this.dgvUsers.Size = new System.Drawing.Size(362, 93);
			this.dgvUsers.TabIndex = 1;
			this.dgvUsers.SelectionChanged += new System.EventHandler(this.dgvUsers_SelectionChanged);
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.groupBox1.Controls.Add(this.btnNoEquip);
			this.groupBox1.Controls.Add(this.btnAllEquip);
			this.groupBox1.Controls.Add(this.equipamentoChooser1);
			this.groupBox1.Location = new System.Drawing.Point(12, 217);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(374, 165);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Equipamentos";
			this.btnNoEquip.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnNoEquip.Location = new System.Drawing.Point(187, 136);
			this.btnNoEquip.Name = "btnNoEquip";
			this.btnNoEquip.Size = new System.Drawing.Size(181, 23);
			this.btnNoEquip.TabIndex = 13;
			this.btnNoEquip.Text = "Desmarcar todos os equipamentos";
			this.btnNoEquip.UseVisualStyleBackColor = true;
			this.btnNoEquip.Click += new System.EventHandler(this.btnNoEquip_Click);
			this.btnAllEquip.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnAllEquip.Location = new System.Drawing.Point(6, 136);
			this.btnAllEquip.Name = "btnAllEquip";
			this.btnAllEquip.Size = new System.Drawing.Size(173, 23);
			this.btnAllEquip.TabIndex = 12;
			this.btnAllEquip.Text = "Marcar todos os equipamentos";
			this.btnAllEquip.UseVisualStyleBackColor = true;
			this.btnAllEquip.Click += new System.EventHandler(this.btnAllEquip_Click);
			this.equipamentoChooser1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.equipamentoChooser1.Enabled = false;
			this.equipamentoChooser1.Location = new System.Drawing.Point(6, 19);
			this.equipamentoChooser1.Name = "equipamentoChooser1";
			this.equipamentoChooser1.Size = new System.Drawing.Size(362, 111);
			this.equipamentoChooser1.TabIndex = 0;
			this.btnApply.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnApply.Location = new System.Drawing.Point(291, 388);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(95, 23);
			this.btnApply.TabIndex = 3;
			this.btnApply.Text = "Aplicar";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			this.btnRevert.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnRevert.Location = new System.Drawing.Point(190, 388);
			this.btnRevert.Name = "btnRevert";
			this.btnRevert.Size = new System.Drawing.Size(95, 23);
			this.btnRevert.TabIndex = 3;
			this.btnRevert.Text = "Reverter";
			this.btnRevert.UseVisualStyleBackColor = true;
			this.btnRevert.Click += new System.EventHandler(this.btnRevert_Click);
			this.btnReport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnReport.Location = new System.Drawing.Point(12, 388);
			this.btnReport.Name = "btnReport";
			this.btnReport.Size = new System.Drawing.Size(94, 23);
			this.btnReport.TabIndex = 4;
			this.btnReport.Text = "Gerar relatório";
			this.btnReport.UseVisualStyleBackColor = true;
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			base.ClientSize = new System.Drawing.Size(406, 423);
			base.Controls.Add(this.btnReport);
			base.Controls.Add(this.btnRevert);
			base.Controls.Add(this.btnApply);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.Usuários);
			base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			base.MinimumSize = new System.Drawing.Size(414, 420);
			base.Name = "frmUsers";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Associar usuários a equipamentos";
			base.Load += new System.EventHandler(this.frmUsers_Load);
			base.Shown += new System.EventHandler(this.frmUsers_Shown);
			this.Usuários.ResumeLayout(false);
			this.Usuários.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).EndInit();
			this.groupBox1.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
