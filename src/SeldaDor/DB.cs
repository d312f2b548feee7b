/*
 * Edits the manager's global settings: which database to use (the default one, a local file, or a
 * server and path) and whether matrícula mapping is on. LoadConfig copies the stored values from
 * Global into the controls. The CheckedChanged handlers keep the panels enabled to match the
 * chosen mode, and mark that changes were made. btnOk_Click validates the input, writes every key
 * back, saves the configuration, logs the change and exits the application so the new settings
 * take effect on restart. FormClosing asks for confirmation only when unsaved changes would be
 * lost.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;
using static SeldaDor.CidConfig;

namespace SeldaDor
{
	/// <summary>
	/// Janela para a configuração do acesso ao banco de dados e parâmetros globais do gerenciador.
	/// </summary>
	public class DB : Form
	{
		/// <summary>
		/// m_IsOk is set only after a successful save, so the exit that follows skips the discard
		/// prompt. m_ChangesMade is raised by every control handler and cleared at the end of
		/// LoadConfig.
		/// </summary>
		private bool m_IsOk, m_ChangesMade;

		private System.ComponentModel.IContainer components;
		private Button btnOk;
		private GroupBox groupBox1;
		private Button btnCancel;
		private CheckBox chkMapping;
		private RadioButton radLocalDB;
		private RadioButton radRemoteDB;
		private TextBox txtFileNameLocal;
		private Label label3;
		private Button btnBrowseLocal;
		private Panel pnlLocalDB;
		private Panel pnlRemoteDB;
		private Label label5;
		private Label label4;
		private TextBox txtFileNameRemote;
		private TextBox txtServerRemote;
		private CheckBox chkDefault;
		private GroupBox groupBox2;
		private Button btnTestRemote;
		private LinkLabel lnkShowDataFolder;
		
		public DB()
		{
			InitializeComponent();
			LoadConfig();
		}

		private void LoadConfig()
		{
			// Configurações padrão:
			// Nome do banco de dados
			bool current_val = true;
			// Any key that is missing or unreadable falls back to the value in the else branch, so
			// a fresh configuration means default database, local mode, empty paths and no
			// mapping.
			if (!Global.TryGetBool("basedados.padrao", ref current_val))
				current_val = true;
			chkDefault.Checked = current_val;

			current_val = false;
			if (!Global.TryGetBool("basedados.remoto", ref current_val))
				current_val = false;
			// chkDefault is set first, so the radio handler sees its final state when it computes
			// which panel to enable. The remote option is honoured only when the default is off.
			if (current_val && !chkDefault.Checked)
				radRemoteDB.Checked = true;
			else
				radLocalDB.Checked = true;

			String current_val_str = "";
			if (!Global.TryGetString("basedados.servidor", ref current_val_str))
				current_val_str = "";
			txtServerRemote.Text = current_val_str;

			current_val_str = "";
			if (!Global.TryGetString("basedados.caminho", ref current_val_str))
				current_val_str = "";
			txtFileNameRemote.Text = current_val_str;

			// In default mode the stored path is not shown in the local box, because the default
			// database ignores it.
			if (!chkDefault.Checked)
				txtFileNameLocal.Text = current_val_str;
			else
				txtFileNameLocal.Text = "";

			// Outras configurações
			current_val = false;
			if (!Global.TryGetBool("usuarios.mapeamento", ref current_val))
				current_val = false;
			chkMapping.Checked = current_val;

			// Setting the controls above fires their CheckedChanged and TextChanged handlers,
			// which set the flag, so it must be cleared last.
			m_ChangesMade = false;
		}

		private void DB_FormClosing(object sender, FormClosingEventArgs e)
		{
			if ( !m_IsOk && m_ChangesMade )
			{
				// Choosing No cancels the close and keeps the form open with its edits.
				if ( MessageBox.Show("Deseja realmente descartar alterações?", "Alterações",
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No )
				{
					e.Cancel = true;
				}
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			bool default_db = chkDefault.Checked;

			string default_db_filename = "";
			// In default mode the path is saved as an empty string. A local path must name an
			// existing file, while a remote path is not checked here.
			if (!default_db)
			{
				if (radLocalDB.Checked)
				{
					default_db_filename = txtFileNameLocal.Text;
					if (!File.Exists(default_db_filename))
					{
						MessageBox.Show("O caminho selecionado não é válido!", "Erro",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
				else
				{
					default_db_filename = txtFileNameRemote.Text;
				}
			}

			bool worked = true;
			// `&=` does not short-circuit, so every key is still written even after an earlier
			// failure.
			worked &= Global.TrySetNodeValue("basedados.padrao", default_db);
			worked &= Global.TrySetNodeValue("basedados.remoto", radRemoteDB.Checked);
			worked &= Global.TrySetNodeValue("basedados.servidor", txtServerRemote.Text);
			worked &= Global.TrySetNodeValue("basedados.caminho", default_db_filename);
			worked &= Global.TrySetNodeValue("usuarios.mapeamento", chkMapping.Checked);
			worked &= Global.SaveConfig();

			if (worked)
			{
				// If the save worked but nothing changed, the form just closes without logging or
				// exiting.
				if (m_ChangesMade)
				{
					ActionLog.LogBaseDadosAlterada(Principal.Manager.Username, default_db, radLocalDB.Checked, txtServerRemote.Text, default_db_filename);
					MessageBox.Show("Alterações realizadas com sucesso, por favor reinicie o programa, que será fechado agora!", 
						"Sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_IsOk = true;

					System.Windows.Forms.Application.Exit();
				}
			}
			else
			{
				MessageBox.Show("Não foi possível salvar as alterações. Por favor, verifique se o arquivo de configurações em \""
					+ Global.FileName + "\" é válido.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// After a failed save, m_IsOk is still false, so closing may show the discard prompt,
			// and answering No leaves the form open for another try.
			this.Close();		
		}

		private void radLocalDB_CheckedChanged(object sender, EventArgs e)
		{
			m_ChangesMade = true;

			// When the default is off, exactly one panel is enabled. When it is on, both are
			// disabled.
			pnlLocalDB.Enabled = radLocalDB.Checked && !chkDefault.Checked;
			pnlRemoteDB.Enabled = !radLocalDB.Checked && !chkDefault.Checked;
		}

		private void btnBrowseLocal_Click(object sender, EventArgs e)
		{
			OpenFileDialog open = new OpenFileDialog();
			open.Filter = "Arquivos de banco de dados|*.fdb";
			
			// Tenta extrair o diretório da string que está na caixa,
			// para garantir que o diálogo abra no local correto
			if (!String.IsNullOrWhiteSpace(txtFileNameLocal.Text)
				&& Directory.Exists(Path.GetDirectoryName(txtFileNameLocal.Text)))
				open.InitialDirectory = Path.GetDirectoryName(txtFileNameLocal.Text);
			open.FileName = Path.GetFileName(txtFileNameLocal.Text);

			if (open.ShowDialog() == DialogResult.OK)
				txtFileNameLocal.Text = open.FileName;

			open.Dispose();
		}

		private void chkDefault_CheckedChanged(object sender, EventArgs e)
		{
			m_ChangesMade = true;

			if (chkDefault.Checked)
			{
				// Forcing local mode fires radLocalDB_CheckedChanged if remote was selected, and
				// with the default checked that disables both panels. Clearing the text also marks
				// a change.
				pnlLocalDB.Enabled = radRemoteDB.Enabled = false;
				radLocalDB.Enabled = false;
				radLocalDB.Checked = true;
				txtFileNameLocal.Text = "";
			}
			else
			{
				radRemoteDB.Enabled = radLocalDB.Enabled = true;
				// Re-enables the radios, then reuses the radio handler (ignoring its arguments) to
				// enable the panel for the current mode.
				radLocalDB_CheckedChanged(null, null);
			}
		}

		private void chkMapping_CheckedChanged(object sender, EventArgs e)
		{
			m_ChangesMade = true;
		}

		private void txtBoxes_TextChanged(object sender, EventArgs e)
		{
			m_ChangesMade = true;
		}

		private void btnTestRemote_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// DoEvents lets the wait cursor and the disabled buttons repaint before the connection
			// attempt blocks the UI thread.
			btnOk.Enabled = btnTestRemote.Enabled = btnCancel.Enabled = false;
			Application.DoEvents();

			bool worked = false;
			string error = null;
			try
			{
				FbConnectionStringBuilder cs = new FbConnectionStringBuilder();
				// User and password come from the application settings. Only the server and
				// database path come from the form.
				cs.UserID = Properties.Settings.Default.usuarioBaseDados; cs.Password = Properties.Settings.Default.senhaBaseDados; cs.Charset = "NONE";
				cs.ServerType = FbServerType.Default;
				cs.DataSource = txtServerRemote.Text; cs.Database = txtFileNameRemote.Text;
				DbConnection conn = new FbConnection(cs.ToString());
				conn.Open(); worked = true;
				conn.Close();
			}
			catch (Exception x) { error = x.Message; }
			
			// worked is set right after Open, so an exception raised later, from Close, leads to
			// the "connection OK but error" message rather than a failure.
			if (worked)
			{
				if (error == null)
				{
					MessageBox.Show("Conexão OK! Selecione Aceitar na janela de configuração e reinicie o Gerenciador para começar a utilizar a nova configuração.", "Conexão OK",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show(String.Format("Conexão OK, mas ocorreu um erro inesperado. Você pode tentar aplicar a nova configuração, selecione Aceitar na janela de configuração e reinicie o Gerenciador.{0}{0}Erro: {1}", 
					Environment.NewLine, error), "Conexão OK",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			else
			{
				MessageBox.Show("Não foi possível conectar." + Environment.NewLine + Environment.NewLine
					+ "Detalhes do erro: " + error, "Erro", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			btnOk.Enabled = btnTestRemote.Enabled = btnCancel.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		private void lnkShowDataFolder_LinkClicked(object sender,
			LinkLabelLinkClickedEventArgs e)
		{
			// Opens the folder returned by PathsHelper.AppDataPath through the shell.
			Process.Start(PathsHelper.AppDataPath());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DB));
            this.btnOk = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkMapping = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.radLocalDB = new System.Windows.Forms.RadioButton();
            this.radRemoteDB = new System.Windows.Forms.RadioButton();
            this.txtFileNameLocal = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnBrowseLocal = new System.Windows.Forms.Button();
            this.pnlLocalDB = new System.Windows.Forms.Panel();
            this.pnlRemoteDB = new System.Windows.Forms.Panel();
            this.btnTestRemote = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtFileNameRemote = new System.Windows.Forms.TextBox();
            this.txtServerRemote = new System.Windows.Forms.TextBox();
            this.chkDefault = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lnkShowDataFolder = new System.Windows.Forms.LinkLabel();
            this.groupBox1.SuspendLayout();
            this.pnlLocalDB.SuspendLayout();
            this.pnlRemoteDB.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(209, 245);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(93, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&Aceitar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkMapping);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(389, 42);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Definição de parâmetros";
            // 
            // chkMapping
            // 
            this.chkMapping.AutoSize = true;
            this.chkMapping.Location = new System.Drawing.Point(6, 19);
            this.chkMapping.Name = "chkMapping";
            this.chkMapping.Size = new System.Drawing.Size(179, 17);
            this.chkMapping.TabIndex = 0;
            this.chkMapping.Text = "Ativar mapeamento de matrícula";
            this.chkMapping.UseVisualStyleBackColor = true;
            this.chkMapping.CheckedChanged += new System.EventHandler(this.chkMapping_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(308, 245);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(93, 27);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // radLocalDB
            // 
            this.radLocalDB.AutoSize = true;
            this.radLocalDB.Checked = true;
            this.radLocalDB.Enabled = false;
            this.radLocalDB.Location = new System.Drawing.Point(6, 42);
            this.radLocalDB.Name = "radLocalDB";
            this.radLocalDB.Size = new System.Drawing.Size(128, 17);
            this.radLocalDB.TabIndex = 1;
            this.radLocalDB.TabStop = true;
            this.radLocalDB.Text = "Banco de dados local";
            this.radLocalDB.UseVisualStyleBackColor = true;
            this.radLocalDB.CheckedChanged += new System.EventHandler(this.radLocalDB_CheckedChanged);
            // 
            // radRemoteDB
            // 
            this.radRemoteDB.AutoSize = true;
            this.radRemoteDB.Enabled = false;
            this.radRemoteDB.Location = new System.Drawing.Point(6, 103);
            this.radRemoteDB.Name = "radRemoteDB";
            this.radRemoteDB.Size = new System.Drawing.Size(138, 17);
            this.radRemoteDB.TabIndex = 3;
            this.radRemoteDB.Text = "Banco de dados remoto";
            this.radRemoteDB.UseVisualStyleBackColor = true;
            // 
            // txtFileNameLocal
            // 
            this.txtFileNameLocal.Location = new System.Drawing.Point(97, 1);
            this.txtFileNameLocal.Name = "txtFileNameLocal";
            this.txtFileNameLocal.Size = new System.Drawing.Size(176, 20);
            this.txtFileNameLocal.TabIndex = 0;
            this.txtFileNameLocal.TextChanged += new System.EventHandler(this.txtBoxes_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(91, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Nome do arquivo:";
            // 
            // btnBrowseLocal
            // 
            this.btnBrowseLocal.Location = new System.Drawing.Point(279, 0);
            this.btnBrowseLocal.Name = "btnBrowseLocal";
            this.btnBrowseLocal.Size = new System.Drawing.Size(64, 21);
            this.btnBrowseLocal.TabIndex = 1;
            this.btnBrowseLocal.Text = "Procurar....";
            this.btnBrowseLocal.UseVisualStyleBackColor = true;
            this.btnBrowseLocal.Click += new System.EventHandler(this.btnBrowseLocal_Click);
            // 
            // pnlLocalDB
            // 
            this.pnlLocalDB.Controls.Add(this.label3);
            this.pnlLocalDB.Controls.Add(this.btnBrowseLocal);
            this.pnlLocalDB.Controls.Add(this.txtFileNameLocal);
            this.pnlLocalDB.Enabled = false;
            this.pnlLocalDB.Location = new System.Drawing.Point(40, 65);
            this.pnlLocalDB.Name = "pnlLocalDB";
            this.pnlLocalDB.Size = new System.Drawing.Size(343, 23);
            this.pnlLocalDB.TabIndex = 2;
            // 
            // pnlRemoteDB
            // 
            this.pnlRemoteDB.Controls.Add(this.btnTestRemote);
            this.pnlRemoteDB.Controls.Add(this.label5);
            this.pnlRemoteDB.Controls.Add(this.label4);
            this.pnlRemoteDB.Controls.Add(this.txtFileNameRemote);
            this.pnlRemoteDB.Controls.Add(this.txtServerRemote);
            this.pnlRemoteDB.Enabled = false;
            this.pnlRemoteDB.Location = new System.Drawing.Point(40, 126);
            this.pnlRemoteDB.Name = "pnlRemoteDB";
            this.pnlRemoteDB.Size = new System.Drawing.Size(343, 48);
            this.pnlRemoteDB.TabIndex = 4;
            // 
            // btnTestRemote
            // 
            this.btnTestRemote.Location = new System.Drawing.Point(279, 25);
            this.btnTestRemote.Name = "btnTestRemote";
            this.btnTestRemote.Size = new System.Drawing.Size(64, 21);
            this.btnTestRemote.TabIndex = 9;
            this.btnTestRemote.Text = "Testar";
            this.btnTestRemote.UseVisualStyleBackColor = true;
            this.btnTestRemote.Click += new System.EventHandler(this.btnTestRemote_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(0, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(91, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Nome do arquivo:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(0, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Servidor:";
            // 
            // txtFileNameRemote
            // 
            this.txtFileNameRemote.Location = new System.Drawing.Point(97, 26);
            this.txtFileNameRemote.Name = "txtFileNameRemote";
            this.txtFileNameRemote.Size = new System.Drawing.Size(176, 20);
            this.txtFileNameRemote.TabIndex = 1;
            this.txtFileNameRemote.TextChanged += new System.EventHandler(this.txtBoxes_TextChanged);
            // 
            // txtServerRemote
            // 
            this.txtServerRemote.Location = new System.Drawing.Point(97, 0);
            this.txtServerRemote.Name = "txtServerRemote";
            this.txtServerRemote.Size = new System.Drawing.Size(176, 20);
            this.txtServerRemote.TabIndex = 0;
            this.txtServerRemote.TextChanged += new System.EventHandler(this.txtBoxes_TextChanged);
            // 
            // chkDefault
            // 
            this.chkDefault.AutoSize = true;
            this.chkDefault.Checked = true;
            this.chkDefault.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDefault.Location = new System.Drawing.Point(6, 19);
            this.chkDefault.Name = "chkDefault";
            this.chkDefault.Size = new System.Drawing.Size(154, 17);
            this.chkDefault.TabIndex = 0;
            this.chkDefault.Text = "Usar configurações padrão";
            this.chkDefault.UseVisualStyleBackColor = true;
            this.chkDefault.CheckedChanged += new System.EventHandler(this.chkDefault_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lnkShowDataFolder);
            this.groupBox2.Controls.Add(this.chkDefault);
            this.groupBox2.Controls.Add(this.radLocalDB);
            this.groupBox2.Controls.Add(this.pnlRemoteDB);
            this.groupBox2.Controls.Add(this.radRemoteDB);
            this.groupBox2.Controls.Add(this.pnlLocalDB);
            this.groupBox2.Location = new System.Drawing.Point(12, 60);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(389, 179);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Conexão com o banco de dados";
            // 
            // lnkShowDataFolder
            // 
            this.lnkShowDataFolder.Location = new System.Drawing.Point(258, 20);
            this.lnkShowDataFolder.Name = "lnkShowDataFolder";
            this.lnkShowDataFolder.Size = new System.Drawing.Size(125, 13);
            this.lnkShowDataFolder.TabIndex = 5;
            this.lnkShowDataFolder.TabStop = true;
            this.lnkShowDataFolder.Text = "Abrir pasta de dados";
            this.lnkShowDataFolder.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkShowDataFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowDataFolder_LinkClicked);
            // 
            // DB
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(413, 280);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DB";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configurações gerais";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DB_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlLocalDB.ResumeLayout(false);
            this.pnlLocalDB.PerformLayout();
            this.pnlRemoteDB.ResumeLayout(false);
            this.pnlRemoteDB.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
