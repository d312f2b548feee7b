/*
 * Lists every row of EQUIPAMENTOS in a grid when the form is built, and lets the user toggle each
 * device's integration flag and edit its last NSR. Salvar first checks every NSR cell and writes
 * nothing if one is bad. Only then does it update each row by CODIGO. Success sets DialogResult to
 * OK, which closes the dialog; Cancelar closes it without writing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    /// <summary>
    /// Geral > Integração Ponto Secullum: per device, whether it takes part in the integration
    /// (EQUIPAMENTOS.ISSECULLUM '0'/'1') and the last NSR handed over (LAST_NSR_SECULLUM).
    /// </summary>
    public class frmSecullumDadosIntegracao : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblInfo;
        private DataGridView dgvEquipamentos;
        private DataGridViewTextBoxColumn colCodigo;
        private DataGridViewTextBoxColumn colNome;
        private DataGridViewTextBoxColumn colIp;
        private DataGridViewCheckBoxColumn colIntegrado;
        private DataGridViewTextBoxColumn colUltimoNsr;
        private Button btnSalvar;
        private Button btnCancelar;

        public frmSecullumDadosIntegracao()
        {
            InitializeComponent();
            // Loading in the constructor fills the grid before the form is shown; a database error
            // surfaces to the code creating the form.
            CarregaEquipamentos();
        }

        private void CarregaEquipamentos()
        {
            // Clearing first means a repeated load does not duplicate rows.
            dgvEquipamentos.Rows.Clear();
            DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO, NOME, IP, ISSECULLUM, LAST_NSR_SECULLUM FROM EQUIPAMENTOS ORDER BY CODIGO");
            foreach (DataRow dr in dt.Rows)
            {
                // Values must follow the column order Código, Nome, IP, Integrado, Último NSR.
                // Only a trimmed "1" checks the box, so "0", empty or anything else shows
                // unchecked. A NULL NSR shows as 0.
                dgvEquipamentos.Rows.Add(
                    Convert.ToInt32(dr["CODIGO"]),
                    dr["NOME"].ToString().Trim(),
                    dr["IP"].ToString().Trim(),
                    dr["ISSECULLUM"].ToString().Trim() == "1",
                    dr["LAST_NSR_SECULLUM"] == DBNull.Value ? 0 : Convert.ToInt32(dr["LAST_NSR_SECULLUM"]));
            }
        }

        /// <summary>
        /// Writes the grid back to EQUIPAMENTOS. Returns false, with a message, when an NSR is not
        /// a non-negative number; nothing is written then.
        /// </summary>
        private bool Salvar()
        {
            // Commits a cell still being edited, so its typed value is the one validated and
            // saved.
            dgvEquipamentos.EndEdit();
            foreach (DataGridViewRow row in dgvEquipamentos.Rows)
            {
                int nsr;
                // An empty cell (Convert.ToString(null) gives ""), text such as "abc" or a value
                // such as "-5" all fail. The first bad row stops the check with a message naming
                // that device.
                if (!int.TryParse(Convert.ToString(row.Cells[colUltimoNsr.Index].Value), out nsr) || nsr < 0)
                {
                    MessageBox.Show("O último NSR do equipamento '" + row.Cells[colNome.Index].Value + "' deve ser um número não-negativo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            // This pass runs only after every row has passed the check, so int.Parse below cannot
            // fail on format.
            foreach (DataGridViewRow row in dgvEquipamentos.Rows)
            {
                // Integrado cells hold the bool put there on load or the user's toggle; it is
                // stored back as '1' or '0'.
                bool integrado = Convert.ToBoolean(row.Cells[colIntegrado.Index].Value);
                BaseDados.ExecuteNonQuery("UPDATE EQUIPAMENTOS SET ISSECULLUM = ?, LAST_NSR_SECULLUM = ? WHERE CODIGO = ?", new FbParameter[] {
                    new FbParameter("ISSECULLUM", integrado ? "1" : "0"),
                    new FbParameter("LAST_NSR_SECULLUM", int.Parse(Convert.ToString(row.Cells[colUltimoNsr.Index].Value))),
                    new FbParameter("CODIGO", Convert.ToInt32(row.Cells[colCodigo.Index].Value)) });
            }
            return true;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // When Salvar returns false the dialog stays open with the user's edits intact.
            if (Salvar())
                DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.dgvEquipamentos = new System.Windows.Forms.DataGridView();
            this.colCodigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIntegrado = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colUltimoNsr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEquipamentos)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 12);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Text = "Marque os equipamentos integrados ao Ponto Secullum:";
            // 
            // dgvEquipamentos
            // 
            this.dgvEquipamentos.AllowUserToAddRows = false;
            this.dgvEquipamentos.AllowUserToDeleteRows = false;
            this.dgvEquipamentos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCodigo,
            this.colNome,
            this.colIp,
            this.colIntegrado,
            this.colUltimoNsr});
            this.dgvEquipamentos.Location = new System.Drawing.Point(12, 32);
            this.dgvEquipamentos.Name = "dgvEquipamentos";
            this.dgvEquipamentos.RowHeadersVisible = false;
            this.dgvEquipamentos.Size = new System.Drawing.Size(460, 200);
            this.dgvEquipamentos.TabIndex = 0;
            // 
            // colCodigo
            // 
            this.colCodigo.HeaderText = "Código";
            this.colCodigo.Name = "colCodigo";
            this.colCodigo.ReadOnly = true;
            this.colCodigo.Width = 50;
            // 
            // colNome
            // 
            this.colNome.HeaderText = "Equipamento";
            this.colNome.Name = "colNome";
            this.colNome.ReadOnly = true;
            this.colNome.Width = 140;
            // 
            // colIp
            // 
            this.colIp.HeaderText = "IP";
            this.colIp.Name = "colIp";
            this.colIp.ReadOnly = true;
            this.colIp.Width = 100;
            // 
            // colIntegrado
            // 
            this.colIntegrado.HeaderText = "Integrado";
            this.colIntegrado.Name = "colIntegrado";
            this.colIntegrado.Width = 65;
            // 
            // colUltimoNsr
            // 
            this.colUltimoNsr.HeaderText = "Último NSR";
            this.colUltimoNsr.Name = "colUltimoNsr";
            this.colUltimoNsr.Width = 80;
            // 
            // btnSalvar
            // 
            this.btnSalvar.Location = new System.Drawing.Point(308, 242);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(79, 25);
            this.btnSalvar.TabIndex = 1;
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.Click += new System.EventHandler(this.btnSalvar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(393, 242);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(79, 25);
            this.btnCancelar.TabIndex = 2;
            this.btnCancelar.Text = "Cancelar";
            // 
            // frmSecullumDadosIntegracao
            // 
            this.AcceptButton = this.btnSalvar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(484, 279);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.dgvEquipamentos);
            this.Controls.Add(this.btnSalvar);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSecullumDadosIntegracao";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Integração Ponto Secullum";
            ((System.ComponentModel.ISupportInitialize)(this.dgvEquipamentos)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
