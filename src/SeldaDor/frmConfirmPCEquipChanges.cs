/*
 * Shows the pending device user changes as a tree of device, action and user names, and applies
 * them when the user confirms. Aplicar visits each device, connects, and removes users before
 * sending the added and updated ones. Each success is mirrored in USEREQUIP, and every failure is
 * collected as a message instead of stopping the run. The static helpers connect, derive a user's
 * key on the device, and write or remove a user. They share one error list and leave the device
 * disconnected after a failed write. btnOk_Click shows the collected errors, or a success message,
 * and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Briledex;
using FirebirdSql.Data.FirebirdClient;
using GerenciadorOrientado.Business;
using SeldaDor.Business;

namespace SeldaDor
{
    /// <summary>
    /// Shows, per device, the users to add, update and remove, and on confirm writes them to the
    /// devices and to USEREQUIP.
    /// </summary>
    public class frmConfirmPCEquipChanges : Form
    {
        /// <summary>
        /// Never null after construction; a null argument becomes an empty array, so both loops can
        /// iterate without checks.
        /// </summary>
        private DeviceUserChanges[] m_Changes;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private TreeView tvChanges;
        private ProgressBar prog;
        private Label lblStatus;
        private Button btnOk;
        private Button btnCancel;

        public frmConfirmPCEquipChanges(DeviceUserChanges[] changes)
        {
            m_Changes = changes ?? new DeviceUserChanges[0];
            InitializeComponent();
            FillChanges();
        }

        private void FillChanges()
        {
            tvChanges.BeginUpdate();
            tvChanges.Nodes.Clear();
            foreach (DeviceUserChanges chg in m_Changes)
            {
                // Devices with nothing to do are left out of the tree, and Aplicar skips them with
                // the same test.
                if (chg.UsersToAdd.Count == 0 && chg.UsersToUpdate.Count == 0 && chg.UsersToDelete.Count == 0)
                    continue;
                TreeNode dev = tvChanges.Nodes.Add(chg.Equip.Nome);
                AddUsers(dev, "Adicionar", chg.UsersToAdd);
                AddUsers(dev, "Atualizar", chg.UsersToUpdate);
                AddUsers(dev, "Remover", chg.UsersToDelete);
                dev.Expand();
            }
            // When every device is skipped, a placeholder node is shown and Confirmar is disabled,
            // so Aplicar cannot run on an empty set.
            if (tvChanges.Nodes.Count == 0)
            {
                tvChanges.Nodes.Add("Nenhuma alteração.");
                btnOk.Enabled = false;
            }
            tvChanges.EndUpdate();
        }

        private static void AddUsers(TreeNode dev, string acao, List<int> ids)
        {
            if (ids.Count == 0)
                return;
            TreeNode node = dev.Nodes.Add(String.Format("{0} ({1})", acao, ids.Count));
            foreach (int id in ids)
            {
                // One query per user id; an id with no USUARIOS row is still listed, as "Usuário
                // 42" for id 42.
                DataTable dt = BaseDados.ExecuteDataTable("SELECT NOME FROM USUARIOS WHERE ID=?", new FbParameter[] { new FbParameter("id", id) });
                node.Nodes.Add(dt.Rows.Count > 0 ? dt.Rows[0]["NOME"].ToString() : String.Format("Usuário {0}", id));
            }
        }

        /// <summary>
        /// Writes the changes to the devices and to USEREQUIP. Returns the errors met.
        /// </summary>
        public List<string> Aplicar()
        {
            List<string> erros = new List<string>();
            int total = 0;
            foreach (DeviceUserChanges chg in m_Changes)
                total += chg.UsersToAdd.Count + chg.UsersToUpdate.Count + chg.UsersToDelete.Count;
            // At least 1, so the bar keeps a valid maximum even when the total is 0.
            prog.Maximum = Math.Max(total, 1);
            prog.Value = 0;

            bool enviados = false;
            foreach (DeviceUserChanges chg in m_Changes)
            {
                if (chg.UsersToAdd.Count == 0 && chg.UsersToUpdate.Count == 0 && chg.UsersToDelete.Count == 0)
                    continue;
                // The device is loaded again by code, and the live object is used for connecting;
                // chg.Equip supplies only the code and the name shown in messages.
                Equipamento dev = Equipamento.GetByCod(chg.Equip.Codigo);
                lblStatus.Text = String.Format("Conectando com '{0}'...", chg.Equip.Nome);
                // Lets the status label repaint before the blocking connect call.
                Application.DoEvents();
                if (dev == null || !Conectar(dev, erros))
                {
                    if (dev == null)
                        erros.Add(String.Format("Equipamento '{0}' não encontrado!", chg.Equip.Nome));
                    // Moves the bar past this device's items, so it still reaches the end when a
                    // device is skipped; the Min keeps Value within Maximum.
                    prog.Value = Math.Min(prog.Maximum, prog.Value + chg.UsersToAdd.Count + chg.UsersToUpdate.Count + chg.UsersToDelete.Count);
                    continue;
                }

                int removidos = 0;
                foreach (int id in chg.UsersToDelete)
                {
                    lblStatus.Text = String.Format("{0}: removendo usuário {1}", dev.Name, id);
                    Application.DoEvents();
                    Usuario user = Usuario.GetByCod(id);
                    // A user id with no Usuario record is treated as removed, so its USEREQUIP row
                    // is still deleted.
                    if (user == null || RemoverUsuario(dev, user, erros))
                    {
                        BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=? AND EQUIPAMENTO=?", new FbParameter[] { new FbParameter("id", id), new FbParameter("equip", dev.Codigo) });
                        removidos++;
                    }
                    prog.Value++;
                }
                // Logged once per device, and only if at least one removal succeeded.
                if (removidos > 0)
                    ActionLog.LogUsuariosEquipPCApagadosEquip(Principal.Manager.Username, dev.Name);

                // Added and updated users take the same path: each is written in full with
                // EnviarUsuario.
                List<int> enviar = new List<int>(chg.UsersToAdd);
                enviar.AddRange(chg.UsersToUpdate);
                foreach (int id in enviar)
                {
                    lblStatus.Text = String.Format("{0}: enviando usuário {1}", dev.Name, id);
                    Application.DoEvents();
                    Usuario user = Usuario.GetByCod(id);
                    if (user == null)
                        erros.Add(String.Format("Usuário {0} não encontrado!", id));
                    else if (Conectar(dev, erros) && EnviarUsuario(dev, user, erros))
                    {
                        GravarVinculo(id, dev.Codigo);
                        enviados = true;
                    }
                    prog.Value++;
                }
                // Runs for every device that connected, whatever the outcome of its users.
                dev.Disconnect();
            }
            if (enviados)
                ActionLog.LogUsuariosPCEquip(Principal.Manager.Username);
            lblStatus.Text = "Concluído";
            return erros;
        }

        /// <summary>
        /// One USEREQUIP row for the user and the device.
        /// </summary>
        internal static void GravarVinculo(int id, int codEquip)
        {
            // Delete-then-insert keeps exactly one USEREQUIP row per user and device; calling it
            // twice for the same pair still leaves one row.
            FbParameter[] parms = new FbParameter[] { new FbParameter("id", id), new FbParameter("equip", codEquip) };
            BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=? AND EQUIPAMENTO=?", parms);
            // A new parameter array is built for the INSERT rather than passing the DELETE's array
            // again.
            parms = new FbParameter[] { new FbParameter("id", id), new FbParameter("equip", codEquip) };
            BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (?, ?)", parms);
        }

        /// <summary>
        /// Connects unless connected; a failure is told in the texts of frmUploadUsers.
        /// </summary>
        internal static bool Conectar(Equipamento dev, List<string> erros)
        {
            // A device that is already connected is reused, which lets Aplicar call this once per
            // user cheaply.
            if (dev.IsConnected)
                return true;
            RepCid.ErrosRep err;
            if (dev.Connect(false, out err))
                return true;
            // Adds exactly one message for each failure: the not-idle and authentication errors
            // get specific texts, and every other code gets the generic one.
            if (err == RepCid.ErrosRep.NaoOcioso)
                erros.Add(String.Format("Erro na conexão com '{0}'. O REP não está ocioso.", dev.Name));
            else if (err == RepCid.ErrosRep.ErroAutenticacao)
                erros.Add(String.Format("Falha na autenticação com '{0}'. Verifique a chave de comunicação.", dev.Name));
            else
                erros.Add(String.Format("Falha na conexão com '{0}', verifique os parâmetros e tente novamente.", dev.Name));
            return false;
        }

        /// <summary>
        /// The key of the user on the device: the CPF on the facial models, else the PIS.
        /// </summary>
        internal static long ChaveNoEquipamento(Equipamento dev, Usuario user)
        {
            // Only the two facial models use the CPF; every other model uses the PIS.
            if (dev.Model == Equipamento.EquipModels.IdClassFacial || dev.Model == Equipamento.EquipModels.IdClassFacialLite)
            {
                long cpf;
                // A CPF that is not all digits, for example one with dots, gives 0. Callers treat
                // a key of 0 or less as "no user on the device".
                if (!Int64.TryParse(user.CPF, out cpf))
                    cpf = 0;
                return cpf;
            }
            return user.PIS;
        }

        /// <summary>
        /// Writes one user to a connected device, as frmUploadUsers does.
        /// </summary>
        internal static bool EnviarUsuario(Equipamento dev, Usuario user, List<string> erros)
        {
            RepCid rep = dev.RepCid;
            bool stsOk = true;
            // Chooses the path by the model text reported by RepCid, not by dev.Model.
            if (rep.Modelo.Contains("iDClass"))
            {
                long chave = ChaveNoEquipamento(dev, user);
                // With no key, nothing is written and stsOk stays true, so the user counts as
                // sent.
                if (chave > 0)
                {
                    // Only IdClassFacial sends the photo; IdClassFacialLite takes the fingerprint
                    // path below, keyed by CPF.
                    if (dev.Model == Equipamento.EquipModels.IdClassFacial)
                    {
                        string strRetorno;
                        bool isOk;
                        user.RetrieveImage();
                        // Worked out before the write: there is a photo and its last feedback is
                        // empty or "OK". Only then is the device's answer stored as the new
                        // feedback, "OK" or the returned text.
                        bool pendingUpdate = !String.IsNullOrEmpty(user.FotoBase64) && (String.IsNullOrEmpty(user.FotoFeedback) || user.FotoFeedback == "OK");
                        rep.iDClassFacial_GravarUsuario(chave, user.Nome, user.Codigo, user.Senha, user.Matricula,
                            (uint)user.Rfid, user.Privilegio, user.FotoBase64, (UInt32)(user.FotoTimestamp ?? 0), true,
                            out strRetorno, out stsOk, out isOk);
                        if (pendingUpdate)
                            user.UpdatePhotoFeedback(isOk ? "OK" : strRetorno);
                    }
                    else
                    {
                        UserFingerprints digs = new UserFingerprints();
                        digs.LoadUser(user.PIN);
                        rep.iDClass_GravarUsuario(chave, user.Nome, 0, user.Codigo, user.Senha, user.Barras, (uint)user.Rfid, user.Privilegio, digs.Templates(), out stsOk);
                    }
                }
            }
            else
            {
                // Removes the user's old templates on the device first, so only the fingerprints
                // now in the database remain after the loop below.
                rep.ApagarTemplatesUsuario(user.PIS, out stsOk);
                rep.GravarUsuario(user.PIS, user.Nome, user.Codigo, user.Senha, user.Barras, (uint)user.Rfid, user.Privilegio, out stsOk);
                if (stsOk)
                {
                    UserFingerprints digs = new UserFingerprints();
                    digs.LoadUser(user.PIN);
                    foreach (Fingerprint dig in digs)
                    {
                        bool digOk;
                        rep.GravarTemplateUsuario(user.PIS, Convert.FromBase64String(dig.Template), out digOk);
                        // A failed fingerprint adds a message but does not change the return
                        // value; the user still counts as sent.
                        if (!digOk)
                            erros.Add(String.Format("Equipamento {0}: Erro gravando digital {1} do usuário {2}. {3}", dev.Name, dig.Finger, user.PIS, UltimoErro(rep)));
                    }
                }
            }
            if (!stsOk)
            {
                erros.Add(String.Format("Equipamento {0}: Erro criando usuário {1}. {2}", dev.Name, user.PIS, UltimoErro(rep)));
                // Disconnecting after a failed write makes the next Conectar open a new
                // connection.
                dev.Disconnect();
            }
            return stsOk;
        }

        /// <summary>
        /// Removes one user from a connected device.
        /// </summary>
        internal static bool RemoverUsuario(Equipamento dev, Usuario user, List<string> erros)
        {
            long chave = ChaveNoEquipamento(dev, user);
            // Returns true for a user with no usable key, so Aplicar still drops that user's
            // USEREQUIP row.
            if (chave <= 0)
                return true;
            return RemoverChave(dev, chave, erros);
        }

        internal static bool RemoverChave(Equipamento dev, long chave, List<string> erros)
        {
            bool removido;
            dev.RepCid.RemoverUsuario(chave, out removido);
            if (!removido)
                erros.Add(String.Format("Equipamento {0}: Erro removendo usuário {1}. {2}", dev.Name, chave, UltimoErro(dev.RepCid)));
            return removido;
        }

        private static string UltimoErro(RepCid rep)
        {
            string errStr;
            // Returns an empty string when no log can be read, so the error messages never contain
            // "null".
            if (!rep.GetLastLog(out errStr) || errStr == null)
                errStr = "";
            return errStr;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled while Aplicar pumps messages with DoEvents, so the user
            // cannot apply twice or cancel midway.
            btnOk.Enabled = btnCancel.Enabled = false;
            Cursor = Cursors.WaitCursor;
            List<string> erros;
            // The finally block restores the cursor even if Aplicar throws; the exception then
            // leaves this handler before erros is used.
            try
            {
                erros = Aplicar();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            if (erros.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string err in erros)
                    sb.AppendLine(err);
                frmErrorLogReporter ref_frmlog = new frmErrorLogReporter();
                ref_frmlog.Errors = sb.ToString();
                ref_frmlog.ShowDialog();
                ref_frmlog.Dispose();
            }
            else
            {
                MessageBox.Show("Alterações aplicadas com sucesso!", "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // The dialog closes with OK even when errors were shown, because part of the changes
            // may already have been applied.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tvChanges = new System.Windows.Forms.TreeView();
            this.prog = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "As seguintes alterações serão feitas nos equipamentos:";

            this.tvChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tvChanges.Location = new System.Drawing.Point(12, 28);
            this.tvChanges.Name = "tvChanges";
            this.tvChanges.Size = new System.Drawing.Size(376, 260);
            this.tvChanges.TabIndex = 1;

            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.Location = new System.Drawing.Point(12, 294);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(376, 16);
            this.lblStatus.TabIndex = 2;

            this.prog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.prog.Location = new System.Drawing.Point(12, 318);
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(214, 17);
            this.prog.TabIndex = 3;

            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(232, 315);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "Confirmar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(313, 315);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 350);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tvChanges);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.prog);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 250);
            this.Name = "frmConfirmPCEquipChanges";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Confirmar alterações";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
