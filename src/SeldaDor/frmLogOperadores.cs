using System;
using System.Data;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Log de atividades dos operadores (tabela LOG), mais recentes primeiro.
    /// </summary>
    public partial class frmLogOperadores : Form
    {
        public frmLogOperadores()
        {
            InitializeComponent();
        }

        private void frmLogOperadores_Load(object sender, EventArgs e)
        {
            Carregar();
        }

        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            Carregar();
        }

        private void Carregar()
        {
            DataTable log = new DataTable();
            log.Columns.Add("Data", typeof(DateTime));
            log.Columns.Add("Estação", typeof(string));
            log.Columns.Add("IP", typeof(string));
            log.Columns.Add("Operador", typeof(string));
            log.Columns.Add("Ação", typeof(string));
            log.Columns.Add("Descrição", typeof(string));

            try
            {
                DataTable dt = BaseDados.ExecuteDataTable("SELECT COD,DATA,HOSTNAME,IP,USERNAME,OP,DESCRI FROM LOG ORDER BY COD DESC");
                foreach (DataRow row in dt.Rows)
                {
                    log.Rows.Add(
                        row["DATA"],
                        row["HOSTNAME"].ToString(),
                        row["IP"].ToString(),
                        row["USERNAME"].ToString(),
                        ActionLog.ActionToString((ActionLog.Action)Convert.ToInt32(row["OP"])),
                        row["DESCRI"].ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível ler o log de atividades:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            dgvLog.DataSource = log;
            lblTotal.Text = log.Rows.Count.ToString() + " registro(s)";
        }
    }
}
