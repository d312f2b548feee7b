/*
 * Shows the system log stored in the SLOG table for one device, filtered by date range and event
 * type, with CSV export and a dialog that downloads logs from the devices. The constructor builds
 * the grid columns and fills the device and event lists. Every filter change resets the view to a
 * 100-row preview and calls LoadSLog, which does nothing until the form has first been shown.
 * LoadSLog counts the matching rows, then fetches them, adds a readable event column and binds the
 * table to the grid; export writes that same bound table. A right/left click sequence tracked in
 * m_Counter reveals the delete-after-download checkbox.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    public partial class frmSLog : Form
    {
        /// <summary>
        /// True limits the query to the first 100 rows; every filter handler sets it back to true,
        /// and only the "show all" link clears it.
        /// </summary>
        private bool m_ShowPartial = true;
        /// <summary>
        /// Once true, the download button opens its dialog on every click and passes the
        /// delete-after-download choice.
        /// </summary>
        private bool m_Unlocked = false;
        /// <summary>
        /// Progress through the click sequence: right clicks on the download button reach 2, two
        /// right clicks on the form reach 4, two left clicks on the form reach 6.
        /// </summary>
        private int m_Counter = 0;
        /// <summary>
        /// Extra raw SQL condition appended to the query when non-empty; cleared to "" if the count
        /// query fails with it.
        /// </summary>
        private string m_Filter = null;
        /// <summary>
        /// Maps a cmbOps index to its event code, because codes without a description are skipped
        /// and the indexes would otherwise drift.
        /// </summary>
        private List<int> m_Ops = new List<int>();
        /// <summary>
        /// Guards LoadSLog so that the SelectedIndex and date assignments made during construction
        /// and Load do not each fire a query.
        /// </summary>
        private bool m_Loaded = false;

        public frmSLog()
        {
            InitializeComponent();

            // Column names double as DataPropertyName below, so they must match the SELECT column
            // names and the added EVENTO column.
            dgv1.Columns.Add("DATA", "Data");
            dgv1.Columns.Add("EVENTO", "Evento");
            dgv1.Columns.Add("OP", "OP");
            dgv1.Columns.Add("SENROLL", "SENROLL");
            dgv1.Columns.Add("SMACH", "SMACH");
            dgv1.Columns.Add("GENROLL", "GENROLL");
            dgv1.Columns.Add("GMACH", "GMACH");
            dgv1.Columns.Add("BACKNUM", "BACKNUM");

            dgv1.Columns["DATA"].ValueType = typeof(string);
            dgv1.Columns["EVENTO"].ValueType = typeof(string);
            dgv1.Columns["OP"].ValueType = typeof(string);
            dgv1.Columns["SENROLL"].ValueType = typeof(string);
            dgv1.Columns["SMACH"].ValueType = typeof(string);
            dgv1.Columns["GENROLL"].ValueType = typeof(string);
            dgv1.Columns["GMACH"].ValueType = typeof(string);
            dgv1.Columns["BACKNUM"].ValueType = typeof(string);

            dgv1.Columns["DATA"].Width = 60;
            dgv1.Columns["EVENTO"].Width = 150;
            dgv1.Columns["OP"].Width = 60;
            dgv1.Columns["SENROLL"].Width = 50;
            dgv1.Columns["SMACH"].Width = 50;
            dgv1.Columns["GENROLL"].Width = 50;
            dgv1.Columns["GMACH"].Width = 50;
            dgv1.Columns["BACKNUM"].Width = 50;

            // Binding by DataPropertyName with AutoGenerateColumns off keeps exactly these
            // columns, in this order, whatever the table holds.
            foreach (DataGridViewColumn c in dgv1.Columns)
            {
                c.DataPropertyName = c.Name;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            dgv1.AutoGenerateColumns = false;

            // Both fills set SelectedIndex, which raises the change handlers, but LoadSLog returns
            // early because m_Loaded is still false.
            FillDevs();
            FillOps();
        }

        /// <summary>
        /// Lists the device names alphabetically and selects the first one; with no devices the
        /// combo stays empty and LoadSLog returns early.
        /// </summary>
        private void FillDevs()
        {
            string SQL = "SELECT NOME FROM EQUIPAMENTOS ORDER BY NOME ASC";
            DataTable dt = BaseDados.ExecuteDataTable(SQL);

            cmbDev.BeginUpdate();
            cmbDev.Items.Clear();
            foreach (DataRow row in dt.Rows)
            {
                cmbDev.Items.Add(row[0].ToString());
            }
            cmbDev.EndUpdate();

            if (cmbDev.Items.Count > 0)
            {
                cmbDev.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Tries every code from 0 to 34 inclusive (35 values) and keeps only those that GetOpDesc
        /// can describe, recording each kept code in m_Ops at the same index as its combo item.
        /// </summary>
        private void FillOps()
        {
            m_Ops.Clear();

            cmbOps.BeginUpdate();
            cmbOps.Items.Clear();

            for (int j = 0; j <= 34; j++)
            {
                string op = GetOpDesc((ZKOps)j);
                if (op != null)
                {
                    m_Ops.Add(j);

                    cmbOps.Items.Add(op);
                }
            }

            cmbOps.EndUpdate();

            // Selects the first described event so that m_Ops[cmbOps.SelectedIndex] always has a
            // valid index when the filter is enabled.
            cmbOps.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs two queries over the same WHERE clause: a COUNT that drives the summary label and
        /// the "show all" link, then the data query, optionally limited with Firebird's FIRST 100.
        /// </summary>
        private void LoadSLog()
        {
            if (!m_Loaded)
            {
                return;
            }

            if (cmbDev.SelectedItem == null)
            {
                // Sem equipamentos
                return;
            }

            int codEquip = BriledexUtil.CodEquipamento(cmbDev.SelectedItem.ToString());

            // The device code is an int, so it is concatenated directly; the date bounds go
            // through parameters instead.
            string sql_filter = " FROM SLOG WHERE EQUIPAMENTO=" + codEquip.ToString();

            if ((m_Filter != null) && (m_Filter != ""))
            {
                sql_filter += " AND " + m_Filter;
            }

            FbParameter[] aParams = null;
            if (chkRestrictDate.Checked)
            {
                // Half-open range over whole days: data1 at 3 Mar 14:20 and data2 at 10 Mar 09:00
                // give DATA >= 3 Mar 00:00 and DATA < 11 Mar 00:00, so all of the end day is
                // included. The parameter array order must match the order of the two
                // placeholders.
                sql_filter += " AND DATA >= ? AND DATA < ?";
                aParams = new FbParameter[2];
                aParams[0] = new FbParameter("dt_ini", FbDbType.TimeStamp);
                aParams[0].Value = new System.DateTime(data1.Value.Year, data1.Value.Month, data1.Value.Day);
                aParams[1] = new FbParameter("dt_fim", FbDbType.TimeStamp);
                aParams[1].Value = new System.DateTime(data2.Value.AddDays(1).Year, data2.Value.AddDays(1).Month, data2.Value.AddDays(1).Day);
            }

            if (chkFilter.Checked)
            {
                // Turns the combo position into the stored event code through m_Ops.
                sql_filter += " AND OP=" + m_Ops[cmbOps.SelectedIndex].ToString();
            }

            DataTable dt;

            try
            {
                if (aParams != null)
                {
                    dt = BaseDados.ExecuteDataTable("SELECT COUNT(1)" + sql_filter, aParams);
                }
                else
                {
                    dt = BaseDados.ExecuteDataTable("SELECT COUNT(1)" + sql_filter);
                }
            }
            catch
            {
                // Assumes the custom filter caused the failure: clears it and retries once. The
                // retry cannot loop, because m_Filter is now empty and a second failure takes the
                // else branch.
                if ((m_Filter != null) && (m_Filter != ""))
                {
                    MessageBox.Show("Não foi possível obter o Log de sistema com os filtros escolhidos. Os filtros serão desabilitados.", "Filtros inválidos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_Filter = "";
                    LoadSLog();
                }
                else
                {
                    MessageBox.Show("Ocorreu um erro inesperado e não foi possível obter o Log de sistema. Por favor, tente novamente. Se o problema persstir, por favor entre em contato com a BrileDex.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return;
            }

            // A COUNT query normally returns exactly one row; anything else leaves the grid and
            // label unchanged.
            if (dt.Rows.Count != 1)
            {
                return;
            }

            int rowCount = Convert.ToInt32(dt.Rows[0][0]);
            // Example: 250 matches in preview mode give "Mostrando 100 de 250 registros." and show
            // the link; 1 match gives "1 registro.", and 0 gives "0 registros.".
            if (m_ShowPartial && (rowCount > 100))
            {
                lblSummary.Text = "Mostrando 100 de " + rowCount.ToString() + " registros.";
                lnkShowAll.Visible = true;
            }
            else
            {
                lblSummary.Text = String.Format("{0} registro{1}.", rowCount, (rowCount != 1) ? "s" : "");
                lnkShowAll.Visible = false;
            }

            // Highest COD first, so the FIRST 100 preview holds the 100 rows with the largest COD.
            sql_filter = sql_filter + " ORDER BY COD DESC";

            string SQL = "SELECT ";
            if (m_ShowPartial)
            {
                SQL = SQL + "FIRST 100 ";
            }
            SQL = SQL + "DATA,OP,SENROLL,SMACH,GENROLL,GMACH,BACKNUM";

            SQL = SQL + sql_filter;

            try
            {
                if (aParams != null)
                {
                    dt = BaseDados.ExecuteDataTable(SQL, aParams);
                }
                else
                {
                    dt = BaseDados.ExecuteDataTable(SQL);
                }
            }
            catch
            {
                // dt still holds the COUNT result: it is not shown as the log.
                MessageBox.Show("Ocorreu um erro inesperado e não foi possível obter o Log de sistema. Por favor, tente novamente. Se o problema persstir, por favor entre em contato com a BrileDex.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The added column is moved to position 1 so that the table, and the CSV export built
            // from it, list DATA, EVENTO, OP and so on in the same order as the grid.
            DataColumn dc = dt.Columns.Add("EVENTO");
            dc.DataType = typeof(string);
            dc.SetOrdinal(1);

            int codOp;
            string desc;
            foreach (DataRow row in dt.Rows)
            {
                // A row whose OP cannot be converted keeps a null EVENTO instead of stopping the
                // load; an unknown code gets "Desconhecido".
                try
                {
                    codOp = Convert.ToInt32(row["OP"]);
                    desc = GetOpDesc((ZKOps)codOp);
                    if (desc == null)
                    {
                        desc = "Desconhecido";
                    }
                    row["EVENTO"] = desc;
                }
                catch { }
            }

            dgv1.DataSource = dt;
        }

        /// <summary>
        /// Maps an event code to a Portuguese description; any code without a case returns null,
        /// which FillOps uses to skip it and LoadSLog replaces with "Desconhecido".
        /// </summary>
        private string GetOpDesc(ZKOps op)
        {
            string out_s = null;
            switch (op)
            {
                case ZKOps.PowerOn:
                    out_s = "Equipamento Ligado";
                    break;

                case ZKOps.PowerOff:
                    out_s = "Equipamento Desligado";
                    break;

                case ZKOps.Alarm:
                    out_s = "Alarme";
                    break;

                case ZKOps.EnterMenu:
                    out_s = "Abrertura do Menu";
                    break;

                case ZKOps.ChangeSetting:
                    out_s = "Mudança de configurações";
                    break;

                case ZKOps.RegFP:
                    out_s = "Cadastro de Digital";
                    break;

                case ZKOps.RegPasswd:
                    out_s = "Cadastro de Senha";
                    break;

                case ZKOps.RegIDCard:
                    out_s = "Cadastro de Cartão";
                    break;

                case ZKOps.DelUser:
                    out_s = "Exclusão de Usuário";
                    break;

                case ZKOps.DelFP:
                    out_s = "Exclusão de Digital";
                    break;

                case ZKOps.DelPasswd:
                    out_s = "Exclusão de Senha";
                    break;

                case ZKOps.DelIDCard:
                    out_s = "Exclusão de Cartão";
                    break;

                case ZKOps.ClearData:
                    out_s = "Limpeza dos dados";
                    break;

                case ZKOps.CreateMFCard:
                    out_s = "Criação de cartão MF";
                    break;

                case ZKOps.RegMFCardWithTmpl:
                    out_s = "Cadastro de cartão MF com Digital";
                    break;

                case ZKOps.RegMFCard:
                    out_s = "Cadastro de cartão MF";
                    break;

                case ZKOps.UnregMFCard:
                    out_s = "Descadastro de cartão MF";
                    break;

                case ZKOps.ClearMFCard:
                    out_s = "Limpeza de cartão MF";
                    break;

                case ZKOps.SaveDataToMFCard:
                    out_s = "Gravação de dados em cartão MF";
                    break;

                case ZKOps.LoadDataFromMFCard:
                    out_s = "Leitura de dados de cartão MF";
                    break;

                case ZKOps.SetTime:
                    out_s = "Configuração de data/hora";
                    break;

                case ZKOps.RestoreFactorySettings:
                    out_s = "Restauração de config. de fábrica";
                    break;

                case ZKOps.ClearAttlog:
                    out_s = "Limpeza de registros de acesso";
                    break;

                case ZKOps.ClearAdmin:
                    out_s = "Exclusão de administradores";
                    break;

                case ZKOps.ChangeAccessGroups:
                    out_s = "Configuração de grupos de acesso";
                    break;

                case ZKOps.ChangeUserAccOpt:
                    out_s = "Configuração de op. de acesso de usuário";
                    break;

                case ZKOps.ChangeTimeSlot:
                    out_s = "Configuração de tabelas de horário";
                    break;

                case ZKOps.ChangeOpenDoorComb:
                    out_s = "Configuração de acesso combinado";
                    break;

                case ZKOps.OpenDoor:
                    out_s = "Porta aberta";
                    break;

                case ZKOps.EnrollUsr:
                    out_s = "Cadastro de usuário";
                    break;

                case ZKOps.ChangeFingerprintAttr:
                    out_s = "Configuração de Digital";
                    break;

                case ZKOps.PanicAlarm:
                    out_s = "Alarme de pânico";
                    break;

                case ZKOps.VerificationFailed:
                    out_s = "Usuário não identificado";
                    break;

                case ZKOps.AntiPassBack:
                    out_s = "Anti dupla-entrada";
                    break;
            }

            return out_s;
        }

        /// <summary>
        /// While locked, the dialog opens only when the counter is 0. Reaching 6 unlocks and
        /// reveals chkDelAfter but still returns, so that click opens nothing; any other non-zero
        /// count also swallows the click.
        /// </summary>
        private void btnBaixar_Click(object sender, EventArgs e)
        {
            if (!m_Unlocked)
            {
                if (m_Counter == 6)
                {
                    m_Unlocked = true;
                    chkDelAfter.Visible = true;
                }

                if (m_Counter != 0)
                {
                    return;
                }
            }

            frmBaixarSLog frmBSL;
            if (m_Unlocked)
            {
                frmBSL = new frmBaixarSLog(chkDelAfter.Checked);
            }
            else
            {
                frmBSL = new frmBaixarSLog(false);
            }

            // The grid is reloaded after the modal dialog closes, so that newly downloaded entries
            // appear.
            frmBSL.ShowDialog();
            frmBSL.Dispose();

            LoadSLog();
        }

        /// <summary>
        /// Right clicks on the button climb 0→1→2; a further right click at 2 or more drops back to
        /// 1, so the sequence needs form clicks next. Any other button resets it to 0.
        /// </summary>
        private void btnBaixar_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (m_Counter >= 2)
                {
                    m_Counter = 1;
                }
                else
                {
                    m_Counter++;
                }
            }
            else
            {

                m_Counter = 0;
            }
        }

        /// <summary>
        /// Only right clicks at 2 or 3 and left clicks at 4 or 5 advance; any other click resets to
        /// 0, so the full order is two button right clicks, two form right clicks, two form left
        /// clicks.
        /// </summary>
        private void frmSLog_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if ((m_Counter == 2) || (m_Counter == 3))
                {
                    m_Counter++;
                }
                else
                {
                    m_Counter = 0;
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                if ((m_Counter == 4) || (m_Counter == 5))
                {
                    m_Counter++;
                }
                else
                {
                    m_Counter = 0;
                }
            }
            else
            {
                m_Counter = 0;
            }

        }

        /// <summary>
        /// Defaults the range to the last month, e.g. with today as 10 Mar, the range runs 10
        /// Feb–10 Mar. The ValueChanged queries this raises are suppressed by m_Loaded.
        /// </summary>
        private void frmSLog_Load(object sender, EventArgs e)
        {
            DateTime Hoje = DateTime.Now;

            data2.Value = Hoje;
            data1.Value = Hoje.AddMonths(-1);
        }

        /// <summary>
        /// First point at which queries run; this performs the initial load with whatever defaults
        /// the constructor and Load set.
        /// </summary>
        private void frmSLog_Shown(object sender, EventArgs e)
        {
            m_Loaded = true;
            LoadSLog();
        }

        private void cmbDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_ShowPartial = true;
            LoadSLog();
        }

        private void chkRestrictDate_CheckedChanged(object sender, EventArgs e)
        {
            // The pickers are enabled only while the date restriction applies; LoadSLog ignores
            // their values otherwise.
            data1.Enabled = data2.Enabled = chkRestrictDate.Checked;
            m_ShowPartial = true;
            LoadSLog();
        }

        private void data_ValueChanged(object sender, EventArgs e)
        {
            m_ShowPartial = true;
            LoadSLog();
        }

        /// <summary>
        /// Columns are matched by header text "Data". The bound value is the DateTime from the
        /// table even though the column's ValueType is string, so the cast works on table data.
        /// </summary>
        private void dgv1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if ((e.Value == null) || (e.Value == DBNull.Value))
            {
                return;
            }

            if (dgv1.Columns[e.ColumnIndex].HeaderText == "Data")
            {
                e.Value = ((DateTime)e.Value).ToString("dd/MM/yyyy HH:mm");
            }
        }

        private void lnkShowAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // DoEvents lets the wait cursor appear before the unlimited query blocks the UI
            // thread.
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();

            // Only this path loads every row; the next filter change returns to the 100-row
            // preview.
            m_ShowPartial = false;
            LoadSLog();

            dgv1.Focus();

            this.Cursor = Cursors.Default;
        }

        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            // The combo is enabled only while filtering, and LoadSLog reads it only when chkFilter
            // is checked.
            cmbOps.Enabled = chkFilter.Checked;
            m_ShowPartial = true;
            LoadSLog();
        }

        private void cmbOps_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_ShowPartial = true;
            LoadSLog();
        }

        /// <summary>
        /// Exports the bound DataTable, not the grid cells, so DATA is written with
        /// DateTime.ToString rather than the grid's dd/MM/yyyy HH:mm format, and only the rows
        /// currently loaded are included.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            DataTable dt = dgv1.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Arquivos CSV (*.csv)|*.csv";
            if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                sfd.Dispose();
                return;
            }

            string file = sfd.FileName;
            sfd.Dispose();

            try
            {
                string ds = ";";

                // Overwrites the file in Windows-1252. Every value, including the last in each
                // line, is followed by ";", and values are not quoted.
                using (StreamWriter sw = new StreamWriter(file, false, Encoding.GetEncoding(1252)))
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        sw.Write(dc.ColumnName + ds);
                    }
                    sw.WriteLine();

                    foreach (DataRow dr in dt.Rows)
                    {
                        foreach (DataColumn dc in dt.Columns)
                        {
                            sw.Write(dr[dc.ColumnName].ToString() + ds);
                        }
                        sw.WriteLine();
                    }

                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // A write failure leaves any partial file in place and reports only the exception
                // message.
                MessageBox.Show("Erro gravando arquivo:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
