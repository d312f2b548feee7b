/*
 * Lets the user pick networked devices and remove every user whose privilege is not 0 from each
 * picked device. On load the form fills a checked list from Equipamento.GetAllNetworked(true) and
 * keeps m_Equips in the same order, so a checked index maps straight back to its device. The
 * delete button is enabled only while something is checked. Clicking it asks for confirmation,
 * collects the checked devices and runs ApagarAdministradores. That method connects to each device
 * in turn, records its state in StatusEquipamentos, removes the users and returns a text log,
 * which is shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// Removes the administrator users (privilege other than 0) from the checked devices.
    /// </summary>
    public class ClearAdmin : System.Windows.Forms.Form
    {
        /// <summary>
        /// Devices in list order: item i of lstEquip is m_Equips[i], so both must be filled
        /// together and never reordered apart.
        /// </summary>
        private List<Equipamento> m_Equips;

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private CheckedListBox lstEquip;
        private Label lblAviso;
        private Button btnApagar;
        private Button btnFechar;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel status;

        public ClearAdmin()
        {
            InitializeComponent();
        }

        private void ClearAdmin_Load(object sender, EventArgs e)
        {
            status.Text = "";
            m_Equips = Equipamento.GetAllNetworked(true);
            lstEquip.BeginUpdate();
            lstEquip.Items.Clear();
            foreach (Equipamento eq in m_Equips)
                lstEquip.Items.Add(eq.Name, m_Equips.Count == 1);
            lstEquip.EndUpdate();
            // Recomputed after filling because a single preselected device must leave the button
            // enabled from the start.
            btnApagar.Enabled = lstEquip.CheckedIndices.Count > 0;
        }

        private void lstEquip_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before CheckedIndices changes, so the pending change is added by
            // hand: 0 checked plus one being checked gives 1, so enabled; 1 checked and being
            // unchecked gives 0, so disabled.
            btnApagar.Enabled = lstEquip.CheckedIndices.Count + (e.NewValue == CheckState.Checked ? 1 : -1) > 0;
        }

        /// <summary>
        /// Removes the administrators of each device; returns one line per device.
        /// </summary>
        private string ApagarAdministradores(List<Equipamento> equips)
        {
            StringBuilder log = new StringBuilder();
            foreach (Equipamento eq in equips)
            {
                status.Text = "Conectando com: " + eq.Name;
                // DoEvents lets the status label repaint while the device work blocks the UI
                // thread; it also processes other input, which is why the caller disables the
                // button first.
                Application.DoEvents();
                Briledex.RepCid.ErrosRep erro;
                if (!eq.Connect(false, out erro))
                {
                    // A failed connection marks the device as Error and logs one of three messages
                    // chosen by the error kind, then continue moves on so one unreachable device
                    // does not stop the rest.
                    StatusEquipamentos.SetStatus(eq.Codigo, StatusEquipamentos.Status.Error);
                    if (erro == Briledex.RepCid.ErrosRep.EquipamentoOcupado)
                        log.AppendFormat("Erro na conexão com '{0}'. O equipamento não está ocioso.\r\n", eq.Name);
                    else if (erro == Briledex.RepCid.ErrosRep.ComSenha)
                        log.AppendFormat("Falha na autenticação com '{0}'. Verifique a chave de comunicação.\r\n", eq.Name);
                    else
                        log.AppendFormat("Falha na conexão com '{0}', verifique os parâmetros e tente novamente.\r\n", eq.Name);
                    continue;
                }
                StatusEquipamentos.SetStatus(eq.Codigo, StatusEquipamentos.Status.Ok);
                status.Text = "Apagando administradores de: " + eq.Name;
                Application.DoEvents();
                int apagados = 0, erros = 0;
                foreach (Briledex.CidUsuario u in eq.RepCid.LerUsuarios(false))
                {
                    // Priv 0 users are kept; any other privilege value is treated as an
                    // administrator.
                    if (u.Priv == 0)
                        continue;
                    bool removido;
                    // A user counts as deleted only when the call succeeds and also reports
                    // removido true. Example: 3 admins with one refused gives apagados 2, erros 1
                    // and two log lines.
                    if (eq.RepCid.RemoverUsuario(u.PIS, out removido) && removido)
                        apagados++;
                    else
                        erros++;
                }
                // Disconnect runs only after every user of this device has been processed.
                eq.Disconnect();
                log.AppendFormat("Equipamento '{0}': {1} administrador(es) apagado(s).\r\n", eq.Name, apagados);
                if (erros > 0)
                    log.AppendFormat("Equipamento '{0}': {1} administrador(es) não puderam ser apagados.\r\n", eq.Name, erros);
            }
            // Written once per run, even when every device failed to connect.
            ActionLog.LogUsuarioAdminsApagados(Principal.Manager.Username);
            status.Text = "OK";
            return log.ToString();
        }

        private void btnApagar_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Todos os administradores dos equipamentos selecionados serão apagados. Deseja continuar?",
                "Apagar administradores", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            List<Equipamento> selecionados = new List<Equipamento>();
            // CheckedIndices lists positions in list order, and each is mapped back through
            // m_Equips.
            foreach (int i in lstEquip.CheckedIndices)
                selecionados.Add(m_Equips[i]);
            Cursor = Cursors.WaitCursor;
            // Disabled for the whole run so a second click cannot start another pass while
            // DoEvents is pumping messages.
            btnApagar.Enabled = false;
            string log = ApagarAdministradores(selecionados);
            Cursor = Cursors.Default;
            btnApagar.Enabled = true;
            MessageBox.Show(log, "Apagar administradores", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lstEquip = new System.Windows.Forms.CheckedListBox();
            this.lblAviso = new System.Windows.Forms.Label();
            this.btnApagar = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.status = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.lstEquip);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(260, 200);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Equipamentos";
            //
            // lstEquip
            //
            this.lstEquip.CheckOnClick = true;
            this.lstEquip.Location = new System.Drawing.Point(8, 19);
            this.lstEquip.Name = "lstEquip";
            this.lstEquip.Size = new System.Drawing.Size(244, 169);
            this.lstEquip.TabIndex = 0;
            this.lstEquip.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstEquip_ItemCheck);
            //
            // lblAviso
            //
            this.lblAviso.Location = new System.Drawing.Point(12, 218);
            this.lblAviso.Name = "lblAviso";
            this.lblAviso.Size = new System.Drawing.Size(260, 30);
            this.lblAviso.Text = "Os usuários administradores serão removidos dos equipamentos marcados.";
            //
            // btnApagar
            //
            this.btnApagar.Location = new System.Drawing.Point(116, 252);
            this.btnApagar.Name = "btnApagar";
            this.btnApagar.Size = new System.Drawing.Size(75, 23);
            this.btnApagar.TabIndex = 1;
            this.btnApagar.Text = "Apagar";
            this.btnApagar.Click += new System.EventHandler(this.btnApagar_Click);
            //
            // btnFechar
            //
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFechar.Location = new System.Drawing.Point(197, 252);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(75, 23);
            this.btnFechar.TabIndex = 2;
            this.btnFechar.Text = "Fechar";
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.status });
            this.statusStrip1.Location = new System.Drawing.Point(0, 284);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(284, 22);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(0, 17);
            //
            // ClearAdmin
            //
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(284, 306);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblAviso);
            this.Controls.Add(this.btnApagar);
            this.Controls.Add(this.btnFechar);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClearAdmin";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Apagar administradores";
            this.Load += new System.EventHandler(this.ClearAdmin_Load);
            this.groupBox1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
