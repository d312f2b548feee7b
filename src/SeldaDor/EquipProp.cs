/*
 * Shows a two-group property list for one device found by name: "cadastro" comes from the database
 * and "equipamento" is read live from the device. CarregarPropriedades resolves the name to a
 * code, reads the EQUIPAMENTOS row joined with MODELOS, and adds each row through AddProp. Only
 * TCP/IP devices are contacted, and the connection outcome is recorded in StatusEquipamentos. The
 * load handler wraps all of this, so any exception is logged and shown as a row while the dialog
 * stays open.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// Read-only view of a device: its EQUIPAMENTOS row and what the clock itself reports.
    /// </summary>
    public class EquipProp : System.Windows.Forms.Form
    {
        /// <summary>
        /// Name passed by the caller; it is both the window title and the key resolved to a device
        /// code.
        /// </summary>
        private string m_NomeEquip;

        private System.ComponentModel.IContainer components = null;
        private ListView lvProps;
        private ColumnHeader colPropriedade;
        private ColumnHeader colValor;
        private Button btnFechar;

        public EquipProp(string nomeEquip)
        {
            m_NomeEquip = nomeEquip;
            InitializeComponent();
        }

        /// <summary>
        /// grupo is looked up by key in lvProps.Groups and must match a group name set in
        /// InitializeComponent, either "cadastro" or "equipamento".
        /// </summary>
        private void AddProp(string grupo, string propriedade, string valor)
        {
            ListViewItem item = new ListViewItem(propriedade);
            item.SubItems.Add(valor);
            item.Group = lvProps.Groups[grupo];
            lvProps.Items.Add(item);
        }

        private void CarregarPropriedades()
        {
            lvProps.Items.Clear();
            // A negative code or a null GetByCod both lead to the two "not registered" rows, and
            // nothing more is read.
            int cod = BriledexUtil.CodEquipamento(m_NomeEquip);
            Equipamento equip = cod < 0 ? null : Equipamento.GetByCod(cod);
            if (equip == null)
            {
                AddProp("cadastro", "Nome", m_NomeEquip);
                AddProp("cadastro", "Situação", "Equipamento não cadastrado");
                return;
            }
            // The LEFT JOIN keeps the device row even when MODELNO matches no model, in which case
            // MODELO shows as empty.
            DataTable dt = BaseDados.ExecuteDataTable("SELECT e.*, m.NOME AS MODELO FROM EQUIPAMENTOS e LEFT JOIN MODELOS m ON m.CODIGO=e.MODELNO WHERE e.CODIGO=?",
                new FbParameter[] { new FbParameter("@cod", cod) });
            // Expects the query to return the row GetByCod just found; if it does not, the
            // exception reaches the catch in EquipProp_Load and appears as an error row.
            DataRow dr = dt.Rows[0];
            AddProp("cadastro", "Nome", equip.Name);
            AddProp("cadastro", "Código", equip.Codigo.ToString());
            AddProp("cadastro", "Modelo", dr["MODELO"].ToString());
            AddProp("cadastro", "Comunicação", dr["COMUNICACAO"].ToString());
            // TCP/IP shows IP:port. Other kinds except PenDrive show the serial port, for example
            // PORTACOM 3 and BAUDRATE 9600 give "COM3 (9600)". PenDrive shows neither.
            if (equip.SelectedComm == Equipamento.CommType.TcpIp)
                AddProp("cadastro", "Endereço", equip.IP + ":" + equip.Porta);
            else if (equip.SelectedComm != Equipamento.CommType.PenDrive)
                AddProp("cadastro", "Porta serial", "COM" + dr["PORTACOM"] + " (" + dr["BAUDRATE"] + ")");
            AddProp("cadastro", "Nº de série", equip.SerialNumber);
            AddProp("cadastro", "Empregador", dr["RAZ_SOC"].ToString());
            // Document fields are trimmed of surrounding spaces before they are shown.
            AddProp("cadastro", "CNPJ/CPF", dr["DOC"].ToString().Trim());
            AddProp("cadastro", "CEI", dr["CEI"].ToString().Trim());
            AddProp("cadastro", "Local", dr["LOCAL"].ToString());
            AddProp("cadastro", "Último NSR baixado", dr["LAST_NSR"].ToString());

            // Only TCP/IP devices are queried live; all others show just the registration group.
            if (equip.SelectedComm != Equipamento.CommType.TcpIp)
                return;
            Briledex.RepCid.ErrosRep erro;
            // On a failed connection the message is picked by error kind, shown in the equipamento
            // group, and the device status is set to Error before returning.
            if (!equip.Connect(false, out erro))
            {
                string msg;
                if (erro == Briledex.RepCid.ErrosRep.EquipamentoOcupado)
                    msg = "O equipamento não está ocioso.";
                else if (erro == Briledex.RepCid.ErrosRep.ComSenha)
                    msg = "Falha na autenticação. Verifique a chave de comunicação.";
                else
                    msg = "Falha na conexão.";
                AddProp("equipamento", "Situação", msg);
                StatusEquipamentos.SetStatus(equip.Codigo, StatusEquipamentos.Status.Error);
                return;
            }
            StatusEquipamentos.SetStatus(equip.Codigo, StatusEquipamentos.Status.Ok);
            string sn;
            uint usuarios, bobina, firmware, nsr, firmwareData, p7;
            // When LerInfo succeeds, firmware is shown as "firmware (firmwareData)". When it
            // fails, only a single error row is added.
            if (equip.RepCid.LerInfo(out sn, out usuarios, out bobina, out firmware, out nsr, out firmwareData, out p7))
            {
                AddProp("equipamento", "Modelo", equip.RepCid.Modelo);
                AddProp("equipamento", "Nº de série", sn);
                AddProp("equipamento", "Firmware", firmware + " (" + firmwareData + ")");
                AddProp("equipamento", "Usuários", usuarios.ToString());
                AddProp("equipamento", "Bobina restante", bobina.ToString());
                AddProp("equipamento", "Último NSR", nsr.ToString());
            }
            else
                AddProp("equipamento", "Situação", "Erro de comunicação lendo as informações.");
            // Reached whether LerInfo succeeded or not, so a connected device is always
            // disconnected before returning.
            equip.Disconnect();
        }

        private void EquipProp_Load(object sender, EventArgs e)
        {
            this.Text = "Propriedades de " + m_NomeEquip;
            Cursor = Cursors.WaitCursor;
            // finally restores the cursor even on an exception; the catch writes to
            // BaseDados.gravaLog and adds an error row so the dialog still opens.
            try
            {
                CarregarPropriedades();
            }
            catch (Exception ex)
            {
                BaseDados.gravaLog(ex.Message, true);
                AddProp("equipamento", "Situação", "Erro: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewGroup grpCadastro = new System.Windows.Forms.ListViewGroup("cadastro", "Cadastro");
            System.Windows.Forms.ListViewGroup grpEquipamento = new System.Windows.Forms.ListViewGroup("equipamento", "Informações do equipamento");
            this.lvProps = new System.Windows.Forms.ListView();
            this.colPropriedade = new System.Windows.Forms.ColumnHeader();
            this.colValor = new System.Windows.Forms.ColumnHeader();
            this.btnFechar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lvProps
            //
            this.lvProps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvProps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colPropriedade, this.colValor });
            grpCadastro.Name = "cadastro";
            grpEquipamento.Name = "equipamento";
            this.lvProps.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] { grpCadastro, grpEquipamento });
            this.lvProps.FullRowSelect = true;
            this.lvProps.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvProps.Location = new System.Drawing.Point(12, 12);
            this.lvProps.Name = "lvProps";
            this.lvProps.Size = new System.Drawing.Size(400, 330);
            this.lvProps.TabIndex = 0;
            this.lvProps.UseCompatibleStateImageBehavior = false;
            this.lvProps.View = System.Windows.Forms.View.Details;
            this.colPropriedade.Text = "Propriedade";
            this.colPropriedade.Width = 150;
            this.colValor.Text = "Valor";
            this.colValor.Width = 230;
            //
            // btnFechar
            //
            this.btnFechar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnFechar.Location = new System.Drawing.Point(337, 350);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(75, 23);
            this.btnFechar.TabIndex = 1;
            this.btnFechar.Text = "Fechar";
            //
            // EquipProp
            //
            this.AcceptButton = this.btnFechar;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(424, 385);
            this.Controls.Add(this.lvProps);
            this.Controls.Add(this.btnFechar);
            this.MinimizeBox = false;
            this.Name = "EquipProp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Propriedades";
            this.Load += new System.EventHandler(this.EquipProp_Load);
            this.ResumeLayout(false);
        }
    }
}
