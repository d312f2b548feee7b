using System;
using System.Data;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Administração da base de dados (linha de comando "-su root" e a sequência especial de teclas
    /// da janela principal): executa comandos SQL, zera o GEN_MUTEX da seção crítica e restaura a
    /// senha padrão do operador admin.
    /// </summary>
    public partial class frmAdminDB : Form
    {
        public frmAdminDB()
        {
            InitializeComponent();
        }

        private void frmAdminDB_Load(object sender, EventArgs e)
        {
            try
            {
                DataTable dt = BaseDados.ExecuteDataTable("SELECT MAX(VER) FROM VERSAO");
                lblVersao.Text = "Versão da base de dados: " + (dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "?");
            }
            catch (Exception ex)
            {
                lblVersao.Text = "Versão da base de dados: " + ex.Message;
            }
        }

        private void btnExecutar_Click(object sender, EventArgs e)
        {
            string sql = txtSql.Text.Trim();
            if (sql.EndsWith(";"))
                sql = sql.Substring(0, sql.Length - 1);
            if (sql == "")
                return;

            try
            {
                if (sql.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
                {
                    DataTable dt = BaseDados.ExecuteDataTable(sql);
                    dgvResultado.DataSource = dt;
                    lblStatus.Text = dt.Rows.Count.ToString() + " registro(s)";
                }
                else
                {
                    BaseDados.ExecuteNonQuery(sql);
                    dgvResultado.DataSource = null;
                    lblStatus.Text = "Comando executado";
                }
            }
            catch (Exception ex)
            {
                dgvResultado.DataSource = null;
                lblStatus.Text = "Erro: " + ex.Message;
            }
        }

        private void btnZerarMutex_Click(object sender, EventArgs e)
        {
            try
            {
                BaseDados.LeaveCriticalSection();
                lblStatus.Text = "GEN_MUTEX zerado";
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Erro: " + ex.Message;
            }
        }

        private void btnResetSenha_Click(object sender, EventArgs e)
        {
            try
            {
                if (BaseDados.ResetPasswd())
                    lblStatus.Text = "Senha do operador admin restaurada para o padrão";
                else
                    lblStatus.Text = "Não foi possível restaurar a senha do operador admin";
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Erro: " + ex.Message;
            }
        }
    }
}
