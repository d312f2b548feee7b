/*
 * Dialog that creates or edits a row of EQUIPAMENTOS. On load it fills the model list from
 * MODELOS. When editing, it copies the row into the controls and into private fields that hold the
 * extra options. btnOpcoes_Click exchanges those fields with frmAdditionalDevOpts, which can also
 * trigger erasing the device's stored records. On Gravar, btnOk_Click runs Validar and then
 * Gravar, which inserts or updates the row and, when a roll size was entered, connects to the
 * device to send it; the dialog returns OK only after a save succeeds.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    /// <summary>
    /// Adds a device to EQUIPAMENTOS (name "" and code -1) or edits the one given by name or code.
    /// The options of frmAdditionalDevOpts (communication key, special TXT file, iDClass login)
    /// are kept here and saved with the rest; an iDClass roll size is sent to the device.
    /// </summary>
    public class PropGerEquip : System.Windows.Forms.Form
    {
        /// <summary>
        /// Name or code used to pick the row to edit; an empty name with a negative code means a
        /// new device. m_CodEquip is replaced by the stored code after loading and after inserting,
        /// so a negative value means the device is not saved yet.
        /// </summary>
        private string m_NomeEquip;
        private int m_CodEquip;
        /// <summary>
        /// Name as last loaded or saved, passed as the old name to the change log.
        /// </summary>
        private string m_NomeAntigo = "";

        /// <summary>
        /// Options edited only in frmAdditionalDevOpts; a new device keeps the values below, and
        /// loading an existing one overwrites them from the row.
        /// </summary>
        private bool m_UseCommKey = false;
        /// <summary>
        /// "0" is the no-key value: loading derives m_UseCommKey from it, and the options result
        /// writes "0" when the key is turned off.
        /// </summary>
        private string m_CommKey = "0";
        private bool m_UseSpecialTxt = false;
        private string m_TxtLayout = "";
        private string m_TxtDestino = "";
        /// <summary>
        /// Kept when LOGIN or SENHA is empty in the row.
        /// </summary>
        private string m_iDClassLogin = "admin";
        private string m_iDClassSenha = "admin";
        /// <summary>
        /// Never read from the row, so it stays empty unless set in the options dialog; Gravar
        /// sends a roll size only when this parses as an unsigned number.
        /// </summary>
        private string m_iDClassBobina = "";

        private System.ComponentModel.IContainer components = null;
        private Label lblNome;
        private TextBox txtNome;
        private Label lblModelo;
        private ComboBox cmbModelo;
        private Label lblComunicacao;
        private ComboBox cmbComunicacao;
        private GroupBox grpTcp;
        private Label lblIP;
        private TextBox txtIP;
        private Label lblPorta;
        private NumericUpDown numPorta;
        private GroupBox grpSerial;
        private Label lblPortaCom;
        private NumericUpDown numPortaCom;
        private Label lblBaudRate;
        private ComboBox cmbBaudRate;
        private Label lblRS485;
        private NumericUpDown numRS485;
        private Label lblSerial;
        private TextBox txtSerial;
        private GroupBox grpEmpregador;
        private Label lblTipoDoc;
        private ComboBox cmbTipoDoc;
        private Label lblDoc;
        private TextBox txtDoc;
        private Label lblCEI;
        private TextBox txtCEI;
        private Label lblRazao;
        private TextBox txtRazao;
        private Label lblLocal;
        private TextBox txtLocal;
        private Button btnOpcoes;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Only stores the arguments; the database is read in PropGerEquip_Load.
        /// </summary>
        public PropGerEquip(string nomeEquip, int codEquip)
        {
            m_NomeEquip = nomeEquip ?? "";
            m_CodEquip = codEquip;
            InitializeComponent();
        }

        /// <summary>
        /// Model codes 25 through 28 inclusive count as iDClass, which only sets the iDClass flag
        /// passed to the options dialog.
        /// </summary>
        private static bool IsIdClass(int modelo)
        {
            return modelo >= 25 && modelo <= 28;
        }

        private int ModeloSelecionado
        {
            // Returns 0 when no model is selected, which Validar treats as missing.
            get { return cmbModelo.SelectedValue == null ? 0 : Convert.ToInt32(cmbModelo.SelectedValue); }
        }

        private void PropGerEquip_Load(object sender, EventArgs e)
        {
            // The combo boxes are filled and given defaults before the row is read, so the values
            // below can select existing items.
            DataTable modelos = BaseDados.ExecuteDataTable("SELECT CODIGO, NOME FROM MODELOS WHERE SHOWN=1 ORDER BY CODIGO");
            cmbModelo.DisplayMember = "NOME";
            cmbModelo.ValueMember = "CODIGO";
            cmbModelo.DataSource = modelos;
            cmbComunicacao.SelectedIndex = 0;
            cmbBaudRate.SelectedItem = "115200";
            cmbTipoDoc.SelectedIndex = 0;

            // New device: keep the defaults and only set which connection groups are enabled.
            if (m_NomeEquip == "" && m_CodEquip < 0)
            {
                this.Text = "Novo equipamento";
                AtualizarComunicacao();
                return;
            }

            DataTable dt;
            // A name, when given, takes precedence over the code.
            if (m_NomeEquip != "")
                dt = BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS WHERE NOME=?", new FbParameter[] { new FbParameter("@nome", m_NomeEquip) });
            else
                dt = BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS WHERE CODIGO=?", new FbParameter[] { new FbParameter("@cod", m_CodEquip) });
            // When no row matches, the dialog reports it and closes without saving.
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("Código inválido", "BrileDex", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            DataRow dr = dt.Rows[0];
            // From here on, the stored code identifies the row for Validar, erasing and the
            // UPDATE.
            m_CodEquip = Convert.ToInt32(dr["CODIGO"]);
            m_NomeAntigo = Texto(dr, "NOME");
            this.Text = "Equipamento " + m_NomeAntigo;
            txtNome.Text = m_NomeAntigo;
            if (dr["MODELNO"] != DBNull.Value)
                cmbModelo.SelectedValue = Convert.ToInt32(dr["MODELNO"]);
            // A COMUNICACAO text that is not in the list falls back to the first entry, TCP/IP.
            int idx = cmbComunicacao.Items.IndexOf(Texto(dr, "COMUNICACAO"));
            cmbComunicacao.SelectedIndex = idx < 0 ? 0 : idx;
            txtIP.Text = Texto(dr, "IP").Trim();
            // Limitar keeps values inside each control's range, which NumericUpDown requires: a
            // stored port of 70000 becomes 65535, and a null one becomes 1818.
            numPorta.Value = Limitar(numPorta, dr["PORTA_TCP"], 1818);
            numPortaCom.Value = Limitar(numPortaCom, dr["PORTACOM"], 1);
            numRS485.Value = Limitar(numRS485, dr["EQUIP_RS485"], 0);
            // A rate that is not in the list leaves the 115200 default chosen above.
            if (dr["BAUDRATE"] != DBNull.Value && cmbBaudRate.Items.Contains(dr["BAUDRATE"].ToString()))
                cmbBaudRate.SelectedItem = dr["BAUDRATE"].ToString();
            txtSerial.Text = Texto(dr, "SERIALNUM").Trim();
            // TIPO_DOC "2" selects CPF at index 1 and anything else selects CNPJ; Gravar writes
            // the same codes back.
            cmbTipoDoc.SelectedIndex = Texto(dr, "TIPO_DOC").Trim() == "2" ? 1 : 0;
            txtDoc.Text = Texto(dr, "DOC").Trim();
            txtCEI.Text = Texto(dr, "CEI").Trim();
            txtRazao.Text = Texto(dr, "RAZ_SOC");
            txtLocal.Text = Texto(dr, "LOCAL");

            // An empty CHAVECOM is read as "0", and any other value turns the key option on.
            m_CommKey = Texto(dr, "CHAVECOM") == "" ? "0" : Texto(dr, "CHAVECOM");
            m_UseCommKey = m_CommKey != "0";
            m_UseSpecialTxt = Texto(dr, "TXT_SPECIAL") == "1";
            m_TxtLayout = Texto(dr, "TXT_LAYOUT");
            m_TxtDestino = Texto(dr, "TXT_DESTINO");
            if (Texto(dr, "LOGIN") != "")
                m_iDClassLogin = Texto(dr, "LOGIN");
            if (Texto(dr, "SENHA") != "")
                m_iDClassSenha = Texto(dr, "SENHA");
            // Runs last so the enabled groups match the communication loaded from the row.
            AtualizarComunicacao();
        }

        /// <summary>
        /// Reads a column as text, turning null into an empty string.
        /// </summary>
        private static string Texto(DataRow dr, string coluna)
        {
            return dr[coluna] == DBNull.Value ? "" : dr[coluna].ToString();
        }

        /// <summary>
        /// Substitutes the default for null, then clamps to the control's Minimum and Maximum; a
        /// COM port of 0 becomes 1.
        /// </summary>
        private static decimal Limitar(NumericUpDown num, object valor, decimal padrao)
        {
            decimal v = valor == DBNull.Value ? padrao : Convert.ToDecimal(valor);
            return Math.Max(num.Minimum, Math.Min(num.Maximum, v));
        }

        /// <summary>
        /// TCP/IP enables only the TCP group. Serial and RS485 enable the serial group, with the
        /// RS485 number enabled only for RS485. Pen Drive disables both groups.
        /// </summary>
        private void AtualizarComunicacao()
        {
            string comm = cmbComunicacao.Text;
            grpTcp.Enabled = comm == "TCP/IP";
            grpSerial.Enabled = comm == "Serial" || comm == "RS485";
            numRS485.Enabled = comm == "RS485";
        }

        private void cmbComunicacao_SelectedIndexChanged(object sender, EventArgs e)
        {
            AtualizarComunicacao();
        }

        private void btnOpcoes_Click(object sender, EventArgs e)
        {
            // The dialog works on copies of the fields, which are taken back only when it closes
            // with OK, so Cancel leaves the pending options unchanged. Nothing reaches the
            // database until Gravar.
            frmAdditionalDevOpts opts = new frmAdditionalDevOpts();
            opts.iDClass = IsIdClass(ModeloSelecionado);
            opts.UseCommKey = m_UseCommKey;
            opts.CommKey = m_CommKey;
            opts.UseSpecialTxtConfig = m_UseSpecialTxt;
            opts.TxtLayout = m_TxtLayout;
            opts.TxtFileName = m_TxtDestino;
            opts.iDClassLogin = m_iDClassLogin;
            opts.iDClassSenha = m_iDClassSenha;
            opts.iDClassBobina = m_iDClassBobina;
            opts.EraseDataClicked += new EventHandler(opts_EraseDataClicked);
            if (opts.ShowDialog(this) == DialogResult.OK)
            {
                m_UseCommKey = opts.UseCommKey;
                // Turning the key off stores "0", so Validar and Gravar still see a number.
                m_CommKey = opts.UseCommKey ? opts.CommKey : "0";
                m_UseSpecialTxt = opts.UseSpecialTxtConfig;
                m_TxtLayout = opts.TxtLayout;
                m_TxtDestino = opts.TxtFileName;
                m_iDClassLogin = opts.iDClassLogin;
                m_iDClassSenha = opts.iDClassSenha;
                m_iDClassBobina = opts.iDClassBobina;
            }
            opts.Dispose();
        }

        /// <summary>
        /// Runs while the options dialog is open and erases at once, whether or not the form is
        /// later saved; a device with no stored code has no records to erase.
        /// </summary>
        private void opts_EraseDataClicked(object sender, EventArgs e)
        {
            if (m_CodEquip < 0)
            {
                MessageBox.Show("O equipamento ainda não foi gravado.", "Apagar registros", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (MessageBox.Show("Todos os apontamentos deste equipamento serão excluídos do computador. Deseja continuar?",
                "Apagar registros", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            ApagarRegistros();
            MessageBox.Show("Registros apagados.", "Apagar registros", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ApagarRegistros()
        {
            // Removes the device's rows from APONTAMENTOS and sets its LAST_NSR back to 0.
            BaseDados.ExecuteNonQuery("DELETE FROM APONTAMENTOS WHERE EQUIPAMENTO=?", new FbParameter[] { new FbParameter("@cod", m_CodEquip) });
            BaseDados.ExecuteNonQuery("UPDATE EQUIPAMENTOS SET LAST_NSR=0 WHERE CODIGO=?", new FbParameter[] { new FbParameter("@cod", m_CodEquip) });
        }

        /// <summary>Checks the fields; returns the message to show, or null when they are valid.</summary>
        private string Validar()
        {
            // Checks run in order and the first failure is the message returned; the name is
            // trimmed here the same way Gravar stores it.
            string nome = txtNome.Text.Trim();
            if (nome == "")
                return "Informe o nome do equipamento.";
            if (ModeloSelecionado == 0)
                return "Selecione o modelo do equipamento.";
            // Another row with the same name is a conflict; the device's own row is excluded by
            // its code.
            DataTable dt = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM EQUIPAMENTOS WHERE NOME=? AND CODIGO<>?",
                new FbParameter[] { new FbParameter("@nome", nome), new FbParameter("@cod", m_CodEquip) });
            if (Convert.ToInt32(dt.Rows[0][0]) > 0)
                return "Já existe um equipamento com este nome.";
            if (cmbComunicacao.Text == "TCP/IP" && txtIP.Text.Trim() == "")
                return "Informe o endereço IP do equipamento.";
            uint chave;
            // The key must parse as an unsigned 32-bit number; "0", the no-key value, passes.
            if (!uint.TryParse(m_CommKey, out chave))
                return "A chave de comunicação deve ser um número inteiro positivo.";
            string serial = txtSerial.Text.Trim();
            // An empty serial is stored as null and is not checked for duplicates; a non-empty one
            // must be unique among the other devices.
            if (serial != "")
            {
                dt = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM EQUIPAMENTOS WHERE SERIALNUM=? AND CODIGO<>?",
                    new FbParameter[] { new FbParameter("@sn", serial), new FbParameter("@cod", m_CodEquip) });
                if (Convert.ToInt32(dt.Rows[0][0]) > 0)
                    return "Já existe um equipamento com este número de série.";
            }
            return null;
        }

        private void Gravar()
        {
            string nome = txtNome.Text.Trim();
            string serial = txtSerial.Text.Trim();
            // The parameters follow the order of the ? marks in both statements, with @cod last so
            // the UPDATE can use it in WHERE CODIGO. The key is passed as a long because a uint
            // such as 4000000000 exceeds int's range.
            FbParameter[] parms = new FbParameter[] {
                new FbParameter("@nome", nome),
                new FbParameter("@modelo", ModeloSelecionado),
                new FbParameter("@comm", cmbComunicacao.Text),
                new FbParameter("@ip", txtIP.Text.Trim()),
                new FbParameter("@porta", (int)numPorta.Value),
                new FbParameter("@portacom", (int)numPortaCom.Value),
                new FbParameter("@baud", int.Parse(cmbBaudRate.Text)),
                new FbParameter("@rs485", (int)numRS485.Value),
                new FbParameter("@chave", (long)uint.Parse(m_CommKey)),
                new FbParameter("@serial", serial == "" ? (object)DBNull.Value : serial),
                new FbParameter("@login", m_iDClassLogin),
                new FbParameter("@senha", m_iDClassSenha),
                new FbParameter("@txtspecial", m_UseSpecialTxt ? 1 : 0),
                new FbParameter("@txtdestino", m_TxtDestino),
                new FbParameter("@txtlayout", m_TxtLayout),
                new FbParameter("@tipodoc", cmbTipoDoc.SelectedIndex == 1 ? "2" : "1"),
                new FbParameter("@doc", txtDoc.Text.Trim()),
                new FbParameter("@cei", txtCEI.Text.Trim()),
                new FbParameter("@razao", txtRazao.Text),
                new FbParameter("@local", txtLocal.Text),
                new FbParameter("@cod", m_CodEquip) };
            // For a new device, the trailing @cod is cut off, leaving the twenty values the INSERT
            // lists.
            if (m_CodEquip < 0)
            {
                Array.Resize(ref parms, parms.Length - 1);
                BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,PORTA_TCP,PORTACOM,BAUDRATE,EQUIP_RS485,CHAVECOM,SERIALNUM," +
                    "LOGIN,SENHA,TXT_SPECIAL,TXT_DESTINO,TXT_LAYOUT,TIPO_DOC,DOC,CEI,RAZ_SOC,LOCAL) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", parms);
                // The new code is looked up by name, which Validar has just checked is unique.
                m_CodEquip = BriledexUtil.CodEquipamento(nome);
                ActionLog.LogEquipamentoCriado(Principal.Manager.Username, nome);
            }
            else
            {
                BaseDados.ExecuteNonQuery("UPDATE EQUIPAMENTOS SET NOME=?,MODELNO=?,COMUNICACAO=?,IP=?,PORTA_TCP=?,PORTACOM=?,BAUDRATE=?,EQUIP_RS485=?,CHAVECOM=?,SERIALNUM=?," +
                    "LOGIN=?,SENHA=?,TXT_SPECIAL=?,TXT_DESTINO=?,TXT_LAYOUT=?,TIPO_DOC=?,DOC=?,CEI=?,RAZ_SOC=?,LOCAL=? WHERE CODIGO=?", parms);
                ActionLog.LogEquipamentoAlterado(Principal.Manager.Username, m_NomeAntigo, nome);
            }
            // Keeps the old name in the log correct if the form saves again.
            m_NomeAntigo = nome;
            uint metros;
            // A roll size is sent only when one was entered as an unsigned number; an empty value
            // skips the device step entirely.
            if (uint.TryParse(m_iDClassBobina, out metros))
            {
                GerenciadorOrientado.Business.Equipamento equip = GerenciadorOrientado.Business.Equipamento.GetByCod(m_CodEquip);
                Briledex.RepCid.ErrosRep erro;
                bool ok;
                // A failed connection, a failed send or a device answer of false all end in the
                // same warning, and the saved row is kept in every case.
                if (!equip.Connect(false, out erro) || !equip.RepCid.iDClass_GravarTamanhoBobina(metros, out ok) || !ok)
                    MessageBox.Show("Não foi possível enviar o tamanho da bobina ao equipamento.", "Equipamento", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Disconnect is called whether or not the connection succeeded.
                equip.Disconnect();
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A validation error leaves the dialog open for correction.
            string erro = Validar();
            if (erro != null)
            {
                MessageBox.Show(erro, "Equipamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Any exception while saving is shown and the dialog stays open, including one from
            // the device step after the row is already written.
            try
            {
                Gravar();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro gravando o equipamento: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // OK is set only after Gravar succeeds; the Cancel button closes the form with Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The ranges set here (port 1 to 65535, COM 1 to 255, RS485 up to 255)
        /// are what Limitar clamps to. The item texts of cmbComunicacao, cmbBaudRate and cmbTipoDoc
        /// are the exact strings the load and save code compares and writes.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblNome = new System.Windows.Forms.Label();
            this.txtNome = new System.Windows.Forms.TextBox();
            this.lblModelo = new System.Windows.Forms.Label();
            this.cmbModelo = new System.Windows.Forms.ComboBox();
            this.lblComunicacao = new System.Windows.Forms.Label();
            this.cmbComunicacao = new System.Windows.Forms.ComboBox();
            this.grpTcp = new System.Windows.Forms.GroupBox();
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.lblPorta = new System.Windows.Forms.Label();
            this.numPorta = new System.Windows.Forms.NumericUpDown();
            this.grpSerial = new System.Windows.Forms.GroupBox();
            this.lblPortaCom = new System.Windows.Forms.Label();
            this.numPortaCom = new System.Windows.Forms.NumericUpDown();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.lblRS485 = new System.Windows.Forms.Label();
            this.numRS485 = new System.Windows.Forms.NumericUpDown();
            this.lblSerial = new System.Windows.Forms.Label();
            this.txtSerial = new System.Windows.Forms.TextBox();
            this.grpEmpregador = new System.Windows.Forms.GroupBox();
            this.lblTipoDoc = new System.Windows.Forms.Label();
            this.cmbTipoDoc = new System.Windows.Forms.ComboBox();
            this.lblDoc = new System.Windows.Forms.Label();
            this.txtDoc = new System.Windows.Forms.TextBox();
            this.lblCEI = new System.Windows.Forms.Label();
            this.txtCEI = new System.Windows.Forms.TextBox();
            this.lblRazao = new System.Windows.Forms.Label();
            this.txtRazao = new System.Windows.Forms.TextBox();
            this.lblLocal = new System.Windows.Forms.Label();
            this.txtLocal = new System.Windows.Forms.TextBox();
            this.btnOpcoes = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numPorta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPortaCom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRS485)).BeginInit();
            this.grpTcp.SuspendLayout();
            this.grpSerial.SuspendLayout();
            this.grpEmpregador.SuspendLayout();
            this.SuspendLayout();
            //
            // lblNome
            //
            this.lblNome.AutoSize = true;
            this.lblNome.Location = new System.Drawing.Point(12, 15);
            this.lblNome.Name = "lblNome";
            this.lblNome.Text = "Nome:";
            //
            // txtNome
            //
            this.txtNome.Location = new System.Drawing.Point(110, 12);
            this.txtNome.MaxLength = 20;
            this.txtNome.Name = "txtNome";
            this.txtNome.Size = new System.Drawing.Size(200, 20);
            this.txtNome.TabIndex = 0;
            //
            // lblModelo
            //
            this.lblModelo.AutoSize = true;
            this.lblModelo.Location = new System.Drawing.Point(12, 42);
            this.lblModelo.Name = "lblModelo";
            this.lblModelo.Text = "Modelo:";
            //
            // cmbModelo
            //
            this.cmbModelo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModelo.Location = new System.Drawing.Point(110, 39);
            this.cmbModelo.Name = "cmbModelo";
            this.cmbModelo.Size = new System.Drawing.Size(200, 21);
            this.cmbModelo.TabIndex = 1;
            //
            // lblComunicacao
            //
            this.lblComunicacao.AutoSize = true;
            this.lblComunicacao.Location = new System.Drawing.Point(12, 69);
            this.lblComunicacao.Name = "lblComunicacao";
            this.lblComunicacao.Text = "Comunicação:";
            //
            // cmbComunicacao
            //
            this.cmbComunicacao.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbComunicacao.Items.AddRange(new object[] { "TCP/IP", "Serial", "RS485", "Pen Drive" });
            this.cmbComunicacao.Location = new System.Drawing.Point(110, 66);
            this.cmbComunicacao.Name = "cmbComunicacao";
            this.cmbComunicacao.Size = new System.Drawing.Size(120, 21);
            this.cmbComunicacao.TabIndex = 2;
            this.cmbComunicacao.SelectedIndexChanged += new System.EventHandler(this.cmbComunicacao_SelectedIndexChanged);
            //
            // grpTcp
            //
            this.grpTcp.Controls.Add(this.lblIP);
            this.grpTcp.Controls.Add(this.txtIP);
            this.grpTcp.Controls.Add(this.lblPorta);
            this.grpTcp.Controls.Add(this.numPorta);
            this.grpTcp.Location = new System.Drawing.Point(12, 93);
            this.grpTcp.Name = "grpTcp";
            this.grpTcp.Size = new System.Drawing.Size(400, 50);
            this.grpTcp.TabIndex = 3;
            this.grpTcp.TabStop = false;
            this.grpTcp.Text = "TCP/IP";
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new System.Drawing.Point(8, 22);
            this.lblIP.Name = "lblIP";
            this.lblIP.Text = "IP:";
            this.txtIP.Location = new System.Drawing.Point(40, 19);
            this.txtIP.MaxLength = 150;
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(180, 20);
            this.txtIP.TabIndex = 0;
            this.lblPorta.AutoSize = true;
            this.lblPorta.Location = new System.Drawing.Point(240, 22);
            this.lblPorta.Name = "lblPorta";
            this.lblPorta.Text = "Porta:";
            this.numPorta.Location = new System.Drawing.Point(290, 19);
            this.numPorta.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numPorta.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPorta.Name = "numPorta";
            this.numPorta.Size = new System.Drawing.Size(90, 20);
            this.numPorta.TabIndex = 1;
            this.numPorta.Value = new decimal(new int[] { 1818, 0, 0, 0 });
            //
            // grpSerial
            //
            this.grpSerial.Controls.Add(this.lblPortaCom);
            this.grpSerial.Controls.Add(this.numPortaCom);
            this.grpSerial.Controls.Add(this.lblBaudRate);
            this.grpSerial.Controls.Add(this.cmbBaudRate);
            this.grpSerial.Controls.Add(this.lblRS485);
            this.grpSerial.Controls.Add(this.numRS485);
            this.grpSerial.Location = new System.Drawing.Point(12, 149);
            this.grpSerial.Name = "grpSerial";
            this.grpSerial.Size = new System.Drawing.Size(400, 50);
            this.grpSerial.TabIndex = 4;
            this.grpSerial.TabStop = false;
            this.grpSerial.Text = "Serial / RS485";
            this.lblPortaCom.AutoSize = true;
            this.lblPortaCom.Location = new System.Drawing.Point(8, 22);
            this.lblPortaCom.Name = "lblPortaCom";
            this.lblPortaCom.Text = "COM:";
            this.numPortaCom.Location = new System.Drawing.Point(45, 19);
            this.numPortaCom.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numPortaCom.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPortaCom.Name = "numPortaCom";
            this.numPortaCom.Size = new System.Drawing.Size(50, 20);
            this.numPortaCom.TabIndex = 0;
            this.numPortaCom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.lblBaudRate.AutoSize = true;
            this.lblBaudRate.Location = new System.Drawing.Point(105, 22);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Text = "Velocidade:";
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200" });
            this.cmbBaudRate.Location = new System.Drawing.Point(170, 19);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(80, 21);
            this.cmbBaudRate.TabIndex = 1;
            this.lblRS485.AutoSize = true;
            this.lblRS485.Location = new System.Drawing.Point(260, 22);
            this.lblRS485.Name = "lblRS485";
            this.lblRS485.Text = "Nº RS485:";
            this.numRS485.Location = new System.Drawing.Point(325, 19);
            this.numRS485.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numRS485.Name = "numRS485";
            this.numRS485.Size = new System.Drawing.Size(55, 20);
            this.numRS485.TabIndex = 2;
            //
            // lblSerial
            //
            this.lblSerial.AutoSize = true;
            this.lblSerial.Location = new System.Drawing.Point(12, 210);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Text = "Nº de série:";
            //
            // txtSerial
            //
            this.txtSerial.Location = new System.Drawing.Point(110, 207);
            this.txtSerial.MaxLength = 17;
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.Size = new System.Drawing.Size(150, 20);
            this.txtSerial.TabIndex = 5;
            //
            // grpEmpregador
            //
            this.grpEmpregador.Controls.Add(this.lblTipoDoc);
            this.grpEmpregador.Controls.Add(this.cmbTipoDoc);
            this.grpEmpregador.Controls.Add(this.lblDoc);
            this.grpEmpregador.Controls.Add(this.txtDoc);
            this.grpEmpregador.Controls.Add(this.lblCEI);
            this.grpEmpregador.Controls.Add(this.txtCEI);
            this.grpEmpregador.Controls.Add(this.lblRazao);
            this.grpEmpregador.Controls.Add(this.txtRazao);
            this.grpEmpregador.Controls.Add(this.lblLocal);
            this.grpEmpregador.Controls.Add(this.txtLocal);
            this.grpEmpregador.Location = new System.Drawing.Point(12, 235);
            this.grpEmpregador.Name = "grpEmpregador";
            this.grpEmpregador.Size = new System.Drawing.Size(400, 130);
            this.grpEmpregador.TabIndex = 6;
            this.grpEmpregador.TabStop = false;
            this.grpEmpregador.Text = "Empregador";
            this.lblTipoDoc.AutoSize = true;
            this.lblTipoDoc.Location = new System.Drawing.Point(8, 22);
            this.lblTipoDoc.Name = "lblTipoDoc";
            this.lblTipoDoc.Text = "Documento:";
            this.cmbTipoDoc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoDoc.Items.AddRange(new object[] { "CNPJ", "CPF" });
            this.cmbTipoDoc.Location = new System.Drawing.Point(80, 19);
            this.cmbTipoDoc.Name = "cmbTipoDoc";
            this.cmbTipoDoc.Size = new System.Drawing.Size(65, 21);
            this.cmbTipoDoc.TabIndex = 0;
            this.lblDoc.AutoSize = true;
            this.lblDoc.Location = new System.Drawing.Point(155, 22);
            this.lblDoc.Name = "lblDoc";
            this.lblDoc.Text = "Nº:";
            this.txtDoc.Location = new System.Drawing.Point(180, 19);
            this.txtDoc.MaxLength = 14;
            this.txtDoc.Name = "txtDoc";
            this.txtDoc.Size = new System.Drawing.Size(110, 20);
            this.txtDoc.TabIndex = 1;
            this.lblCEI.AutoSize = true;
            this.lblCEI.Location = new System.Drawing.Point(8, 49);
            this.lblCEI.Name = "lblCEI";
            this.lblCEI.Text = "CEI:";
            this.txtCEI.Location = new System.Drawing.Point(80, 46);
            this.txtCEI.MaxLength = 14;
            this.txtCEI.Name = "txtCEI";
            this.txtCEI.Size = new System.Drawing.Size(110, 20);
            this.txtCEI.TabIndex = 2;
            this.lblRazao.AutoSize = true;
            this.lblRazao.Location = new System.Drawing.Point(8, 76);
            this.lblRazao.Name = "lblRazao";
            this.lblRazao.Text = "Razão social:";
            this.txtRazao.Location = new System.Drawing.Point(80, 73);
            this.txtRazao.MaxLength = 150;
            this.txtRazao.Name = "txtRazao";
            this.txtRazao.Size = new System.Drawing.Size(300, 20);
            this.txtRazao.TabIndex = 3;
            this.lblLocal.AutoSize = true;
            this.lblLocal.Location = new System.Drawing.Point(8, 103);
            this.lblLocal.Name = "lblLocal";
            this.lblLocal.Text = "Local:";
            this.txtLocal.Location = new System.Drawing.Point(80, 100);
            this.txtLocal.MaxLength = 100;
            this.txtLocal.Name = "txtLocal";
            this.txtLocal.Size = new System.Drawing.Size(300, 20);
            this.txtLocal.TabIndex = 4;
            //
            // btnOpcoes
            //
            this.btnOpcoes.Location = new System.Drawing.Point(12, 375);
            this.btnOpcoes.Name = "btnOpcoes";
            this.btnOpcoes.Size = new System.Drawing.Size(110, 23);
            this.btnOpcoes.TabIndex = 7;
            this.btnOpcoes.Text = "Opções...";
            this.btnOpcoes.Click += new System.EventHandler(this.btnOpcoes_Click);
            //
            // btnOk
            //
            this.btnOk.Location = new System.Drawing.Point(256, 375);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "Gravar";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(337, 375);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancelar";
            //
            // PropGerEquip
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(424, 410);
            this.Controls.Add(this.lblNome);
            this.Controls.Add(this.txtNome);
            this.Controls.Add(this.lblModelo);
            this.Controls.Add(this.cmbModelo);
            this.Controls.Add(this.lblComunicacao);
            this.Controls.Add(this.cmbComunicacao);
            this.Controls.Add(this.grpTcp);
            this.Controls.Add(this.grpSerial);
            this.Controls.Add(this.lblSerial);
            this.Controls.Add(this.txtSerial);
            this.Controls.Add(this.grpEmpregador);
            this.Controls.Add(this.btnOpcoes);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropGerEquip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Equipamento";
            this.Load += new System.EventHandler(this.PropGerEquip_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numPorta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPortaCom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRS485)).EndInit();
            this.grpTcp.ResumeLayout(false);
            this.grpTcp.PerformLayout();
            this.grpSerial.ResumeLayout(false);
            this.grpSerial.PerformLayout();
            this.grpEmpregador.ResumeLayout(false);
            this.grpEmpregador.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
