/*
 * Lets the user pick a removable drive and writes user records taken from the database into files
 * at its root. The caller sets the selection with SetSelection before showing the form. Shown then
 * fills the drive list and shows the user count. DriveDetector, fed through WndProc, keeps the
 * list in step as drives are plugged in or pulled out. Gravar builds one CidUsuario per user
 * found, with templates if asked, and hands them all to RepCidUsbUserManagement.GravarDados in one
 * call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Briledex;
using FirebirdSql.Data.FirebirdClient;
using GerenciadorOrientado.Business;
using SeldaDor.Business;

namespace SeldaDor
{
    /// <summary>
    /// Writes usuarios.dat and digitais.dat at the root of a pen drive, for the clocks to read.
    /// </summary>
    public class frmSaveUsersUSB : Form
    {
        /// <summary>
        /// Created in the constructor with this form, fed every window message by WndProc, and
        /// disposed in Dispose.
        /// </summary>
        private DriveDetector m_DriveDetector;
        private bool m_FiltrarPorDepartamento;
        private string m_Departamento = "";
        /// <summary>
        /// An empty array means no explicit selection, so GetUserIds falls back to querying the
        /// database.
        /// </summary>
        private int[] m_UserIds = new int[0];

        private System.ComponentModel.IContainer components;
        private Label label3;
        private ComboBox cmbDrive;
        private Label lblUsuarios;
        private CheckBox chkTemplates;
        private ProgressBar prog;
        private Button btnOk;
        private Button btnClose;

        public frmSaveUsersUSB()
        {
            InitializeComponent();
            m_DriveDetector = new DriveDetector(this);
            m_DriveDetector.DeviceArrived += new DriveDetectorEventHandler(m_DriveDetector_DeviceArrived);
            m_DriveDetector.DeviceRemoved += new DriveDetectorEventHandler(m_DriveDetector_DeviceRemoved);
        }

        /// <summary>
        /// The users to write: the given IDs, or, when none is given, every user (of the
        /// department "ID : Nome" when the filter is on).
        /// </summary>
        public void SetSelection(bool filtrarPorDepartamento, string departamento, int[] userIds)
        {
            m_FiltrarPorDepartamento = filtrarPorDepartamento;
            // Nulls become empty values here, so GetUserIds can call IndexOf and build its list
            // without null checks.
            m_Departamento = departamento ?? "";
            m_UserIds = userIds ?? new int[0];
        }

        private void frmSaveUsersUSB_Shown(object sender, EventArgs e)
        {
            // Pending messages are processed first so the form paints before the drive scan and
            // the database query run.
            Application.DoEvents();
            FillUsbDevs();
            lblUsuarios.Text = String.Format("Usuários a gravar: {0}", GetUserIds().Count);
        }

        private void FillUsbDevs()
        {
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                // Only drives that are ready and removable are listed, skipping A:\; each item is
                // the drive name string.
                if (d.IsReady && d.DriveType == DriveType.Removable && d.Name != "A:\\")
                {
                    cmbDrive.Items.Add(d.Name);
                }
            }
            // Sorting is turned on after filling, and later additions also land in sorted order;
            // the first drive is then preselected.
            cmbDrive.Sorted = true;
            if (cmbDrive.Items.Count > 0)
            {
                cmbDrive.SelectedIndex = 0;
            }
        }

        private void m_DriveDetector_DeviceArrived(object sender, DriveDetectorEventArgs e)
        {
            // A drive already listed is just selected. A new one is added and selected only when
            // nothing was selected, so an existing choice is kept.
            foreach (object s in cmbDrive.Items)
            {
                if (s.ToString() == e.Drive)
                {
                    cmbDrive.SelectedItem = s;
                    return;
                }
            }
            int index = cmbDrive.Items.Add(e.Drive);
            if (cmbDrive.SelectedIndex < 0)
            {
                cmbDrive.SelectedIndex = index;
            }
        }

        private void m_DriveDetector_DeviceRemoved(object sender, DriveDetectorEventArgs e)
        {
            for (int i = 0; i < cmbDrive.Items.Count; i++)
            {
                if ((string)cmbDrive.Items[i] == e.Drive)
                {
                    cmbDrive.Items.RemoveAt(i);
                    break;
                }
            }
            // When the removal leaves no selection, the last listed drive is picked instead of
            // leaving the box empty.
            if (cmbDrive.SelectedIndex < 0 && cmbDrive.Items.Count > 0)
            {
                cmbDrive.SelectedIndex = cmbDrive.Items.Count - 1;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Every message goes to the detector first so it can see device-change notices, then
            // normal form handling runs. The null check covers messages that arrive before the
            // constructor assigns it.
            if (m_DriveDetector != null)
                m_DriveDetector.WndProc(ref m);

            base.WndProc(ref m);
        }

        private List<int> GetUserIds()
        {
            // Explicit IDs win as given, in their order and with any duplicates.
            List<int> ids = new List<int>(m_UserIds);
            if (ids.Count > 0)
            {
                return ids;
            }
            string sql = "SELECT ID FROM USUARIOS";
            FbParameter[] parms = new FbParameter[0];
            if (m_FiltrarPorDepartamento)
            {
                int deptId = 0;
                // The ID is the text before the first colon, e.g. "12 : Vendas" gives sep 3 and
                // "12 " parses to 12. With no colon, a leading colon or an unparsable number,
                // deptId stays 0.
                int sep = m_Departamento.IndexOf(':');
                if (sep > 0)
                    Int32.TryParse(m_Departamento.Substring(0, sep), out deptId);
                sql += " WHERE DEPARTAMENTOID=?";
                parms = new FbParameter[] { new FbParameter("dep", deptId) };
            }
            foreach (DataRow row in BaseDados.ExecuteDataTable(sql + " ORDER BY ID", parms).Rows)
            {
                ids.Add(Convert.ToInt32(row["ID"]));
            }
            return ids;
        }

        /// <summary>
        /// Writes usuarios.dat (and digitais.dat when templates are wanted) into the folder.
        /// Returns the number of users written.
        /// </summary>
        public int Gravar(string pasta, bool comDigitais)
        {
            List<CidUsuario> users = new List<CidUsuario>();
            List<int> ids = GetUserIds();
            // Math.Max keeps Maximum at least 1 when there are no IDs. With 3 IDs, Maximum is 3,
            // Value goes 0, 1, 2 in the loop and reaches 3 after writing.
            prog.Maximum = Math.Max(ids.Count, 1);
            for (int i = 0; i < ids.Count; i++)
            {
                Usuario u = Usuario.GetByCod(ids[i]);
                // IDs with no matching user are skipped, so the count returned can be smaller than
                // ids.Count.
                if (u == null)
                    continue;
                CidUsuario cu = new CidUsuario();
                cu.PIS = u.PIS;
                cu.Nome = u.Nome;
                cu.Codigo = u.Codigo;
                cu.Senha = u.Senha;
                cu.Barras = u.Barras;
                cu.RFID = (uint)u.Rfid;
                cu.Priv = u.Privilegio;
                if (comDigitais)
                {
                    UserFingerprints digs = new UserFingerprints();
                    // Templates are looked up by PIN, not by the ID in the list, and each stored
                    // Base64 template is decoded to raw bytes. A malformed one throws
                    // FormatException, which reaches btnOk_Click.
                    digs.LoadUser(u.PIN);
                    cu.Digitais = new List<byte[]>();
                    foreach (Fingerprint dig in digs)
                    {
                        cu.Digitais.Add(Convert.FromBase64String(dig.Template));
                    }
                }
                users.Add(cu);
                prog.Value = i;
            }

            // Files are opened only after every user has been read, so a database failure leaves
            // existing files untouched. FileMode.Create overwrites usuarios.dat.
            using (BinaryWriter fileUsers = new BinaryWriter(new FileStream(Path.Combine(pasta, "usuarios.dat"), FileMode.Create)))
            {
                if (comDigitais)
                {
                    using (BinaryWriter fileTemplates = new BinaryWriter(new FileStream(Path.Combine(pasta, "digitais.dat"), FileMode.Create)))
                    {
                        RepCidUsbUserManagement.GravarDados(fileUsers, fileTemplates, users);
                    }
                }
                else
                {
                    // Without templates null is passed for that writer and no digitais.dat is
                    // opened, so one already on the drive stays as it was.
                    RepCidUsbUserManagement.GravarDados(fileUsers, null, users);
                }
            }
            prog.Value = prog.Maximum;
            return users.Count;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (cmbDrive.SelectedIndex < 0)
            {
                MessageBox.Show("Selecione o pen drive!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The write runs on the UI thread, so the controls are disabled to block a second
            // start or a drive change. DoEvents repaints them in that state first.
            btnOk.Enabled = btnClose.Enabled = cmbDrive.Enabled = chkTemplates.Enabled = false;
            Application.DoEvents();
            try
            {
                int n = Gravar(cmbDrive.SelectedItem.ToString(), chkTemplates.Checked);
                // The same suffix fills both words: n = 1 gives "1 usuário gravado", n = 3 gives
                // "3 usuários gravados".
                MessageBox.Show(String.Format("{0} usuário{1} gravado{1} no pen drive.", n, n == 1 ? "" : "s"), "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception ex)
            {
                // On failure the form stays open, the error is logged, and the controls are
                // enabled again below so the user can retry.
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                BaseDados.gravaLog(ex.Message, true);
            }
            btnOk.Enabled = btnClose.Enabled = cmbDrive.Enabled = chkTemplates.Enabled = true;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_DriveDetector != null)
                    m_DriveDetector.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.cmbDrive = new System.Windows.Forms.ComboBox();
            this.lblUsuarios = new System.Windows.Forms.Label();
            this.chkTemplates = new System.Windows.Forms.CheckBox();
            this.prog = new System.Windows.Forms.ProgressBar();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Pen Drive:";

            this.cmbDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDrive.FormattingEnabled = true;
            this.cmbDrive.Location = new System.Drawing.Point(90, 12);
            this.cmbDrive.Name = "cmbDrive";
            this.cmbDrive.Size = new System.Drawing.Size(238, 21);
            this.cmbDrive.TabIndex = 1;

            this.lblUsuarios.AutoSize = true;
            this.lblUsuarios.Location = new System.Drawing.Point(12, 43);
            this.lblUsuarios.Name = "lblUsuarios";
            this.lblUsuarios.Size = new System.Drawing.Size(100, 13);
            this.lblUsuarios.TabIndex = 2;
            this.lblUsuarios.Text = "Usuários a gravar:";

            this.chkTemplates.AutoSize = true;
            this.chkTemplates.Checked = true;
            this.chkTemplates.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTemplates.Location = new System.Drawing.Point(15, 66);
            this.chkTemplates.Name = "chkTemplates";
            this.chkTemplates.Size = new System.Drawing.Size(150, 17);
            this.chkTemplates.TabIndex = 3;
            this.chkTemplates.Text = "Gravar também as digitais";
            this.chkTemplates.UseVisualStyleBackColor = true;

            this.prog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.prog.Location = new System.Drawing.Point(12, 100);
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(154, 17);
            this.prog.TabIndex = 4;

            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(172, 97);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "Gravar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(253, 97);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(340, 132);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbDrive);
            this.Controls.Add(this.lblUsuarios);
            this.Controls.Add(this.chkTemplates);
            this.Controls.Add(this.prog);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSaveUsersUSB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gravar em Pen Drive";
            this.Shown += new System.EventHandler(this.frmSaveUsersUSB_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
