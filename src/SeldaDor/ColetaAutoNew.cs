using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GerenciadorOrientado.Business;
using Tasks;

namespace SeldaDor
{
    /// <summary>
    /// Runs the automatic collections set in frmConfigColetas (apontamentos.coleta_auto[0..31]).
    /// Once armed by Start, a timer checks every second, on a worker thread, which enabled
    /// schedules are due (weekday from "dias", interval in seconds or HH:MM times from "tempos"),
    /// downloads the new records of their devices and writes one AFD or TXT file per device in
    /// the global folder, named by the template. The config is read on every check, so changes
    /// made in frmConfigColetas apply without a restart. Stop disarms it (frmStopColetaAuto); the
    /// progress of the runs goes to a frmMultiProgressReport shown by SetProgressFormVisible.
    /// </summary>
    public class ColetaAutoNew : IDisposable
    {
        internal const int NUM_COLETAS = 32;
        private const int INTERVALO_VERIFICACAO = 1000;

        public event EventHandler ColetaStarted;
        public event EventHandler<ColetaStatusChangedEventArgs> ColetaStatusChanged;

        private object m_Lock = new object();
        private object m_TickLock = new object();
        private System.Threading.Timer m_Timer;
        private bool m_Started;
        private bool m_Running;
        private bool m_Enabled;
        private bool m_Disposed;
        /// <summary>
        /// Start of the current interval of each schedule: set when armed and after each run.
        /// </summary>
        private DateTime[] m_UltimaColeta = new DateTime[NUM_COLETAS];
        /// <summary>
        /// Minute (yyyyMMddHHmm) of the last fixed time that fired, so a time fires once.
        /// </summary>
        private string[] m_UltimoHorario = new string[NUM_COLETAS];
        private frmMultiProgressReport m_FrmProgress;

        public ColetaAutoNew()
        {
            m_FrmProgress = new frmMultiProgressReport();
            m_FrmProgress.WatchOnly = true;
        }

        /// <summary>
        /// True while a schedule is enabled in the config (as last read) or a collection runs.
        /// </summary>
        public bool IsEnabled
        {
            get { lock (m_Lock) { return m_Enabled || m_Running; } }
        }

        public bool IsRunning
        {
            get { lock (m_Lock) { return m_Running; } }
        }

        /// <summary>
        /// Arms the schedules. Calling it again while armed changes nothing, so the interval of a
        /// schedule is counted from the first call after a Stop.
        /// </summary>
        public void Start()
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                    return;
                if (!m_Started)
                {
                    DateTime agora = DateTime.Now;
                    for (int i = 0; i < NUM_COLETAS; i++)
                    {
                        m_UltimaColeta[i] = agora;
                    }
                    m_Started = true;
                }
                if (m_Timer == null)
                    m_Timer = new System.Threading.Timer(Timer_Tick, null, INTERVALO_VERIFICACAO, INTERVALO_VERIFICACAO);
                else
                    m_Timer.Change(INTERVALO_VERIFICACAO, INTERVALO_VERIFICACAO);
            }
            List<int> devs = new List<int>();
            AtualizaStatus(LeColetas(DateTime.Now, false, devs));
        }

        /// <summary>
        /// Disarms the schedules. A collection already running goes on to its end (IsRunning).
        /// </summary>
        public void Stop()
        {
            lock (m_Lock)
            {
                m_Started = false;
                if (m_Timer != null)
                    m_Timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        public void SetProgressFormVisible()
        {
            if (m_FrmProgress == null || m_FrmProgress.IsDisposed)
                return;
            if (!m_FrmProgress.Visible)
            {
                m_FrmProgress.Show();
                m_FrmProgress.MyCenterToScreen();
            }
            m_FrmProgress.BringToFront();
            m_FrmProgress.Activate();
        }

        public void Dispose()
        {
            lock (m_Lock)
            {
                m_Disposed = true;
                m_Started = false;
                if (m_Timer != null)
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }
            }
            if (m_FrmProgress != null)
            {
                m_FrmProgress.Dispose();
                m_FrmProgress = null;
            }
        }

        private void Timer_Tick(object state)
        {
            if (!Monitor.TryEnter(m_TickLock))
                return;
            try
            {
                List<int> devs = new List<int>();
                bool enabled = LeColetas(DateTime.Now, true, devs);
                AtualizaStatus(enabled);
                if (devs.Count == 0)
                    return;
                lock (m_Lock)
                {
                    if (!m_Started)
                        return;
                    m_Running = true;
                }
                try
                {
                    Coleta(devs);
                }
                finally
                {
                    lock (m_Lock)
                    {
                        m_Running = false;
                    }
                }
            }
            catch (Exception ex)
            {
                BaseDados.gravaLog("Coleta automática: " + ex.ToString(), false);
            }
            finally
            {
                Monitor.Exit(m_TickLock);
            }
        }

        /// <summary>
        /// Reads the 32 schedules. Returns whether any is enabled; when marcar is set, the
        /// devices of the schedules due at agora are added to devs (without repeats) and those
        /// schedules are marked as run.
        /// </summary>
        private bool LeColetas(DateTime agora, bool marcar, List<int> devs)
        {
            bool enabled = false;
            for (int i = 0; i < NUM_COLETAS; i++)
            {
                string path = "apontamentos.coleta_auto[" + i.ToString() + "]";
                bool habilitado = false;
                if (!CidConfig.Global.TryGetBool(path + ".habilitado", ref habilitado) || !habilitado)
                    continue;
                enabled = true;
                if (!marcar)
                    continue;

                string dias = "";
                CidConfig.Global.TryGetString(path + ".dias", ref dias);
                // One character per weekday from Sunday, as DayOfWeek counts; '.' = off.
                if (dias == null || dias.Length != 7 || dias[(int)agora.DayOfWeek] == '.')
                    continue;

                string tempos = "";
                CidConfig.Global.TryGetString(path + ".tempos", ref tempos);
                if (tempos == null)
                    continue;
                bool due = false;
                int intervalo;
                lock (m_Lock)
                {
                    if (int.TryParse(tempos, out intervalo))
                    {
                        if (intervalo > 0 && (agora - m_UltimaColeta[i]).TotalSeconds >= intervalo)
                        {
                            due = true;
                        }
                    }
                    else
                    {
                        string minuto = agora.ToString("yyyyMMddHHmm");
                        foreach (Match m in Regex.Matches(tempos, @"(\d\d):(\d\d)"))
                        {
                            if (int.Parse(m.Groups[1].Value) == agora.Hour && int.Parse(m.Groups[2].Value) == agora.Minute
                                && m_UltimoHorario[i] != minuto)
                            {
                                m_UltimoHorario[i] = minuto;
                                due = true;
                            }
                        }
                    }
                    if (due)
                        m_UltimaColeta[i] = agora;
                }
                if (!due)
                    continue;

                string equipamentos = "";
                CidConfig.Global.TryGetString(path + ".equipamentos", ref equipamentos);
                foreach (int cod in DispositivosDaColeta(equipamentos))
                {
                    if (!devs.Contains(cod))
                        devs.Add(cod);
                }
            }
            return enabled;
        }

        /// <summary>
        /// "*" = every device that is not a pen drive; otherwise the CODIGO list ("3;7").
        /// </summary>
        private static List<int> DispositivosDaColeta(string equipamentos)
        {
            List<int> cods = new List<int>();
            if (equipamentos == null)
                return cods;
            if (equipamentos.Trim() == "*")
            {
                DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE COMUNICACAO<>'Pen Drive' ORDER BY NOME ASC");
                foreach (DataRow row in dt.Rows)
                {
                    cods.Add(Convert.ToInt32(row[0]));
                }
                return cods;
            }
            foreach (Match m in Regex.Matches(equipamentos, @"\d+"))
            {
                cods.Add(int.Parse(m.Value));
            }
            return cods;
        }

        private void AtualizaStatus(bool enabled)
        {
            bool changed;
            lock (m_Lock)
            {
                changed = (enabled != m_Enabled);
                m_Enabled = enabled;
            }
            if (changed && ColetaStatusChanged != null)
            {
                ColetaStatusChanged(this, new ColetaStatusChangedEventArgs(enabled));
            }
        }

        /// <summary>
        /// One run: for each device, download its new records into the database, then write its
        /// AFD or TXT file.
        /// </summary>
        private void Coleta(List<int> devs)
        {
            if (ColetaStarted != null)
            {
                ColetaStarted(this, EventArgs.Empty);
            }

            string pasta = "";
            string nomeArquivo = "";
            string tipo = "";
            string formato = "";
            bool sobrescrever = false;
            CidConfig.Global.TryGetString("apontamentos.coleta_auto.pasta", ref pasta);
            CidConfig.Global.TryGetString("apontamentos.coleta_auto.nome_arquivo", ref nomeArquivo);
            CidConfig.Global.TryGetString("apontamentos.coleta_auto.tipo", ref tipo);
            CidConfig.Global.TryGetString("apontamentos.coleta_auto.gerar_txt.formato", ref formato);
            CidConfig.Global.TryGetBool("apontamentos.coleta_auto.sobrescrever", ref sobrescrever);
            bool txt = (tipo != null && tipo.ToUpper() == "TXT");

            List<Equipamento> equips = new List<Equipamento>();
            foreach (int cod in devs)
            {
                Equipamento equip = Equipamento.GetByCod(cod);
                if (equip != null)
                    equips.Add(equip);
            }

            NoFormulario(delegate(frmMultiProgressReport frm)
            {
                frm.Reset();
                foreach (Equipamento equip in equips)
                {
                    frm.AddProgressReport(equip.Codigo, null, equip.Name);
                }
            });

            if (!BaseDados.EnterCriticalSection())
            {
                foreach (Equipamento equip in equips)
                {
                    int cod = equip.Codigo;
                    NoFormulario(frm => frm.SetTaskFinishedWithDetails(cod, true, "Base de dados em uso", new ProgressReportResult("Base de dados em uso por outro usuário.")));
                }
                return;
            }
            try
            {
                DateTime agora = DateTime.Now;
                foreach (Equipamento equip in equips)
                {
                    ColetaEquipamento(equip, agora, pasta, nomeArquivo, txt, formato, sobrescrever);
                }
            }
            finally
            {
                BaseDados.LeaveCriticalSection();
            }
        }

        private void ColetaEquipamento(Equipamento equip, DateTime agora, string pasta, string nomeArquivo, bool txt, string formato, bool sobrescrever)
        {
            int cod = equip.Codigo;
            BriledexUtil.StatusCallback cb = delegate(string text)
            {
                NoFormulario(frm => frm.SetProgress(cod, text));
            };
            NoFormulario(frm => frm.SetProgress(cod, 0.1f, "Baixando apontamentos..."));

            int success, error;
            string log = "";
            bool baixou;
            try
            {
                baixou = BriledexUtil.BaixarApontamentos(cb, new int[] { cod }, out success, out error, out log, false);
            }
            catch (Exception ex)
            {
                baixou = false;
                log = ex.Message;
            }

            NoFormulario(frm => frm.SetProgress(cod, 0.6f, "Gerando arquivo..."));
            string arquivo = null;
            bool gravou = false;
            try
            {
                arquivo = Path.Combine(pasta, NomeArquivo(nomeArquivo, agora, equip.Name, equip.SerialNumber));
                if (txt)
                {
                    gravou = BriledexUtil.GravarTxtDefault(cb, cod, formato, arquivo, !sobrescrever, true);
                }
                else
                {
                    // As the AFD menu: only from the first record not yet exported, and no
                    // file when there is none.
                    object min = BaseDados.ExecuteDataTable("SELECT MIN(NSR) FROM APONTAMENTOS WHERE GERADO_ARQUIVO=0 AND EQUIPAMENTO=?",
                        new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("eqp", cod) }).Rows[0][0];
                    if (min == DBNull.Value)
                    {
                        gravou = true;
                        arquivo = null;
                    }
                    else
                    {
                        gravou = equip.ExportAfd(arquivo, Convert.ToInt32(min), false);
                    }
                }
            }
            catch (Exception ex)
            {
                log = (log.Length > 0 ? log + "\r\n" : "") + ex.Message;
            }

            string msg;
            if (!baixou)
                msg = "Erro ao baixar apontamentos";
            else if (!gravou)
                msg = "Erro ao gravar o arquivo";
            else if (arquivo == null || !File.Exists(arquivo))
                msg = "Nenhum registro novo";
            else
                msg = "Arquivo gravado: " + Path.GetFileName(arquivo);
            bool erro = !baixou || !gravou;
            NoFormulario(frm => frm.SetTaskFinishedWithDetails(cod, erro, msg, new ProgressReportResult(msg, log)));
        }

        /// <summary>
        /// File-name template: &lt;dd&gt; &lt;MM&gt; &lt;yyyy&gt; &lt;yy&gt; &lt;HH&gt; &lt;hh&gt;
        /// &lt;mm&gt; &lt;ss&gt; from the run's time, &lt;sn&gt; serial, &lt;e&gt; device name.
        /// </summary>
        internal static string NomeArquivo(string modelo, DateTime dt, string nome, string serial)
        {
            return modelo.Replace("<dd>", dt.ToString("dd"))
                         .Replace("<MM>", dt.ToString("MM"))
                         .Replace("<yyyy>", dt.ToString("yyyy"))
                         .Replace("<yy>", dt.ToString("yy"))
                         .Replace("<HH>", dt.ToString("HH"))
                         .Replace("<hh>", dt.ToString("hh"))
                         .Replace("<mm>", dt.ToString("mm"))
                         .Replace("<ss>", dt.ToString("ss"))
                         .Replace("<sn>", serial)
                         .Replace("<e>", nome);
        }

        /// <summary>
        /// Runs an update of the progress window on its thread once it has a window, directly
        /// before that.
        /// </summary>
        private void NoFormulario(Action<frmMultiProgressReport> acao)
        {
            frmMultiProgressReport frm = m_FrmProgress;
            if (frm == null || frm.IsDisposed)
                return;
            try
            {
                if (frm.IsHandleCreated && frm.InvokeRequired)
                    frm.BeginInvoke(acao, frm);
                else
                    acao(frm);
            }
            catch (Exception)
            {
            }
        }
    }
}
