using System;
using System.Data;
using System.Windows.Forms;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// Cadastro de departamentos: lists, adds, edits and deletes the rows of DEPARTAMENTOS through
    /// ListarDepartamentos. The default department (CODDEP 0, 'PADRAO') cannot be deleted.
    /// </summary>
    public class frm_Cadastro_Departamentos : Form
    {
        private System.ComponentModel.IContainer components = null;
        private ListView lstDepartamentos;
        private ColumnHeader colCodigo;
        private ColumnHeader colNome;
        private ColumnHeader colDescricao;
        private GroupBox grpDados;
        private Label lblNome;
        private TextBox txtNome;
        private Label lblDescricao;
        private TextBox txtDescricao;
        private Button btnNovo;
        private Button btnSalvar;
        private Button btnExcluir;
        private Button btnFechar;

        /// <summary>
        /// The department being edited; ID -1 means a new one.
        /// </summary>
        private Departamento m_Departamento = new Departamento();

        public frm_Cadastro_Departamentos()
        {
            InitializeComponent();
        }

        private void frm_Cadastro_Departamentos_Load(object sender, EventArgs e)
        {
            AtualizaLista(-1);
            Novo();
        }

        /// <summary>
        /// Reloads the list and selects the department with the given code, if present.
        /// </summary>
        private void AtualizaLista(int codSelecionar)
        {
            lstDepartamentos.BeginUpdate();
            lstDepartamentos.Items.Clear();
            foreach (Departamento dep in ListarDepartamentos.Listar())
            {
                ListViewItem item = new ListViewItem(new string[] { dep.ID.ToString(), dep.Nome, dep.Descricao });
                item.Tag = dep.ID;
                lstDepartamentos.Items.Add(item);
                if (dep.ID == codSelecionar)
                    item.Selected = true;
            }
            lstDepartamentos.EndUpdate();
        }

        private void Novo()
        {
            m_Departamento = new Departamento();
            txtNome.Text = "";
            txtDescricao.Text = "";
            btnExcluir.Enabled = false;
            grpDados.Text = "Novo departamento";
        }

        private void lstDepartamentos_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstDepartamentos.SelectedItems.Count == 0)
                return;
            m_Departamento = ListarDepartamentos.Listar((int)lstDepartamentos.SelectedItems[0].Tag);
            txtNome.Text = m_Departamento.Nome;
            txtDescricao.Text = m_Departamento.Descricao;
            btnExcluir.Enabled = m_Departamento.ID > 0;
            grpDados.Text = "Departamento " + m_Departamento.ID.ToString();
        }

        private void btnNovo_Click(object sender, EventArgs e)
        {
            lstDepartamentos.SelectedItems.Clear();
            Novo();
            txtNome.Focus();
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            if (txtNome.Text.Trim().Length == 0)
            {
                MessageBox.Show("Informe o nome do departamento.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            m_Departamento.Nome = txtNome.Text.Trim();
            m_Departamento.Descricao = txtDescricao.Text.Trim();
            try
            {
                ListarDepartamentos.Salvar(m_Departamento);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível salvar o departamento: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            int cod = m_Departamento.ID;
            if (cod == -1)
            {
                DataTable dt = BaseDados.ExecuteDataTable("SELECT MAX(CODDEP) FROM DEPARTAMENTOS WHERE NOME = ?",
                    new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("NOME", m_Departamento.Nome) });
                if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
                    cod = Convert.ToInt32(dt.Rows[0][0]);
            }
            AtualizaLista(cod);
            if (lstDepartamentos.SelectedItems.Count == 0)
                Novo();
        }

        private void btnExcluir_Click(object sender, EventArgs e)
        {
            if (m_Departamento.ID == -1)
                return;
            if (m_Departamento.ID == 0)
            {
                MessageBox.Show("O departamento padrão não pode ser excluído.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            DataTable dt = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM USUARIOS WHERE DEPARTAMENTOID = ?",
                new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("DEPARTAMENTOID", m_Departamento.ID) });
            if (Convert.ToInt64(dt.Rows[0][0]) > 0)
            {
                MessageBox.Show("Existem usuários neste departamento. Mude o departamento desses usuários antes de excluí-lo.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (MessageBox.Show("Tem certeza de que deseja excluir o departamento '" + m_Departamento.Nome + "'?", "Confirmação de exclusão",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            ListarDepartamentos.Excluir(m_Departamento);
            AtualizaLista(-1);
            Novo();
        }

        private void btnFechar_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lstDepartamentos = new System.Windows.Forms.ListView();
            this.colCodigo = new System.Windows.Forms.ColumnHeader();
            this.colNome = new System.Windows.Forms.ColumnHeader();
            this.colDescricao = new System.Windows.Forms.ColumnHeader();
            this.grpDados = new System.Windows.Forms.GroupBox();
            this.lblNome = new System.Windows.Forms.Label();
            this.txtNome = new System.Windows.Forms.TextBox();
            this.lblDescricao = new System.Windows.Forms.Label();
            this.txtDescricao = new System.Windows.Forms.TextBox();
            this.btnNovo = new System.Windows.Forms.Button();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.btnExcluir = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.grpDados.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstDepartamentos
            // 
            this.lstDepartamentos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCodigo,
            this.colNome,
            this.colDescricao});
            this.lstDepartamentos.FullRowSelect = true;
            this.lstDepartamentos.HideSelection = false;
            this.lstDepartamentos.Location = new System.Drawing.Point(12, 12);
            this.lstDepartamentos.MultiSelect = false;
            this.lstDepartamentos.Name = "lstDepartamentos";
            this.lstDepartamentos.Size = new System.Drawing.Size(400, 200);
            this.lstDepartamentos.TabIndex = 0;
            this.lstDepartamentos.UseCompatibleStateImageBehavior = false;
            this.lstDepartamentos.View = System.Windows.Forms.View.Details;
            this.lstDepartamentos.SelectedIndexChanged += new System.EventHandler(this.lstDepartamentos_SelectedIndexChanged);
            // 
            // colCodigo
            // 
            this.colCodigo.Text = "Código";
            this.colCodigo.Width = 55;
            // 
            // colNome
            // 
            this.colNome.Text = "Nome";
            this.colNome.Width = 160;
            // 
            // colDescricao
            // 
            this.colDescricao.Text = "Descrição";
            this.colDescricao.Width = 180;
            // 
            // grpDados
            // 
            this.grpDados.Controls.Add(this.lblNome);
            this.grpDados.Controls.Add(this.txtNome);
            this.grpDados.Controls.Add(this.lblDescricao);
            this.grpDados.Controls.Add(this.txtDescricao);
            this.grpDados.Location = new System.Drawing.Point(12, 218);
            this.grpDados.Name = "grpDados";
            this.grpDados.Size = new System.Drawing.Size(400, 80);
            this.grpDados.TabIndex = 1;
            this.grpDados.TabStop = false;
            this.grpDados.Text = "Novo departamento";
            // 
            // lblNome
            // 
            this.lblNome.AutoSize = true;
            this.lblNome.Location = new System.Drawing.Point(10, 22);
            this.lblNome.Name = "lblNome";
            this.lblNome.Text = "Nome:";
            // 
            // txtNome
            // 
            this.txtNome.Location = new System.Drawing.Point(80, 19);
            this.txtNome.MaxLength = 100;
            this.txtNome.Name = "txtNome";
            this.txtNome.Size = new System.Drawing.Size(310, 20);
            this.txtNome.TabIndex = 0;
            // 
            // lblDescricao
            // 
            this.lblDescricao.AutoSize = true;
            this.lblDescricao.Location = new System.Drawing.Point(10, 50);
            this.lblDescricao.Name = "lblDescricao";
            this.lblDescricao.Text = "Descrição:";
            // 
            // txtDescricao
            // 
            this.txtDescricao.Location = new System.Drawing.Point(80, 47);
            this.txtDescricao.MaxLength = 100;
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.Size = new System.Drawing.Size(310, 20);
            this.txtDescricao.TabIndex = 1;
            // 
            // btnNovo
            // 
            this.btnNovo.Location = new System.Drawing.Point(12, 308);
            this.btnNovo.Name = "btnNovo";
            this.btnNovo.Size = new System.Drawing.Size(90, 25);
            this.btnNovo.TabIndex = 2;
            this.btnNovo.Text = "Novo";
            this.btnNovo.Click += new System.EventHandler(this.btnNovo_Click);
            // 
            // btnSalvar
            // 
            this.btnSalvar.Location = new System.Drawing.Point(108, 308);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(90, 25);
            this.btnSalvar.TabIndex = 3;
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.Click += new System.EventHandler(this.btnSalvar_Click);
            // 
            // btnExcluir
            // 
            this.btnExcluir.Location = new System.Drawing.Point(204, 308);
            this.btnExcluir.Name = "btnExcluir";
            this.btnExcluir.Size = new System.Drawing.Size(90, 25);
            this.btnExcluir.TabIndex = 4;
            this.btnExcluir.Text = "Excluir";
            this.btnExcluir.Click += new System.EventHandler(this.btnExcluir_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFechar.Location = new System.Drawing.Point(322, 308);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(90, 25);
            this.btnFechar.TabIndex = 5;
            this.btnFechar.Text = "Fechar";
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // frm_Cadastro_Departamentos
            // 
            this.AcceptButton = this.btnSalvar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(424, 345);
            this.Controls.Add(this.lstDepartamentos);
            this.Controls.Add(this.grpDados);
            this.Controls.Add(this.btnNovo);
            this.Controls.Add(this.btnSalvar);
            this.Controls.Add(this.btnExcluir);
            this.Controls.Add(this.btnFechar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Cadastro_Departamentos";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cadastro de Departamentos";
            this.Load += new System.EventHandler(this.frm_Cadastro_Departamentos_Load);
            this.grpDados.ResumeLayout(false);
            this.grpDados.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
