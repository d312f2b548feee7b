/*
 * Lets the user pick records with TIPO_REG=3 from the local Firebird database, preview them in a
 * grid and export them. The constructor rejects duplicate PIS values and builds the grid columns.
 * Load restores saved settings, and Shown sets m_Loaded and runs the first AtualizaLog. After
 * that, each filter, date or checkbox change sets m_ShowPartial and calls AtualizaLog again, which
 * rebuilds the SQL, stores the full result in m_Data and binds at most 100 rows. The TXT export
 * and the frmGerarArquivo export use m_Data, the Excel export re-queries through LoadDataForExcel,
 * and SaveConfig writes the options to CidConfig.Global.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using System.IO;
using System.Diagnostics;

namespace SeldaDor
{
    public partial class frmExportAdvanced : Form
    {
        /// <summary>
        /// SQL fragment returned by the filter dialog for the ApontamentosEquipamento category,
        /// such as a condition on a.EQUIPAMENTO. It is appended after " AND " as written; null or
        /// blank means no filter.
        /// </summary>
        private string m_Filter_ApontamentosEquipamento;
        /// <summary>
        /// SQL fragment for the UsuarioDepartamento category. Its conditions use the aliases d, u
        /// and so on, so any query that appends it must join USUARIOS and DEPARTAMENTOS under those
        /// aliases.
        /// </summary>
        private string m_Filter_UsuarioDepartamento;
        /// <summary>
        /// When true and the query returns more than 100 rows, the grid shows only the first 100.
        /// Every filter change sets it to true, and only lnkShowAll sets it to false.
        /// </summary>
        private bool m_ShowPartial;
        /// <summary>
        /// Total row count of the last successful query, not the number of rows shown. lnkShowAll
        /// uses it to warn when it is above 10000.
        /// </summary>
        private int m_Count;
        /// <summary>
        /// Stays false until Shown. Load assigns checkboxes and date pickers, and their change
        /// handlers call AtualizaLog; this flag makes those calls return at once, so no query runs
        /// while the settings are only partly restored.
        /// </summary>
        private bool m_Loaded;
        /// <summary>
        /// Full result of the last successful AtualizaLog, including rows past the 100 shown. The
        /// TXT export and frmGerarArquivo read it, so they export every matching row, not just the
        /// visible ones.
        /// </summary>
        private DataTable m_Data;

        /// <summary>
        /// Created on the first click of btnFilter and kept afterwards, so the value lists are
        /// loaded once and the user's selections persist between openings.
        /// </summary>
        private frmFilterData m_FrmFilter;

        /// <summary>
        /// Paths of the last generated files, read by the view buttons.
        /// </summary>
        private string m_FileNameTxt;
        private string m_FileNameExcel;

        /// <summary>
        /// Throws an ApplicationException before InitializeComponent if two users share a PIS, so
        /// code that creates this form must be ready for construction to fail.
        /// </summary>
        public frmExportAdvanced()
        {
            // GROUP BY with HAVING COUNT(PIS)>1 returns one row for each PIS held by two or more
            // users. COUNT(PIS) skips NULLs, so users without a PIS are never reported. A shared
            // PIS would make the user join below match one record to several users and duplicate
            // rows.
            if (BaseDados.ExecuteDataTable("SELECT PIS,COUNT(PIS) AS N FROM USUARIOS GROUP BY PIS HAVING(COUNT(PIS)>1)").Rows.Count > 0)
            {
                MessageBox.Show("Há usuários cadastrados com número PIS repetidos na base de dados local.\r\nPor favor, verifique os cadastros e tente novamente.", "PIS repetidos", MessageBoxButtons.OK, MessageBoxIcon.Information);
                throw new ApplicationException("PIS repetidos na base local!");
            }

            InitializeComponent();

            //colunas e configurações do agrid:
            this.dgv1.Columns.Add("NSR", "NSR");
            this.dgv1.Columns.Add("DATA", "Data");
            this.dgv1.Columns.Add("PIS", "PIS/CPF");
            this.dgv1.Columns.Add("DEPARTAMENTO", "Depart.");
            this.dgv1.Columns.Add("NOME", "Nome");
            this.dgv1.Columns.Add("NOME_EQUIP", "Equip.");
            // DATA is typed as string here, yet the CellFormatting handler casts the bound value
            // to DateTime; the bound DataTable supplies the real value.
            this.dgv1.Columns["NSR"].ValueType = typeof(int);
            this.dgv1.Columns["DATA"].ValueType = typeof(string);
            this.dgv1.Columns["PIS"].ValueType = typeof(string);
            this.dgv1.Columns["DEPARTAMENTO"].ValueType = typeof(string);
            this.dgv1.Columns["NOME"].ValueType = typeof(string);
            this.dgv1.Columns["NOME_EQUIP"].ValueType = typeof(string);
            // These names must equal the column names or aliases in AtualizaLog's SELECT, because
            // the grid binds by name and AutoGenerateColumns is off.
            this.dgv1.Columns["NSR"].DataPropertyName = "NSR";
            this.dgv1.Columns["DATA"].DataPropertyName = "DATA";
            this.dgv1.Columns["PIS"].DataPropertyName = "PIS";
            this.dgv1.Columns["DEPARTAMENTO"].DataPropertyName = "DEPARTAMENTO";
            this.dgv1.Columns["NOME"].DataPropertyName = "NOME";
            this.dgv1.Columns["NOME_EQUIP"].DataPropertyName = "NOME_EQUIP";
            this.dgv1.Columns["NSR"].Width = 20;
            this.dgv1.Columns["DATA"].Width = 50;
            this.dgv1.Columns["PIS"].Width = 40;
            this.dgv1.Columns["DEPARTAMENTO"].Width = 45;
            this.dgv1.Columns["NOME"].Width = 45;
            this.dgv1.Columns["NOME_EQUIP"].Width = 60;
            // Sorting is disabled, so rows keep the query's ORDER BY a.DATA.
            foreach (DataGridViewColumn col in this.dgv1.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // Applies the initial visibility of the PIS column from chkShowPis, which the designer
            // sets to checked.
            this.chkShowPis_CheckedChanged(null, null);

            // Without this, binding a DataTable would add a grid column for every other field in
            // the query, such as CODIGO, EQUIPAMENTO and GERADO_ARQUIVO. It must be set before
            // AtualizaLog assigns DataSource.
            dgv1.AutoGenerateColumns = false;
        }

        private void frmExportAdvanced_Load(object sender, EventArgs e)
        {
            string formato = "";
            CidConfig.Global.TryGetString("apontamentos.avancado_txt.formato", ref formato);
            string diretorio = "";
            CidConfig.Global.TryGetString("apontamentos.avancado_txt.caminho", ref diretorio);
            bool overwrite = false;
            // When a key is missing, the default is applied: overwrite off. The same pattern below
            // turns "exclude exported" and "date restriction" on by default.
            if (!CidConfig.Global.TryGetBool("apontamentos.avancado_txt.sobrescrever", ref overwrite))
            {
                overwrite = false;
            }


            bool excludeSaved = true;
            if (!CidConfig.Global.TryGetBool("apontamentos.avancado.nao_incluir_exportados", ref excludeSaved))
            {
                excludeSaved = true;
            }

            bool restrictDate = true;
            if (!CidConfig.Global.TryGetBool("apontamentos.avancado.restricao_datas", ref restrictDate))
            {
                restrictDate = true;
            }
            // Raises chkRestrictDate_CheckedChanged, which enables or disables the date pickers;
            // its AtualizaLog call returns because m_Loaded is still false.
            this.chkRestrictDate.Checked = restrictDate;


            //seta opções
            this.chkExcludeSaved.Checked = excludeSaved;
            this.txtLayout.Text = formato;
            this.txtFilename.Text = diretorio;
            // The text boxes and checkboxes are set first because checking radOverwrite raises
            // radOverwrite_CheckedChanged, which calls SaveConfig and stores the current value of
            // every option control.
            if (overwrite)
            {
                this.radOverwrite.Checked = true;
            }
            else
            {
                this.radAppend.Checked = true;
            }

            // Default range runs from one month ago to today. Each assignment raises
            // data_ValueChanged, which has no effect before Shown.
            DateTime now = DateTime.Now;
            this.data2.Value = now;
            this.data1.Value = now.AddMonths(-1);
        }

        private void btnDev_Click(object sender, EventArgs e)
        {
            // If the critical section cannot be entered, the download is cancelled. It is left
            // only after the download dialog closes.
            if (!BaseDados.HandleEnterCriticalSection())
                return; //cancelar

            frmBaixarApontamentos frm = new frmBaixarApontamentos();
            frm.ShowDialog();
            frm.Dispose();
            BaseDados.LeaveCriticalSection();

            // Refreshes without changing m_ShowPartial, so the grid keeps its current partial or
            // full display mode.
            this.AtualizaLog();
        }

        private void btnLoadAfd_Click(object sender, EventArgs e)
        {
            frmLoadAfd frm = new frmLoadAfd();
            frm.ShowDialog();
            // The grid is refreshed only when the AFD dialog reports that it loaded data.
            if (frm.Baixou)
            {
                this.m_ShowPartial = true;
                AtualizaLog();
            }
            frm.Dispose();
        }

        private void radOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            this.pctWarning.Visible = radOverwrite.Checked;
            SaveConfig();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            if (this.m_FrmFilter == null)
            {
                // DoEvents lets the wait cursor appear before the blocking lookup queries run.
                Cursor = Cursors.WaitCursor; Application.DoEvents();
                this.m_FrmFilter = new frmFilterData();
                //departamentos
                DataTable table = BaseDados.ExecuteDataTable("SELECT d.NOME FROM DEPARTAMENTOS d ORDER BY d.NOME ASC");
                string[] departamentos = new string[table.Rows.Count];
                for (int i = 0; i < departamentos.Length; i++)
                {
                    departamentos[i] = Convert.ToString(table.Rows[i][0]);
                }
                //pis de usuários
                table = BaseDados.ExecuteDataTable("SELECT u.PIS FROM USUARIOS u WHERE u.ID IS NOT NULL ORDER BY u.PIS ASC");
                string[] pisUsuarios = new string[table.Rows.Count];
                for (int i = 0; i < pisUsuarios.Length; i++)
                {
                    pisUsuarios[i] = table.Rows[i][0].ToString();
                }
                //nomes de usuários
                table = BaseDados.ExecuteDataTable("SELECT u.NOME FROM USUARIOS u WHERE u.ID IS NOT NULL ORDER BY u.NOME ASC");
                string[] nomesUsuarios = new string[table.Rows.Count];
                for (int i = 0; i < nomesUsuarios.Length; i++)
                {
                    nomesUsuarios[i] = Convert.ToString(table.Rows[i][0]);
                }
                //equipamentos
                table = BaseDados.ExecuteDataTable("SELECT DISTINCT e.NOME,e.CODIGO FROM APONTAMENTOS a LEFT JOIN EQUIPAMENTOS e ON a.EQUIPAMENTO=e.CODIGO WHERE a.TIPO_REG=3 AND e.NOME IS NOT NULL ORDER BY e.NOME ASC");
                string[] nomesEquip = new string[table.Rows.Count];
                int[] codigosEquip = new int[table.Rows.Count];
                for (int i = 0; i < nomesEquip.Length; i++)
                {
                    DataRow row = table.Rows[i];
                    nomesEquip[i] = Convert.ToString(row["NOME"]);
                    codigosEquip[i] = Convert.ToInt32(row["CODIGO"]);
                }
                //add filtros
                this.m_FrmFilter.AddStringFilter("Departamento", "d.NOME", departamentos, frmFilterData.FilterData.Categoria.UsuarioDepartamento);
                this.m_FrmFilter.AddStringFilter("PIS Usuário", "u.PIS", pisUsuarios, frmFilterData.FilterData.Categoria.UsuarioDepartamento);
                this.m_FrmFilter.AddStringFilter("Usuário", "u.NOME", nomesUsuarios, frmFilterData.FilterData.Categoria.UsuarioDepartamento);
                this.m_FrmFilter.AddNumericFilter("Equipamento", "a.EQUIPAMENTO", nomesEquip, codigosEquip, frmFilterData.FilterData.Categoria.ApontamentosEquipamento);
                Cursor = Cursors.Default;
            }
            // On Cancel, both filter fields keep their previous values and the grid is not
            // refreshed.
            if (this.m_FrmFilter.ShowDialog() == DialogResult.OK)
            {
                this.m_Filter_ApontamentosEquipamento = this.m_FrmFilter.FilterResult(frmFilterData.FilterData.Categoria.ApontamentosEquipamento);
                this.m_Filter_UsuarioDepartamento = this.m_FrmFilter.FilterResult(frmFilterData.FilterData.Categoria.UsuarioDepartamento);
                if (!string.IsNullOrWhiteSpace(this.m_Filter_ApontamentosEquipamento) || !string.IsNullOrWhiteSpace(this.m_Filter_UsuarioDepartamento))
                {
                    lblFilters.Visible = true;
                }
                else
                {
                    lblFilters.Visible = false;
                }
                this.m_ShowPartial = true;
                this.AtualizaLog();
            }
        }

        private void chkRestrictDate_CheckedChanged(object sender, EventArgs e)
        {
            data1.Enabled = data2.Enabled = chkRestrictDate.Checked;
            this.m_ShowPartial = true;
            this.AtualizaLog();
        }

        private void chkExcludeSaved_CheckedChanged(object sender, EventArgs e)
        {
            this.m_ShowPartial = true;
            this.AtualizaLog();
        }

        /// <summary>
        /// Rebuilds the query from the current options, runs it, stores the full result in m_Data
        /// and binds the grid. The StringBuilder only collects timestamps into a local string.
        /// </summary>
        void AtualizaLog()
        {
            if (!this.m_Loaded)
                return;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:HH:mm:ss.fff} A) Start\r\n", DateTime.Now);

            //get data:
            string sql = "SELECT a.CODIGO,a.EQUIPAMENTO,a.NSR,a.DATA,a.CAMPO_1 AS PIS,a.GERADO_ARQUIVO,u.ID AS USUARIO,u.DEPARTAMENTOID,d.NOME AS NOMEDEP,u.MATRICULA,u.NOME,e.NOME AS NOME_EQUIP,e.SERIALNUM AS SN_EQUIP, " +
                               "a.TIMEZONE,u.CPF AS CPF_USUARIO,u.PIS AS PIS_USUARIO " +
                               "FROM APONTAMENTOS a LEFT JOIN USUARIOS u ON " +
                               "(a.TIMEZONE IS NULL AND IIF(a.TIPO_REG=3,CAST(a.CAMPO_1 AS BIGINT),0)=CAST(u.PIS AS BIGINT) ) OR " +
                               "(a.TIMEZONE IS NOT NULL AND IIF(a.TIPO_REG=3,CAST(a.CAMPO_1 AS BIGINT),0)=CAST(u.CPF AS BIGINT) ) "+
                               "LEFT JOIN DEPARTAMENTOS d ON u.DEPARTAMENTOID=d.CODDEP " +
                               "LEFT JOIN EQUIPAMENTOS e ON a.EQUIPAMENTO=e.CODIGO " +
                               "WHERE a.TIPO_REG=3";
            // The SELECT above matches CAMPO_1 to users as BIGINT, against u.PIS when a.TIMEZONE
            // is null and against u.CPF otherwise. The casts ignore leading zeros, so
            // "012345678901" matches "12345678901". With LEFT JOIN, records without a matching
            // user still appear, with null user columns.
            if (this.chkExcludeSaved.Checked)
            {
                sql += " AND a.GERADO_ARQUIVO=0";
            }
            if (!string.IsNullOrWhiteSpace(this.m_Filter_ApontamentosEquipamento))
            {
                sql += " AND " + this.m_Filter_ApontamentosEquipamento;
            }
            // The ? placeholders are positional, so the parameter order must follow their order in
            // the SQL; the parameter names play no part. dt_ini is data1 at 00:00, and dt_fim is
            // the day after data2 at 00:00 with a strict <. If data2 is day D, times up to 23:59
            // on D are included.
            FbParameter[] pr = null;
            if (this.chkRestrictDate.Checked)
            {
                sql += " AND a.DATA >= ? AND a.DATA < ?";
                pr = new FbParameter[]{
                new FbParameter("dt_ini", FbDbType.TimeStamp) { Value = new DateTime(data1.Value.Year, data1.Value.Month, data1.Value.Day) },
                new FbParameter("dt_fim", FbDbType.TimeStamp) { Value = new DateTime(data2.Value.AddDays(1).Year, data2.Value.AddDays(1).Month, data2.Value.AddDays(1).Day) }
            };
            }
            if (!string.IsNullOrWhiteSpace(this.m_Filter_UsuarioDepartamento))
            {
                sql += " AND " + this.m_Filter_UsuarioDepartamento;
            }
            sql += " ORDER BY a.DATA ASC";

            StatusCallback("Obtendo dados...");
            DataTable data = new DataTable();
            // If a query fails while filters are set, both filters are cleared and AtualizaLog
            // runs again. That retry has no filters, so a second failure takes the else branch and
            // the recursion stops after one level. The return then skips the rest of this call.
            try
            {
                if (pr != null)
                    data = BaseDados.ExecuteDataTable(sql, pr);
                else
                    data = BaseDados.ExecuteDataTable(sql);
            }
            catch
            {
                if (!string.IsNullOrWhiteSpace(this.m_Filter_ApontamentosEquipamento) || !string.IsNullOrWhiteSpace(this.m_Filter_UsuarioDepartamento))
                {
                    MessageBox.Show("Não foi possível obter a lista de marcações com os filtros escolhidos. Os filtros serão desabilitados.", "Filtros inválidos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.m_Filter_ApontamentosEquipamento = this.m_Filter_UsuarioDepartamento = "";
                    lblFilters.Visible = false;
                    AtualizaLog();
                }
                else
                {
                    MessageBox.Show("Ocorreu um erro inesperado e não foi possível obter a lista de marcações. Por favor, tente novamente. Se o problema persistir, por favor entre em contato com seu fornecedor.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            this.m_Count = data.Rows.Count;
            // More than 100 rows in partial mode shows "Mostrando 100 de N" and the link;
            // otherwise the text shows the total with a plural, for example "1 registro." or "0
            // registros.".
            if (this.m_ShowPartial && this.m_Count > 100)
            {
                sb.AppendFormat("{0:HH:mm:ss.fff} D) Count Top {1}\r\n", DateTime.Now, this.m_Count);
                this.lblSummary.Text = "Mostrando 100 de " + this.m_Count.ToString() + " registros.";
                this.lnkShowAll.Visible = true;
            }
            else
            {
                sb.AppendFormat("{0:HH:mm:ss.fff} D) Count All {1}\r\n", DateTime.Now, this.m_Count);
                this.lblSummary.Text = string.Format("{0} registro{1}.", this.m_Count, (this.m_Count != 1 ? "s" : ""));
                this.lnkShowAll.Visible = false;
            }
            // m_Data always receives the full result; only the bound table is cut down.
            this.m_Data = data;
            DataTable table = m_Data;
            try
            {
                if (this.m_ShowPartial && this.m_Count > 100)
                {
                    // Clone copies the schema without rows, and the first 100 rows are copied by
                    // ItemArray, so m_Data keeps every row.
                    table = data.Clone();
                    for (int i = 0; i < 100; i++)
                    {
                        table.Rows.Add(data.Rows[i].ItemArray);
                    }
                }
            }
            catch (Exception)
            {
            }
            sb.AppendFormat("{0:HH:mm:ss.fff} E) FIM\r\n", DateTime.Now);

            dgv1.DataSource = table;
            //oculta coluna dept enquanto não tem funcionalidade
            dgv1.Columns["DEPARTAMENTO"].Visible = false;
            String dbg = sb.ToString();
            StatusCallback("Pronto");
        }

        /// <summary>
        /// Runs a separate query for the Excel export with its own column list. GERADO_ARQUIVO is
        /// selected only when "exclude exported" is checked, and the department columns only when
        /// clmDep is true. Query errors are not caught here and reach btnExcel_Click.
        /// </summary>
        private DataTable LoadDataForExcel(bool clmDep)
        {
            string sql = "SELECT a.CODIGO,a.NSR,a.CAMPO_1 AS PIS,a.DATA,a.EQUIPAMENTO,e.NOME AS NOME_EQUIP,u.ID AS USUARIO,u.MATRICULA,u.NOME,u.CPF AS CPF_USUARIO,u.PIS AS PIS_USUARIO";
            if (this.chkExcludeSaved.Checked)
            {
                sql += ",a.GERADO_ARQUIVO";
            }
            if (clmDep)
            {
                sql += ",u.DEPARTAMENTOID,d.NOME AS NOMEDEP";
            }
            sql += " FROM APONTAMENTOS a LEFT JOIN USUARIOS u ON " +
                               "(a.TIMEZONE IS NULL AND IIF(a.TIPO_REG=3,CAST(a.CAMPO_1 AS BIGINT),0)=CAST(u.PIS AS BIGINT) ) OR " +
                               "(a.TIMEZONE IS NOT NULL AND IIF(a.TIPO_REG=3,CAST(a.CAMPO_1 AS BIGINT),0)=CAST(u.CPF AS BIGINT) ) ";
            // The department filter (d.NOME) needs the join too.
            if (clmDep || !string.IsNullOrWhiteSpace(this.m_Filter_UsuarioDepartamento))
            {
                sql += "LEFT JOIN DEPARTAMENTOS d ON u.DEPARTAMENTOID=d.CODDEP ";
            }
            sql += "LEFT JOIN EQUIPAMENTOS e ON a.EQUIPAMENTO=e.CODIGO WHERE a.TIPO_REG=3";
            if (this.chkExcludeSaved.Checked)
            {
                sql += " AND a.GERADO_ARQUIVO=0";
            }
            if (!string.IsNullOrWhiteSpace(this.m_Filter_ApontamentosEquipamento))
            {
                sql += " AND " + this.m_Filter_ApontamentosEquipamento;
            }
            if (!string.IsNullOrWhiteSpace(this.m_Filter_UsuarioDepartamento))
            {
                sql += " AND " + this.m_Filter_UsuarioDepartamento;
            }
            // Same date rule as in AtualizaLog, but here the date clause is appended after both
            // filter fragments, so the two ? placeholders come after any filter text.
            FbParameter[] pr = null;
            if (chkRestrictDate.Checked)
            {
                sql += " AND a.DATA >= ? AND a.DATA < ?";
                pr = new FbParameter[]{
                new FbParameter("dt_ini", FbDbType.TimeStamp) { Value = new DateTime(data1.Value.Year, data1.Value.Month, data1.Value.Day) },
                new FbParameter("dt_fim", FbDbType.TimeStamp) { Value = new DateTime(data2.Value.AddDays(1).Year, data2.Value.AddDays(1).Month, data2.Value.AddDays(1).Day) }
            };
            }
            // Adding NSR as a second key orders records that share the same DATA.
            sql += " ORDER BY a.DATA ASC,a.NSR ASC";

            DataTable data;
            if (pr != null)
                data = BaseDados.ExecuteDataTable(sql, pr);
            else
                data = BaseDados.ExecuteDataTable(sql);

            return data;
        }

        private void frmExportAdvanced_Shown(object sender, EventArgs e)
        {
            // DoEvents lets the form paint before the first query blocks the UI thread. m_Loaded
            // is set only here, so the first real load happens once, with every setting restored.
            Application.DoEvents();
            this.m_ShowPartial = true;
            this.m_Loaded = true;
            this.AtualizaLog();
        }

        private void data_ValueChanged(object sender, EventArgs e)
        {
            this.m_ShowPartial = true;
            this.AtualizaLog();
        }

        private void dgv1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Column 1 is DATA, the second column added in the constructor. Its value is cast to
            // DateTime and shown as day/month/year with hours and minutes, without seconds.
            if (e.ColumnIndex == 1)
            {
                DateTime valueAsDate = (DateTime)e.Value;
                e.Value = valueAsDate.ToString("dd/MM/yyyy HH:mm");
                e.FormattingApplied = true;
            }
        }

        private void lnkShowAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Above 10000 rows the user must confirm, and the default button is No.
            if (m_Count > 10000)
            {
                if (MessageBox.Show("O número de marcações a ser mostrado é muito grande e pode exigir vários minutos para ser processado. O Gerenciador não poderá ser utilizado nesse período. Deseja continuar assim mesmo?", "Muitas marcações", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return;
            }
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            // AtualizaLog runs the database query again; it does not just rebind m_Data.
            this.m_ShowPartial = false;
            this.AtualizaLog();
            this.dgv1.Focus();
            this.Cursor = Cursors.Default;
        }

        private void btnChangeLayout_Click(object sender, EventArgs e)
        {
            Formato txtformat = new Formato();
            // The Formato dialog starts from the current layout text; a new layout is kept and
            // saved only on OK.
            txtformat.DepForm = true;
            txtformat.FormatoStr = this.txtLayout.Text;
            if (txtformat.ShowDialog() == DialogResult.OK)
            {
                this.txtLayout.Text = txtformat.FormatoStr;
                this.SaveConfig();
            }
            txtformat.Dispose();
        }

        private void btnChangeFileName_Click(object sender, EventArgs e)
        {
            SaveFileDialog browse = new SaveFileDialog();
            browse.DefaultExt = "txt";
            browse.Filter = "Arquivos de texto (*.txt)|*.txt";
            browse.FileName = this.txtFilename.Text;
            // Overwrite prompting is off because the chosen file may be appended to rather than
            // replaced.
            browse.OverwritePrompt = false;

            if (browse.ShowDialog() == DialogResult.OK)
            {
                this.txtFilename.Text = browse.FileName;
                this.SaveConfig();
            }
            browse.Dispose();
        }

        private void btnGerarTXT_Click(object sender, EventArgs e)
        {
            StatusCallback("Preparando dados...");
            DataTable data = this.m_Data;

            // Writes m_Data as loaded by the last refresh, without querying again.
            // radAppend.Checked selects append or overwrite, and StatusCallback reports progress.
            // The path is stored and the view button enabled only when GravarTXT returns true.
            if (BriledexUtil.GravarTXT(this.StatusCallback, data, txtLayout.Text, txtFilename.Text, this.radAppend.Checked, true))
            {
                this.SaveConfig();
                this.m_FileNameTxt = txtFilename.Text;
                this.btnViewTXT.Enabled = true;
            }

            StatusCallback("Pronto");
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Arquivos do Excel (*.xls)|*.xls";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            StatusCallback("Preparando dados...");
            // The Excel file uses a fresh query through LoadDataForExcel, not m_Data, and includes
            // a department column when chkColDep is checked.
            DataTable data = this.LoadDataForExcel(this.chkColDep.Checked);

            StatusCallback("Gerando arquivo...");
            ApontamentosExcel.GravarEspecificos(dialog.FileName, data, this.chkColDep.Checked);

            this.SaveConfig();
            this.m_FileNameExcel = dialog.FileName;
            this.btnViewExcel.Enabled = true;

            dialog.Dispose();
            StatusCallback("Pronto");
        }

        /// <summary>
        /// DoEvents makes the status label repaint between steps of long work that runs on the UI
        /// thread.
        /// </summary>
        private void StatusCallback(string text)
        {
            lblStatus.Text = text;
            Application.DoEvents();
        }

        /// <summary>
        /// Writes all five option values and then persists the configuration. Called from the
        /// radio, layout, file-name and export handlers.
        /// </summary>
        private void SaveConfig()
        {
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.formato", txtLayout.Text);
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.caminho", txtFilename.Text);
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.sobrescrever", radOverwrite.Checked);

            CidConfig.Global.TrySetNodeValue("apontamentos.avancado.nao_incluir_exportados", chkExcludeSaved.Checked);
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado.restricao_datas", chkRestrictDate.Checked);

            CidConfig.Global.SaveConfig();
        }

        private void btnViewTXT_Click(object sender, EventArgs e)
        {
            // With no path stored or the file missing, the button disables itself. A file that
            // exists but cannot be opened leaves the button enabled and shows the error.
            if (this.m_FileNameTxt != null && this.m_FileNameTxt != "")
            {
                if (File.Exists(this.m_FileNameTxt))
                {
                    try
                    {
                        Process.Start(this.m_FileNameTxt);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Falha ao abrir o arquivo (" + ex.Message + ")", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("O arquivo não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.btnViewTXT.Enabled = false;
                }
            }
            else
            {
                this.btnViewTXT.Enabled = false;
            }
        }

        private void btnViewExcel_Click(object sender, EventArgs e)
        {
            // Same checks as btnViewTXT_Click, applied to the Excel path.
            if (this.m_FileNameExcel != null && this.m_FileNameExcel != "")
            {
                if (File.Exists(this.m_FileNameExcel))
                {
                    try
                    {
                        Process.Start(this.m_FileNameExcel);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Falha ao abrir o arquivo (" + ex.Message + ")", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("O arquivo não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.btnViewExcel.Enabled = false;
                }
            }
            else
            {
                this.btnViewExcel.Enabled = false;
            }
        }

        private void chkShowPis_CheckedChanged(object sender, EventArgs e)
        {
            this.dgv1.Columns["PIS"].Visible = this.chkShowPis.Checked;
        }

        private void btnGerarArquivo_Click(object sender, EventArgs e)
        {
            StatusCallback("Preparando dados...");
            DataTable data = this.m_Data;
            // Reads the full result of the last refresh; with zero rows the user is told and no
            // dialog opens.
            if (data.Rows.Count < 1)
            {
                StatusCallback("Nada para exportar");
                MessageBox.Show("Não há dados para exportar!", "Sem dados", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            frmGerarArquivo frm = new frmGerarArquivo(data);
            frm.ShowDialog();
            frm.Dispose();

            StatusCallback("Pronto");
        }
    }
}
