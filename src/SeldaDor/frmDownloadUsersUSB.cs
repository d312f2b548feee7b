/*
 * Windows Forms dialog that imports user records, and optionally fingerprint templates, from
 * usuarios.dat and digitais.dat files on a removable drive into the TEMPUSER and TMPUSERDIG
 * tables. Drives are listed when the form is shown and kept current through the DriveDetector
 * events, which are fed by the overridden WndProc. Choosing a drive fills in the two file paths
 * when it holds the files at its root, and the browse buttons let the user pick them by hand. The
 * Importar button validates the paths, reads all users through RepCidUsbUserManagement.LerDados,
 * clears both temporary tables and writes one row per user plus that user's templates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Briledex;

namespace SeldaDor
{
    public class frmDownloadUsersUSB
        : Form
    {
        /// <summary>
        /// Receives the window messages forwarded by WndProc and raises DeviceArrived and
        /// DeviceRemoved, which keep cmbDrive and the chosen file paths in step with plugged
        /// drives.
        /// </summary>
        private DriveDetector m_DriveDetector;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUsersFileName;
        private System.Windows.Forms.TextBox txtTemplatesFileName;
        private System.Windows.Forms.Button btnBrowseUsers;
        private System.Windows.Forms.Button btnBrowseTemplates;
        private System.Windows.Forms.CheckBox chkTemplates;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ProgressBar prog;
        private System.Windows.Forms.ComboBox cmbDrive;
        private System.Windows.Forms.Label label3;

        public frmDownloadUsersUSB()
        {
            InitializeComponent();
            // Created after InitializeComponent, so the controls its handlers touch already exist
            // when the first event arrives.
            m_DriveDetector = new DriveDetector(this);
            m_DriveDetector.DeviceArrived += new DriveDetectorEventHandler(m_DriveDetector_DeviceArrived);
            m_DriveDetector.DeviceRemoved += new DriveDetectorEventHandler(m_DriveDetector_DeviceRemoved);
        }

        private void frmDownloadUsersUSB_Shown(object sender, EventArgs e)
        {
            // Lets the form finish painting before the drive scan, which can be slow on drives
            // that are spinning up.
            Application.DoEvents();
            FillUsbDevs();
        }

        /// <summary>
        /// Preenche a combo com os drives removíveis, como os pendrives.
        /// </summary>
        private void FillUsbDevs()
        {
            // Only drives that are ready, removable and not "A:\" are listed; a drive plugged in
            // later is added by m_DriveDetector_DeviceArrived instead.
            foreach (System.IO.DriveInfo d in System.IO.DriveInfo.GetDrives())
            {
                if (d.IsReady && d.DriveType == System.IO.DriveType.Removable && d.Name != "A:\\")
                {
                    cmbDrive.Items.Add(d.Name);
                }
            }
            // Setting Sorted after the loop sorts the items already added, and later Add calls
            // insert in sorted position and return that position.
            cmbDrive.Sorted = true;
        }

        /// <summary>
        /// Selecting an already listed drive, or selecting the new one when nothing was selected,
        /// raises cmbDrive_SelectedIndexChanged, which looks for the data files on it.
        /// </summary>
        private void m_DriveDetector_DeviceArrived(object sender, DriveDetectorEventArgs e)
        {
            // Verifica se a unidade já consta na lista
            foreach (object s in cmbDrive.Items)
            {
                if (s.ToString() == e.Drive)
                {
                    // Já existente, seleciona e sai do metodo
                    cmbDrive.SelectedItem = s;
                    return;
                }
            }

            // Insere o dispositivo na combo
            int index = cmbDrive.Items.Add(e.Drive);
            // A drive that arrives while another is selected is only listed, so the user's current
            // choice is kept.
            if (cmbDrive.SelectedIndex < 0)
            {
                cmbDrive.SelectedIndex = index;
            }
        }

        private void m_DriveDetector_DeviceRemoved(object sender, DriveDetectorEventArgs e)
        {
            // e.Drive is a root such as "E:\", so any chosen path on the removed drive is dropped;
            // a removed templates file also unchecks the templates option.
            if (txtUsersFileName.Text.StartsWith(e.Drive))
            {
                txtUsersFileName.Text = "";
            }
            if (txtTemplatesFileName.Text.StartsWith(e.Drive))
            {
                chkTemplates.Checked = false;
                txtTemplatesFileName.Text = "";
            }

            // Only the first matching entry is removed, as each drive appears at most once.
            for (int i = 0; i < cmbDrive.Items.Count; i++)
            {
                if ((string)cmbDrive.Items[i] == e.Drive)
                {
                    cmbDrive.Items.RemoveAt(i);
                    break;
                }
            }
            // If no entry is left selected and other drives remain, the last one in the sorted
            // list is chosen, which again triggers the file lookup.
            if (cmbDrive.SelectedIndex < 0 && cmbDrive.Items.Count > 0)
            {
                cmbDrive.SelectedIndex = cmbDrive.Items.Count - 1;
            }
        }

        // Esta função faz parte do código para detectar os pendrives
        protected override void WndProc(ref Message m)
        {
            // m_DriveDetector is assigned only after InitializeComponent, so messages arriving
            // before that go straight to the base handler.
            if (m_DriveDetector != null)
                m_DriveDetector.WndProc(ref m);

            base.WndProc(ref m);
        }

        private void frmDownloadUsersUSB_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Picks the data files for the chosen drive: with no path chosen it looks for them at the
        /// drive root, otherwise it keeps only the paths that lie on the chosen drive.
        /// </summary>
        private void cmbDrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No selection, for example after the selected drive was removed, leaves no valid
            // source, so both paths are cleared.
            if (cmbDrive.SelectedIndex < 0)
            {
                txtUsersFileName.Text = txtTemplatesFileName.Text = "";
                return;
            }
            if (txtUsersFileName.Text == "" && txtTemplatesFileName.Text == "")
            {
                try
                {
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(cmbDrive.SelectedItem.ToString());
                    // Only the top directory is searched; digitais.dat is looked for only when
                    // usuarios.dat was found, so templates are never preselected alone.
                    System.IO.FileInfo[] fit = di.GetFiles("usuarios.dat", System.IO.SearchOption.TopDirectoryOnly);
                    if (fit.Length == 1)
                    {
                        txtUsersFileName.Text = fit[0].FullName;
                        System.IO.FileInfo[] fid = di.GetFiles("digitais.dat", System.IO.SearchOption.TopDirectoryOnly);
                        if (fid.Length == 1)
                        {
                            chkTemplates.Checked = true;
                            txtTemplatesFileName.Text = fid[0].FullName;
                        }
                    }
                }
                catch
                {
                    // Any failure while listing the drive, such as a drive that stops being ready,
                    // leaves the form with no files chosen.
                    txtUsersFileName.Text = "";
                    chkTemplates.Checked = false;
                    txtTemplatesFileName.Text = "";
                }
            }
            else
            {
                // Se o pendrive alterado, nao for o pendrive dos arquivos, limpa o checkbox
                if (!txtUsersFileName.Text.StartsWith(cmbDrive.SelectedItem.ToString()))
                {
                    txtUsersFileName.Text = "";
                }
                if (!txtTemplatesFileName.Text.StartsWith(cmbDrive.SelectedItem.ToString()))
                {
                    chkTemplates.Checked = false;
                    txtTemplatesFileName.Text = "";
                }
            }
        }

        private void btnBrowseUsers_Click(object sender, EventArgs e)
        {
            // The filter only accepts a file named usuarios.dat, so the chosen name normally ends
            // with it.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "dat";
            dlg.Filter = "Registros de usuários (usuarios.dat)|usuarios.dat";
            // Starting folder in order of preference: the folder of the current file, the root of
            // the selected drive, then a fixed shell location.
            if(System.IO.File.Exists(txtUsersFileName.Text))
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(txtUsersFileName.Text);
                dlg.FileName = System.IO.Path.GetFileName(txtUsersFileName.Text);
            }
            else if (cmbDrive.SelectedIndex >= 0)
            {
                dlg.InitialDirectory = cmbDrive.SelectedItem.ToString();
                dlg.FileName = "usuarios.dat";
            }
            else
            {
                dlg.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                dlg.FileName = "";
            }
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fname = dlg.FileName;
                txtUsersFileName.Text = fname;
                if (txtTemplatesFileName.Text == "" && fname.EndsWith("usuarios.dat", StringComparison.InvariantCultureIgnoreCase))
                {
                    int pos = fname.LastIndexOf("usuarios.dat", StringComparison.InvariantCultureIgnoreCase);
                    // pos > 0 keeps at least one character of folder before the file name.
                    if (pos > 0)
                    {
                        fname = fname.Substring(0, pos) + "digitais.dat";
                        if (System.IO.File.Exists(fname))
                        {
                            txtTemplatesFileName.Text = fname;
                            chkTemplates.Checked = true;
                        }
                    }
                }
            }
            // The dialog is disposed whatever the user answered.
            dlg.Dispose();
        }

        private void btnBrowseTemplates_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "dat";
            dlg.Filter = "Registros de digitais (digitais.dat)|digitais.dat";
            if (System.IO.File.Exists(txtTemplatesFileName.Text))
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(txtTemplatesFileName.Text);
                dlg.FileName = System.IO.Path.GetFileName(txtTemplatesFileName.Text);
            }
            else if (cmbDrive.SelectedIndex >= 0)
            {
                dlg.InitialDirectory = cmbDrive.SelectedItem.ToString();
                dlg.FileName = "digitais.dat";
            }
            else
            {
                dlg.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                dlg.FileName = "";
            }
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Choosing a templates file always turns the templates option on.
                txtTemplatesFileName.Text = dlg.FileName;
                chkTemplates.Checked = true;
            }
            dlg.Dispose();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Every input is disabled while the import runs, since LoadData calls
            // Application.DoEvents and further clicks could otherwise start a second import.
            btnOk.Enabled =
                btnClose.Enabled =
                btnBrowseUsers.Enabled =
                    btnBrowseTemplates.Enabled =
                        txtUsersFileName.Enabled =
                            txtTemplatesFileName.Enabled =
                                chkTemplates.Enabled = false;

            Application.DoEvents();

            // The form closes only when LoadData reports success; on failure the inputs are
            // re-enabled so the user can pick other files.
            if (LoadData())
            {
                SaveConfig();
                Close();
            }

            btnOk.Enabled =
                btnClose.Enabled =
                btnBrowseUsers.Enabled =
                    btnBrowseTemplates.Enabled =
                        txtUsersFileName.Enabled =
                            txtTemplatesFileName.Enabled =
                                chkTemplates.Enabled = true;
        }

        private void SaveConfig()
        {
        }

        /// <summary>
        /// Returns false, after a message, when a required file is missing or a step outside the
        /// per-user loop throws. A user whose row cannot be written is counted in erroUsers
        /// instead, and the import still returns true.
        /// </summary>
        private bool LoadData()
        {
            if (!System.IO.File.Exists(txtUsersFileName.Text))
            {
                MessageBox.Show("Arquivo de usuários não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // The templates file is required only when the templates option is checked.
            if (chkTemplates.Checked && !System.IO.File.Exists(txtTemplatesFileName.Text))
            {
                MessageBox.Show("Arquivo de templates não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            int erroUsers = 0;
            int erroDigitais = 0;
            System.IO.BinaryReader fileUsers = null;
            System.IO.BinaryReader fileTemplates = null;
            try
            {
                // fileTemplates stays null when templates are not imported, and LerDados receives
                // that null.
                fileUsers = new System.IO.BinaryReader(new System.IO.FileStream(txtUsersFileName.Text, System.IO.FileMode.Open));
                if (chkTemplates.Checked)
                {
                    fileTemplates = new System.IO.BinaryReader(new System.IO.FileStream(txtTemplatesFileName.Text, System.IO.FileMode.Open));
                }

                IList<CidUsuario> users = RepCidUsbUserManagement.LerDados(fileUsers, fileTemplates);
                // Both readers are done once LerDados returns, so they are closed before the slow
                // database work; errors while closing are ignored.
                try
                {
                    fileUsers.Close();
                    if (fileTemplates != null)
                    {
                        fileTemplates.Close();
                    }
                }
                catch { }

                bool hasTemplates = chkTemplates.Checked;

                ActionLog.LogUsuariosEquipPCLidosUSB(Principal.Manager.Username);

                //Limpa as tabelas temporárias
                BaseDados.ExecuteNonQuery("DELETE FROM TEMPUSER");
                BaseDados.ExecuteNonQuery("DELETE FROM TMPUSERDIG");

                //Escreve os usuários
                prog.Maximum = users.Count;
                for (int i = 0; i < users.Count; i++)
                {
                    // The progress bar and the message loop are updated every tenth user, e.g. at
                    // users 0, 10 and 20.
                    if (i % 10 == 0)
                    {
                        prog.Value = i;
                        Application.DoEvents();
                    }

                    CidUsuario user = users[i];
                    try
                    {
                        int idUsuario = 0;

                        string pis = user.PIS.ToString();
                        // The PIS is placed unquoted in the SQL text below, so anything but ASCII
                        // digits, or an empty value, is rejected and counted as a user error.
                        if (!IsNumericText(pis))
                        {
                            throw new FormatException();
                        }

                        //Verifica se já existe o usuário
                        System.Data.DataTable dt = BaseDados.ExecuteDataTable("SELECT ID FROM USUARIOS WHERE PIS = " + pis);
                        // A PIS already in USUARIOS keeps its ID; a new one gets MAX(ID) + 1 + i,
                        // e.g. MAX(ID) 50 and i 3 give 54, or 1 + i on an empty table.
                        if (dt.Rows.Count == 0)
                        {
                            object o = BaseDados.ExecuteDataTable("SELECT MAX(ID) FROM USUARIOS").Rows[0][0];
                            if (o != DBNull.Value)
                            {
                                idUsuario = Convert.ToInt32(o) + 1 + i;
                            }
                            else
                            {
                                idUsuario = 1 + i;
                            }
                        }
                        else
                        {
                            idUsuario = Convert.ToInt32(dt.Rows[0][0]);
                        }

                        string senha;
                        // An empty password is stored as SQL NULL; otherwise it is quoted after
                        // FormatStringForSql.
                        if (user.Senha == "")
                        {
                            senha = "NULL";
                        }
                        else
                        {
                            senha = "'" + BaseDados.FormatStringForSql(user.Senha) + "'";
                        }

                        //Escreve as digitais
                        int digitaisOk = 0;
                        // With templates, the file's templates are used and NDIG is their count;
                        // without them, the templates the user already has in DIGITAIS are copied.
                        if (hasTemplates)
                        {
                            if (user.Digitais != null && user.Digitais.Count > 0)
                            {
                                digitaisOk = user.Digitais.Count;
                                int fingerid = 0;
                                foreach (byte[] digital in user.Digitais)
                                {
                                    string base64Digital = Convert.ToBase64String(digital);
                                    // Padding "==" is stripped from the stored DIGITAL and the
                                    // result is compared with the same number of leading
                                    // characters of the new Base64, e.g. stored "ABCD==" matches a
                                    // new value starting with "ABCD".
                                    string filtroAux = " AND REPLACE(DIGITAL,'==','') = SUBSTRING('" + base64Digital + "' FROM 1 FOR CHAR_LENGTH(REPLACE(DIGITAL,'==','')))";
                                    // A template already written to TMPUSERDIG for this user is
                                    // skipped, though fingerid still advances.
                                    if (Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM TMPUSERDIG WHERE USUARIO=" + idUsuario + filtroAux).Rows[0][0]) == 0)
                                    {
                                        // When DIGITAIS already holds this template with images,
                                        // the images are copied with it; otherwise the template is
                                        // inserted with all three images NULL.
                                        dt = BaseDados.ExecuteDataTable("SELECT * FROM DIGITAIS WHERE USUARIO=" + idUsuario + " AND IMAGEM1 IS NOT NULL " + filtroAux);
                                        if (dt.Rows.Count > 0)
                                        {
                                            // The "?" placeholders are filled in array order, so
                                            // the order of these parameters must match the column
                                            // list of the INSERT.
                                            FirebirdSql.Data.FirebirdClient.FbParameter[] parameters = new FirebirdSql.Data.FirebirdClient.FbParameter[6];
                                            parameters[0] = new FirebirdSql.Data.FirebirdClient.FbParameter("usuario", Type.GetType("System.Int32"));
                                            parameters[0].Value = idUsuario.ToString();
                                            parameters[1] = new FirebirdSql.Data.FirebirdClient.FbParameter("fingerid", Type.GetType("System.Int32"));
                                            parameters[1].Value = fingerid.ToString();
                                            parameters[2] = new FirebirdSql.Data.FirebirdClient.FbParameter("digital", Type.GetType("System.String"));
                                            parameters[2].Value = base64Digital;
                                            parameters[3] = new FirebirdSql.Data.FirebirdClient.FbParameter("imagem1", FirebirdSql.Data.FirebirdClient.FbDbType.Binary);
                                            parameters[3].Value = dt.Rows[0]["IMAGEM1"];
                                            parameters[4] = new FirebirdSql.Data.FirebirdClient.FbParameter("imagem2", FirebirdSql.Data.FirebirdClient.FbDbType.Binary);
                                            parameters[4].Value = dt.Rows[0]["IMAGEM2"];
                                            parameters[5] = new FirebirdSql.Data.FirebirdClient.FbParameter("imagem3", FirebirdSql.Data.FirebirdClient.FbDbType.Binary);
                                            parameters[5].Value = dt.Rows[0]["IMAGEM3"];
                                            BaseDados.ExecuteNonQuery("INSERT INTO TMPUSERDIG(USUARIO,FINGERID,DIGITAL,IMAGEM1,IMAGEM2,IMAGEM3) VALUES (?,?,?,?,?,?)", parameters);
                                        }
                                        else
                                        {
                                            BaseDados.ExecuteNonQuery("INSERT INTO TMPUSERDIG(DIGITAL,USUARIO,FINGERID,IMAGEM1,IMAGEM2,IMAGEM3) VALUES ('" + base64Digital + "'," + idUsuario + "," + fingerid + ",NULL,NULL,NULL)");
                                        }
                                    }
                                    // fingerid is the template's position in the user's list,
                                    // counting from 0.
                                    ++fingerid;
                                }
                            }
                        }
                        else
                        {
                            // Every existing template of the user is copied with its own fingerid
                            // and images, so an import without templates keeps them.
                            dt = BaseDados.ExecuteDataTable("SELECT * FROM DIGITAIS WHERE USUARIO=" + idUsuario);
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                FirebirdSql.Data.FirebirdClient.FbParameter[] parameters = new FirebirdSql.Data.FirebirdClient.FbParameter[6];
                                parameters[0] = new FirebirdSql.Data.FirebirdClient.FbParameter("usuario", Type.GetType("System.Int32"));
                                parameters[0].Value = idUsuario.ToString();
                                parameters[1] = new FirebirdSql.Data.FirebirdClient.FbParameter("fingerid", Type.GetType("System.Int32"));
                                parameters[1].Value = dt.Rows[j]["fingerid"];
                                parameters[2] = new FirebirdSql.Data.FirebirdClient.FbParameter("digital", Type.GetType("System.String"));
                                parameters[2].Value = dt.Rows[j]["digital"];
                                parameters[3] = new FirebirdSql.Data.FirebirdClient.FbParameter("imagem1", FirebirdSql.Data.FirebirdClient.FbDbType.Binary);
                                parameters[3].Value = dt.Rows[j]["IMAGEM1"];
                                parameters[4] = new FirebirdSql.Data.FirebirdClient.FbParameter("imagem2", FirebirdSql.Data.FirebirdClient.FbDbType.Binary);
                                parameters[4].Value = dt.Rows[j]["IMAGEM2"];
                                parameters[5] = new FirebirdSql.Data.FirebirdClient.FbParameter("imagem3", FirebirdSql.Data.FirebirdClient.FbDbType.Binary);
                                parameters[5].Value = dt.Rows[j]["IMAGEM3"];
                                BaseDados.ExecuteNonQuery("INSERT INTO TMPUSERDIG(USUARIO,FINGERID,DIGITAL,IMAGEM1,IMAGEM2,IMAGEM3) VALUES (?,?,?,?,?,?)", parameters);
                            }
                            digitaisOk = dt.Rows.Count;
                        }

                        // CODIGO, PIS and PRIVILEGIO go in as parameters; the other values are
                        // built into the SQL text.
                        FirebirdSql.Data.FirebirdClient.FbParameter[] userParameters = new FirebirdSql.Data.FirebirdClient.FbParameter[3];
                        userParameters[0] = new FirebirdSql.Data.FirebirdClient.FbParameter("codigo", user.Codigo);
                        userParameters[1] = new FirebirdSql.Data.FirebirdClient.FbParameter("pis", pis);
                        userParameters[2] = new FirebirdSql.Data.FirebirdClient.FbParameter("privilegio", user.Priv);
                        // CARTAO is NULL when Barras is empty and RFID is NULL when it is 0.
                        BaseDados.ExecuteNonQuery("INSERT INTO TEMPUSER(ID,CODIGO,NOME,PIS,SENHA,PRIVILEGIO,NDIG,CARTAO,RFID) VALUES (" + idUsuario + ",?,'" + BaseDados.FormatStringForSql(user.Nome) + "',?," + senha + ",?," + digitaisOk + "," + (user.Barras != "" ? "'" + BaseDados.FormatStringForSql(user.Barras) + "'" : "NULL") + "," + (user.RFID == 0 ? "NULL" : user.RFID.ToString()) + ");", userParameters);
                    }
                    catch (Exception) { ++erroUsers; }
                    prog.Value = i;
                }
                // Fills the bar, since the last in-loop value is users.Count - 1.
                prog.Value = users.Count;

                if (erroUsers != 0 || erroDigitais != 0)
                {
                    // {2} and {3} add the plural "s" unless the count is exactly 1, e.g. 2 user
                    // errors and 0 template errors show "2 erros" and "0 erros".
                    MessageBox.Show(String.Format("Processo concluído com {0} erro{2} na importação de usuários e {1} erro{3} na importação de templates.", erroUsers, erroDigitais, (erroUsers == 1 ? "" : "s"), (erroDigitais == 1 ? "" : "s")), "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures outside the per-user loop, such as opening or reading the files or
                // clearing the tables, return false, and the dialog stays open. A file left open by
                // a failed read is closed here.
                if (fileUsers != null)
                    fileUsers.Close();
                if (fileTemplates != null)
                    fileTemplates.Close();
                MessageBox.Show("Erro: " + ex.ToString(), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                BaseDados.gravaLog(ex.Message, true);
            }
            return false;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Accepts only non-empty strings made entirely of '0' to '9'; signs, spaces and other
        /// Unicode digits fail.
        /// </summary>
        private static bool IsNumericText(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            foreach (char c in s)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Releases the designer components container, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. cmbDrive is a drop-down list, so only listed drives
        /// can be chosen, and both path boxes are read-only, so paths change only through a drive
        /// choice, the browse buttons or drive removal. Enter triggers Importar and Escape triggers
        /// Fechar.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDownloadUsersUSB));
            this.label1 = new System.Windows.Forms.Label();
            this.txtUsersFileName = new System.Windows.Forms.TextBox();
            this.txtTemplatesFileName = new System.Windows.Forms.TextBox();
            this.btnBrowseUsers = new System.Windows.Forms.Button();
            this.btnBrowseTemplates = new System.Windows.Forms.Button();
            this.chkTemplates = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.prog = new System.Windows.Forms.ProgressBar();
            this.cmbDrive = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Arquivo de usuários:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.txtUsersFileName.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtUsersFileName.Location = new System.Drawing.Point(141, 39);
            this.txtUsersFileName.Name = "txtUsersFileName";
            this.txtUsersFileName.ReadOnly = true;
            this.txtUsersFileName.Size = new System.Drawing.Size(187, 20);
            this.txtUsersFileName.TabIndex = 1;

            this.txtTemplatesFileName.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtTemplatesFileName.Location = new System.Drawing.Point(141, 65);
            this.txtTemplatesFileName.Name = "txtTemplatesFileName";
            this.txtTemplatesFileName.ReadOnly = true;
            this.txtTemplatesFileName.Size = new System.Drawing.Size(187, 20);
            this.txtTemplatesFileName.TabIndex = 4;

            this.btnBrowseUsers.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnBrowseUsers.Location = new System.Drawing.Point(334, 38);
            this.btnBrowseUsers.Name = "btnBrowseUsers";
            this.btnBrowseUsers.Size = new System.Drawing.Size(75, 22);
            this.btnBrowseUsers.TabIndex = 2;
            this.btnBrowseUsers.Text = "Buscar...";
            this.btnBrowseUsers.UseVisualStyleBackColor = true;
            this.btnBrowseUsers.Click += new System.EventHandler(this.btnBrowseUsers_Click);

            this.btnBrowseTemplates.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnBrowseTemplates.Location = new System.Drawing.Point(334, 64);
            this.btnBrowseTemplates.Name = "btnBrowseTemplates";
            this.btnBrowseTemplates.Size = new System.Drawing.Size(75, 22);
            this.btnBrowseTemplates.TabIndex = 5;
            this.btnBrowseTemplates.Text = "Buscar...";
            this.btnBrowseTemplates.UseVisualStyleBackColor = true;
            this.btnBrowseTemplates.Click += new System.EventHandler(this.btnBrowseTemplates_Click);

            this.chkTemplates.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.chkTemplates.AutoSize = true;
            this.chkTemplates.Location = new System.Drawing.Point(15, 68);
            this.chkTemplates.Name = "chkTemplates";
            this.chkTemplates.Size = new System.Drawing.Size(128, 17);
            this.chkTemplates.TabIndex = 3;
            this.chkTemplates.Text = "Arquivo de templates:";
            this.chkTemplates.UseVisualStyleBackColor = true;

            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(253, 107);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "Importar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(334, 107);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

            this.prog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.prog.Location = new System.Drawing.Point(12, 110);
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(235, 17);
            this.prog.TabIndex = 5;

            this.cmbDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDrive.FormattingEnabled = true;
            this.cmbDrive.Location = new System.Drawing.Point(141, 12);
            this.cmbDrive.Name = "cmbDrive";
            this.cmbDrive.Size = new System.Drawing.Size(187, 21);
            this.cmbDrive.TabIndex = 0;
            this.cmbDrive.SelectedIndexChanged += new System.EventHandler(this.cmbDrive_SelectedIndexChanged);

            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Pen Drive:";

            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(421, 142);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbDrive);
            this.Controls.Add(this.prog);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtTemplatesFileName);
            this.Controls.Add(this.txtUsersFileName);
            this.Controls.Add(this.chkTemplates);
            this.Controls.Add(this.btnBrowseTemplates);
            this.Controls.Add(this.btnBrowseUsers);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(427, 168);
            this.Name = "frmDownloadUsersUSB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Usuários de Pen Drive";
            this.Load += new System.EventHandler(this.frmDownloadUsersUSB_Load);
            this.Shown += new System.EventHandler(this.frmDownloadUsersUSB_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
