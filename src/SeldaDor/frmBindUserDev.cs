/*
 * Shows every device, with those bound to one user already ticked, and turns the ticks into
 * per-device change sets for that user's PIN. User must be set before the form loads, because the
 * load handler reads its name and PIN. The bindings read at load are kept in m_Vinculados and
 * compared against the ticks by GetChanges. OK passes those changes to frmConfirmPCEquipChanges
 * and closes with DialogResult.OK only if that dialog confirms.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// The devices of one user: ticked from USEREQUIP; OK sends the changes through
    /// frmConfirmPCEquipChanges.
    /// </summary>
    public class frmBindUserDev : Form
    {
        private Usuario m_User;
        /// <summary>
        /// CODIGO values bound to the user when the form loaded; GetChanges compares the current
        /// ticks against this snapshot, not against USEREQUIP.
        /// </summary>
        private List<int> m_Vinculados = new List<int>();

        private System.ComponentModel.IContainer components;
        private Label lblUser;
        private CustControls.EquipamentoChooser equipamentoChooser1;
        private Button btnAllEquip;
        private Button btnNoEquip;
        private Button btnOk;
        private Button btnCancel;

        public frmBindUserDev()
        {
            InitializeComponent();
        }

        public Usuario User
        {
            get { return m_User; }
            set { m_User = value; }
        }

        private void frmBindUserDev_Load(object sender, EventArgs e)
        {
            lblUser.Text = String.Format("Equipamentos do usuário '{0}':", m_User.Nome);
            // The user's PIN is the value matched against the ID column of USEREQUIP.
            DataTable dt = BaseDados.ExecuteDataTable("SELECT EQUIPAMENTO FROM USEREQUIP WHERE ID=?", new FbParameter[] { new FbParameter("id", m_User.PIN) });
            m_Vinculados.Clear();
            foreach (DataRow row in dt.Rows)
                m_Vinculados.Add(Convert.ToInt32(row["EQUIPAMENTO"]));
            dt = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME,MODELNO FROM EQUIPAMENTOS ORDER BY NOME ASC");
            foreach (DataRow row in dt.Rows)
            {
                int codigo = Convert.ToInt32(row["CODIGO"]);
                equipamentoChooser1.AddItem(new CustControls.PropEquipamento(codigo, row["NOME"].ToString(), Convert.ToInt32(row["MODELNO"]),
                    m_Vinculados.Contains(codigo) ? CustControls.PropEquipamento.SelectionStatus.Selected : CustControls.PropEquipamento.SelectionStatus.Unselected, null));
            }
        }

        /// <summary>
        /// The changes for this user per device: ticked and bound → update, ticked only → add,
        /// bound only → remove.
        /// </summary>
        public DeviceUserChanges[] GetChanges()
        {
            List<DeviceUserChanges> changes = new List<DeviceUserChanges>();
            // Every listed device yields an entry, so the array always holds one per device.
            foreach (CustControls.PropEquipamento item in equipamentoChooser1.Items)
            {
                bool marcado = item.Status == CustControls.PropEquipamento.SelectionStatus.Selected;
                bool vinculado = m_Vinculados.Contains(item.Codigo);
                DeviceUserChanges chg = new DeviceUserChanges(item);
                // Example: device 5 bound and still ticked goes to UsersToUpdate, device 7 newly
                // ticked goes to UsersToAdd, and device 9 bound but unticked goes to
                // UsersToDelete; a device neither ticked nor bound is still added with all three
                // lists empty.
                if (marcado && vinculado)
                    chg.UsersToUpdate.Add(m_User.PIN);
                else if (marcado)
                    chg.UsersToAdd.Add(m_User.PIN);
                else if (vinculado)
                    chg.UsersToDelete.Add(m_User.PIN);
                changes.Add(chg);
            }
            return changes.ToArray();
        }

        private void btnAllEquip_Click(object sender, EventArgs e)
        {
            equipamentoChooser1.SelectAll();
        }

        private void btnNoEquip_Click(object sender, EventArgs e)
        {
            equipamentoChooser1.DeselectAll();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The confirmation dialog receives the changes; nothing in this form writes USEREQUIP
            // itself.
            frmConfirmPCEquipChanges frmConfirm = new frmConfirmPCEquipChanges(GetChanges());
            DialogResult res = frmConfirm.ShowDialog();
            // The result is read before disposing; when it is not OK, this form stays open with
            // the ticks as they were.
            frmConfirm.Dispose();
            if (res == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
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
            this.lblUser = new System.Windows.Forms.Label();
            this.equipamentoChooser1 = new CustControls.EquipamentoChooser();
            this.btnAllEquip = new System.Windows.Forms.Button();
            this.btnNoEquip = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(12, 9);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(130, 13);
            this.lblUser.TabIndex = 0;
            this.lblUser.Text = "Equipamentos do usuário:";

            this.equipamentoChooser1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.equipamentoChooser1.Location = new System.Drawing.Point(12, 28);
            this.equipamentoChooser1.Name = "equipamentoChooser1";
            this.equipamentoChooser1.Size = new System.Drawing.Size(360, 180);
            this.equipamentoChooser1.TabIndex = 1;

            this.btnAllEquip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAllEquip.Location = new System.Drawing.Point(12, 217);
            this.btnAllEquip.Name = "btnAllEquip";
            this.btnAllEquip.Size = new System.Drawing.Size(75, 23);
            this.btnAllEquip.TabIndex = 2;
            this.btnAllEquip.Text = "Todos";
            this.btnAllEquip.UseVisualStyleBackColor = true;
            this.btnAllEquip.Click += new System.EventHandler(this.btnAllEquip_Click);

            this.btnNoEquip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNoEquip.Location = new System.Drawing.Point(93, 217);
            this.btnNoEquip.Name = "btnNoEquip";
            this.btnNoEquip.Size = new System.Drawing.Size(75, 23);
            this.btnNoEquip.TabIndex = 3;
            this.btnNoEquip.Text = "Nenhum";
            this.btnNoEquip.UseVisualStyleBackColor = true;
            this.btnNoEquip.Click += new System.EventHandler(this.btnNoEquip_Click);

            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(216, 217);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 217);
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
            this.ClientSize = new System.Drawing.Size(384, 252);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.equipamentoChooser1);
            this.Controls.Add(this.btnAllEquip);
            this.Controls.Add(this.btnNoEquip);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 200);
            this.Name = "frmBindUserDev";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Associar a equipamentos";
            this.Load += new System.EventHandler(this.frmBindUserDev_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
