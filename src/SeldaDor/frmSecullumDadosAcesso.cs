/*
 * Edits the access data of one employee, found by an external numeric identifier: RFID, barcode,
 * numeric code, password and privilege. The constructor loads the user and fills the controls, and
 * Salvar checks the fields in a fixed order before saving a fresh Usuario that replaces the
 * current one. Further buttons open the fingerprint and device-binding forms, or push the saved
 * record and its fingerprint templates to every device linked in USEREQUIP. m_User always holds
 * the last loaded or saved record, so device exports ignore unsaved edits in the text boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SeldaDor.Business;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    public class frmSecullumDadosAcesso : Form
    {
        /// <summary>
        /// Windows message, window style and window-position values for the capture-window entry
        /// points declared below.
        /// </summary>
        private const short WM_CAP = 1024;
        private const int WM_CAP_DRIVER_CONNECT = 1034;
        private const int WM_CAP_DRIVER_DISCONNECT = 1035;
        private const int WM_CAP_EDIT_COPY = 1054;
        private const int WM_CAP_SET_PREVIEW = 1074;
        private const int WM_CAP_SET_PREVIEWRATE = 1076;
        private const int WM_CAP_SET_SCALE = 1077;
        private const int WS_CHILD = 1073741824;
        private const int WS_VISIBLE = 268435456;
        private const short SWP_NOMOVE = 2;
        private const short SWP_NOSIZE = 1;
        private const short SWP_NOZORDER = 4;
        private const short HWND_BOTTOM = 1;

        /// <summary>
        /// Current user record; Salvar replaces it only after a successful save, so a failed save
        /// leaves the loaded data in place.
        /// </summary>
        protected Usuario m_User;
        /// <summary>
        /// PIN the record is saved under. It starts as the loaded user's PIN, and NewPin can change
        /// it; Salvar checks it for uniqueness only when it differs from m_User.PIN.
        /// </summary>
        protected int m_PIN;

        private IContainer components;
        private GroupBox groupBox2;
        private MaskedTextBox txtRFID;
        private TextBox txtCodigo;
        private Label label3;
        private Label label1;
        private TextBox txtAcCartao;
        private TextBox txtAcSenha;
        private Label label22;
        private TextBox txtAcConfSenha;
        private Label label23;
        private Label label21;
        private Button btnCancelar;
        private Button btnSalvar;
        private Button btnBindDevs;
        private Button btnCadastrarUsb;
        private Button button1;
        private Label lblDados;
        private ComboBox cmbPriv;
        private Label label24;
        private TextBox txtNDig;
        private Label label2;

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern void SendMessage(nint hwnd, int wMsg, int wParam, [MarshalAs(UnmanagedType.AsAny)] object lParam);

        [DllImport("user32.dll")]
        private static extern int SetWindowPos(nint hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(nint hndw);

        /// <summary>
        /// Video for Windows capture API from avicap32; the ANSI variants take plain strings for
        /// names and versions.
        /// </summary>
        [DllImport("avicap32.dll")]
        private static extern nint capCreateCaptureWindowA(string lpszWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, nint hWndParent, int nID);

        [DllImport("avicap32.dll")]
        private static extern bool capGetDriverDescriptionA(short wDriver, string lpszName, int cbName, string lpszVer, int cbVer);

        /// <summary>
        /// After the dialog closes with OK, callers read the saved record here, because Salvar has
        /// replaced m_User with it.
        /// </summary>
        public Usuario User
        {
            get
            {
                return m_User;
            }
        }

        protected List<int> m_codEmpresas = new List<int>();
        protected Dictionary<int, int> m_indexEmpresas = new Dictionary<int, int>();
        protected List<int> m_codDeparts = new List<int>();
        protected Dictionary<int, int> m_indexDeparts = new Dictionary<int, int>();
        protected int m_prevSelEmp = -1;
        protected nint m_hCapWindow;

        /// <summary>
        /// Throws when no local user matches the identifier, so the form is never built around a
        /// null user.
        /// </summary>
        public frmSecullumDadosAcesso(long Identificador)
        {
            this.InitializeComponent();
            this.m_User = Usuario.GetByIdSecullum(Identificador.ToString());
            if (this.m_User == null)
            {
                throw new Exception("Funcionário não localizado. \r\nEfetue a sincronização para adicionar os novos funcionários no gerenciador.");
            }
            this.m_PIN = this.m_User.PIN;
            this.FillDados();
        }

        /// <summary>
        /// Copies m_User into the controls. Both password boxes get the same value, so an untouched
        /// form passes the confirmation check in Salvar.
        /// </summary>
        private void FillDados()
        {
            this.lblDados.Text = "Nome: " + this.m_User.Nome + "  -  PIS: " + this.m_User.PIS.ToString();
            // A zero RFID is shown as an empty field rather than converted.
            if (this.m_User.Rfid != 0UL)
            {
                // The mask keeps only the low 24 bits of the stored RFID before it is converted to
                // the display format of the masked box.
                this.txtRFID.Text = BriledexUtil.ConvertRfidToUser(this.m_User.Rfid & 16777215uL);
            }
            else
            {
                this.txtRFID.Text = "";
            }
            this.txtAcCartao.Text = this.m_User.Barras;
            this.txtAcSenha.Text = (this.txtAcConfSenha.Text = this.m_User.Senha);
            // A code of zero or less shows as blank, which Salvar reads back as 0.
            if (this.m_User.Codigo > 0)
            {
                this.txtCodigo.Text = this.m_User.Codigo.ToString();
            }
            else
            {
                this.txtCodigo.Text = "";
            }
            // Clamps the stored privilege into the combo range: with the two items, -3 selects
            // index 0 and 5 selects index 1.
            if (this.m_User.Privilegio < 0)
            {
                this.cmbPriv.SelectedIndex = 0;
            }
            else if (this.m_User.Privilegio >= this.cmbPriv.Items.Count)
            {
                this.cmbPriv.SelectedIndex = this.cmbPriv.Items.Count - 1;
            }
            else
            {
                this.cmbPriv.SelectedIndex = this.m_User.Privilegio;
            }
            this.txtNDig.Text = this.m_User.GetNumberOfDigitais().ToString();
        }

        /// <summary>
        /// Returns true with no prompt when the fields are valid and match m_User. Otherwise it
        /// asks the user, with No as the default button. When the password is a valid number, it
        /// also trims both password boxes.
        /// </summary>
        private bool ConfirmCancel()
        {
            bool dadosValidos = true;
            int codigo;
            if (int.TryParse(this.txtCodigo.Text, out codigo))
            {
                dadosValidos = false;
            }
            if (this.txtAcSenha.Text != this.txtAcConfSenha.Text)
            {
                dadosValidos = false;
            }
            else
            {
                int valorSenha = 0;
                if (this.txtAcSenha.Text.Length != 0)
                {
                    if (!int.TryParse(this.txtAcSenha.Text, out valorSenha) || valorSenha < 0)
                    {
                        dadosValidos = false;
                    }
                    else
                    {
                        this.txtAcSenha.Text = (this.txtAcConfSenha.Text = this.txtAcSenha.Text.Trim());
                    }
                }
            }
            int privilegio = this.cmbPriv.SelectedIndex;
            // Rfid and Codigo are compared as plain ToString text against the boxes, so a zero
            // code matches only the text "0".
            if (dadosValidos && this.m_User.Senha == this.txtAcSenha.Text && this.m_User.Privilegio == privilegio && this.m_User.Barras == this.txtAcCartao.Text && this.m_User.Rfid.ToString() == this.txtRFID.Text && this.m_User.Codigo.ToString() == this.txtCodigo.Text)
            {
                return true;
            }
            if (MessageBox.Show("Você tem certeza de que deseja descartar as alterações?", "BrileDex", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives a new PIN one above the highest USUARIOS ID. On an empty table MAX returns NULL,
        /// its text is empty, TryParse fails, and the PIN becomes 1. It sets both m_PIN and
        /// m_User.PIN.
        /// </summary>
        protected void NewPin()
        {
            if (!int.TryParse(BaseDados.ExecuteDataTable("SELECT MAX(ID)+1 FROM USUARIOS").Rows[0][0].ToString(), out this.m_PIN))
            {
                this.m_PIN = 1;
            }
            this.m_User.PIN = this.m_PIN;
        }

        /// <summary>
        /// Checks run in order and the first failure returns false: PIN clash, code format,
        /// barcode, RFID and code already used by another PIN, password match, then password rules.
        /// The Check calls return false here without a message of their own.
        /// </summary>
        private bool Salvar()
        {
            if (this.m_User.PIN != this.m_PIN && Usuario.CheckIsPinInUse(this.m_PIN))
            {
                return false;
            }
            int codigo = 0;
            // A blank code is allowed and stays 0. "abc" or "-5" shows an error.
            if (this.txtCodigo.Text != "" && (!int.TryParse(this.txtCodigo.Text, out codigo) || codigo < 0))
            {
                MessageBox.Show("O código deve ser um valor numérico positivo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (Usuario.CheckIsCardInUseByPin(this.m_PIN, this.txtAcCartao.Text, true))
            {
                return false;
            }
            if (Usuario.CheckIsRFIDInUseByPin(this.m_PIN, this.txtRFID.Text, true))
            {
                return false;
            }
            // Code uniqueness is checked only for positive codes, since 0 means no code.
            if (codigo > 0 && Usuario.CheckIsCodigoInUseByPin(this.m_PIN, codigo, true))
            {
                return false;
            }
            if (this.txtAcSenha.Text != this.txtAcConfSenha.Text)
            {
                MessageBox.Show("As senhas não conferem. Por favor, digite-as novamente.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            int valorSenha = 0;
            if (this.txtAcSenha.Text.Length != 0)
            {
                // A password is accepted only with a positive code, so a password with a blank
                // code is rejected.
                if (codigo <= 0)
                {
                    MessageBox.Show("Para cadastrar senha é necessario um código.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                // Up to six digits and not negative: "123456" passes, while "1234567" and "-1"
                // fail. The length check comes first, before parsing.
                if (this.txtAcSenha.Text.Length > 6 || !int.TryParse(this.txtAcSenha.Text, out valorSenha) || valorSenha < 0)
                {
                    MessageBox.Show("A senha deve ser um número não-negativo com até 6 algarismos.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                this.txtAcSenha.Text = (this.txtAcConfSenha.Text = this.txtAcSenha.Text.Trim());
            }
            int privilegio = this.cmbPriv.SelectedIndex;
            // A new object is built instead of editing m_User, so a failed Save leaves m_User
            // unchanged. Identity fields come from the loaded user; access fields come from the
            // controls.
            Usuario usuario = new Usuario();
            usuario.Nome = this.m_User.Nome;
            usuario.PIS = this.m_User.PIS;
            usuario.IdSecullum = this.m_User.IdSecullum;
            usuario.PIN = this.m_PIN;
            usuario.Senha = this.txtAcSenha.Text;
            usuario.Privilegio = privilegio;
            usuario.Codigo = codigo;
            usuario.Barras = this.txtAcCartao.Text;
            // Converts the masked RFID text back to the stored numeric form, the reverse of the
            // display conversion in FillDados.
            usuario.Rfid = BriledexUtil.ConvertRfidToRep(this.txtRFID.Text);
            if (usuario.Save())
            {
                this.m_User = usuario;
                return true;
            }
            MessageBox.Show("Não foi possível salvar as alterações. Por favor, entre em contato com seu fornecedor.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        /// <summary>
        /// Setting DialogResult closes a modal form; when Salvar fails the form stays open so the
        /// user can correct the fields.
        /// </summary>
        private void btnSalvar_Click_1(object sender, EventArgs e)
        {
            if (this.Salvar())
            {
                base.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Sends the saved user and fingerprints to each device linked to m_User.PIN, gathering one
        /// line of results per device into a single message box. Each device runs inside its own
        /// try, so an exception on one device does not stop the others.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deseja atualizar os dados nos equipamentos vinculados a este usuário?", "Enviar para equipamentos", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }
            string mensagem = "";
            string sql = "SELECT EQUIPAMENTO FROM USEREQUIP WHERE ID=" + this.m_User.PIN.ToString();
            DataTable dataTable = BaseDados.ExecuteDataTable(sql);
            // With no linked devices there is nothing to send, so the user is told to link one
            // first.
            if (dataTable.Rows.Count == 0)
            {
                MessageBox.Show("Para utilizar esta função, vincule o funcionario a um equipamento.", "Enviar para equipamentos", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            foreach (DataRow dataRow in dataTable.Rows)
            {
                Equipamento equipamento = Equipamento.GetByCod((int)dataRow[0]);
                try
                {
                    Briledex.RepCid.ErrosRep erro;
                    if (!equipamento.Connect(false, out erro))
                    {
                        // The connection error code picks the message: device busy, authentication
                        // key, or a generic parameter failure.
                        if (erro == Briledex.RepCid.ErrosRep.PortaOcupada)
                        {
                            mensagem += string.Format("Erro na conexão com '{0}'. O REP não está ocioso.\r\n", equipamento.Name);
                        }
                        else if (erro == Briledex.RepCid.ErrosRep.FalhaDaAutenticacao)
                        {
                            mensagem += string.Format("Falha na autenticação com '{0}'. Verifique a chave de comunicação.\r\n", equipamento.Name);
                        }
                        else
                        {
                            mensagem += string.Format("Falha na conexão com '{0}', verifique os parâmetros e tente novamente.\r\n", equipamento.Name);
                        }
                    }
                    else
                    {
                        Briledex.RepCid repCid = equipamento.RepCid;
                        bool ok;
                        // Uses the User property, which holds the last saved record, so any
                        // unsaved edits in the form are not sent.
                        repCid.GravarUsuario(this.User.PIS, this.User.Nome, this.User.Codigo, this.User.Senha, this.User.Barras, (uint)this.User.Rfid, this.User.Privilegio, out ok);
                        if (!ok)
                        {
                            mensagem += string.Format("Equipamento {0}: Erro exportando dados.\r\n", equipamento.Name);
                            equipamento.Disconnect();
                        }
                        else
                        {
                            mensagem += string.Format("Equipamento {0}: Dados exportados com sucesso.\r\n", equipamento.Name);
                            UserFingerprints userFingerprints = new UserFingerprints();
                            userFingerprints.LoadUser(this.User.PIN);
                            // The device's existing templates for this PIS are erased before the
                            // local ones are written, so the device ends with only the local set.
                            repCid.ApagarTemplatesUsuario(this.User.PIS, out ok);
                            foreach (Fingerprint fingerprint in userFingerprints)
                            {
                                // Templates are stored as Base64 text locally and decoded to bytes
                                // for the device. A failure on one template adds a line and the
                                // loop goes on to the next.
                                repCid.GravarTemplateUsuario(this.User.PIS, Convert.FromBase64String(fingerprint.Template), out ok);
                                if (!ok)
                                {
                                    mensagem += string.Format("Equipamento {0}: Erro gravando digital.\r\n", equipamento.Name);
                                }
                            }
                            // The delete before the insert leaves exactly one link row for this
                            // user and device after a successful export.
                            BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=" + this.User.PIN.ToString() + " AND EQUIPAMENTO=" + equipamento.Codigo.ToString());
                            BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) values (" + this.User.PIN.ToString() + ", " + equipamento.Codigo.ToString() + ")");
                            equipamento.Disconnect();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Disconnect runs here too, so the device is released after an exception as
                    // well as after each normal path.
                    mensagem += string.Format("Erro inesperado transferindo dados para equipamento {0}: {1}", equipamento.Name, ex.ToString());
                    equipamento.Disconnect();
                }
            }
            MessageBox.Show(mensagem, "Enviar funcionário", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void btnCadastrarUsb_Click(object sender, EventArgs e)
        {
            // An empty name makes the user save first, so the fingerprint form gets a stored
            // record. If the save fails, the form does not open.
            if (this.m_User.Nome.Length <= 0)
            {
                if (MessageBox.Show("Para cadastrar a digital é preciso que os dados do novo usuário sejam gravados. Deseja continuar e criar um usuário com os dados inseridos?", "Salvar usuário?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                if (!this.Salvar())
                {
                    return;
                }
            }
            // Opened non-modally, so this form stays usable while fingerprints are enrolled.
            new frmDigitalUsuario(this.m_User).Show();
        }

        private void btnBindDevs_Click(object sender, EventArgs e)
        {
            // A negative PIN also makes the user save first. The binding dialog is modal and is
            // disposed as soon as it closes.
            if (this.m_User.PIN < 0)
            {
                if (MessageBox.Show("Para cadastrar a digital é preciso que os dados do novo usuário sejam gravados. Deseja continuar e criar um usuário com os dados inseridos?", "Salvar usuário?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                if (!this.Salvar())
                {
                    return;
                }
            }
            frmBindUserDev frmBind = new frmBindUserDev();
            frmBind.User = this.m_User;
            frmBind.ShowDialog();
            frmBind.Dispose();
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
        /// Designer layout. The combo item order sets the privilege value: index 0 is "Usuário" and
        /// index 1 is "Administrador". The password boxes allow at most 6 characters, matching the
        /// limit in Salvar. The Cancel button also carries DialogResult.Cancel, so it closes the
        /// form even without its click handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSecullumDadosAcesso));
            this.groupBox2 = new GroupBox();
            this.cmbPriv = new ComboBox();
            this.label24 = new Label();
            this.txtRFID = new MaskedTextBox();
            this.txtCodigo = new TextBox();
            this.label3 = new Label();
            this.label1 = new Label();
            this.txtAcCartao = new TextBox();
            this.txtAcSenha = new TextBox();
            this.label22 = new Label();
            this.txtAcConfSenha = new TextBox();
            this.label23 = new Label();
            this.label21 = new Label();
            this.btnCancelar = new Button();
            this.btnSalvar = new Button();
            this.btnBindDevs = new Button();
            this.btnCadastrarUsb = new Button();
            this.button1 = new Button();
            this.lblDados = new Label();
            this.txtNDig = new TextBox();
            this.label2 = new Label();
            this.groupBox2.SuspendLayout();
            base.SuspendLayout();
            this.groupBox2.Controls.Add(this.cmbPriv);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.txtRFID);
            this.groupBox2.Controls.Add(this.txtCodigo);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.txtAcCartao);
            this.groupBox2.Controls.Add(this.txtAcSenha);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Controls.Add(this.txtAcConfSenha);
            this.groupBox2.Controls.Add(this.label23);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Location = new Point(18, 54);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(234, 158);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Opções de acesso";
            this.cmbPriv.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPriv.FormattingEnabled = true;
            this.cmbPriv.Items.AddRange(new object[]
            {
                "Usuário",
                "Administrador"
            });
            this.cmbPriv.Location = new Point(95, 130);
            this.cmbPriv.Name = "cmbPriv";
            this.cmbPriv.Size = new System.Drawing.Size(132, 21);
            this.cmbPriv.TabIndex = 148;
            this.label24.AutoSize = true;
            this.label24.BackColor = Color.Transparent;
            this.label24.Location = new Point(3, 133);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(52, 13);
            this.label24.TabIndex = 149;
            this.label24.Text = "Privilégio:";
            this.txtRFID.Location = new Point(95, 14);
            this.txtRFID.Mask = "000.00000";
            this.txtRFID.Name = "txtRFID";
            this.txtRFID.Size = new System.Drawing.Size(132, 20);
            this.txtRFID.TabIndex = 147;
            this.txtCodigo.Location = new Point(95, 60);
            this.txtCodigo.Name = "txtCodigo";
            this.txtCodigo.Size = new System.Drawing.Size(132, 20);
            this.txtCodigo.TabIndex = 146;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(3, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 145;
            this.label3.Text = "Código:";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 143;
            this.label1.Text = "RFID:";
            this.txtAcCartao.Location = new Point(95, 37);
            this.txtAcCartao.MaxLength = 10;
            this.txtAcCartao.Name = "txtAcCartao";
            this.txtAcCartao.Size = new System.Drawing.Size(132, 20);
            this.txtAcCartao.TabIndex = 1;
            this.txtAcSenha.Location = new Point(95, 83);
            this.txtAcSenha.MaxLength = 6;
            this.txtAcSenha.Name = "txtAcSenha";
            this.txtAcSenha.Size = new System.Drawing.Size(132, 20);
            this.txtAcSenha.TabIndex = 2;
            this.txtAcSenha.UseSystemPasswordChar = true;
            this.label22.AutoSize = true;
            this.label22.BackColor = Color.Transparent;
            this.label22.Location = new Point(3, 86);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 13);
            this.label22.TabIndex = 141;
            this.label22.Text = "Senha:";
            this.txtAcConfSenha.Location = new Point(95, 106);
            this.txtAcConfSenha.MaxLength = 6;
            this.txtAcConfSenha.Name = "txtAcConfSenha";
            this.txtAcConfSenha.Size = new System.Drawing.Size(132, 20);
            this.txtAcConfSenha.TabIndex = 3;
            this.txtAcConfSenha.UseSystemPasswordChar = true;
            this.label23.AutoSize = true;
            this.label23.BackColor = Color.Transparent;
            this.label23.Location = new Point(3, 109);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(86, 13);
            this.label23.TabIndex = 142;
            this.label23.Text = "Confirmar senha:";
            this.label21.AutoSize = true;
            this.label21.BackColor = Color.Transparent;
            this.label21.Location = new Point(3, 40);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(40, 13);
            this.label21.TabIndex = 139;
            this.label21.Text = "Barras:";
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(262, 189);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(145, 23);
            this.btnCancelar.TabIndex = 11;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new EventHandler(this.btnCancelar_Click);
            this.btnSalvar.Location = new Point(262, 157);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(145, 23);
            this.btnSalvar.TabIndex = 10;
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.UseVisualStyleBackColor = true;
            this.btnSalvar.Click += new EventHandler(this.btnSalvar_Click_1);
            this.btnBindDevs.Location = new Point(262, 62);
            this.btnBindDevs.Name = "btnBindDevs";
            this.btnBindDevs.Size = new System.Drawing.Size(145, 23);
            this.btnBindDevs.TabIndex = 8;
            this.btnBindDevs.Text = "Associar a equipamentos...";
            this.btnBindDevs.UseVisualStyleBackColor = true;
            this.btnBindDevs.Click += new EventHandler(this.btnBindDevs_Click);
            this.btnCadastrarUsb.Location = new Point(262, 94);
            this.btnCadastrarUsb.Name = "btnCadastrarUsb";
            this.btnCadastrarUsb.Size = new System.Drawing.Size(145, 23);
            this.btnCadastrarUsb.TabIndex = 9;
            this.btnCadastrarUsb.Text = "Cadastro de digitais...";
            this.btnCadastrarUsb.UseVisualStyleBackColor = true;
            this.btnCadastrarUsb.Click += new EventHandler(this.btnCadastrarUsb_Click);
            this.button1.Location = new Point(262, 125);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(145, 23);
            this.button1.TabIndex = 13;
            this.button1.Text = "Sincronizar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.lblDados.AutoSize = true;
            this.lblDados.Location = new Point(15, 9);
            this.lblDados.Name = "lblDados";
            this.lblDados.Size = new System.Drawing.Size(35, 13);
            this.lblDados.TabIndex = 14;
            this.lblDados.Text = "label2";
            this.txtNDig.Location = new Point(179, 28);
            this.txtNDig.MaxLength = 8;
            this.txtNDig.Name = "txtNDig";
            this.txtNDig.ReadOnly = true;
            this.txtNDig.Size = new System.Drawing.Size(66, 20);
            this.txtNDig.TabIndex = 147;
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(21, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(158, 13);
            this.label2.TabIndex = 148;
            this.label2.Text = "Número de digitais cadastradas:";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(413, 225);
            base.Controls.Add(this.txtNDig);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.lblDados);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.btnCancelar);
            base.Controls.Add(this.btnSalvar);
            base.Controls.Add(this.btnBindDevs);
            base.Controls.Add(this.btnCadastrarUsb);
            base.Controls.Add(this.groupBox2);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmSecullumDadosAcesso";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dados de Identificação";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
