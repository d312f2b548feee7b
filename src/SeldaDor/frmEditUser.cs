/*
 * Runs a modal WinForms dialog that creates or edits one user record. A constructor loads the
 * user, or a blank one with the next PIN, fills the department combo and copies the record into
 * the controls. Salvar validates the controls, checks that the PIN, matricula, card, RFID and code
 * are free, and saves a new Usuario that then replaces m_User. Closing goes through ConfirmCancel,
 * which compares the controls with m_User and asks before discarding changes. Side features
 * capture a webcam photo through avicap32 window messages and the clipboard, keep three RFID text
 * boxes in sync, check the PIS check digit, and push the stored user to each bound device.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data;

using GerenciadorOrientado.Business;
using System.Collections.Generic;
using Briledex;

namespace SeldaDor
{
    /// <summary>
    /// Holds m_User as the record last loaded or saved. DialogResult becomes OK only after a
    /// successful save, so callers read User at that point.
    /// </summary>
    public class frmEditUser : Form
    {

        /// <summary>
        /// Window-message numbers for the capture window. WM_CAP is the Win32 WM_USER base (1024),
        /// and each capture message is an offset from it, for example 1034 = 1024 + 10 for driver
        /// connect and 1054 = 1024 + 30 for copying a frame to the clipboard.
        /// </summary>
        const short WM_CAP = 1024;
        const int WM_CAP_DRIVER_CONNECT = 1034;
        const int WM_CAP_DRIVER_DISCONNECT = 1035;
        const int WM_CAP_EDIT_COPY = 1054;
        const int WM_CAP_SET_PREVIEW = 1074;
        const int WM_CAP_SET_PREVIEWRATE = 1076;
        const int WM_CAP_SET_SCALE = 1077;
        /// <summary>
        /// Win32 window styles combined in InitCamera: 1073741824 is 0x40000000 (WS_CHILD) and
        /// 268435456 is 0x10000000 (WS_VISIBLE), so the preview is a visible child of the target
        /// control.
        /// </summary>
        const int WS_CHILD = 1073741824;
        const int WS_VISIBLE = 268435456;
        /// <summary>
        /// SetWindowPos flags. InitCamera passes SWP_NOMOVE | SWP_NOZORDER = 2 | 4 = 6, so only the
        /// size is applied and the HWND_BOTTOM insert-after argument is ignored.
        /// </summary>
        const short SWP_NOMOVE = 2;
        const short SWP_NOSIZE = 1;
        const short SWP_NOZORDER = 4;
        const short HWND_BOTTOM = 1;

        /// <summary>
        /// ANSI SendMessage with lParam marshalled AsAny. Every caller in this form passes the
        /// boxed int 0 and reads no return value.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendMessageA")]
        private static extern void SendMessage(System.IntPtr hwnd, int wMsg, int wParam, [MarshalAs(UnmanagedType.AsAny)] object lParam);
        [DllImport("user32", EntryPoint = "SetWindowPos")]
        private static extern int SetWindowPos(System.IntPtr hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
        [DllImport("user32", EntryPoint = "DestroyWindow")]
        private static extern bool DestroyWindow(System.IntPtr hndw);
        /// <summary>
        /// Creates the capture window with the given style, rectangle and parent handle and returns
        /// its handle, which is kept in m_hCapWindow.
        /// </summary>
        [DllImport("avicap32.dll", EntryPoint = "capCreateCaptureWindowA")]
        private static extern System.IntPtr capCreateCaptureWindowA(string lpszWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, System.IntPtr hWndParent, int nID);
        [DllImport("avicap32.dll", EntryPoint = "capGetDriverDescriptionA")]
        private static extern bool capGetDriverDescriptionA(short wDriver, string lpszName, int cbName, string lpszVer, int cbVer);

        /// <summary>
        /// After a successful Salvar this is the newly saved instance, not the object passed to the
        /// constructor.
        /// </summary>
        public GerenciadorOrientado.Business.Usuario User
        {
            get { return m_User; }
        }

        protected GerenciadorOrientado.Business.Usuario m_User;
        /// <summary>
        /// PIN under which Salvar stores the record: the proposed next ID for a new user, or the
        /// existing PIN when editing.
        /// </summary>
        protected int m_PIN;
        /// <summary>
        /// Photo state kept apart from m_User until Salvar copies it: the Unix-seconds time of the
        /// last photo change and the device feedback text. Capturing, loading or clearing a photo
        /// resets both.
        /// </summary>
        protected int? m_FotoTimestamp;
        protected string m_FotoFeedback;

        protected List<int> m_codEmpresas = new List<int>();
        protected Dictionary<int, int> m_indexEmpresas = new Dictionary<int, int>();
        /// <summary>
        /// Department lookups rebuilt together by FillDepartamentos. m_codDeparts maps a combo
        /// position to a department ID and m_indexDeparts maps an ID back to its position, so both
        /// must change whenever the combo items change.
        /// </summary>
        protected List<int> m_codDeparts = new List<int>();
        protected Dictionary<int, int> m_indexDeparts = new Dictionary<int, int>();
        protected int m_prevSelEmp = -1;

        /// <summary>
        /// Handle of the webcam preview window. InitCamera sets it and CloseCamera releases the
        /// window after a capture.
        /// </summary>
        protected System.IntPtr m_hCapWindow = System.IntPtr.Zero;

        /// <summary>
        /// New-user dialog. A blank Usuario gets the next PIN, then the department list is filled
        /// before FillDados, which looks up the user's department in it.
        /// </summary>
        public frmEditUser()
        {
            InitializeComponent();

            m_User = new GerenciadorOrientado.Business.Usuario();
            NewPin();
            FillDepartamentos();

            FillDados();
        }

        /// <summary>
        /// Edit dialog; a null user takes the new-user path. For an existing user the photo is
        /// loaded with RetrieveImage before FillDados shows it, and the PIN and photo state are
        /// copied into the fields Salvar reads.
        /// </summary>
        public frmEditUser(GerenciadorOrientado.Business.Usuario usr)
        {
            InitializeComponent();

            if (usr == null)
            {
                m_User = new GerenciadorOrientado.Business.Usuario();
                NewPin();
            }
            else
            {
                this.Text = "Editar Usuário";
                m_User = usr;
                usr.RetrieveImage();
                m_PIN = usr.PIN;
                m_FotoTimestamp = usr.FotoTimestamp;
                m_FotoFeedback = usr.FotoFeedback;
            }
            
            FillDepartamentos();

            FillDados();
        }

        /// <summary>
        /// Proposes MAX(ID)+1 from USUARIOS as the PIN, for example 42 when the largest ID is 41.
        /// On an empty table MAX yields NULL, the text does not parse and the PIN starts at 1. The
        /// value is written to m_User as well, so m_User.PIN and m_PIN match.
        /// </summary>
        protected void NewPin()
        {
            if (!Int32.TryParse(BaseDados.ExecuteDataTable("SELECT MAX(ID)+1 FROM USUARIOS").Rows[0][0].ToString(), out m_PIN))
            {
                m_PIN = 1;
            }
            m_User.PIN = m_PIN;
        }
        
        /// <summary>
        /// Rebuilds the combo and both lookup maps from ListarDepartamentos in one pass, so combo
        /// position i holds the department whose ID is m_codDeparts[i]. BeginUpdate and EndUpdate
        /// avoid a redraw per item, and the first entry is selected when any exist. A duplicate
        /// department ID would make Dictionary.Add throw.
        /// </summary>
        private void FillDepartamentos()
        {
            cmbDepart.BeginUpdate();
            m_codDeparts.Clear();
            m_indexDeparts.Clear();
            cmbDepart.Items.Clear();
            foreach (GerenciadorOrientado.Business.Departamento dep in GerenciadorOrientado.Business.ListarDepartamentos.Listar())
            {
                m_codDeparts.Add(dep.ID);
                m_indexDeparts.Add(dep.ID, cmbDepart.Items.Count);
                cmbDepart.Items.Add(dep.Nome);
            }
            if (cmbDepart.Items.Count > 0)
                cmbDepart.SelectedIndex = 0;
            cmbDepart.EndUpdate();
        }

        /// <summary>
        /// Copies m_User into the controls and relies on FillDepartamentos having run first.
        /// Several assignments fire change handlers: setting txtPis mirrors the PIS into txtMat
        /// while the matricula box is unchecked, and setting the RFID decimal box fills the hex and
        /// simple boxes.
        /// </summary>
        private void FillDados()
        {
            // A record with an IdSecullum value gets its personal, photo and general groups
            // disabled and a suffix on the title, so only the access options stay editable.
            if (!string.IsNullOrWhiteSpace(m_User.IdSecullum))
            {
                groupBox4.Enabled = groupBox3.Enabled = groupBox1.Enabled = false;
                this.Text = this.Text + " [Importação Ponto Secullum]";
            }

            // A matricula equal to the PIS, or -1 for none, leaves the checkbox unchecked, so the
            // PIS assigned below is mirrored into txtMat. Otherwise the matricula is shown and the
            // box is checked, unless the matricula equals the PIN, in which case the PIS text
            // again replaces it.
            if (m_User.PIS == m_User.Matricula || m_User.Matricula == -1)
            {
                chkMatDiff.Checked = false;
            }
            else
            {
                txtMat.Text = m_User.Matricula.ToString();
                chkMatDiff.Checked = !(m_User.PIN == m_User.Matricula);
            }
            txtNome.Text = m_User.Nome;
            // Zero-padded to 12 digits, the same width txtPis_Leave applies; for example
            // 12345678900 is shown as 012345678900.
            txtPis.Text = m_User.PIS.ToString().PadLeft(12, '0');

            // The dictionary indexer needs the user's department to be one of the IDs just listed.
            cmbDepart.SelectedIndex = m_indexDeparts[m_User.Departamento];

            var rfid = m_User.Rfid;
            if (m_User.Rfid != 0) txtSpecialRfidDec.Text = rfid.ToString();
            else txtSpecialRfidDec.Text = "";
            // Resets the remembered mode before the combo is set, so a refused conversion in
            // cmbRfidType_SelectedIndexChanged reverts to simple mode. Values above 16777215
            // (0xFFFFFF, 24 bits) open in decimal mode because the simple view holds only the low
            // 24 bits.
            m_OldRfidTypeSelectedIndex = 0;
            if (rfid > 16777215)
                cmbRfidType.SelectedIndex = 1;
            else
                cmbRfidType.SelectedIndex = 0;

            txtAcCartao.Text = m_User.Barras;
            txtAcSenha.Text = txtAcConfSenha.Text = m_User.Senha;

            // A code of 0 or below shows as an empty box, matching Salvar, which saves an empty
            // box as code 0.
            if (m_User.Codigo > 0)
            {
                txtCodigo.Text = m_User.Codigo.ToString();
            }
            else
            {
                txtCodigo.Text = "";
            }

            // Clamps the stored privilege into the combo's range. With the two designer items, a
            // value of 5 selects index 1 and -1 selects index 0.
            if (m_User.Privilegio < 0)
                cmbPriv.SelectedIndex = 0;
            else if (m_User.Privilegio >= cmbPriv.Items.Count)
                cmbPriv.SelectedIndex = cmbPriv.Items.Count - 1;
            else
                cmbPriv.SelectedIndex = m_User.Privilegio;

            txtPesRg.Text = m_User.RG;
            txtPesCpf.Text = m_User.CPF;

            // Without a birth date the picker shows today and stays disabled. chkValidBirth
            // decides whether the picker value is used at all.
            if (m_User.Birth.HasValue)
            {
                chkValidBirth.Checked = true;
                dtpPesNasc.Value = m_User.Birth.Value;
            }
            else
            {
                dtpPesNasc.Value = DateTime.Today;
                chkValidBirth.Checked = false;
            }

            txtContTel.Text = m_User.Telefone;
            txtContEmail.Text = m_User.Email;

            pctFoto.Image = m_User.Foto;

            // Feedback is shown only for a photo that exists and has non-empty feedback. The text
            // OK shows the acceptance icon (pictureBox2); any other text shows the rejection icon
            // (pictureBox1), and clicking that icon displays the text.
            if (m_User.Foto != null && !string.IsNullOrEmpty(m_User.FotoFeedback))
            {
                if (m_User.FotoFeedback == "OK")
                {
                    pictureBox1.Visible = false;
                    pictureBox2.Visible = true;
                }
                else
                {
                    pictureBox1.Visible = true;
                    pictureBox2.Visible = false;
                }
            }
            else
            {
                pictureBox1.Visible = false;
                pictureBox2.Visible = false;
            }
            

            // Read-only count of the fingerprints stored for this user.
            txtNDig.Text = m_User.GetNumberOfDigitais().ToString();
        }

        /// <summary>
        /// Returns true when the form may close: either the controls, parsed into the types Salvar
        /// stores, match m_User field by field, or the user confirms discarding. Any field that
        /// fails to parse sets camposValidos to false, which forces the prompt.
        /// </summary>
        private bool ConfirmCancel()
        {
            bool camposValidos = true;
            long pis = 0;
            if (txtPis.Text.Length > 0)
            {
                if (!Int64.TryParse(txtPis.Text, out pis) || pis < 0)
                    camposValidos = false;
            }
            long mat;
            if (chkMatDiff.Checked)
            {
                if (!Int64.TryParse(txtMat.Text, out mat) || mat < 0)
                    camposValidos = false;
            }
            else
            {
                // Unchecked, Salvar stores the PIS as matricula; a new user has none (-1) yet.
                mat = this.User.Matricula == -1 ? -1 : pis;
            }
            int codigo = 0;
            if (txtCodigo.Text.Length > 0 && !Int32.TryParse(txtCodigo.Text, out codigo))
                camposValidos = false;
            if (txtAcSenha.Text != txtAcConfSenha.Text)
                camposValidos = false;
            else
            {
                int senha = 0;
                if (txtAcSenha.Text.Length > 0)
                {
                    if (!Int32.TryParse(txtAcSenha.Text, out senha) || senha < 0)
                        camposValidos = false;
                    else
                        txtAcSenha.Text = txtAcConfSenha.Text = txtAcSenha.Text.Trim();
                }
            }
            int priv = cmbPriv.SelectedIndex;
            int codigoDepto = -1;
            // With no departments there is no ID to compare, so the form counts as changed.
            // Otherwise the selected position is mapped back to its ID.
            if (m_codDeparts.Count < 1)
                camposValidos = false;
            else
                codigoDepto = m_codDeparts[cmbDepart.SelectedIndex];
            DateTime? birth = null;
            // A birth date of today or later counts as invalid, as in Salvar. With the box
            // unchecked, birth stays null and matches a user who has no date.
            if (chkValidBirth.Checked)
            {
                if (dtpPesNasc.Value >= DateTime.Today)
                    camposValidos = false;
                else
                    birth = dtpPesNasc.Value;
            }
            // Empty or unparseable decimal RFID text counts as 0, the same fallback Salvar uses,
            // so both read the same value.
            ulong parsedRfid = 0;
            try { parsedRfid = ulong.Parse(txtSpecialRfidDec.Text); } catch { }
            
            if (camposValidos &&
                m_User.Matricula == mat &&
                m_User.Senha == txtAcSenha.Text &&
                m_User.Privilegio == priv &&
                m_User.Departamento == codigoDepto &&
                m_User.Nome == txtNome.Text &&
                m_User.PIS == pis &&
                m_User.Barras == txtAcCartao.Text &&
                m_User.Rfid == parsedRfid &&
                m_User.RG == txtPesRg.Text &&
                m_User.CPF == txtPesCpf.Text &&
                m_User.Birth == birth &&
                m_User.Telefone == txtContTel.Text &&
                m_User.Email == txtContEmail.Text &&
                m_User.Codigo == codigo)
            {
                return true;
            }

            // Button2 (No) is the default, so pressing Enter keeps the changes and the form open.
            if (MessageBox.Show("Você tem certeza de que deseja descartar as alterações?", "BrileDex",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                == DialogResult.Yes)
                return true;

            return false;
        }

        /// <summary>
        /// Unchecking copies the PIS text into the matricula box, so the box shows what Salvar will
        /// store. Checking only enables editing.
        /// </summary>
        private void chkMatDiff_CheckedChanged(object sender, EventArgs e)
        {
            lblMat.Enabled = txtMat.Enabled = chkMatDiff.Checked;
            if (!chkMatDiff.Checked) txtMat.Text = txtPis.Text;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // The invalid-PIS icon is shown when the PIS text fails ValidatePIS, and the user may
            // still choose to save. Setting DialogResult to OK closes the modal form, and
            // FormClosing then runs ConfirmCancel against the just-saved m_User.
            if (pctInvalidPis.Visible) // Alerta o usuario que o número PIS é invalido
            {
                if (MessageBox.Show("O número PIS digitado é inválido. Deseja continuar assim mesmo?", "PIS inválido",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                    return;
            }

            if (Salvar())
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Validates the controls in a fixed order and stops at the first failure, returning false
        /// with the form left open. Only after all checks pass does it build a fresh Usuario from
        /// the controls and the photo fields and save it. m_User is replaced only when Save
        /// succeeds, so a failed attempt leaves the loaded record, and ConfirmCancel's baseline,
        /// unchanged.
        /// </summary>
        private bool Salvar()
        {
            // The PIN is checked for reuse only when it differs from the loaded record's PIN. This
            // check and the uniqueness checks below return false without showing a message of
            // their own here.
            if (m_User.PIN != m_PIN)
            {
                if (Usuario.CheckIsPinInUse(m_PIN))
                    return false;
            }

            // An empty PIS is stored as -1. Zero and negative values are rejected; for example
            // 000000000000 parses to 0 and fails.
            long pis = -1;
            if (txtPis.Text.Length > 0)
            {
                if (!Int64.TryParse(txtPis.Text, out pis) || pis <= 0)
                {
                    MessageBox.Show("O PIS deve ser um valor numérico positivo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }

            Int32 codigo = 0;
            // An empty code box means code 0; any text must parse to a non-negative int.
            if (txtCodigo.Text != "" && (!Int32.TryParse(txtCodigo.Text, out codigo) || codigo < 0))
            {
                MessageBox.Show("O código deve ser um valor numérico positivo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            long mat;
            // Unchecked, the matricula follows the PIS, including -1 when the PIS is empty.
            // Checked, it must parse to a value above 0.
            if (chkMatDiff.Checked)
            {
                if (!Int64.TryParse(txtMat.Text, out mat) || mat <= 0)
                {
                    MessageBox.Show("A matrícula deve ser um valor numérico não-negativo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            else
            {
                mat = pis;
            }
            // Only a matricula that differs from the loaded one is checked for use by another
            // record.
            if (m_User.Matricula != mat)
            {
                if (Usuario.CheckIsMatInUse(mat))
                    return false;
            }

            // Card, RFID and code are checked against the database with this PIN; the code is
            // checked only when it is above 0.
            if (Usuario.CheckIsCardInUseByPin(m_PIN, txtAcCartao.Text, true))
                return false;

            // Empty or unparseable decimal RFID text is saved as 0.
            ulong parsedRfid = 0;
            try { parsedRfid = ulong.Parse(txtSpecialRfidDec.Text); } catch { }
            if (Usuario.CheckIsRFIDInUseByPin(m_PIN, parsedRfid, true))
                return false;

            if (codigo > 0 && Usuario.CheckIsCodigoInUseByPin(m_PIN, codigo, true))
                return false;

            if (txtAcSenha.Text != txtAcConfSenha.Text)
            {
                MessageBox.Show("As senhas não conferem. Por favor, digite-as novamente.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else
            {
                // A password is accepted only together with a code above 0. It must be at most 6
                // characters and parse to a non-negative int: 123456 passes, while 1234567 or abc
                // fail.
                int senha = 0;
                if (txtAcSenha.Text.Length > 0)
                {
                    if (codigo <= 0)
                    {
                        MessageBox.Show("Para cadastrar senha é necessario um código.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    if (txtAcSenha.Text.Length > 6 || !Int32.TryParse(txtAcSenha.Text, out senha) || senha < 0)
                    {
                        MessageBox.Show("A senha deve ser um número não-negativo com até 6 algarismos.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    txtAcSenha.Text = txtAcConfSenha.Text = txtAcSenha.Text.Trim();
                }
            }

            int priv = cmbPriv.SelectedIndex;
            // Indexes the lookup directly, so at least one department must be listed and selected.
            int codigoDepto = m_codDeparts[cmbDepart.SelectedIndex];

            DateTime? dataNasc;
            // Same rule as ConfirmCancel: a checked date must be before today, and an unchecked
            // box stores no date.
            if (chkValidBirth.Checked)
            {
                if (dtpPesNasc.Value >= DateTime.Today)
                {
                    MessageBox.Show("A data de nascimento não é válida!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else
                {
                    dataNasc = dtpPesNasc.Value;
                }
            }
            else
            {
                dataNasc = null;
            }

            // A new object is filled instead of m_User. It carries over IdSecullum, which has no
            // control, and takes the photo from the picture box.
            GerenciadorOrientado.Business.Usuario usr = new Usuario();
            usr.PIN = m_PIN;
            usr.PIS = pis;
            usr.Matricula = mat;
            usr.Senha = txtAcSenha.Text;
            usr.Privilegio = priv;
            usr.Departamento = codigoDepto;
            usr.Nome = txtNome.Text;
            usr.Codigo = codigo;
            usr.Barras = txtAcCartao.Text;
            usr.Rfid = parsedRfid;
            usr.RG = txtPesRg.Text;
            usr.CPF = txtPesCpf.Text;
            usr.Birth = dataNasc;
            usr.Telefone = txtContTel.Text;
            usr.Email = txtContEmail.Text;
            usr.Foto = pctFoto.Image;
            usr.FotoTimestamp = m_FotoTimestamp;
            usr.FotoFeedback = m_FotoFeedback;
            usr.IdSecullum = m_User.IdSecullum;

            if (usr.Save())
            {
                m_User = usr;
                return true;
            }
            MessageBox.Show("Não foi possível salvar as alterações. Por favor, entre em contato com seu fornecedor.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Closing with Cancel still passes through FormClosing, so ConfirmCancel may keep the form
        /// open.
        /// </summary>
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void chkValidBirth_CheckedChanged(object sender, EventArgs e)
        {
            dtpPesNasc.Enabled = chkValidBirth.Checked;
        }

        /// <summary>
        /// An empty name on m_User marks a record that has not been saved. After the user agrees,
        /// Salvar must succeed before the fingerprint window opens. That window is modeless and
        /// receives m_User, which after a save is the stored instance.
        /// </summary>
        private void btnCadastrarUsb_Click(object sender, EventArgs e)
        {
            if (m_User.Nome.Length <= 0)
            {
                if (MessageBox.Show("Para cadastrar a digital é preciso que os dados do novo usuário sejam gravados. Deseja continuar e criar um usuário com os dados inseridos?",
                    "Salvar usuário?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (!Salvar())
                        return;
                }
                else
                {
                    return;
                }
            }
            frmDigitalUsuario UsbRegister = new frmDigitalUsuario(this.m_User);
            UsbRegister.Show();
        }

        private void frmEditUser_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches the form from any control and closes it with
            // Cancel through the same FormClosing check.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
        }
        
        private void frmEditUser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close keeps the dialog open when ConfirmCancel returns false.
            e.Cancel = !ConfirmCancel();
        }

        /// <summary>
        /// Capture is enabled only after the preview starts. Ligar stays disabled until a capture
        /// closes the camera.
        /// </summary>
        private void btnLigar_Click(object sender, EventArgs e)
        {
            if (InitCamera(pctFoto))
            {
                btnLigar.Enabled = false;
                btnCapturar.Enabled = true;
            }
            else
                btnCapturar.Enabled = false;
        }

        /// <summary>
        /// Copies a frame with GrabImage, scales it to a 320x240 thumbnail and stamps the change
        /// time in Unix seconds cast to int. Feedback is cleared because no device has judged the
        /// new photo. A failed grab clears the photo too. The camera is closed after each capture,
        /// so Ligar must be pressed again for another shot.
        /// </summary>
        private void btnCapturar_Click(object sender, EventArgs e)
        {
            Image image = GrabImage();

            if (image != null)
            {
                pctFoto.Image = image.GetThumbnailImage(320, 240, null, IntPtr.Zero);
                m_FotoTimestamp = (int)new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
                m_FotoFeedback = null;
            }
            else
            {
                pctFoto.Image = null;
                m_FotoTimestamp = null;
                m_FotoFeedback = null;
            }

            CloseCamera();

            btnLigar.Enabled = true;
            btnCapturar.Enabled = false;

            pictureBox1.Visible = false;
            pictureBox2.Visible = false;
        }

        /// <summary>
        /// Clearing the photo also clears its timestamp and feedback, so Salvar stores no leftover
        /// photo state.
        /// </summary>
        private void btnLimpar_Click(object sender, EventArgs e)
        {
            pctFoto.Image = null;
            m_FotoTimestamp = null;
            m_FotoFeedback = null;

            pictureBox1.Visible = false;
            pictureBox2.Visible = false;
        }

        /// <summary>
        /// Loaded images are shrunk to the same 320x240 thumbnail as captures. A load error, such
        /// as an unreadable file, is reported and leaves the current photo unchanged.
        /// </summary>
        private void btnCarregar_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpenFile = new OpenFileDialog();
            dlgOpenFile.Filter = "Arquivos de imagens (*.bmp *.jpg *.png *.gif)|*.bmp;*.jpg;*.png;*.gif";
            if (dlgOpenFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Image image = Image.FromFile(dlgOpenFile.FileName);
                    pctFoto.Image = image.GetThumbnailImage(320, 240, null, IntPtr.Zero);
                    m_FotoTimestamp = (int)new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
                    m_FotoFeedback = null;

                    pictureBox1.Visible = false;
                    pictureBox2.Visible = false;
                }
                catch
                {
                    MessageBox.Show("Não foi possível carregar a foto!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Creates the preview as a visible child window covering ctrl, connects capture driver
        /// index 0 and starts the preview. The result is false only if a call throws, since the
        /// native return values are not read. The SetWindowPos flags keep position and z-order and
        /// apply ctrl's size.
        /// </summary>
        public bool InitCamera(Control ctrl)
        {
            bool result = true;
            try
            {
                m_hCapWindow = capCreateCaptureWindowA("WEBCAM", WS_VISIBLE | WS_CHILD, 0, 0, ctrl.Width, ctrl.Height, ctrl.Handle, 0);
                SendMessage(m_hCapWindow, WM_CAP_DRIVER_CONNECT, 0, 0);
                SendMessage(m_hCapWindow, WM_CAP_SET_SCALE, 0x42, 0);
                SendMessage(m_hCapWindow, WM_CAP_SET_PREVIEWRATE, 0x42, 0);
                SendMessage(m_hCapWindow, WM_CAP_SET_PREVIEW, 0x42, 0);
                SetWindowPos(m_hCapWindow, HWND_BOTTOM, 0, 0, ctrl.Width, ctrl.Height, SWP_NOMOVE | SWP_NOZORDER);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao conectar WebCam!\r\nDetalhes: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// WM_CAP_EDIT_COPY puts the current frame on the Windows clipboard, replacing its
        /// contents, and the bitmap is read back from there. Null is returned when no bitmap is
        /// present or an exception occurred.
        /// </summary>
        private Image GrabImage()
        {
            try
            {
                SendMessage(m_hCapWindow, WM_CAP_EDIT_COPY, 0, 0);
                IDataObject data;
                data = Clipboard.GetDataObject();
                if (data.GetDataPresent(typeof(System.Drawing.Bitmap)))
                {
                    return (Image)(data.GetData(typeof(System.Drawing.Bitmap)));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao capturar imagem!\r\nDetalhes: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return null;
        }

        /// <summary>
        /// Disconnects the driver and destroys the preview window. m_hCapWindow keeps the old
        /// handle value until InitCamera assigns a new one.
        /// </summary>
        private bool CloseCamera()
        {
            bool result = true;
            try
            {
                SendMessage(m_hCapWindow, WM_CAP_DRIVER_DISCONNECT, 0, 0);
                DestroyWindow(m_hCapWindow);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao desconectar câmeraDetalhes: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                result = false;
            }
            return result;
        }

        private void lnkCadastroDep_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Requires the department-management permission. After the department editor closes,
            // the list is rebuilt. The current selection is saved as an ID first because positions
            // may shift, and it is restored only if that ID still exists; otherwise
            // FillDepartamentos leaves the first entry selected.
            if (!Principal.Manager.AllowManageDepartments)
            {
                MessageBox.Show("Você atualmente não tem permissão para fazer essa ação.", "Privilégio de acesso insuficiente", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            frm_Cadastro_Departamentos frm = new frm_Cadastro_Departamentos();
            frm.ShowDialog();
            frm.Dispose();

            if (cmbDepart.SelectedIndex >= 0)
            {
                int codDepto = m_codDeparts[cmbDepart.SelectedIndex];
                FillDepartamentos();
                if (m_indexDeparts.ContainsKey(codDepto))
                    cmbDepart.SelectedIndex = m_indexDeparts[codDepto];
            }
        }

        /// <summary>
        /// Shared KeyPress handler for the text boxes. Enter is swallowed and focus moves to the
        /// next tab stop, searching nested containers, without wrapping past the last control.
        /// </summary>
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
                return;
            // Send Enter as Tab
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                this.SelectNextControl(ctrl, true, true, true, false);
            }
        }

        private void txtPis_TextChanged(object sender, EventArgs e)
        {
            // Shows exactly one of the two PIS icons, based on ValidatePIS, and mirrors the text
            // into txtMat while the matricula follows the PIS.
            pctInvalidPis.Visible = !(pctValidPis.Visible = ValidatePIS(txtPis.Text));
            if (!chkMatDiff.Checked)
            {
                txtMat.Text = txtPis.Text;
            }
        }

        /// <summary>
        /// Checks the PIS check digit. The text needs at least 11 characters and must parse as an
        /// unsigned number of at most 11 digits once leading zeros are dropped; it is then padded
        /// back to 11. The first ten digits are weighted 3,2,9,8,7,6,5,4,3,2, and 11 minus the sum
        /// mod 11, with 10 or 11 turned into 0, must equal the last digit.
        /// </summary>
        private bool ValidatePIS(string pis)
        {
            if (pis == null || pis.Length < 11) return false;
            ulong u;
            if (!ulong.TryParse(pis, out u)) return false;
            // Round-tripping through ulong drops leading zeros, so 012345678900 is accepted as
            // 12345678900, while 12 significant digits fail the length check below.
            pis = u.ToString();
            if (pis.Length > 11) return false;
            pis = pis.PadLeft(11, '0');

            int[] pesos = { 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int somaPis = 0;
            for (int i = 0; i < pesos.Length; i++)
            {
                char c = pis[i];
                if (c < '0' || c > '9')
                {
                    return false;
                }
                somaPis += (c - '0') * pesos[i];
            }
            // Worked example for 12345678900: the weighted sum of 1234567890 is
            // 3+4+27+32+35+36+35+32+27+0 = 231, and 231 mod 11 = 0. Then 11 - 0 = 11 becomes 0,
            // which equals the last digit 0.
            somaPis = 11 - (somaPis % 11);
            if (somaPis >= 10) somaPis = 0;
            int d11 = pis[10] - '0';
            return (d11 == somaPis);
        }

        private void btnBindDevs_Click(object sender, EventArgs e)
        {
            // A PIN with no stored row marks an unsaved record, which is saved before binding devices.
            if (Usuario.GetByCod(m_User.PIN) == null)
            {
                if (MessageBox.Show("Para cadastrar a digital é preciso que os dados do novo usuário sejam gravados. Deseja continuar e criar um usuário com os dados inseridos?",
                    "Salvar usuário?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (!Salvar())
                        return;
                }
                else
                {
                    return;
                }
            }
            // The binding window receives m_User, which after a save above is the stored record.
            frmBindUserDev frmBind = new frmBindUserDev();
            frmBind.User = m_User;
            frmBind.ShowDialog();
            frmBind.Dispose();
        }

        private void picUp_Click(object sender, EventArgs e)
        {
            // Sends the user as held in m_User, not the unsaved controls, to each device bound in
            // USEREQUIP. Each device is handled on its own: a failure appends a line to result and
            // the loop moves on, and the summary box shows every line. The icon follows ok as the
            // last device handled left it.
            if (MessageBox.Show("Deseja atualizar os dados nos equipamentos vinculados a este usuário?",
                "Enviar para equipamentos", MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
                return;

            bool ok = false;
            string result = "";

            // The PIN is the user key in USEREQUIP; with no bound rows there is nothing to send.
            DataTable devs = BaseDados.ExecuteDataTable("SELECT EQUIPAMENTO FROM USEREQUIP WHERE ID=" + m_User.PIN.ToString());
            if (devs.Rows.Count == 0)
            {
                MessageBox.Show("Para utilizar esta função, vincule o funcionario a um equipamento.",
                    "Enviar para equipamentos", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            foreach (DataRow linha in devs.Rows)
            {
                Equipamento equip = Equipamento.GetByCod((int)linha[0]);
                try
                {
                    RepCid.ErrosRep lastErr;
                    // Connect failures are explained by error code: device not ready, bad
                    // credentials, or any other connection failure.
                    if (!equip.Connect(false, out lastErr))
                    {
                        if (lastErr == RepCid.ErrosRep.RESPERR_EQUIP_NOT_READY)
                            result += String.Format("Erro na conexão com '{0}'. O equipamento não está ocioso.\r\n", equip.Name);
                        else if (lastErr == RepCid.ErrosRep.RESPERR_INVALID_CREDENTIALS)
                            result += String.Format("Falha na autenticação com '{0}'. Verifique a chave de comunicação.\r\n", equip.Name);
                        else
                            result += String.Format("Falha na conexão com '{0}', verifique os parâmetros e tente novamente.\r\n", equip.Name);
                        continue;
                    }
                    RepCid rep = equip.RepCid;
                    // Models matched by this name check take a write keyed by CPF or PIS; all
                    // other models go to the PIS-keyed path below.
                    if (rep.Modelo.Contains("iDClass"))
                    {
                        // The two facial model values key users by CPF, and only the full facial
                        // model also receives the photo. Other models in this branch use the PIS
                        // as key.
                        bool hasCpf = equip.Model == Equipamento.EquipModels.IdClassFacialLite || equip.Model == Equipamento.EquipModels.IdClassFacial;
                        var hasFace = equip.Model == Equipamento.EquipModels.IdClassFacial;

                        var cpf = this.User.PIS;
                        // When the model needs a CPF and the CPF text is not numeric, cpf becomes
                        // 0 and no user write is made on that device, which then counts as failed.
                        if (hasCpf && !Int64.TryParse(this.User.CPF, out cpf))
                        {
                            cpf = 0;
                        }
                        ok = false;

                        // No write happens unless the key is positive, so an empty PIS (-1) on a
                        // PIS-keyed model also ends as a failure line.
                        if (cpf > 0)
                        {
                            if (hasFace)
                            {
                                User.RetrieveImage();
                                // Feedback is written back only when a photo exists and the stored
                                // feedback is empty or OK, so an earlier rejection text is kept. A
                                // valid result stores OK; otherwise the device's message is
                                // stored.
                                var updateFeedback = !string.IsNullOrEmpty(User.FotoBase64) &&
                                    (string.IsNullOrEmpty(User.FotoFeedback) || User.FotoFeedback == "OK");

                                string fotoFeedback;
                                bool valid;

                                // The Rfid value is narrowed to its low 32 bits, for example
                                // 0x100000005 becomes 5. A missing photo timestamp is sent as 0.
                                rep.iDClassFacial_GravarUsuario(
                                    cpf,
                                    this.User.Nome,
                                    this.User.Codigo,
                                    this.User.Senha,
                                    this.User.Matricula,
                                    (uint)this.User.Rfid,
                                    this.User.Privilegio,
                                    User.FotoBase64,
                                    (uint)(User.FotoTimestamp ?? 0),
                                    true,
                                    out fotoFeedback,
                                    out ok,
                                    out valid
                                );
                                if (updateFeedback)
                                {
                                    User.UpdatePhotoFeedback(valid ? "OK" : fotoFeedback);
                                }
                            }
                            else
                            {
                                // This variant takes the fingerprint templates together with the
                                // user in a single call.
                                Business.UserFingerprints dig = new Business.UserFingerprints();
                                dig.LoadUser(User.PIN);
                                rep.iDClass_GravarUsuario(
                                    cpf,
                                    User.Nome,
                                    0,
                                    User.Codigo,
                                    User.Senha,
                                    User.Barras,
                                    unchecked((uint)User.Rfid),
                                    User.Privilegio,
                                    dig.Templates(),
                                    out ok
                                );
                            }
                        }
                        if (!ok)
                        {
                            result += string.Format("Equipamento {0}: Erro exportando dados.\r\n", equip.Name);
                            equip.Disconnect();
                            continue;
                        }
                        result += string.Format("Equipamento {0}: Dados exportados com sucesso.\r\n", equip.Name);
                    }
                    else
                    {
                        // PIS-keyed models get the user record first. Only after that succeeds are
                        // the stored templates replaced: all are erased, then each Base64 template
                        // is decoded and written, with a line added for each one that fails.
                        rep.GravarUsuario(User.PIS, User.Nome, User.Codigo, User.Senha, User.Barras,
                            unchecked((uint)User.Rfid), User.Privilegio, out ok);
                        if (!ok)
                        {
                            result += string.Format("Equipamento {0}: Erro exportando dados.\r\n", equip.Name);
                            equip.Disconnect();
                            continue;
                        }
                        result += string.Format("Equipamento {0}: Dados exportados com sucesso.\r\n", equip.Name);

                        Business.UserFingerprints dig = new Business.UserFingerprints();
                        dig.LoadUser(User.PIN);
                        rep.ApagarTemplatesUsuario(User.PIS, out ok);
                        foreach (Business.Fingerprint digital in dig)
                        {
                            rep.GravarTemplateUsuario(User.PIS, Convert.FromBase64String(digital.Template), out ok);
                            if (!ok)
                                result += string.Format("Equipamento {0}: Erro gravando digital.\r\n", equip.Name);
                        }
                    }
                    // After a successful export the binding row is deleted and inserted again,
                    // leaving one row for this user and device.
                    BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=" + User.PIN.ToString() + " AND EQUIPAMENTO=" + equip.Codigo.ToString());
                    BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) values (" + User.PIN.ToString() + ", " + equip.Codigo.ToString() + ")");
                    equip.Disconnect();
                }
                catch (Exception ex)
                {
                    // An exception is added to the summary and logged, and the device is
                    // disconnected before the next one.
                    result += string.Format("Erro inesperado transferindo dados para equipamento {0}: {1}", equip.Name, ex.Message);
                    BaseDados.gravaLog(ex.Message, true);
                    equip.Disconnect();
                }
            }
            MessageBox.Show(result, "Enviar funcionário", MessageBoxButtons.OK, ok ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        private void txtPis_Leave(object sender, EventArgs e)
        {
            // Pads a shorter non-empty PIS with zeros to 12 digits when focus leaves; for example
            // 12345678900 becomes 012345678900. The change fires txtPis_TextChanged again, and
            // ValidatePIS ignores the added zeros.
            if (txtPis.Text.Length > 0 && txtPis.Text.Length < 12)
            {
                txtPis.Text = txtPis.Text.PadLeft(12, '0');
            }
        }

        /// <summary>
        /// Mode selected before the current change, used to undo a refused switch to simple mode.
        /// </summary>
        private int m_OldRfidTypeSelectedIndex = 0;

        /// <summary>
        /// Shows one of the three overlapping RFID boxes: index 0 simple, 1 decimal, 2 hex. The
        /// decimal box holds the value Salvar reads in every mode. Switching to simple mode with a
        /// value above 24 bits asks first; on refusal the old mode is restored, which runs this
        /// handler again for that mode.
        /// </summary>
        private void cmbRfidType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ulong parsedRfid = 0;
            try { parsedRfid = ulong.Parse(txtSpecialRfidDec.Text); } catch { }

            if (cmbRfidType.SelectedIndex == 0)
            {
                if (parsedRfid > 16777215)
                {
                    if (MessageBox.Show("O número atual não pode ser convertido para o modo simples. Deseja continuar (o número será alterado)?",
                        "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                    {
                        cmbRfidType.SelectedIndex = m_OldRfidTypeSelectedIndex;
                        return;
                    }
                    // Keeps the low 24 bits; for example 16777217 (0x1000001) becomes 1. Writing
                    // the decimal box refreshes the other two boxes.
                    parsedRfid = (parsedRfid & 16777215);
                    txtSpecialRfidDec.Text = parsedRfid.ToString();
                }
                txtRFID.Visible = true;
                txtSpecialRfidDec.Visible = false;
                txtSpecialRfidHex.Visible = false;
            }
            else if (cmbRfidType.SelectedIndex == 1)
            {
                txtRFID.Visible = false;
                txtSpecialRfidDec.Visible = true;
                txtSpecialRfidHex.Visible = false;
            }
            else
            {
                txtRFID.Visible = false;
                txtSpecialRfidDec.Visible = false;
                txtSpecialRfidHex.Visible = true;
            }
            m_OldRfidTypeSelectedIndex = cmbRfidType.SelectedIndex;
        }

        /// <summary>
        /// Set while one RFID box updates the others, so their TextChanged handlers return at once
        /// instead of feeding the value back.
        /// </summary>
        private bool m_UpdatingRfid = false;

        /// <summary>
        /// Converts the masked simple text to the stored number, or 0 when conversion fails. It
        /// then writes the decimal view and an 8-digit hex view, for example 255 as 000000FF.
        /// </summary>
        private void txtRFID_TextChanged(object sender, EventArgs e)
        {
            if (m_UpdatingRfid)
                return;
            ulong parsedRfid = 0;
            try { parsedRfid = BriledexUtil.ConvertRfidToRep(txtRFID.Text); } catch { }

            m_UpdatingRfid = true;
            txtSpecialRfidDec.Text = parsedRfid.ToString();
            txtSpecialRfidHex.Text = parsedRfid.ToString("X").PadLeft(8, '0');
            m_UpdatingRfid = false;
        }

        /// <summary>
        /// Parses the decimal text, giving 0 when empty or invalid. It writes the full value as hex
        /// but passes only the low 24 bits to the simple box.
        /// </summary>
        private void txtSpecialRfidDec_TextChanged(object sender, EventArgs e)
        {
            if (m_UpdatingRfid)
                return;

            ulong parsedRfid = 0;
            try { parsedRfid = ulong.Parse(txtSpecialRfidDec.Text); } catch { }

            ulong rfid = parsedRfid & 16777215;

            m_UpdatingRfid = true;
            txtSpecialRfidHex.Text = parsedRfid.ToString("X").PadLeft(8, '0');
            txtRFID.Text = BriledexUtil.ConvertRfidToUser(rfid);
            m_UpdatingRfid = false;
        }

        /// <summary>
        /// Same as the decimal handler but parses hex; for example FF puts 255 in the decimal box.
        /// </summary>
        private void txtSpecialRfidHex_TextChanged(object sender, EventArgs e)
        {
            if (m_UpdatingRfid)
                return;

            ulong parsedRfid = 0;
            try { parsedRfid = ulong.Parse(txtSpecialRfidHex.Text, System.Globalization.NumberStyles.HexNumber); } catch { }

            ulong rfid = parsedRfid & 16777215;

            m_UpdatingRfid = true;
            txtSpecialRfidDec.Text = parsedRfid.ToString();
            txtRFID.Text = BriledexUtil.ConvertRfidToUser(rfid);
            m_UpdatingRfid = false;
        }

        /// <summary>
        /// Shows the stored rejection text for the current photo.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            MessageBox.Show(m_FotoFeedback, "Feedback do cadastro facial",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Highlights the rejection icon while the pointer is over it, marking it as clickable.
        /// </summary>
        public void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            pictureBox1.BackColor = Color.Blue;
        }

        public void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            pictureBox1.BackColor = System.Drawing.SystemColors.Control;
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container owns the three tooltips, so disposing it releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.LinkLabel lnkCadastroDep;
        private System.Windows.Forms.Button btnCarregar;
        private System.Windows.Forms.Button btnLimpar;
        private System.Windows.Forms.Button btnCapturar;
        private System.Windows.Forms.Button btnLigar;
        private System.Windows.Forms.PictureBox pctFoto;
        private System.Windows.Forms.CheckBox chkValidBirth;
        private System.Windows.Forms.ComboBox cmbPriv;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtAcCartao;
        private System.Windows.Forms.TextBox txtPesCpf;
        private System.Windows.Forms.TextBox txtNome;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txtMat;
        private System.Windows.Forms.TextBox txtPesRg;
        private System.Windows.Forms.TextBox txtAcSenha;
        private System.Windows.Forms.CheckBox chkMatDiff;
        private System.Windows.Forms.Label lblNome;
        private System.Windows.Forms.ComboBox cmbDepart;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtNDig;
        private System.Windows.Forms.TextBox txtContEmail;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAcConfSenha;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label lblMat;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtContTel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.DateTimePicker dtpPesNasc;
        private System.Windows.Forms.Button btnCadastrarUsb;
        private System.Windows.Forms.Button btnSalvar;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.TextBox txtPis;
        private System.Windows.Forms.Label lblPis;
        /// <summary>
        /// Both PIS icons sit at the same spot; txtPis_TextChanged shows one at a time.
        /// </summary>
        private System.Windows.Forms.PictureBox pctValidPis;
        private System.Windows.Forms.PictureBox pctInvalidPis;
        private System.Windows.Forms.Button btnBindDevs;
        private System.Windows.Forms.TextBox txtCodigo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox picUp;
        private System.Windows.Forms.MaskedTextBox txtRFID;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ToolTip toolTip3;
        private System.Windows.Forms.TextBox txtSpecialRfidDec;
        private System.Windows.Forms.ComboBox cmbRfidType;
        private System.Windows.Forms.TextBox txtSpecialRfidHex;
        /// <summary>
        /// Photo feedback icons sharing one spot: pictureBox1 is the rejection icon and pictureBox2
        /// the acceptance icon.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;

        /// <summary>
        /// Designer layout that other code depends on. cmbPriv's item order is the stored privilege
        /// value and cmbRfidType's order is the mode index. The three RFID boxes overlap, txtMat
        /// and dtpPesNasc start disabled, and KeyPreview lets Escape reach the form. btnSalvar and
        /// btnCancelar are the Accept and Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditUser));
            this.lnkCadastroDep = new System.Windows.Forms.LinkLabel();
            this.btnCarregar = new System.Windows.Forms.Button();
            this.btnLimpar = new System.Windows.Forms.Button();
            this.btnCapturar = new System.Windows.Forms.Button();
            this.btnLigar = new System.Windows.Forms.Button();
            this.chkValidBirth = new System.Windows.Forms.CheckBox();
            this.cmbPriv = new System.Windows.Forms.ComboBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.txtAcCartao = new System.Windows.Forms.TextBox();
            this.txtPesCpf = new System.Windows.Forms.TextBox();
            this.txtNome = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txtMat = new System.Windows.Forms.TextBox();
            this.txtPesRg = new System.Windows.Forms.TextBox();
            this.txtAcSenha = new System.Windows.Forms.TextBox();
            this.chkMatDiff = new System.Windows.Forms.CheckBox();
            this.lblNome = new System.Windows.Forms.Label();
            this.cmbDepart = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.txtNDig = new System.Windows.Forms.TextBox();
            this.txtContEmail = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAcConfSenha = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.lblMat = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.txtContTel = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pctInvalidPis = new System.Windows.Forms.PictureBox();
            this.pctValidPis = new System.Windows.Forms.PictureBox();
            this.txtPis = new System.Windows.Forms.TextBox();
            this.lblPis = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cmbRfidType = new System.Windows.Forms.ComboBox();
            this.txtSpecialRfidDec = new System.Windows.Forms.TextBox();
            this.txtRFID = new System.Windows.Forms.MaskedTextBox();
            this.txtCodigo = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSpecialRfidHex = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.pctFoto = new System.Windows.Forms.PictureBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.dtpPesNasc = new System.Windows.Forms.DateTimePicker();
            this.btnCadastrarUsb = new System.Windows.Forms.Button();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.btnBindDevs = new System.Windows.Forms.Button();
            this.picUp = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip3 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctInvalidPis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctValidPis)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctFoto)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // lnkCadastroDep
            // 
            this.lnkCadastroDep.BackColor = System.Drawing.Color.Transparent;
            this.lnkCadastroDep.Location = new System.Drawing.Point(46, 97);
            this.lnkCadastroDep.Name = "lnkCadastroDep";
            this.lnkCadastroDep.Size = new System.Drawing.Size(189, 13);
            this.lnkCadastroDep.TabIndex = 4;
            this.lnkCadastroDep.TabStop = true;
            this.lnkCadastroDep.Text = "--> Cadastro de Departamentos";
            this.lnkCadastroDep.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkCadastroDep.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCadastroDep_LinkClicked);
            // 
            // btnCarregar
            // 
            this.btnCarregar.Location = new System.Drawing.Point(122, 180);
            this.btnCarregar.Name = "btnCarregar";
            this.btnCarregar.Size = new System.Drawing.Size(69, 21);
            this.btnCarregar.TabIndex = 3;
            this.btnCarregar.Text = "Carregar...";
            this.btnCarregar.UseVisualStyleBackColor = true;
            this.btnCarregar.Click += new System.EventHandler(this.btnCarregar_Click);
            // 
            // btnLimpar
            // 
            this.btnLimpar.Location = new System.Drawing.Point(49, 180);
            this.btnLimpar.Name = "btnLimpar";
            this.btnLimpar.Size = new System.Drawing.Size(69, 21);
            this.btnLimpar.TabIndex = 2;
            this.btnLimpar.Text = "Limpar";
            this.btnLimpar.UseVisualStyleBackColor = true;
            this.btnLimpar.Click += new System.EventHandler(this.btnLimpar_Click);
            // 
            // btnCapturar
            // 
            this.btnCapturar.Enabled = false;
            this.btnCapturar.Location = new System.Drawing.Point(122, 157);
            this.btnCapturar.Name = "btnCapturar";
            this.btnCapturar.Size = new System.Drawing.Size(69, 21);
            this.btnCapturar.TabIndex = 1;
            this.btnCapturar.Text = "Capturar";
            this.btnCapturar.UseVisualStyleBackColor = true;
            this.btnCapturar.Click += new System.EventHandler(this.btnCapturar_Click);
            // 
            // btnLigar
            // 
            this.btnLigar.Location = new System.Drawing.Point(49, 157);
            this.btnLigar.Name = "btnLigar";
            this.btnLigar.Size = new System.Drawing.Size(69, 21);
            this.btnLigar.TabIndex = 0;
            this.btnLigar.Text = "Ligar";
            this.btnLigar.UseVisualStyleBackColor = true;
            this.btnLigar.Click += new System.EventHandler(this.btnLigar_Click);
            // 
            // chkValidBirth
            // 
            this.chkValidBirth.AutoSize = true;
            this.chkValidBirth.Location = new System.Drawing.Point(120, 114);
            this.chkValidBirth.Name = "chkValidBirth";
            this.chkValidBirth.Size = new System.Drawing.Size(15, 14);
            this.chkValidBirth.TabIndex = 4;
            this.chkValidBirth.UseVisualStyleBackColor = true;
            this.chkValidBirth.CheckedChanged += new System.EventHandler(this.chkValidBirth_CheckedChanged);
            // 
            // cmbPriv
            // 
            this.cmbPriv.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPriv.FormattingEnabled = true;
            this.cmbPriv.Items.AddRange(new object[] {
            "Usuário",
            "Administrador"});
            this.cmbPriv.Location = new System.Drawing.Point(108, 130);
            this.cmbPriv.Name = "cmbPriv";
            this.cmbPriv.Size = new System.Drawing.Size(119, 21);
            this.cmbPriv.TabIndex = 7;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.Location = new System.Drawing.Point(7, 114);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(105, 13);
            this.label26.TabIndex = 150;
            this.label26.Text = "Data de nascimento:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.BackColor = System.Drawing.Color.Transparent;
            this.label24.Location = new System.Drawing.Point(3, 133);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(52, 13);
            this.label24.TabIndex = 122;
            this.label24.Text = "Privilégio:";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.BackColor = System.Drawing.Color.Transparent;
            this.label18.Location = new System.Drawing.Point(7, 45);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(30, 13);
            this.label18.TabIndex = 151;
            this.label18.Text = "CPF:";
            // 
            // txtAcCartao
            // 
            this.txtAcCartao.Location = new System.Drawing.Point(108, 37);
            this.txtAcCartao.MaxLength = 16;
            this.txtAcCartao.Name = "txtAcCartao";
            this.txtAcCartao.Size = new System.Drawing.Size(119, 20);
            this.txtAcCartao.TabIndex = 3;
            this.txtAcCartao.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // txtPesCpf
            // 
            this.txtPesCpf.Location = new System.Drawing.Point(83, 42);
            this.txtPesCpf.MaxLength = 11;
            this.txtPesCpf.Name = "txtPesCpf";
            this.txtPesCpf.Size = new System.Drawing.Size(152, 20);
            this.txtPesCpf.TabIndex = 1;
            this.txtPesCpf.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // txtNome
            // 
            this.txtNome.Location = new System.Drawing.Point(83, 21);
            this.txtNome.MaxLength = 52;
            this.txtNome.Name = "txtNome";
            this.txtNome.Size = new System.Drawing.Size(152, 20);
            this.txtNome.TabIndex = 1;
            this.txtNome.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.Location = new System.Drawing.Point(7, 22);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(26, 13);
            this.label17.TabIndex = 149;
            this.label17.Text = "RG:";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.Location = new System.Drawing.Point(3, 40);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(40, 13);
            this.label21.TabIndex = 139;
            this.label21.Text = "Barras:";
            // 
            // txtMat
            // 
            this.txtMat.Enabled = false;
            this.txtMat.Location = new System.Drawing.Point(96, 148);
            this.txtMat.MaxLength = 16;
            this.txtMat.Name = "txtMat";
            this.txtMat.Size = new System.Drawing.Size(139, 20);
            this.txtMat.TabIndex = 6;
            this.txtMat.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // txtPesRg
            // 
            this.txtPesRg.Location = new System.Drawing.Point(83, 19);
            this.txtPesRg.MaxLength = 11;
            this.txtPesRg.Name = "txtPesRg";
            this.txtPesRg.Size = new System.Drawing.Size(152, 20);
            this.txtPesRg.TabIndex = 0;
            this.txtPesRg.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // txtAcSenha
            // 
            this.txtAcSenha.Location = new System.Drawing.Point(108, 83);
            this.txtAcSenha.MaxLength = 6;
            this.txtAcSenha.Name = "txtAcSenha";
            this.txtAcSenha.Size = new System.Drawing.Size(119, 20);
            this.txtAcSenha.TabIndex = 5;
            this.txtAcSenha.UseSystemPasswordChar = true;
            this.txtAcSenha.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // chkMatDiff
            // 
            this.chkMatDiff.AutoSize = true;
            this.chkMatDiff.BackColor = System.Drawing.Color.Transparent;
            this.chkMatDiff.Location = new System.Drawing.Point(6, 125);
            this.chkMatDiff.Name = "chkMatDiff";
            this.chkMatDiff.Size = new System.Drawing.Size(174, 17);
            this.chkMatDiff.TabIndex = 5;
            this.chkMatDiff.Text = "Usar matrícula diferente do PIS";
            this.chkMatDiff.UseVisualStyleBackColor = false;
            this.chkMatDiff.CheckedChanged += new System.EventHandler(this.chkMatDiff_CheckedChanged);
            // 
            // lblNome
            // 
            this.lblNome.AutoSize = true;
            this.lblNome.BackColor = System.Drawing.Color.Transparent;
            this.lblNome.Location = new System.Drawing.Point(5, 24);
            this.lblNome.Name = "lblNome";
            this.lblNome.Size = new System.Drawing.Size(38, 13);
            this.lblNome.TabIndex = 140;
            this.lblNome.Text = "Nome:";
            // 
            // cmbDepart
            // 
            this.cmbDepart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDepart.FormattingEnabled = true;
            this.cmbDepart.Location = new System.Drawing.Point(83, 73);
            this.cmbDepart.Name = "cmbDepart";
            this.cmbDepart.Size = new System.Drawing.Size(152, 21);
            this.cmbDepart.TabIndex = 3;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.BackColor = System.Drawing.Color.Transparent;
            this.label22.Location = new System.Drawing.Point(3, 86);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 13);
            this.label22.TabIndex = 141;
            this.label22.Text = "Senha:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Location = new System.Drawing.Point(7, 91);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(38, 13);
            this.label15.TabIndex = 148;
            this.label15.Text = "E-mail:";
            // 
            // txtNDig
            // 
            this.txtNDig.Location = new System.Drawing.Point(194, 180);
            this.txtNDig.MaxLength = 8;
            this.txtNDig.Name = "txtNDig";
            this.txtNDig.ReadOnly = true;
            this.txtNDig.Size = new System.Drawing.Size(41, 20);
            this.txtNDig.TabIndex = 7;
            this.txtNDig.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // txtContEmail
            // 
            this.txtContEmail.Location = new System.Drawing.Point(83, 88);
            this.txtContEmail.MaxLength = 200;
            this.txtContEmail.Name = "txtContEmail";
            this.txtContEmail.Size = new System.Drawing.Size(152, 20);
            this.txtContEmail.TabIndex = 3;
            this.txtContEmail.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(3, 183);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(158, 13);
            this.label2.TabIndex = 146;
            this.label2.Text = "Número de digitais cadastradas:";
            // 
            // txtAcConfSenha
            // 
            this.txtAcConfSenha.Location = new System.Drawing.Point(108, 106);
            this.txtAcConfSenha.MaxLength = 6;
            this.txtAcConfSenha.Name = "txtAcConfSenha";
            this.txtAcConfSenha.Size = new System.Drawing.Size(119, 20);
            this.txtAcConfSenha.TabIndex = 6;
            this.txtAcConfSenha.UseSystemPasswordChar = true;
            this.txtAcConfSenha.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.Location = new System.Drawing.Point(7, 68);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(52, 13);
            this.label16.TabIndex = 147;
            this.label16.Text = "Telefone:";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.BackColor = System.Drawing.Color.Transparent;
            this.label23.Location = new System.Drawing.Point(3, 109);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(86, 13);
            this.label23.TabIndex = 142;
            this.label23.Text = "Confirmar senha:";
            // 
            // lblMat
            // 
            this.lblMat.AutoSize = true;
            this.lblMat.BackColor = System.Drawing.Color.Transparent;
            this.lblMat.Enabled = false;
            this.lblMat.Location = new System.Drawing.Point(35, 151);
            this.lblMat.Name = "lblMat";
            this.lblMat.Size = new System.Drawing.Size(55, 13);
            this.lblMat.TabIndex = 131;
            this.lblMat.Text = "Matrícula:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.BackColor = System.Drawing.Color.Transparent;
            this.label20.Location = new System.Drawing.Point(5, 76);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(77, 13);
            this.label20.TabIndex = 144;
            this.label20.Text = "Departamento:";
            // 
            // txtContTel
            // 
            this.txtContTel.Location = new System.Drawing.Point(83, 65);
            this.txtContTel.MaxLength = 50;
            this.txtContTel.Name = "txtContTel";
            this.txtContTel.Size = new System.Drawing.Size(152, 20);
            this.txtContTel.TabIndex = 2;
            this.txtContTel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pctInvalidPis);
            this.groupBox1.Controls.Add(this.lnkCadastroDep);
            this.groupBox1.Controls.Add(this.txtNome);
            this.groupBox1.Controls.Add(this.txtMat);
            this.groupBox1.Controls.Add(this.chkMatDiff);
            this.groupBox1.Controls.Add(this.lblNome);
            this.groupBox1.Controls.Add(this.cmbDepart);
            this.groupBox1.Controls.Add(this.txtNDig);
            this.groupBox1.Controls.Add(this.txtPis);
            this.groupBox1.Controls.Add(this.lblPis);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lblMat);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.pctValidPis);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(250, 211);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Informações gerais";
            // 
            // pctInvalidPis
            // 
            this.pctInvalidPis.Image = global::SeldaDor.Properties.Resources.error;
            this.pctInvalidPis.Location = new System.Drawing.Point(219, 49);
            this.pctInvalidPis.Name = "pctInvalidPis";
            this.pctInvalidPis.Size = new System.Drawing.Size(16, 16);
            this.pctInvalidPis.TabIndex = 148;
            this.pctInvalidPis.TabStop = false;
            // 
            // pctValidPis
            // 
            this.pctValidPis.Image = global::SeldaDor.Properties.Resources.ok;
            this.pctValidPis.Location = new System.Drawing.Point(219, 49);
            this.pctValidPis.Name = "pctValidPis";
            this.pctValidPis.Size = new System.Drawing.Size(16, 16);
            this.pctValidPis.TabIndex = 147;
            this.pctValidPis.TabStop = false;
            this.pctValidPis.Visible = false;
            // 
            // txtPis
            // 
            this.txtPis.Location = new System.Drawing.Point(83, 47);
            this.txtPis.MaxLength = 12;
            this.txtPis.Name = "txtPis";
            this.txtPis.Size = new System.Drawing.Size(130, 20);
            this.txtPis.TabIndex = 2;
            this.txtPis.TextChanged += new System.EventHandler(this.txtPis_TextChanged);
            this.txtPis.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            this.txtPis.Leave += new System.EventHandler(this.txtPis_Leave);
            // 
            // lblPis
            // 
            this.lblPis.AutoSize = true;
            this.lblPis.BackColor = System.Drawing.Color.Transparent;
            this.lblPis.Location = new System.Drawing.Point(5, 50);
            this.lblPis.Name = "lblPis";
            this.lblPis.Size = new System.Drawing.Size(27, 13);
            this.lblPis.TabIndex = 143;
            this.lblPis.Text = "PIS:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cmbRfidType);
            this.groupBox2.Controls.Add(this.txtSpecialRfidDec);
            this.groupBox2.Controls.Add(this.txtRFID);
            this.groupBox2.Controls.Add(this.txtCodigo);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtAcCartao);
            this.groupBox2.Controls.Add(this.cmbPriv);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.txtAcSenha);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Controls.Add(this.txtAcConfSenha);
            this.groupBox2.Controls.Add(this.label23);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.txtSpecialRfidHex);
            this.groupBox2.Location = new System.Drawing.Point(268, 227);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(234, 159);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Opções de acesso";
            // 
            // cmbRfidType
            // 
            this.cmbRfidType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRfidType.FormattingEnabled = true;
            this.cmbRfidType.Items.AddRange(new object[] {
            "RFID (simples):",
            "RFID (decimal):",
            "RFID (hexa):"});
            this.cmbRfidType.Location = new System.Drawing.Point(6, 14);
            this.cmbRfidType.Name = "cmbRfidType";
            this.cmbRfidType.Size = new System.Drawing.Size(96, 21);
            this.cmbRfidType.TabIndex = 8;
            this.cmbRfidType.SelectedIndexChanged += new System.EventHandler(this.cmbRfidType_SelectedIndexChanged);
            // 
            // txtSpecialRfidDec
            // 
            this.txtSpecialRfidDec.Location = new System.Drawing.Point(108, 14);
            this.txtSpecialRfidDec.Name = "txtSpecialRfidDec";
            this.txtSpecialRfidDec.Size = new System.Drawing.Size(119, 20);
            this.txtSpecialRfidDec.TabIndex = 1;
            this.txtSpecialRfidDec.Visible = false;
            this.txtSpecialRfidDec.TextChanged += new System.EventHandler(this.txtSpecialRfidDec_TextChanged);
            // 
            // txtRFID
            // 
            this.txtRFID.Location = new System.Drawing.Point(108, 14);
            this.txtRFID.Mask = "000.00000";
            this.txtRFID.Name = "txtRFID";
            this.txtRFID.Size = new System.Drawing.Size(119, 20);
            this.txtRFID.TabIndex = 0;
            this.txtRFID.TextChanged += new System.EventHandler(this.txtRFID_TextChanged);
            // 
            // txtCodigo
            // 
            this.txtCodigo.Location = new System.Drawing.Point(108, 60);
            this.txtCodigo.Name = "txtCodigo";
            this.txtCodigo.Size = new System.Drawing.Size(119, 20);
            this.txtCodigo.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 145;
            this.label3.Text = "Código:";
            // 
            // txtSpecialRfidHex
            // 
            this.txtSpecialRfidHex.Location = new System.Drawing.Point(108, 14);
            this.txtSpecialRfidHex.Name = "txtSpecialRfidHex";
            this.txtSpecialRfidHex.Size = new System.Drawing.Size(119, 20);
            this.txtSpecialRfidHex.TabIndex = 2;
            this.txtSpecialRfidHex.Visible = false;
            this.txtSpecialRfidHex.TextChanged += new System.EventHandler(this.txtSpecialRfidHex_TextChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnCarregar);
            this.groupBox3.Controls.Add(this.btnLimpar);
            this.groupBox3.Controls.Add(this.btnCapturar);
            this.groupBox3.Controls.Add(this.btnLigar);
            this.groupBox3.Controls.Add(this.pictureBox1);
            this.groupBox3.Controls.Add(this.pictureBox2);
            this.groupBox3.Controls.Add(this.pctFoto);
            this.groupBox3.Location = new System.Drawing.Point(268, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(234, 211);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Foto";
            // 
            // pctFoto
            // 
            this.pctFoto.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pctFoto.Location = new System.Drawing.Point(17, 17);
            this.pctFoto.Name = "pctFoto";
            this.pctFoto.Size = new System.Drawing.Size(199, 132);
            this.pctFoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pctFoto.TabIndex = 152;
            this.pctFoto.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.dtpPesNasc);
            this.groupBox4.Controls.Add(this.chkValidBirth);
            this.groupBox4.Controls.Add(this.label26);
            this.groupBox4.Controls.Add(this.label18);
            this.groupBox4.Controls.Add(this.txtPesCpf);
            this.groupBox4.Controls.Add(this.label17);
            this.groupBox4.Controls.Add(this.txtPesRg);
            this.groupBox4.Controls.Add(this.label15);
            this.groupBox4.Controls.Add(this.txtContEmail);
            this.groupBox4.Controls.Add(this.label16);
            this.groupBox4.Controls.Add(this.txtContTel);
            this.groupBox4.Location = new System.Drawing.Point(12, 227);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(250, 159);
            this.groupBox4.TabIndex = 1;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Dados pessoais";
            // 
            // dtpPesNasc
            // 
            this.dtpPesNasc.Enabled = false;
            this.dtpPesNasc.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpPesNasc.Location = new System.Drawing.Point(137, 111);
            this.dtpPesNasc.Name = "dtpPesNasc";
            this.dtpPesNasc.Size = new System.Drawing.Size(98, 20);
            this.dtpPesNasc.TabIndex = 5;
            // 
            // btnCadastrarUsb
            // 
            this.btnCadastrarUsb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCadastrarUsb.Location = new System.Drawing.Point(163, 393);
            this.btnCadastrarUsb.Name = "btnCadastrarUsb";
            this.btnCadastrarUsb.Size = new System.Drawing.Size(119, 23);
            this.btnCadastrarUsb.TabIndex = 4;
            this.btnCadastrarUsb.Text = "Cadastro de digitais...";
            this.btnCadastrarUsb.UseVisualStyleBackColor = true;
            this.btnCadastrarUsb.Click += new System.EventHandler(this.btnCadastrarUsb_Click);
            // 
            // btnSalvar
            // 
            this.btnSalvar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvar.Location = new System.Drawing.Point(319, 393);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(75, 23);
            this.btnSalvar.TabIndex = 5;
            this.btnSalvar.Text = "OK";
            this.btnSalvar.UseVisualStyleBackColor = true;
            this.btnSalvar.Click += new System.EventHandler(this.btnSalvar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(398, 393);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 6;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // btnBindDevs
            // 
            this.btnBindDevs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBindDevs.Location = new System.Drawing.Point(12, 393);
            this.btnBindDevs.Name = "btnBindDevs";
            this.btnBindDevs.Size = new System.Drawing.Size(145, 23);
            this.btnBindDevs.TabIndex = 4;
            this.btnBindDevs.Text = "Associar a equipamentos...";
            this.btnBindDevs.UseVisualStyleBackColor = true;
            this.btnBindDevs.Click += new System.EventHandler(this.btnBindDevs_Click);
            // 
            // picUp
            // 
            this.picUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picUp.Image = global::SeldaDor.Properties.Resources.nav_up_blue;
            this.picUp.Location = new System.Drawing.Point(475, 393);
            this.picUp.Name = "picUp";
            this.picUp.Size = new System.Drawing.Size(29, 23);
            this.picUp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picUp.TabIndex = 7;
            this.picUp.TabStop = false;
            this.toolTip1.SetToolTip(this.picUp, "Envia este usuário para os equipamentos associados.");
            this.picUp.Click += new System.EventHandler(this.picUp_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::SeldaDor.Properties.Resources.error;
            this.pictureBox1.Location = new System.Drawing.Point(190, 123);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 149;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.toolTip2.SetToolTip(this.pictureBox1, "Foto rejeitada pelo REP Facial. Clique para mais detalhes.");
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::SeldaDor.Properties.Resources.ok;
            this.pictureBox2.Location = new System.Drawing.Point(190, 123);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 148;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            this.toolTip3.SetToolTip(this.pictureBox2, "Foto aceita pelo REP Facial.");
            // 
            // frmEditUser
            // 
            this.AcceptButton = this.btnSalvar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(514, 428);
            this.Controls.Add(this.picUp);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnSalvar);
            this.Controls.Add(this.btnBindDevs);
            this.Controls.Add(this.btnCadastrarUsb);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmEditUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Adicionar usuário";
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEditUser_KeyDown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditUser_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctInvalidPis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctValidPis)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctFoto)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
