/*
 * Main window of a desktop device manager: it shows a splash on a second thread, migrates files
 * from an earlier install, opens the database, logs an operator in and lists the registered
 * devices as owner-drawn icons with a status badge. Most menu, toolbar and tray handlers check a
 * permission in the static Manager, enter the database critical section, stop the automatic
 * collector, run a modal dialog, then leave the section and restart the collector. Record
 * downloads end in TXT or AFD files, chosen by the apontamentos.padrao setting. ChangeExit sets
 * the exit item's text, and that text decides whether closing exits or hides to the tray.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static Briledex.RepCid;
using System.Media;
using System.Net.Sockets;
using System.Diagnostics;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// The constructor stores the instance in the static self, which ChangeExit and the
    /// VerificarBobina setter go through, so neither may run before a Principal has been
    /// constructed. Startup runs in three stages: the constructor (upgrade and component setup),
    /// Load (migration, database, preferences) and the first Shown (login and command-line
    /// actions).
    /// </summary>
    public class Principal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Back-reference set by the constructor so static members can reach the menu item whose
        /// text ChangeExit rewrites.
        /// </summary>
        private static Principal self;
        /// <summary>
        /// Static handle on the status label, assigned in the constructor after InitializeComponent
        /// creates it, so code with no Principal reference can write status text; it is null before
        /// that.
        /// </summary>
        public static System.Windows.Forms.ToolStripStatusLabel statusremoto;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem conexãoToolStripMenuItem;
        /// <summary>
        /// Shared operator session: holds the logged-in username and the Allow* permission flags
        /// that every guarded handler checks, and raises UsernameChanged, which the status bar
        /// mirrors.
        /// </summary>
        private static Manager m_Manager = new Manager();
        private System.Windows.Forms.ToolStripMenuItem equipamentosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sobreToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sobreToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem apontamentosToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripStatusLabel Hora;
        private System.Windows.Forms.ToolStripMenuItem geralToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sincronizarDataHoraToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton gequip;
        private System.Windows.Forms.ToolStripButton gusers;
        private System.Windows.Forms.ToolStripButton horario;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem usuariosToolStripMenuItem1;
        private FlickerFreeListView Equip1;
        private System.Windows.Forms.ImageList imageList1;
        public static bool MAPPING = false;
        public static Manager Manager { get { return m_Manager; } }
        public static zkemkeeper.CZKEM cid = new zkemkeeper.CZKEM();
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ContextMenuStrip cstrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuDevProperties;
        private System.Windows.Forms.ToolStripMenuItem pCEquipamentoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem equipamentoPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usuariosLocaisToolStripMenuItem;
        /// <summary>
        /// Splash thread started first thing in the constructor; it ends by itself once the splash
        /// form hides, and nothing waits for it.
        /// </summary>
        private System.Threading.Thread th;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton PCparaEquip;
        private System.Windows.Forms.ToolStripButton EquipparaPC;
        private System.Windows.Forms.ToolStripMenuItem apagarAdministradoresToolStripMenuItem;          
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel5;
        private System.Windows.Forms.ToolStripLabel toolStripLabel7;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripMenuItem mnuDevDownload;
        private ToolStripStatusLabel status;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripButton tbtnTxtEquip;
        private System.Windows.Forms.ToolStripLabel toolStripLabel8;
        private System.Windows.Forms.ToolStripButton tbtnTxtUsb;
        private System.Windows.Forms.ToolStripMenuItem homepageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuDevConfig;
        private System.Windows.Forms.ToolStripMenuItem tabelasDeHorárioToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tabeçasDeHorárioToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usuáriosComHorárioToolStripMenuItem;
        private ToolStripMenuItem mnuOpcoesAvancadas;
        private ToolStripMenuItem sairToolStripMenuItem;
        private NotifyIcon notifyIcon1;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem criarBackupDoBancoDeDadosToolStripMenuItem;
        private ToolStripMenuItem restaurarBackupDosDadosToolStripMenuItem;
        private ToolStripMenuItem departamentosToolStripMenuItem;
        /// <summary>
        /// Roll-checking monitor owned through VerificarBobina; a non-null value means the monitor
        /// is running, which ChangeExit treats like an active collector.
        /// </summary>
        private static VerificacaoBobinaAuto sentinelaBobina = null;
        private ToolStripStatusLabel tsslLoggedAs;
        private ToolStripMenuItem operadoresToolStripMenuItem;
        private ToolStripMenuItem fazerLogoffToolStripMenuItem;
        private ToolStripMenuItem gerenciarOperadoresToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripLabel toolStripLabel9;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripLabel toolStripLabel6;
        private ToolStripButton tsbLogoff;
        private ToolStripMenuItem mnuDevDoor;
        private ToolStripMenuItem logDeAtividadesToolStripMenuItem;
        private ToolStripButton tbtnExport;
        private ToolStripMenuItem mnuMonitoring;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem mnuTxt;
        private ToolStripMenuItem mnuTxtEquip;
        private ToolStripMenuItem mnuTxtUsb;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem mnuTxtAdv;
        private ToolStripMenuItem mnuTxtExport;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuColetaAuto;
        /// <summary>
        /// Set through ResetPasswd before the form loads; Load then resets the database password
        /// and reports the outcome.
        /// </summary>
        private bool m_ResetPasswd = false;
        private ToolStripMenuItem mnuSLog;        
        /// <summary>
        /// Result of migrating files from an earlier installation; set in the constructor and read
        /// once in Load to pick a message and to decide whether the old config file is imported.
        /// </summary>
        private PathsHelper.UpgradeResult m_UpgradeResult = PathsHelper.UpgradeResult.NotUpgraded;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem mnuTxtConfig;
        private ToolStripMenuItem mnuAfd;
        private ToolStripMenuItem mnuAfdEquip;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem mnuAfdConfig;
        /// <summary>
        /// Command-line arguments kept for Principal_Shown, which treats the first one as an action
        /// switch unless it is -nowdt.
        /// </summary>
        private string[] Comandos;

        private ToolStripMenuItem mnuImportSecullum;
        private ToolStripMenuItem mnuCheckUpdates;
        private ToolStripSeparator toolStripMenuItem4;

        /// <summary>
        /// Write-only switch for the roll-checking monitor. Setting true always replaces any
        /// running monitor with a new one, so setting it twice restarts rather than stacks
        /// monitors; setting false destroys it and leaves the field null. Either way the exit
        /// item's text is refreshed through ChangeExit.
        /// </summary>
        public static bool VerificarBobina
        {
            set
            {
                if (value)
                {
                    if (sentinelaBobina != null)
                    {
                        sentinelaBobina.Destroy();
                        sentinelaBobina = null;
                    }
                    sentinelaBobina = new VerificacaoBobinaAuto();
                }
                else
                {
                    if (sentinelaBobina != null)
                    {
                        sentinelaBobina.Destroy();
                        sentinelaBobina = null;
                    }
                }
                ChangeExit();
            }
        }

        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem mnuUserDevBinings;
        private ToolStripMenuItem mnuSyncUsers;
        private ToolStripSeparator toolStripMenuItem6;
        public bool ResetPasswd { set { m_ResetPasswd = value; } }

        /// <summary>
        /// Exposes the collector created in the constructor; the backing field is static, so every
        /// instance returns the same object.
        /// </summary>
        public ColetaAutoNew ColetaAuto {get {return m_ColetaAutoNew;}}

        private static ColetaAutoNew m_ColetaAutoNew = null;

        private ContextMenu ctmMnuNotifyIcon;

        private MenuItem mnuNotifyExit;

        private MenuItem mnuNotifySep;

        private MenuItem mnuNotifyOpen;

        private ToolStripMenuItem mnuPrefFormat;

        private ToolStripMenuItem mnuPrefAfd;

        private ToolStripMenuItem mnuPrefTxt;

        private ToolStripMenuItem mnuExportAfdRange;

        private ToolStripMenuItem mnuDevExportAfd;

        private ToolStripMenuItem mnuBobinas;

        private ToolStripMenuItem mnuIntegracaoSecullum;

        /// <summary>
        /// Key sequence that Principal_KeyPress matches one character at a time; m_SpecialIndex
        /// counts how many characters have matched so far.
        /// </summary>
        private const string m_Special = "-placeholder";
        private int m_SpecialIndex = 0;

        /// <summary>
        /// Progress window that exists only while BaixarEGravarAFDs runs a download; StatusCallback
        /// writes to it when it is non-null, and DownloadFullAFD expects it to be non-null.
        /// </summary>
        private frmProgress m_frmProgress = null;

        private ToolStripMenuItem definirHorárioDeVerãoToolStripMenuItem;

        private MenuItem mnuNotifyProgress;

        private ToolStripMenuItem mnuAfdFull;

        private ToolStripSeparator toolStripMenuItem7;

        private ToolStripMenuItem mnuDevDownloadFull;

        /// <summary>
        /// True while the manual update dialog is open, so the automatic check result handled in
        /// CheckUpdates_Finished does not open a second update window over it.
        /// </summary>
        private bool m_ShowingCheckUpdatesDialog = false;
        
        /// <summary>
        /// Order matters: the splash thread starts first so it shows during the upgrade, the
        /// upgrade runs before InitializeComponent, and status is copied to statusremoto only after
        /// InitializeComponent has created it. An upgrade exception is caught, shown and recorded
        /// as Error, so Load then shows neither upgrade message. The collector is created here,
        /// before Load, because the VerificarBobina setter and ChangeExit read it.
        /// </summary>
        public Principal(string[] args)
        {
            self = this;
            Comandos = args;
            th = new System.Threading.Thread(DoSplash);
            th.Start();

            try
            {
                m_UpgradeResult = PathsHelper.UpgradeFromOldVersion();
            }
            catch (Exception e)
            {
                m_UpgradeResult = PathsHelper.UpgradeResult.Error;
                MessageBox.Show(string.Format("Erro ao atualizar da versão anterior. Detalhes do erro:\r\n{0}", e.ToString()), "Erro na atualização", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            InitializeComponent();
            this.statusStrip1.Renderer = new ClippingToolStripRenderer();
            Equip1.ContextMenuStrip = cstrip1;
            statusremoto = status;

            this.Visible = false;

            m_Manager.UsernameChanged += new EventHandler(m_Manager_UsernameChanged);
            m_ColetaAutoNew = new ColetaAutoNew();
            m_ColetaAutoNew.ColetaStarted += new EventHandler(m_ColetaAutoNew_ColetaStarted);
            m_ColetaAutoNew.ColetaStatusChanged += new EventHandler<ColetaStatusChangedEventArgs>(m_ColetaAutoNew_ColetaStatusChanged);
            // Disposing the form also disposes the collector and the Poster singleton, so neither
            // outlives the window.
            this.Disposed += new EventHandler(Principal_Disposed);
        }

        private void Principal_Disposed(object sender, EventArgs e)
        {
            m_ColetaAutoNew.Dispose();
            Poster.Instance.Dispose();
        }

        /// <summary>
        /// Raised by the collector, possibly on another thread. Off the UI thread with a live
        /// handle it re-posts itself through Invoke and returns, and any exception from Invoke,
        /// such as one from the form closing meanwhile, drops the notification. On the UI thread it
        /// shows a 2000 ms tray balloon whose click opens the collector's progress form.
        /// </summary>
        private void m_ColetaAutoNew_ColetaStarted(object sender, EventArgs e)
        {
            if (!this.IsDisposed && this.IsHandleCreated && this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new EventHandler(m_ColetaAutoNew_ColetaStarted), new object[] { sender, e });
                }
                catch
                {
                }
                return;
            }
            notifyIcon1.ShowBalloonTip(2000, "Coleta automática em andamento", "Clique aqui para ver detalhes.", ToolTipIcon.Info);
        }

        /// <summary>
        /// Same marshal-or-run pattern as ColetaStarted; a collector status change can switch the
        /// exit item between exiting and minimizing, so ChangeExit runs on the UI thread.
        /// </summary>
        private void m_ColetaAutoNew_ColetaStatusChanged(object sender, ColetaStatusChangedEventArgs e)
        {
            if (!this.IsDisposed && this.IsHandleCreated && this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new EventHandler<ColetaStatusChangedEventArgs>(m_ColetaAutoNew_ColetaStatusChanged), new object[] { sender, e });
                }
                catch
                {
                }
                return;
            }
            ChangeExit();
        }

        private void m_Manager_UsernameChanged(object sender, EventArgs e)
        {
            tsslLoggedAs.Text = m_Manager.Username;
        }
        
        /// <summary>
        /// Runs on the splash thread, not the UI thread, so it pumps that thread's own messages
        /// with DoEvents every 100 ms until the splash hides itself; the splash form is created,
        /// shown and disposed all on this thread.
        /// </summary>
        public void DoSplash()
        {
            Splashscreen s = new Splashscreen(1500);
            s.Show();
            while (s.Visible)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            s.Dispose();
        }

        /// <summary>
        /// Runs before the first Shown. After a successful upgrade it may import the legacy config,
        /// then applies a pending password reset, starts the clock and opens the database, offering
        /// the database dialog and exiting on failure. On success it fills the device list,
        /// subscribes to status changes, attaches the tray menu, applies the preferred format and
        /// starts or stops the roll checker from the saved setting.
        /// </summary>
        public void Principal_Load(object sender, System.EventArgs e)
        {
            if (m_UpgradeResult == PathsHelper.UpgradeResult.Successful)
            {
                string fname = PathsHelper.AppDataFile("config");

                // The legacy file is imported only when the new config file is absent, so an
                // existing gerenciador.conf is never overwritten with old values.
                if (!File.Exists(PathsHelper.AppDataFile("gerenciador.conf")) && File.Exists(fname))
                {
                    using (FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            // Each line is compared with a one-letter marker, so a line holding
                            // anything else, or a missing line (ReadLine returns null at end of
                            // file), becomes false; the two string lines become null if absent.
                            // The six lines are read in this fixed order.
                            bool basedadospadrao = sr.ReadLine() == "P";
                            bool basedadosremotos = (sr.ReadLine() == "R");
                            string servidor = sr.ReadLine();
                            string caminho = sr.ReadLine();
                            bool mapeamento = (sr.ReadLine() == "M");
                            bool cadastrousb = (sr.ReadLine() == "S");
                            
                            CidConfig.Global.TrySetNodeValue("basedados.padrao", basedadospadrao);
                            CidConfig.Global.TrySetNodeValue("basedados.remoto", basedadosremotos);
                            CidConfig.Global.TrySetNodeValue("basedados.servidor", servidor);
                            CidConfig.Global.TrySetNodeValue("basedados.caminho", caminho);
                            CidConfig.Global.TrySetNodeValue("usuarios.mapeamento", mapeamento);
                            CidConfig.Global.TrySetNodeValue("usuarios.cadastro_usb", cadastrousb);
                            // Saved once after all six values are set, so the imported settings
                            // are written in a single pass.
                            CidConfig.Global.SaveConfig();
                        
                            sr.Close();
                            sr.Dispose();
                            fs.Dispose();
                        }
                    }
                }

                MessageBox.Show(string.Format("Você está executando a versão {0} do Gerenciador pela primeira vez.\r\nOs arquivos da instalação anterior foram automaticamente importados e atualizados para funcionarem com essa versão.\r\n\r\nEm caso de dúvidas, por favor entre em contato com seu fornecedor.", Program.Version),
                    "Atualização concluída", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if(m_UpgradeResult == PathsHelper.UpgradeResult.FailedDiskFull)
            {
                MessageBox.Show(string.Format("Você está executando a versão {0} do Gerenciador pela primeira vez.\r\nNão foi possível importar os dados da instalação anterior por falta de espaço em disco. Para utilizar os dados da versão anterior, voce deverá mover manualmente os arquivos antigos.\r\n\r\nEm caso de dúvidas, por favor entre em contato com seu fornecedor.", Program.Version),
                    "Erro na atualização", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // ResetPasswd's result picks between the default-credentials message and the failure
            // message; the flag itself comes from the ResetPasswd property.
            if (m_ResetPasswd)
            {               
                if (BaseDados.ResetPasswd())
                {
                    MessageBox.Show("A senha do programa foi revertida para o padrão: Nome de usuário \"" + "admin" + "\" (sem as áspas); Senha \"" + "admin" + "\" (sem as áspas).\r\n" +
                                    "\r\nÉ recomendável, por motivos de segurança, que a senha seja alterada imeditamente. Para fazer isso agora, vá em Gerenciamento -> " +
                                    "Operadores -> Gerenciar Operadores...", "Senha padrão", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show("Não foi possível desbloquear a base de dados. Por favor, entre em contato com seu fornecedor.", "Desbloqueio falhou", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            
            // A fresh timer ticking every 1000 ms; Hora is filled immediately so the clock label
            // is not blank during the first second.
            timer1 = new System.Windows.Forms.Timer();
            Hora.Text = System.DateTime.Now.ToString("HH:mm:ss");
            timer1.Interval = 1000;
            timer1.Start();            
            timer1.Tick += new System.EventHandler(Timer_Tick);
            bool problem = false;
            Exception dbExc = null;

            try
            {
                // backup() runs first and, because || short-circuits, a false result marks a
                // problem without calling Abre(). An exception from either call is kept so its
                // message appears in the dialog; with no exception the message reads Desconhecido.
                if (!BaseDados.backup() || !BaseDados.Abre())
                {
                    problem = true;
                }
            }
            catch (Exception ex)
            {
                dbExc = ex;
                problem = true;
            }

            if (problem)
            {
                string dbErrorMsg=dbExc == null ? "Desconhecido" : dbExc.Message;
                if (MessageBox.Show("Erro abrindo banco de dados! Por favor, certifique-se que a configuração do banco de dados está correta.\r\n" +
                    "Deseja configurar a base de dados agora?\r\n" +
                    "\r\nErro: " + dbErrorMsg,
                    "Erro de conexão", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    DB db = new DB();
                    db.ShowDialog();
                    db.Dispose();
                }
               
                // Both exits run whatever the user answered, so the program quits even after the
                // configuration dialog closes; the database is opened again only on the next run.
                Application.Exit();
                this.Close();
                return;
            }
            
            // The list is filled here and again after login; the subscription below redraws it
            // whenever a device's status changes.
            AtualizaEquip();

            StatusEquipamentos.StatusChanged += new StatusEquipamentos.StatusChangedEventHandler(StatusEquipamentos_StatusChanged);

            notifyIcon1.ContextMenu = ctmMnuNotifyIcon;
            
            // Restores the toolbar tooltip and context-menu text for the saved format; see
            // LoadPreferredFormat.
            LoadPreferredFormat();

            // Going through the setter starts the roll checker only when the saved setting is on,
            // and refreshes the exit text in both cases.
            VerificarBobina = SeldaDor.Properties.Settings.Default.sentinelaBobina;
            this.Activate();
        }

        /// <summary>
        /// Any value other than TXT (compared case-insensitively), including a missing key, selects
        /// AFD. Calling the click handler also writes the choice back and saves the config, so a
        /// missing or unknown value is replaced by AFD on disk. Example: txt selects TXT; an empty
        /// string selects AFD.
        /// </summary>
        private void LoadPreferredFormat()
        {
            string formato = "";
            if (!CidConfig.Global.TryGetString("apontamentos.padrao", ref formato) || (formato.ToUpper() != "TXT"))
            {
                mnuPrefAfd_Click(null,null);
                return;
            }
            mnuPrefTxt_Click(null, null);
        }

        /// <summary>
        /// The whole list is invalidated rather than one item, so codEquip goes unused;
        /// Equip1_DrawItem re-reads each device's status while repainting.
        /// </summary>
        private void StatusEquipamentos_StatusChanged(object sender, int codEquip)
        {
            Equip1.Invalidate();
        }

        /// <summary>
        /// Clears the status labels, then tries the default credentials silently; only if they are
        /// rejected does the login dialog appear, repeating with the password cleared until a login
        /// succeeds or the dialog is dismissed. Dismissal exits the program and returns false. On
        /// success it refreshes menu enablement, reloads the device list, starts the collector and
        /// starts an asynchronous update check whose result arrives in CheckUpdates_Finished.
        /// </summary>
        private bool DoLogin()
        {
            this.tsslLoggedAs.Text = "";
            this.status.Text = "";
            frmLogin login = new frmLogin(false);
            
            if (!m_Manager.Login("admin", "admin", true))
            {
                DialogResult res;
                while ((res = login.ShowDialog(this)) == DialogResult.OK)
                {
                    if (m_Manager.Login(login.Username, login.Password, true))
                    {
                        break;
                    }
                    else
                    {
                        login.Password = "";
                    }
                }

                if (res != DialogResult.OK)
                {
                    Application.Exit();
                    return false;
                }
            }

            // The DropDownOpening handlers are called directly so permissions apply before any
            // menu is opened; changing Enabled on those items fires the EnabledChanged handlers,
            // which copy the state to the matching toolbar buttons.
            this.conexãoToolStripMenuItem_DropDownOpening(null, null);
            this.operadoresToolStripMenuItem_DropDownOpening(null, null);
            this.usuariosToolStripMenuItem1_DropDownOpening(null, null);
            this.apontamentosToolStripMenuItem_DropDownOpening(null, null);
            this.geralToolStripMenuItem_DropDownOpening(null, null);

            AtualizaEquip();

            m_ColetaAutoNew.Start();

            BriledexUtil.CheckUpdates(new BriledexUtil.CheckUpdatesFinishedDelegate(CheckUpdates_Finished));
            return true;
        }

        /// <summary>
        /// May arrive on a worker thread, so it re-invokes itself on the UI thread with the same
        /// four arguments. When the check succeeded and the manual dialog is not open,
        /// UpdateStatusAuto decides whether there is anything to show; if so the window opens
        /// modeless, otherwise it is disposed at once.
        /// </summary>
        private void CheckUpdates_Finished(bool result, string newVersion, DateTime? newReleaseDate, string link)
        {
            if (!this.IsDisposed && this.IsHandleCreated && this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new BriledexUtil.CheckUpdatesFinishedDelegate(CheckUpdates_Finished), new object[] { result, newVersion, newReleaseDate, link });
                }
                catch
                {
                }
                return;
            }
            if (result && !m_ShowingCheckUpdatesDialog)
            {
                frmCheckUpdate fup = new frmCheckUpdate();
                if (fup.UpdateStatusAuto(newVersion, newReleaseDate, link))
                {
                    fup.Show(this);
                }
                else
                {
                    fup.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds Equip1 from the database between BeginUpdate and EndUpdate so it repaints once.
        /// Each item's image index is Model-1 because model numbers start at 1 and imageList1
        /// starts at 0, and its Tag holds the device code that the status badge and the AFD export
        /// read. Devices set to pen-drive communication are marked with the USB status here.
        /// </summary>
        public void AtualizaEquip()
        {
                List<GerenciadorOrientado.Business.Equipamento> Equips = GerenciadorOrientado.Business.Equipamento.GetAll();
                int[] Cods = new int[Equips.Count];
                int i = 0;
                Equip1.BeginUpdate();
                Equip1.Items.Clear();
                foreach (GerenciadorOrientado.Business.Equipamento e in Equips)
                {
                    Cods[i] = e.Codigo;
                    i++;

                    if (e.SelectedComm == GerenciadorOrientado.Business.Equipamento.CommType.PenDrive)
                    {
                        StatusEquipamentos.SetStatus(e.Codigo, StatusEquipamentos.Status.USB);
                    }

                    ListViewItem lvit = new ListViewItem(e.Name, e.Model-1);
                    lvit.Tag = e.Codigo;
                    Equip1.Items.Add(lvit);
                }
                Equip1.EndUpdate();
        }

        private delegate Image GetDevImageFunc(int modelno);

        /// <summary>
        /// Callable from any thread: off the UI thread it marshals through Invoke. Model numbers
        /// are 1-based, so modelno 1 returns imageList1.Images[0], while 0 or a number past the
        /// last image returns null.
        /// </summary>
        public Image GetDevImage(int modelno)
        {
            if (!this.IsDisposed && this.IsHandleCreated && this.InvokeRequired)
            return this.Invoke(new GetDevImageFunc(this.GetDevImage), new object[] { modelno }) as Image;
            modelno--;
            if (modelno < 0) return null;
            if (modelno >= imageList1.Images.Count) return null;
            return imageList1.Images[modelno];
        }

        /// <summary>
        /// The collector is stopped before the device manager opens and restarted afterwards, and
        /// the list is rebuilt so added, renamed or removed devices show up. No critical section is
        /// taken here.
        /// </summary>
        private void conectarToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowManageDevice) return;
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            GEquip ge = new GEquip(this);
            ge.ShowDialog(this);
            ge.Dispose();

            m_ColetaAutoNew.Start();
            AtualizaEquip();

            m_ColetaAutoNew.Start();
        }

        /// <summary>
        /// Typical guarded action: permission check, then HandleEnterCriticalSection, whose false
        /// result aborts before anything else happens, then collector stop, modal dialog, and
        /// finally LeaveCriticalSection and collector restart. Any return after the section is
        /// entered has to leave it first.
        /// </summary>
        private void sincronizarDataHoraToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowSyncDateTime) return;
            if (!BaseDados.HandleEnterCriticalSection()) return;
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);
            Horario hr = new Horario();            
            hr.ShowDialog(this);
            hr.Dispose();

            BaseDados.LeaveCriticalSection();
            m_ColetaAutoNew.Start();
        }     
  
        /// <summary>
        /// Compares sender so only timer1 updates the clock label; the form is invalidated each
        /// second as well.
        /// </summary>
        public void Timer_Tick(object sender, System.EventArgs eArgs)
        {
            if (sender == timer1)
            {
                Hora.Text = System.DateTime.Now.ToString("HH:mm:ss");
                Invalidate();
            }
        }
        
        /// <summary>
        /// Toolbar buttons forward to the menu handlers, so each permission check lives in one
        /// place.
        /// </summary>
        private void gequip_Click(object sender, System.EventArgs e)
        {
            this.conectarToolStripMenuItem_Click(this, e);
        }

        private void toolStripButton2_Click(object sender, System.EventArgs e)
        {
            this.usuariosLocaisToolStripMenuItem_Click(this, e);
        }

        private void horario_Click(object sender, System.EventArgs e)
        {
            this.sincronizarDataHoraToolStripMenuItem_Click(this, e);
        }

        private void sobre_Click(object sender, System.EventArgs e)
        {
            this.sobreToolStripMenuItem1_Click(this, e);
        }

        /// <summary>
        /// Reuses the splash form as a modal about box.
        /// </summary>
        private void sobreToolStripMenuItem1_Click(object sender, System.EventArgs e)
        {
            Splashscreen s = new Splashscreen(2500);
            s.ShowDialog();
            s.Dispose();
        }

        /// <summary>
        /// Opens properties only for the first selected item; with MultiSelect off there is at most
        /// one. A double click on empty space does nothing.
        /// </summary>
        private void Equip1_DoubleClick(object sender, EventArgs e)
        {
            if (Equip1.SelectedItems.Count == 0) return;
            EquipProp eq = new EquipProp(Equip1.SelectedItems[0].Text);
            eq.ShowDialog(this);
            eq.Dispose();
        }

        /// <summary>
        /// Enablement is set before the selection test so it is current even when opening is
        /// cancelled, and with nothing selected the menu does not open. The communication type is
        /// looked up by name with single quotes doubled for the SQL literal, so Rep 'B' becomes
        /// 'Rep ''B'''. The download entry shows only for TCP/IP, Serial or RS485 and hides when no
        /// row matches.
        /// </summary>
        private void cstrip1_Opening(object sender, CancelEventArgs e)
        {
            mnuDevDownload.Enabled = m_Manager.AllowAppointmentsDownload;
            mnuDevConfig.Enabled = m_Manager.AllowManageDevice;

            if (Equip1.SelectedItems.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            DataTable dt= BaseDados.ExecuteDataTable("SELECT COMUNICACAO FROM EQUIPAMENTOS WHERE NOME='"+Equip1.SelectedItems[0].Text.Replace("'", "''")+"'");
            if (dt.Rows.Count == 0)
            {
                mnuDevDownload.Visible = false;
                return;
            }
            string com = dt.Rows[0][0].ToString();
            mnuDevDownload.Visible = com == "TCP/IP" || com == "Serial" || com == "RS485";
        }

        private void pCEquipamentoToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowTransferUsers) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            frmUploadUsers fup = new frmUploadUsers();
            fup.ShowDialog(this);
            fup.Dispose();

            BaseDados.LeaveCriticalSection();
        }

        /// <summary>
        /// Opens the local user list with the collector stopped; no critical section is taken.
        /// </summary>
        private void usuariosLocaisToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowViewUsers) return;

            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            Users us = new Users();
            us.ShowDialog(this);
            us.Dispose();
            m_ColetaAutoNew.Start();
        }

        /// <summary>
        /// The toolbar upload button stops the collector around the upload dialog, inside the
        /// critical section.
        /// </summary>
        private void toolStripButton1_Click_1(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowTransferUsers) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            frmUploadUsers fup = new frmUploadUsers();
            fup.ShowDialog(this);
            fup.Dispose();
            BaseDados.LeaveCriticalSection();
            m_ColetaAutoNew.Start();
        }

        /// <summary>
        /// Errors thrown by the download dialog are written to the program log instead of
        /// propagating, so the critical section is still left and the collector restarted
        /// afterwards.
        /// </summary>
        private void equipamentoPCToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowTransferUsers) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            try
            {
                frmDownloadUsers fup = new frmDownloadUsers();
                fup.ShowDialog(this);
                fup.Dispose();
            }
            catch (Exception ex)
            {
                BaseDados.gravaLog(ex.Message, true);
            }
            
            BaseDados.LeaveCriticalSection();
            
            m_ColetaAutoNew.Start();
        }

        private void toolStripButton2_Click_1(object sender, System.EventArgs e)
        {
            this.equipamentoPCToolStripMenuItem_Click(null,null);
        }

        private void apagarAdministradoresToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowEraseAdmins) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            ClearAdmin cadm = new ClearAdmin();
            cadm.ShowDialog();
            cadm.Dispose();

            BaseDados.LeaveCriticalSection();
            m_ColetaAutoNew.Start();
        }

        private void Principal_Resize(object sender, System.EventArgs e)
        {

        }

        private void fecharToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    

        /// <summary>
        /// Takes the critical section around the same format dispatch that the toolbar download
        /// button performs.
        /// </summary>
        private void baixarApontamentosToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowTransferAppointments) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            tbtnTxtEquip_Click(null, null);

            BaseDados.LeaveCriticalSection();
        }

        /// <summary>
        /// Dispatches on the saved format: TXT in any case runs the TXT download, anything else or
        /// a missing key runs the AFD download of new records. Both pass null for the device list,
        /// so every non-pen-drive device is included and no selection is needed.
        /// </summary>
        private void tbtnTxtEquip_Click(object sender, System.EventArgs e)
        {
            string formato = "";
            if (!CidConfig.Global.TryGetString("apontamentos.padrao", ref formato) || (formato.ToUpper() != "TXT"))
            {
                mnuAfdEquip_Click(null, null);
                return;
            }
            mnuTxtEquip_Click(null, null);
        }

        /// <summary>
        /// Loads an AFD file from a pen drive and turns it into the configured TXT. Checks run in
        /// order: permission, duplicate PIS numbers (any PIS appearing more than once blocks the
        /// run), TXT format, TXT destination; each failure shows a message and returns before the
        /// critical section is entered. The overwrite flag is false when unreadable and is passed
        /// negated.
        /// </summary>
        private void tbtnTxtUsb_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowAppointmentsUSB) return;

            if (BaseDados.ExecuteDataTable("SELECT PIS,COUNT(PIS) AS N FROM USUARIOS GROUP BY PIS HAVING(COUNT(PIS)>1)").Rows.Count > 0)
            {
                MessageBox.Show("Há usuários cadastrados com número PIS repetidos na base de dados local.\r\n" +
                                "Por favor, verifique os cadastros e tente novamente.",
                                "PIS repetidos", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }


            string txtFormat = "";
            if (!CidConfig.Global.TryGetString("apontamentos.padrao_txt.formato", ref txtFormat) || (txtFormat == null) || (txtFormat.Length == 0))
            {
                MessageBox.Show("Por favor, defina o formato do arquivo de bilhetagem (Menu Apontamentos -> Configurações).",
                                "Configuração incompleta", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            string txtFile = "";
            if (!CidConfig.Global.TryGetString("apontamentos.padrao_txt.caminho", ref txtFile) || (txtFile == null) || (txtFile.Length == 0))
            {
                MessageBox.Show("Por favor, defina o destino do arquivo de bilhetagem (Menu Apontamentos -> Configurações).",
                                "Configuração incompleta", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            bool sobrescrever = false;
            if (!CidConfig.Global.TryGetBool("apontamentos.padrao_txt.sobrescrever", ref sobrescrever)) sobrescrever = false;

            
            if (!BaseDados.HandleEnterCriticalSection()) return;
            // The device list is rebuilt after the loader closes, and the TXT file is written only
            // when fla.Baixou reports that records were loaded.
            frmLoadAfd fla = new frmLoadAfd();
            fla.ShowDialog();
            AtualizaEquip();
            Application.DoEvents();
            if(fla.Baixou)
            BriledexUtil.GravarTxtDefault(new BriledexUtil.StatusCallback(StatusCallback), -1, txtFormat, txtFile, !sobrescrever, true);
            fla.Dispose();
            BaseDados.LeaveCriticalSection();
        }

        /// <summary>
        /// Progress sink handed to the long-running helpers: it mirrors the text to the progress
        /// window when one is open and to the status label, then pumps messages so both repaint
        /// during the work.
        /// </summary>
        public void StatusCallback(string text)
        {
            if (m_frmProgress != null) m_frmProgress.CurStatus = text;
            this.status.Text = text;
            Application.DoEvents();
        }

        /// <summary>
        /// Starting a process with a web address as FileName opens it with the system's default
        /// handler; the Process object is disposed right away, which does not close the opened
        /// browser.
        /// </summary>
        private void homepageToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Process pr = new Process();
            pr.StartInfo.FileName = "http://www.timeclock-vendor.example";
            pr.Start();
            pr.Dispose();
        }

        /// <summary>
        /// Opens device settings for the selected item, then rebuilds the list so a renamed device
        /// shows its new name. It relies on cstrip1_Opening cancelling the menu when nothing is
        /// selected.
        /// </summary>
        private void mnuDevConfig_Click(object sender, System.EventArgs e)
        {
            if (!BaseDados.HandleEnterCriticalSection()) return;

            PropGerEquip ppge = new PropGerEquip(Equip1.SelectedItems[0].Text, -1);
            ppge.ShowDialog();
            ppge.Dispose();
            AtualizaEquip();

            BaseDados.LeaveCriticalSection();
        }

        private void tabelasDeHorárioToolStripMenuItem_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Counts the rows in HORARIOS; an empty result, a null count or zero means no time tables
        /// exist and shows a reminder instead of the dialog. Example: a count of 0 shows the
        /// reminder, a count of 3 opens EnviarHorarios with true.
        /// </summary>
        private void usuáriosComHorárioToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowManageTimeTables) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            DataTable dt = BaseDados.ExecuteDataTable("select count(1) from HORARIOS ");
            if (dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value || Convert.ToInt32(dt.Rows[0][0]) == 0)
            {
                MessageBox.Show("Para utilizar essa função, é necessário que o seu relógio possua a função de bloqueio de horários.", "Lembrete", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                EnviarHorarios eh = new EnviarHorarios(true);
                eh.ShowDialog(this);
                eh.Dispose();
            }

            BaseDados.LeaveCriticalSection();
        }

        private void tabeçasDeHorárioToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowManageTimeTables) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            EnviarHorarios eh = new EnviarHorarios(false);
            eh.ShowDialog(this);
            eh.Dispose();

            BaseDados.LeaveCriticalSection();
        }

        private void mnuSLog_Click(object sender, EventArgs e)
        {
            frmSLog fsl = new frmSLog();
            fsl.ShowDialog(this);
            fsl.Dispose();
        }

        private void mnuOpcoesAvancadas_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowAdvancedOptions) return;

            DB db = new DB();
            db.ShowDialog();
            db.Dispose();
        }

        /// <summary>
        /// Shared by the plain and the full download entries; the sender's Name tells them apart,
        /// so this must be called with a ToolStripItem sender. Under the AFD preference the full
        /// entry runs a direct full download; under TXT both entries run the same TXT download of
        /// this one device.
        /// </summary>
        private void mnuDevDownload_Click(object sender, System.EventArgs e)
        {
            if (!m_Manager.AllowAppointmentsDownload) return;

            int cod = BriledexUtil.CodEquipamento(Equip1.SelectedItems[0].Text);
            string formato = "";
            if (!CidConfig.Global.TryGetString("apontamentos.padrao", ref formato) || (formato.ToUpper() != "TXT"))
            {
                this.BaixarEGravarAFDs(new int[] { cod }, ((ToolStripItem)sender).Name == this.mnuDevDownloadFull.Name);
                return;
            }
            BaixarEGravarTxt(new int[] { cod });
        }

        /// <summary>
        /// When the item reads Sair the program exits; Hide runs in both cases, so with Minimizar
        /// the window goes to the tray and keeps running.
        /// </summary>
        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(sairToolStripMenuItem.Text=="Sair")
            Application.Exit();
            this.Hide();
        }

        private void mnuNotifyOpen_Click(object sender, EventArgs e)
        {
            Show();
            this.BringToFront();
            Activate();
        }

        /// <summary>
        /// The window is shown first so the stop-collector prompt has a visible owner, then the
        /// program exits.
        /// </summary>
        private void mnuNotifyExit_Click(object sender, EventArgs e)
        {
            Show();
            this.BringToFront();
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);
            Application.Exit();
        }

        private void mnuNotifyProgress_Click(object sender, EventArgs e)
        {
            m_ColetaAutoNew.SetProgressFormVisible();
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            Show();
            this.BringToFront();
            Activate();
        }

        private void Principal_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Logs the logout only when someone is logged in; a null or empty name means no login
        /// completed.
        /// </summary>
        private void Principal_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_Manager.Username != null && m_Manager.Username != "")
            ActionLog.LogOperadorLogout(m_Manager.Username);
        }

        /// <summary>
        /// Only available with the default database. The database is closed so its file is not in
        /// use during the copy and reopened afterwards; an existing target file is overwritten. The
        /// suggested name is built from the pattern Backup_yyyyMMdd.
        /// </summary>
        private void criarBackupDoBancoDeDadosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!BaseDados.IsDBDefault) return;
            if (!m_Manager.AllowBackup) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;
            
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = "cid";
            sfd.Filter = "Arquivo Backup ControiD|*.cid";
            sfd.Title = "Salvar backup dos dados";
            sfd.FileName = DateTime.Now.ToString("Backup_yyyyMMdd");
           
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                BaseDados.Fecha();                
                File.Copy(PathsHelper.GetEditableFilePath("briledex.fdb"), sfd.FileName, true);
                BaseDados.Abre();
            }

            BaseDados.LeaveCriticalSection();        
        }

        /// <summary>
        /// The current database is closed and copied to briledex.fdb.&lt;yyyyMMddHHmmss&gt; before
        /// anything else. Any previous briledex_restore.fdb is deleted, and the chosen backup is
        /// copied in under that name. The restore completes only after the restart the message asks
        /// for. If the dialog is cancelled, the database stays open.
        /// </summary>
        private void restaurarBackupDosDadosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!BaseDados.IsDBDefault) return;
            if (!m_Manager.AllowRestore) return;

            if (!BaseDados.HandleEnterCriticalSection()) return;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = "Arquivos Backup BrileDex|*.cid";
            ofd.Filter = "Arquivos Backup BrileDex|*.cid";
            ofd.Title = "Selecionar arquivo de backup para restaurar dados";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                BaseDados.Fecha();
                Thread.Sleep(500);
                string dataHora = DateTime.Now.ToString("yyyyMMddHHmmss");                
                File.Copy(PathsHelper.GetEditableFilePath("briledex.fdb"), PathsHelper.CreateFilePath("briledex.fdb." + dataHora));

                string restorefile = PathsHelper.GetEditableFilePath("briledex_restore.fdb");
                if(restorefile != null)
                    File.Delete(restorefile);
                File.Copy(ofd.FileName, PathsHelper.CreateFilePath("briledex_restore.fdb"));

                MessageBox.Show("Para completar a operação é preciso reiniciar o programa. Ele agora será fechado. Por favor execute-o novamente em seguida.", "Reiniciar programa", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Application.Exit();
            }
            ofd.Dispose();
            BaseDados.LeaveCriticalSection();
        }

        private void departamentosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowManageDepartments) return;

            frm_Cadastro_Departamentos cdp = new frm_Cadastro_Departamentos();
            cdp.ShowDialog();
        }

        private void gerenciarOperadoresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowManageOperatorsView) return;

            frmGManagers fgm = new frmGManagers();
            fgm.ShowDialog();
        }

        private void fazerLogoffToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoLogout();
        }

        /// <summary>
        /// Logs the current operator out, stops the collector and returns to the login flow;
        /// DoLogin restarts the collector on success and exits the program if the dialog is
        /// dismissed.
        /// </summary>
        private void DoLogout()
        {
            ActionLog.LogOperadorLogout(m_Manager.Username);
            
            if(m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            DoLogin();
        }

        private void tsbLogoff_Click(object sender, EventArgs e)
        {
            fazerLogoffToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Each DropDownOpening handler recomputes Enabled from current permissions, so after a
        /// logoff and a login by another operator the menus match the new permissions; DoLogin
        /// calls them all at once.
        /// </summary>
        private void conexãoToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            equipamentosToolStripMenuItem.Enabled = m_Manager.AllowManageDevice;
            departamentosToolStripMenuItem.Enabled = m_Manager.AllowManageDepartments;
        }

        private void operadoresToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            gerenciarOperadoresToolStripMenuItem.Enabled = m_Manager.AllowManageOperatorsView;
            logDeAtividadesToolStripMenuItem.Enabled = m_Manager.AllowActivityLogView;
        }

        private void usuariosToolStripMenuItem1_DropDownOpening(object sender, EventArgs e)
        {
            usuariosLocaisToolStripMenuItem.Enabled = m_Manager.AllowViewUsers;
            equipamentoPCToolStripMenuItem.Enabled = m_Manager.AllowTransferUsers;
            pCEquipamentoToolStripMenuItem.Enabled = m_Manager.AllowTransferUsers;
        }

        private void apontamentosToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            mnuTxtEquip.Enabled = m_Manager.AllowAppointmentsDownload;
            mnuTxtUsb.Enabled = m_Manager.AllowAppointmentsUSB;
            mnuTxtExport.Enabled = m_Manager.AllowAppointmentsReport;
            mnuColetaAuto.Enabled = m_Manager.AllowConfigureAutoCollect;
        }

        /// <summary>
        /// Backup and restore need both the default database and the permission, the same two
        /// checks their click handlers make.
        /// </summary>
        private void geralToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            sincronizarDataHoraToolStripMenuItem.Enabled = m_Manager.AllowSyncDateTime;
            apagarAdministradoresToolStripMenuItem.Enabled = m_Manager.AllowEraseAdmins;
            tabelasDeHorárioToolStripMenuItem.Enabled = m_Manager.AllowManageTimeTables;
            mnuOpcoesAvancadas.Enabled = m_Manager.AllowAdvancedOptions;
            criarBackupDoBancoDeDadosToolStripMenuItem.Enabled = BaseDados.IsDBDefault && m_Manager.AllowBackup;
            restaurarBackupDosDadosToolStripMenuItem.Enabled = BaseDados.IsDBDefault && m_Manager.AllowRestore;
        }

        /// <summary>
        /// EnabledChanged handlers keep each toolbar button in step with its menu item, so
        /// permissions are applied only to the menu items.
        /// </summary>
        private void equipamentosToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
            gequip.Enabled = equipamentosToolStripMenuItem.Enabled;
        }

        private void coletaAutomaticaToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
            tbtnTxtEquip.Enabled = mnuTxtEquip.Enabled;
        }

        private void baixarDeUSBToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
            tbtnTxtUsb.Enabled = mnuTxtUsb.Enabled;
        }

        private void sincronizarDataHoraToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
            horario.Enabled = sincronizarDataHoraToolStripMenuItem.Enabled;
        }

        private void usuariosLocaisToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
            gusers.Enabled = usuariosLocaisToolStripMenuItem.Enabled;
        }

        /// <summary>
        /// One menu item controls both transfer buttons; the matching PC -&gt; Equipamento menu
        /// entry is set from the same permission in usuariosToolStripMenuItem1_DropDownOpening.
        /// </summary>
        private void equipamentoPCToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
            EquipparaPC.Enabled = PCparaEquip.Enabled = equipamentoPCToolStripMenuItem.Enabled;
        }

        /// <summary>
        /// Reached only from the context menu, which does not open without a selection.
        /// </summary>
        private void mnuDevProperties_Click(object sender, EventArgs e)
        {
            EquipProp eq = new EquipProp(Equip1.SelectedItems[0].Text);
            eq.ShowDialog(this);
            eq.Dispose();
        }

        private void logDeAtividadesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowActivityLogView) return;

            frmLogOperadores flo = new frmLogOperadores();
            flo.ShowDialog();
        }

        private void coletaAutomaticaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Manager.AllowConfigureAutoCollect) return;

            frmConfigColetas fc = new frmConfigColetas();
            fc.ShowDialog();
            fc.Dispose();
        }

        /// <summary>
        /// Guards Principal_Shown so login and command handling run once.
        /// </summary>
        private bool m_ShownHandled = false;

        private void Principal_Shown(object sender, EventArgs e)
        {
            // Mono raises Shown again when the form hidden below is shown (-local, unknown argument).
            if (m_ShownHandled) return;
            m_ShownHandled = true;

            // Any first argument other than -nowdt hides the window before login, so a
            // command-line action runs without showing the main window.
            if (Comandos.Length>0 && !Comandos[0].Equals("-nowdt"))
            {
                this.Hide();
            }

            // If login is abandoned, DoLogin has already asked the program to exit.
            if (!DoLogin()) return;


            // Recognised switches are compared in lower case: /i opens the user list after
            // SetFiltroSecullum, /e opens the configuration of the device whose code follows, /a
            // opens the AFD exporter with true. After one of them the form closes; an unrecognised
            // switch just shows the window and returns, skipping the close and ChangeExit.
            if (Comandos.Length > 0 && !Comandos[0].Equals("-nowdt"))
            {
                try
                {
                    switch (Comandos[0].ToLower())
                    {
                        case "/i":
                            {
                                Users us = new Users();
                                us.SetFiltroSecullum();
                                us.ShowDialog(null);
                                us.Activate();
                                us.Dispose();
                            }
                            break;
                        case "/f":
                            {
                                frmSecullumBaixarFuncionarios frmfunc = new frmSecullumBaixarFuncionarios();
                                frmfunc.Activate();
                                frmfunc.Dispose();
                            }
                            break;
                        case "/e":
                            {
                                /* # PARA ABRIR A CONFIGURACAO DE UM EQUIPAMENTO
                                 * ex: Gerenciador.exe /e 1 */
                                int cod;
                                // Needs exactly two arguments with a numeric second one: /e 1
                                // passes code 1, while /e alone, /e x or /e 1 2 shows the error.
                                if (Comandos.Length != 2 || !int.TryParse(Comandos[1], out cod))
                                {
                                    MessageBox.Show("Código inválido", "BrileDex", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    PropGerEquip ppge = new PropGerEquip("", cod);
                                    ppge.ShowDialog();
                                    ppge.Activate();
                                    ppge.Dispose();
                                }
                            }
                            break;
                        case "/a":
                            {
                                /* # PARA ABRIR O EXPORTADOR DE AFD'S PARA INTEGRADORES
                                 * ex: Gerenciador.exe /a */
                                frmExportAfd fea = new frmExportAfd(true);
                                fea.ShowDialog();
                                fea.Activate();
                                fea.Dispose();
                            }
                            break;
                        default:
                            {
                                this.Show();
                                return;
                            }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "BrileDex", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                this.Close();
            }

            // Reached with -nowdt or no arguments; the exit item then reflects the collector
            // started during login.
            ChangeExit(); 
        }
        
        /// <summary>
        /// Owner-draws one tile: the device image centered horizontally at the top of the bounds,
        /// the name on one line with an ellipsis centered at the bottom, and a status icon in the
        /// image's bottom-right corner. Example: bounds 100 wide at X 10 with a 32-pixel image
        /// place the image at X 10 + (100 - 32) / 2 = 44.
        /// </summary>
        private void Equip1_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if (e == null || e.Item == null || e.Item.ImageList == null) return;
            Image img = e.Item.ImageList.Images[e.Item.ImageIndex];
            if (img == null)
            {
                // With no image, an empty 32x32 bitmap keeps the layout arithmetic working.
                img = new Bitmap(32, 32);
            }

            Rectangle imgrect = new Rectangle(e.Bounds.X+(e.Bounds.Width-img.Width)/2, e.Bounds.Y, img.Width, img.Height);

            e.Graphics.DrawImage(img, imgrect.X, imgrect.Y);
            
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.Trimming = StringTrimming.EllipsisCharacter;

            SizeF textsize = e.Graphics.MeasureString(e.Item.Text, Equip1.Font, e.Bounds.Width, sf);

            SolidBrush textBrush=null, backBrush=null;
            // A selected item gets a half-transparent (alpha 128) highlight over the image and
            // highlight colors for the text box; otherwise the list's own colors are used.
            if ((e.State & ListViewItemStates.Selected) != 0)
            {
                SolidBrush highlightBrush = new SolidBrush(Color.FromArgb(128, SystemColors.Highlight));
                e.Graphics.FillRectangle(highlightBrush, imgrect);

                textBrush = new SolidBrush(SystemColors.HighlightText);
                backBrush = new SolidBrush(SystemColors.Highlight);
            }
            else
            {
                textBrush = new SolidBrush(Equip1.ForeColor);
                backBrush = new SolidBrush(Equip1.BackColor);
            }

            // The text box is exactly the measured text size, centered horizontally and aligned to
            // the bottom, and it is filled before drawing so the text sits on a solid background.
            RectangleF textrect = new RectangleF((e.Bounds.Width-textsize.Width)/2+e.Bounds.Left, e.Bounds.Bottom-textsize.Height, textsize.Width, textsize.Height);
            e.Graphics.FillRectangle(backBrush, textrect);
            e.Graphics.DrawString(e.Item.Text, Equip1.Font, textBrush, textrect, sf);

            Icon statusIcon = null;
            // Tag holds the device code set in AtualizaEquip; a status outside the five listed
            // values draws no badge.
            switch (StatusEquipamentos.GetStatus((int)e.Item.Tag))
            {
                case StatusEquipamentos.Status.Ok:
                    statusIcon = SeldaDor.Properties.Resources.CommOk;
                    break;
                case StatusEquipamentos.Status.Error:
                    statusIcon = SeldaDor.Properties.Resources.CommError2;
                    break;
                case StatusEquipamentos.Status.Warning:
                    statusIcon = SeldaDor.Properties.Resources.CommWarn;
                    break;
                case StatusEquipamentos.Status.USB:
                    statusIcon = SeldaDor.Properties.Resources.CommUSB;
                    break;
                case StatusEquipamentos.Status.Unknown:
                    statusIcon = SeldaDor.Properties.Resources.CommUnknown;
                    break;
            }

            if (statusIcon != null)
            {
                Rectangle stsrect = new Rectangle(imgrect.Right - statusIcon.Width, imgrect.Bottom - statusIcon.Height, statusIcon.Width, statusIcon.Height);
                e.Graphics.DrawIconUnstretched(statusIcon, stsrect);
            }
        }

        /// <summary>
        /// The label has a fixed width with Spring, so long text can be cut off; the tooltip
        /// carries the full text.
        /// </summary>
        private void status_TextChanged(object sender, EventArgs e)
        {
            status.ToolTipText = status.Text;
        }

        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            m_ColetaAutoNew.SetProgressFormVisible();
        }

        private void mnuTxtEquip_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowAppointmentsDownload) return;

            BaixarEGravarTxt(null);
        }

        /// <summary>
        /// Downloads new records from the given devices, or from every non-pen-drive device ordered
        /// by name when devs is null, then writes the configured TXT file. Validation returns
        /// happen before the critical section is entered and secaoCritica records whether it was,
        /// so the finally block leaves it only then; the collector restarts on every path, early
        /// returns included.
        /// </summary>
        private void BaixarEGravarTxt(int[] devs)
        {
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);
            bool secaoCritica = false;

            try
            {
                if (BaseDados.ExecuteDataTable("SELECT PIS,COUNT(PIS) AS N FROM USUARIOS GROUP BY PIS HAVING(COUNT(PIS)>1)").Rows.Count > 0)
                {
                    MessageBox.Show("Há usuários cadastrados com número PIS repetidos na base de dados local.\r\n" +
                                    "Por favor, verifique os cadastros e tente novamente.",
                                    "PIS repetidos", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                string txtFormat = "";
                if (!CidConfig.Global.TryGetString("apontamentos.padrao_txt.formato", ref txtFormat) || (txtFormat == null) || (txtFormat.Length == 0))
                {
                    MessageBox.Show("Por favor, defina o formato do arquivo de bilhetagem (Menu Apontamentos -> Configurações).",
                                    "Configuração incompleta", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                string txtFile = "";
                if (!CidConfig.Global.TryGetString("apontamentos.padrao_txt.caminho", ref txtFile) || (txtFile == null) || (txtFile.Length == 0))
                {
                    MessageBox.Show("Por favor, defina o destino do arquivo de bilhetagem (Menu Apontamentos -> Configurações).",
                                    "Configuração incompleta", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                bool sobrescrever = false;
                if (!CidConfig.Global.TryGetBool("apontamentos.padrao_txt.sobrescrever", ref sobrescrever)) sobrescrever = false;

                if (!BaseDados.HandleEnterCriticalSection()) return;
                secaoCritica = true;

                if (devs == null)
                {
                    DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE COMUNICACAO<>'Pen Drive' ORDER BY NOME ASC");
                    if (dt.Rows.Count > 0)
                    {
                        devs = new int[dt.Rows.Count];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            devs[i] = Convert.ToInt32(dt.Rows[i][0]);
                        }
                    }
                }

                // With no devices to query, the download is skipped but the TXT file is still
                // written from records already in the database. A failed download shows the error
                // log modally; a successful one with a non-empty log shows a modeless summary.
                if (devs != null && devs.Length > 0)
                {
                    int success, error;
                    string log;
                    if (!BriledexUtil.BaixarApontamentos(new BriledexUtil.StatusCallback(StatusCallback), devs, out success, out error, out log, false))
                    {
                        frmErrorLogReporter frel = new frmErrorLogReporter();
                        frel.Errors = log;
                        frel.ShowDialog();
                        frel.Dispose();
                    }
                    else
                        if (log.Length > 0)
                        {
                            frmSummaryReporter fsm = new frmSummaryReporter();
                            fsm.Log = log;
                            fsm.Show();
                        }
                }

                BriledexUtil.GravarTxtDefault(new BriledexUtil.StatusCallback(StatusCallback), -1, txtFormat, txtFile, !sobrescrever, true);
            }
            finally
            {
                // The critical section is left here, so a download or TXT error does not keep it.
                if (secaoCritica) BaseDados.LeaveCriticalSection();
                m_ColetaAutoNew.Start();
            }
        }

        private void mnuTxtUsb_Click(object sender, EventArgs e)
        {
            tbtnTxtUsb_Click(null, null);
        }

        /// <summary>
        /// Blocks the export while any PIS number appears more than once, using the same GROUP BY
        /// ... HAVING query as the TXT paths; two users sharing one PIS give one row, which is
        /// enough to stop.
        /// </summary>
        private void mnuTXTExport_Click(object sender, EventArgs e)
        {
            if (BaseDados.ExecuteDataTable("SELECT PIS,COUNT(PIS) AS N FROM USUARIOS GROUP BY PIS HAVING(COUNT(PIS)>1)").Rows.Count > 0)
            {
                MessageBox.Show("Há usuários cadastrados com número PIS repetidos na base de dados local.\r\n" +
                                "Por favor, verifique os cadastros e tente novamente.",
                                "PIS repetidos", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            frmExportAdvanced frm = new frmExportAdvanced();
            frm.ShowDialog();
            frm.Dispose();
        }

        private void tbtnExport_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowAppointmentsReport) return;
            mnuTXTExport_Click(null, null);
        }

        private void mnuTxtConfig_Click(object sender, EventArgs e)
        {
            frmConfigTxt frm = new frmConfigTxt();
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// KeyPreview is on, so this sees keys typed anywhere in the window, and it beeps on each.
        /// Lower-cased characters are matched against m_Special in order; a mismatch resets the
        /// count but retests the same key as a first character, so a sequence can restart without
        /// an extra keystroke. When every character has matched, the admin database dialog opens;
        /// the count is then out of range and resets on the next key.
        /// </summary>
        private void Principal_KeyPress(object sender, KeyPressEventArgs e)
        {
            SystemSounds.Beep.Play();

            if (m_SpecialIndex < 0 || m_SpecialIndex >= m_Special.Length) m_SpecialIndex = 0;

            if (e.KeyChar.ToString().ToLower()[0] == m_Special[m_SpecialIndex]) m_SpecialIndex++;
            else
            {
                m_SpecialIndex = 0;
                if (e.KeyChar.ToString().ToLower()[0] == m_Special[m_SpecialIndex]) m_SpecialIndex++;
            }
            if (m_SpecialIndex >= m_Special.Length)
            {
                frmAdminDB frmadmdb = new frmAdminDB();
                frmadmdb.ShowDialog();
                frmadmdb.Dispose();
            }
        }

        /// <summary>
        /// mnuAfdEquip downloads only new records and mnuAfdFull the whole AFD straight from each
        /// device; both cover every non-pen-drive device.
        /// </summary>
        private void mnuAfdEquip_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowAppointmentsDownload) return;
            BaixarEGravarAFDs(null, false);
        }

        private void mnuAfdFull_Click(object sender, EventArgs e)
        {
            if (!m_Manager.AllowAppointmentsDownload) return;
            BaixarEGravarAFDs(null, true);
        }

        /// <summary>
        /// Full mode reads the complete AFD from each device into files named from the template,
        /// one worker thread per device, run one after another. Otherwise it downloads new records
        /// into the database and then exports an AFD file per registered device. Both need the
        /// folder and the file-name template; if either is missing the user may open the settings,
        /// and the run stops unless that dialog returns OK and all values then read back.
        /// </summary>
        private void BaixarEGravarAFDs(int[] equips, bool lFull)
        {
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            try
            {
                bool problem = false;

                string path = "";
                if (!CidConfig.Global.TryGetString("apontamentos.padrao_afd.pasta", ref path) || (path == null) || (path.Length == 0))
                {
                    problem = true;
                }

                string fname = "";
                if (!CidConfig.Global.TryGetString("apontamentos.padrao_afd.nome_arquivo", ref fname) || (fname == null) || (fname.Length == 0))
                {
                    problem = true;
                }

                // Starts true, so records already written to a file are left out unless the
                // setting says otherwise.
                bool naoincluirjaexportados = true;
                CidConfig.Global.TryGetBool("apontamentos.padrao_afd.nao_incluir_exportados", ref naoincluirjaexportados);

                if (problem)
                {
                    if (MessageBox.Show("As opções de geração do AFD ainda não foram definidas (Menu Apontamentos -> Gerar AFD -> Configurações).\r\n" +
                                "\r\nDeseja fazer isso agora?",
                                "Configuração incompleta", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes) return;
                    frmConfigAfd frm = new frmConfigAfd();
                    DialogResult res = frm.ShowDialog();
                    frm.Dispose();

                    if (res != DialogResult.OK) return;

                    if (!CidConfig.Global.TryGetString("apontamentos.padrao_afd.pasta", ref path) || (path == null) || (path.Length == 0) ||
                        !CidConfig.Global.TryGetString("apontamentos.padrao_afd.nome_arquivo", ref fname) || (fname == null) || (fname.Length == 0) ||
                        !CidConfig.Global.TryGetBool("apontamentos.padrao_afd.nao_incluir_exportados", ref naoincluirjaexportados)) return;
                }

                int success, error;
                string log;

                if (equips == null)
                {
                    DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE COMUNICACAO<>'Pen Drive' ORDER BY NOME ASC");
                    if (dt.Rows.Count > 0)
                    {
                        equips = new int[dt.Rows.Count];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            equips[i] = Convert.ToInt32(dt.Rows[i][0]);
                        }
                    }
                }

                if (equips != null && equips.Length > 0)
                {
                    // Stored in m_frmProgress so StatusCallback and DownloadFullAFD can update it;
                    // cancelling is turned off.
                    m_frmProgress = new frmProgress();
                    m_frmProgress.AllowCancel = false;
                    m_frmProgress.Show(this);

                    if (lFull)
                    {
                        this.status.Text = m_frmProgress.CurStatus = "Baixando AFD completo dos relógios";
                        Application.DoEvents();

                        DateTime dt = DateTime.Now;
                        // Time placeholders are filled once for the whole run, so every device's
                        // file carries the same timestamp. HH is 24-hour and hh 12-hour: at
                        // 14:05:09, <HH><mm><ss> gives 140509 and <hh><mm> gives 0205. <sn> and
                        // <e> are left for DownloadFullAFD to fill per device.
                        fname = fname.Replace("<dd>", dt.ToString("dd"))
                                        .Replace("<MM>", dt.ToString("MM"))
                                        .Replace("<yyyy>", dt.ToString("yyyy"))
                                        .Replace("<yy>", dt.ToString("yy"))
                                        .Replace("<HH>", dt.ToString("HH"))
                                        .Replace("<hh>", dt.ToString("hh"))
                                        .Replace("<mm>", dt.ToString("mm"))
                                        .Replace("<ss>", dt.ToString("ss"));

                        foreach (int equip in equips)
                        {
                            // Each device gets its own MTA thread, but the loop waits for it to
                            // stop before starting the next, checking every 100 ms and pumping
                            // messages meanwhile, so devices are read strictly one at a time.
                            Thread thr = new Thread(DownloadFullAFD);
                            thr.SetApartmentState(ApartmentState.MTA);
                            thr.Start( new object[] { equip, path, fname } );
                            while (thr.ThreadState != System.Threading.ThreadState.Stopped)
                            {
                                Application.DoEvents();
                                Thread.Sleep(100);
                            }
                        }
                        this.status.Text = "OK";
                    }
                    else
                    {
                        m_frmProgress.CurStep = "Baixando marcações dos relógios.";

                        if (!BriledexUtil.BaixarApontamentos(new BriledexUtil.StatusCallback(StatusCallback), equips, out success, out error, out log, false))
                        {
                            frmErrorLogReporter frel = new frmErrorLogReporter();
                            frel.Errors = log;
                            frel.ShowDialog();
                            frel.Dispose();
                        }
                        else
                            if (log.Length > 0)
                            {
                                frmSummaryReporter fsm = new frmSummaryReporter();
                                fsm.Log = log;
                                fsm.Show();
                            }
                    }
                    // The progress form is closed and cleared before the export phase, so
                    // StatusCallback stops writing to it.
                    m_frmProgress.Close();
                    m_frmProgress.Dispose();
                    m_frmProgress = null;
                }
                // In download mode the template is filled after the download finishes; the export
                // then walks every registered device from GetAll, pen-drive ones included, while
                // the download above skipped those.
                if (!lFull)
                {
                    DateTime dt = DateTime.Now;
                    fname = fname.Replace("<dd>", dt.ToString("dd"))
                                    .Replace("<MM>", dt.ToString("MM"))
                                    .Replace("<yyyy>", dt.ToString("yyyy"))
                                    .Replace("<yy>", dt.ToString("yy"))
                                    .Replace("<HH>", dt.ToString("HH"))
                                    .Replace("<hh>", dt.ToString("hh"))
                                    .Replace("<mm>", dt.ToString("mm"))
                                    .Replace("<ss>", dt.ToString("ss"));

                    List<GerenciadorOrientado.Business.Equipamento> ldeqp = GerenciadorOrientado.Business.Equipamento.GetAll();
                    int exportados = 0;
                    foreach (GerenciadorOrientado.Business.Equipamento deqp in ldeqp)
                    {
                        // Each device starts from the shared template: <sn> becomes its serial
                        // number and <e> its name, so a template with neither makes every device
                        // write to the same path.
                        string sfname = fname;
                        sfname = sfname.Replace("<sn>", deqp.SerialNumber);
                        sfname = sfname.Replace("<e>", deqp.Name);
                        this.status.Text = deqp.Name + ": Exportando AFD...";
                        Application.DoEvents();

                        string spath;
                        try
                        {
                            // If the template produces a path that Path.Combine rejects, the
                            // device is skipped and is not counted in exportados.
                            spath = Path.Combine(path, sfname);
                        }
                        catch
                        {
                            continue;
                        }

                        int minnsr = -1;
                        if (naoincluirjaexportados)
                        {
                            try
                            {
                                // MIN(NSR) over a device's records not yet written to a file gives
                                // the starting NSR. With no such records MIN yields NULL, which
                                // Convert.ToInt32 rejects, so that device, like one whose query
                                // fails, ends with -2.
                                minnsr = Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT MIN(NSR) FROM APONTAMENTOS WHERE GERADO_ARQUIVO=0 AND EQUIPAMENTO=" + deqp.Codigo).Rows[0][0]);
                            }
                            catch
                            {
                                minnsr = -2;
                            }
                        }

                        // -2 short-circuits the export: the device is counted in exportados but
                        // ExportAfd is not called and no file is written. When
                        // naoincluirjaexportados is false, minnsr stays -1 for every device.
                        if (minnsr == -2 || deqp.ExportAfd(spath, minnsr, false)) exportados++;
                    }
                    // Example: three of four devices succeeding shows AFD exportado de 3/4
                    // equipamentos.
                    this.status.Text = string.Format("AFD exportado de {0}/{1} equipamentos.", exportados, ldeqp.Count);
                }
                MessageBox.Show("Operação concluída!", "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                m_ColetaAutoNew.Start();
            }
        }

        /// <summary>
        /// Worker for one device in full mode; prm is an object array holding device code, folder
        /// and file-name template in that order. The file is written only when Connect succeeds and
        /// reports CMD_EXECUTADO, and Disconnect runs whenever Connect returned true. The two
        /// facial models set isFacial, which is passed to ObterCompletoAFD.
        /// </summary>
        private void DownloadFullAFD(object prm)
        {
            object[] parametros = (object[])prm;

            ErrosRep er;
            GerenciadorOrientado.Business.Equipamento deqp = GerenciadorOrientado.Business.Equipamento.GetByCod((int)parametros[0]);
            bool isFacial = deqp.Model == Equipamento.EquipModels.IdClassFacialLite || deqp.Model == Equipamento.EquipModels.IdClassFacial;
            // This runs on the worker thread, so the progress form is updated on the UI thread,
            // which keeps pumping messages while it waits.
            m_frmProgress.Invoke(new MethodInvoker(delegate { m_frmProgress.CurStep = deqp.Name; }));

            if (deqp.Connect(true, out er))
            {
                if (er == ErrosRep.CMD_EXECUTADO)
                {
                    string path = (string)parametros[1];
                    string fname = (string)parametros[2];

                    fname = fname.Replace("<sn>", deqp.SerialNumber);
                    fname = fname.Replace("<e>", deqp.Name);

                    // If Path.Combine throws, the bare file name is used, which resolves against
                    // the process's current directory.
                    string spath = fname;
                    try
                    {
                        spath = Path.Combine(path, fname);
                    }
                    catch
                    {
                    }
                    
                    // FileMode.Create replaces an existing file of the same name, and the text is
                    // written in Windows code page 1252.
                    using (FileStream fs = new FileStream(spath, FileMode.Create, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(1252)))
                        {
                            sw.Write(deqp.RepCid.ObterCompletoAFD(isFacial));
                            sw.Close();
                        }
                    }
                }
                deqp.Disconnect();
            }
        }

        private void mnuAfdConfig_Click(object sender, EventArgs e)
        {
            frmConfigAfd frm = new frmConfigAfd();
            frm.ShowDialog();
            frm.Dispose();
        }

        private void mnuImportSecullum_Click(object sender, EventArgs e)
        {
            if (!BaseDados.HandleEnterCriticalSection()) return;
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            frmImportPonto4 frm = new frmImportPonto4();
            frm.ShowDialog();
            frm.Dispose();

            BaseDados.LeaveCriticalSection();
            m_ColetaAutoNew.Start();
        }

        private void verificarAtualizaçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_ShowingCheckUpdatesDialog = true;
            frmCheckUpdate ftu = new frmCheckUpdate();
            ftu.ShowDialog(this);
            ftu.Dispose();
            m_ShowingCheckUpdatesDialog = false;
        }

        private void mnuUserDevBinings_Click(object sender, EventArgs e)
        {
            if (!BaseDados.HandleEnterCriticalSection()) return;

            frmUsers fus = new frmUsers();
            fus.ShowDialog();
            fus.Dispose();

            BaseDados.LeaveCriticalSection();
        }

        private void mnuSyncUsers_Click(object sender, EventArgs e)
        {
            if (!BaseDados.HandleEnterCriticalSection()) return;
            if(m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            frmSincronizarEquips fse = new frmSincronizarEquips();
            fse.ShowDialog();
            fse.Dispose();

            m_ColetaAutoNew.Start();
            BaseDados.LeaveCriticalSection();
        }

        /// <summary>
        /// Only a user close is intercepted: while the exit item reads Minimizar the close is
        /// cancelled and the window hides to the tray. Closes for other reasons, such as
        /// Application.Exit or system shutdown, go through.
        /// </summary>
        private void Principal_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (sairToolStripMenuItem.Text != "Sair")
                {
                    e.Cancel = true;
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// The progress entry and its separator appear only while the collector is enabled.
        /// </summary>
        private void cxMnuNotifyIcon_Popup(object sender, EventArgs e)
        {
             mnuNotifyProgress.Visible = mnuNotifySep.Visible = m_ColetaAutoNew.IsEnabled;
        }

        /// <summary>
        /// Check marks follow the same rule as LoadPreferredFormat: only TXT, in any case, checks
        /// the TXT entry.
        /// </summary>
        private void formatoPreferidoToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            string formato = "";
            if (!CidConfig.Global.TryGetString("apontamentos.padrao", ref formato) || (formato.ToUpper() != "TXT"))
            {
                mnuPrefAfd.Checked = true;
                mnuPrefTxt.Checked = false;
                return;
            }
            mnuPrefAfd.Checked = false;
            mnuPrefTxt.Checked = true;
        }

        /// <summary>
        /// Saves AFD at once and relabels the toolbar button and the context-menu download entry;
        /// LoadPreferredFormat calls it with null arguments at startup, as it does the TXT
        /// counterpart below.
        /// </summary>
        private void mnuPrefAfd_Click(object sender, EventArgs e)
        {
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao", "AFD");
            CidConfig.Global.SaveConfig();
            this.tbtnTxtEquip.ToolTipText = "Baixar apontamentos e gerar AFD's";
            this.mnuDevDownload.Text = "Baixar apontamentos --> AFD's";
        }

        private void mnuPrefTxt_Click(object sender, EventArgs e)
        {
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao", "TXT");
            CidConfig.Global.SaveConfig();
            this.tbtnTxtEquip.ToolTipText = "Baixar apontamentos e gerar TXT";
            this.mnuDevDownload.Text = "Baixar apontamentos --> TXT";
        }

        private void mnuExportAfdRange_Click(object sender, EventArgs e)
        {
            if (!BaseDados.HandleEnterCriticalSection()) return;
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            frmExportAfd frm = new frmExportAfd(false);
            frm.ShowDialog();
            frm.Dispose();

            BaseDados.LeaveCriticalSection();
            m_ColetaAutoNew.Start();
        }

        /// <summary>
        /// Preselects the right-clicked device by the code held in its Tag before the exporter
        /// opens.
        /// </summary>
        private void mnuDevExportAfd_Click(object sender, EventArgs e)
        {
            if (!BaseDados.HandleEnterCriticalSection()) return;
            if (m_ColetaAutoNew.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            frmExportAfd frm = new frmExportAfd(false);
            frm.SelectDev((int)Equip1.SelectedItems[0].Tag);
            frm.ShowDialog();
            frm.Dispose();

            BaseDados.LeaveCriticalSection();
            m_ColetaAutoNew.Start();
        }

        private void mnuBobinas_Click(object sender, EventArgs e)
        {
            frmConfigBobina fcb = new frmConfigBobina();
            fcb.ShowDialog();
            fcb.Dispose();
        }

        private void mnuIntegracaoSecullum_Click(object sender, EventArgs e)
        {
            frmSecullumDadosIntegracao frm = new frmSecullumDadosIntegracao();
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// Static so the collector events and the roll-checker setter can call it without an
        /// instance; it goes through self, so a Principal must exist. The text it sets is what
        /// FormClosing and sairToolStripMenuItem_Click compare: Minimizar while either background
        /// task runs, Sair otherwise.
        /// </summary>
        public static void ChangeExit()
        {
            if (sentinelaBobina != null || m_ColetaAutoNew.IsEnabled)
            {
                self.sairToolStripMenuItem.Text = "Minimizar";
            }
            else
            {
                self.sairToolStripMenuItem.Text = "Sair";
            }
        }

        private void definirHorárioDeVerãoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmHorarioVerao fhv = new frmHorarioVerao();
            fhv.ShowDialog();
        }

        /// <summary>
        /// components holds the designer items registered with it, such as imageList1, cstrip1 and
        /// notifyIcon1, so disposing it also removes the tray icon.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Details the handlers depend on: KeyPreview is on for
        /// Principal_KeyPress, Equip1 is owner-drawn through Equip1_DrawItem with imageList1 as its
        /// large image list, mnuDevDownload and mnuDevDownloadFull share one Click handler, several
        /// menu items forward EnabledChanged to toolbar buttons, and ControlBox is off so the title
        /// bar has no close button. The tray context menu is built here but attached to notifyIcon1
        /// only in Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Principal));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.conexãoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.operadoresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fazerLogoffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.gerenciarOperadoresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logDeAtividadesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.equipamentosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usuariosToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.usuariosLocaisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuUserDevBinings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSyncUsers = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.equipamentoPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pCEquipamentoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.departamentosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.apontamentosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAfd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAfdEquip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAfdFull = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExportAfdRange = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAfdConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTxt = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTxtEquip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTxtUsb = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuTxtConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuPrefFormat = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrefAfd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrefTxt = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTxtAdv = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTxtExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuColetaAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBobinas = new System.Windows.Forms.ToolStripMenuItem();
            this.geralToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMonitoring = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.definirHorárioDeVerãoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sincronizarDataHoraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.apagarAdministradoresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabelasDeHorárioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabeçasDeHorárioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usuáriosComHorárioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSLog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOpcoesAvancadas = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImportSecullum = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuIntegracaoSecullum = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.criarBackupDoBancoDeDadosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restaurarBackupDosDadosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sobreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sobreToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.homepageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.sairToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.status = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslLoggedAs = new System.Windows.Forms.ToolStripStatusLabel();
            this.Hora = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.gequip = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.gusers = new System.Windows.Forms.ToolStripButton();
            this.EquipparaPC = new System.Windows.Forms.ToolStripButton();
            this.PCparaEquip = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.tbtnExport = new System.Windows.Forms.ToolStripButton();
            this.tbtnTxtEquip = new System.Windows.Forms.ToolStripButton();
            this.tbtnTxtUsb = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel7 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel8 = new System.Windows.Forms.ToolStripLabel();
            this.horario = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel9 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
            this.tsbLogoff = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cstrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDevDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDevDownloadFull = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDevExportAfd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDevConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDevProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDevDoor = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.ctmMnuNotifyIcon = new System.Windows.Forms.ContextMenu();
            this.mnuNotifyOpen = new System.Windows.Forms.MenuItem();
            this.mnuNotifyProgress = new System.Windows.Forms.MenuItem();
            this.mnuNotifySep = new System.Windows.Forms.MenuItem();
            this.mnuNotifyExit = new System.Windows.Forms.MenuItem();
            this.Equip1 = new FlickerFreeListView();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.cstrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.conexãoToolStripMenuItem,
            this.apontamentosToolStripMenuItem,
            this.geralToolStripMenuItem,
            this.sobreToolStripMenuItem,
            this.sairToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(393, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // conexãoToolStripMenuItem
            // 
            this.conexãoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.operadoresToolStripMenuItem,
            this.toolStripSeparator3,
            this.equipamentosToolStripMenuItem,
            this.usuariosToolStripMenuItem1,
            this.departamentosToolStripMenuItem});
            this.conexãoToolStripMenuItem.Name = "conexãoToolStripMenuItem";
            this.conexãoToolStripMenuItem.Size = new System.Drawing.Size(100, 20);
            this.conexãoToolStripMenuItem.Text = "&Gerenciamento";
            this.conexãoToolStripMenuItem.ToolTipText = "Gerenciar equipamentos";
            this.conexãoToolStripMenuItem.DropDownOpening += new System.EventHandler(this.conexãoToolStripMenuItem_DropDownOpening);
            // 
            // operadoresToolStripMenuItem
            // 
            this.operadoresToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fazerLogoffToolStripMenuItem,
            this.toolStripSeparator6,
            this.gerenciarOperadoresToolStripMenuItem,
            this.logDeAtividadesToolStripMenuItem});
            this.operadoresToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("operadoresToolStripMenuItem.Image")));
            this.operadoresToolStripMenuItem.Name = "operadoresToolStripMenuItem";
            this.operadoresToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.operadoresToolStripMenuItem.Text = "&Operadores";
            this.operadoresToolStripMenuItem.DropDownOpening += new System.EventHandler(this.operadoresToolStripMenuItem_DropDownOpening);
            // 
            // fazerLogoffToolStripMenuItem
            // 
            this.fazerLogoffToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("fazerLogoffToolStripMenuItem.Image")));
            this.fazerLogoffToolStripMenuItem.Name = "fazerLogoffToolStripMenuItem";
            this.fazerLogoffToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.fazerLogoffToolStripMenuItem.Text = "Fazer &logoff...";
            this.fazerLogoffToolStripMenuItem.Click += new System.EventHandler(this.fazerLogoffToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(192, 6);
            // 
            // gerenciarOperadoresToolStripMenuItem
            // 
            this.gerenciarOperadoresToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("gerenciarOperadoresToolStripMenuItem.Image")));
            this.gerenciarOperadoresToolStripMenuItem.Name = "gerenciarOperadoresToolStripMenuItem";
            this.gerenciarOperadoresToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.gerenciarOperadoresToolStripMenuItem.Text = "&Gerenciar operadores...";
            this.gerenciarOperadoresToolStripMenuItem.Click += new System.EventHandler(this.gerenciarOperadoresToolStripMenuItem_Click);
            // 
            // logDeAtividadesToolStripMenuItem
            // 
            this.logDeAtividadesToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("logDeAtividadesToolStripMenuItem.Image")));
            this.logDeAtividadesToolStripMenuItem.Name = "logDeAtividadesToolStripMenuItem";
            this.logDeAtividadesToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.logDeAtividadesToolStripMenuItem.Text = "Log de &atividades...";
            this.logDeAtividadesToolStripMenuItem.Click += new System.EventHandler(this.logDeAtividadesToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(161, 6);
            // 
            // equipamentosToolStripMenuItem
            // 
            this.equipamentosToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("equipamentosToolStripMenuItem.Image")));
            this.equipamentosToolStripMenuItem.Name = "equipamentosToolStripMenuItem";
            this.equipamentosToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.equipamentosToolStripMenuItem.Text = "&Equipamentos...";
            this.equipamentosToolStripMenuItem.Click += new System.EventHandler(this.conectarToolStripMenuItem_Click);
            this.equipamentosToolStripMenuItem.EnabledChanged += new System.EventHandler(this.equipamentosToolStripMenuItem_EnabledChanged);
            // 
            // usuariosToolStripMenuItem1
            // 
            this.usuariosToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.usuariosLocaisToolStripMenuItem,
            this.toolStripMenuItem5,
            this.mnuUserDevBinings,
            this.mnuSyncUsers,
            this.toolStripMenuItem6,
            this.equipamentoPCToolStripMenuItem,
            this.pCEquipamentoToolStripMenuItem});
            this.usuariosToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("usuariosToolStripMenuItem1.Image")));
            this.usuariosToolStripMenuItem1.Name = "usuariosToolStripMenuItem1";
            this.usuariosToolStripMenuItem1.Size = new System.Drawing.Size(164, 22);
            this.usuariosToolStripMenuItem1.Text = "&Usuários";
            this.usuariosToolStripMenuItem1.DropDownOpening += new System.EventHandler(this.usuariosToolStripMenuItem1_DropDownOpening);
            // 
            // usuariosLocaisToolStripMenuItem
            // 
            this.usuariosLocaisToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("usuariosLocaisToolStripMenuItem.Image")));
            this.usuariosLocaisToolStripMenuItem.Name = "usuariosLocaisToolStripMenuItem";
            this.usuariosLocaisToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.usuariosLocaisToolStripMenuItem.Text = "&Usuários locais...";
            this.usuariosLocaisToolStripMenuItem.Click += new System.EventHandler(this.usuariosLocaisToolStripMenuItem_Click);
            this.usuariosLocaisToolStripMenuItem.EnabledChanged += new System.EventHandler(this.usuariosLocaisToolStripMenuItem_EnabledChanged);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(212, 6);
            // 
            // mnuUserDevBinings
            // 
            this.mnuUserDevBinings.Image = ((System.Drawing.Image)(resources.GetObject("mnuUserDevBinings.Image")));
            this.mnuUserDevBinings.Name = "mnuUserDevBinings";
            this.mnuUserDevBinings.Size = new System.Drawing.Size(215, 22);
            this.mnuUserDevBinings.Text = "&Associar a equipamentos...";
            this.mnuUserDevBinings.Click += new System.EventHandler(this.mnuUserDevBinings_Click);
            // 
            // mnuSyncUsers
            // 
            this.mnuSyncUsers.Image = ((System.Drawing.Image)(resources.GetObject("mnuSyncUsers.Image")));
            this.mnuSyncUsers.Name = "mnuSyncUsers";
            this.mnuSyncUsers.Size = new System.Drawing.Size(215, 22);
            this.mnuSyncUsers.Text = "&Sincronizar usuários...";
            this.mnuSyncUsers.Click += new System.EventHandler(this.mnuSyncUsers_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(212, 6);
            // 
            // equipamentoPCToolStripMenuItem
            // 
            this.equipamentoPCToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("equipamentoPCToolStripMenuItem.Image")));
            this.equipamentoPCToolStripMenuItem.Name = "equipamentoPCToolStripMenuItem";
            this.equipamentoPCToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.equipamentoPCToolStripMenuItem.Text = "&Equipamento -> PC...";
            this.equipamentoPCToolStripMenuItem.Click += new System.EventHandler(this.equipamentoPCToolStripMenuItem_Click);
            this.equipamentoPCToolStripMenuItem.EnabledChanged += new System.EventHandler(this.equipamentoPCToolStripMenuItem_EnabledChanged);
            // 
            // pCEquipamentoToolStripMenuItem
            // 
            this.pCEquipamentoToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pCEquipamentoToolStripMenuItem.Image")));
            this.pCEquipamentoToolStripMenuItem.Name = "pCEquipamentoToolStripMenuItem";
            this.pCEquipamentoToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.pCEquipamentoToolStripMenuItem.Text = "&PC -> Equipamento...";
            this.pCEquipamentoToolStripMenuItem.Click += new System.EventHandler(this.pCEquipamentoToolStripMenuItem_Click);
            // 
            // departamentosToolStripMenuItem
            // 
            this.departamentosToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("departamentosToolStripMenuItem.Image")));
            this.departamentosToolStripMenuItem.Name = "departamentosToolStripMenuItem";
            this.departamentosToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.departamentosToolStripMenuItem.Text = "&Departamentos...";
            this.departamentosToolStripMenuItem.Click += new System.EventHandler(this.departamentosToolStripMenuItem_Click);
            // 
            // apontamentosToolStripMenuItem
            // 
            this.apontamentosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAfd,
            this.mnuTxt,
            this.toolStripSeparator11,
            this.mnuPrefFormat,
            this.mnuTxtAdv});
            this.apontamentosToolStripMenuItem.Name = "apontamentosToolStripMenuItem";
            this.apontamentosToolStripMenuItem.Size = new System.Drawing.Size(98, 20);
            this.apontamentosToolStripMenuItem.Text = "&Apontamentos";
            this.apontamentosToolStripMenuItem.DropDownOpening += new System.EventHandler(this.apontamentosToolStripMenuItem_DropDownOpening);
            // 
            // mnuAfd
            // 
            this.mnuAfd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAfdEquip,
            this.mnuAfdFull,
            this.mnuExportAfdRange,
            this.toolStripSeparator9,
            this.toolStripMenuItem7,
            this.mnuAfdConfig});
            this.mnuAfd.Image = global::SeldaDor.Properties.Resources.export_afd;
            this.mnuAfd.Name = "mnuAfd";
            this.mnuAfd.Size = new System.Drawing.Size(190, 22);
            this.mnuAfd.Text = "Gerar no formato AFD";
            // 
            // mnuAfdEquip
            // 
            this.mnuAfdEquip.Image = ((System.Drawing.Image)(resources.GetObject("mnuAfdEquip.Image")));
            this.mnuAfdEquip.Name = "mnuAfdEquip";
            this.mnuAfdEquip.Size = new System.Drawing.Size(327, 22);
            this.mnuAfdEquip.Text = "Baixar novos apontamentos dos equipamentos";
            this.mnuAfdEquip.Click += new System.EventHandler(this.mnuAfdEquip_Click);
            // 
            // mnuAfdFull
            // 
            this.mnuAfdFull.Image = global::SeldaDor.Properties.Resources.flash;
            this.mnuAfdFull.Name = "mnuAfdFull";
            this.mnuAfdFull.Size = new System.Drawing.Size(327, 22);
            this.mnuAfdFull.Text = "Baixar AFD completo dos equipamentos (direto)";
            this.mnuAfdFull.Click += new System.EventHandler(this.mnuAfdFull_Click);
            // 
            // mnuExportAfdRange
            // 
            this.mnuExportAfdRange.Image = global::SeldaDor.Properties.Resources.export_afd;
            this.mnuExportAfdRange.Name = "mnuExportAfdRange";
            this.mnuExportAfdRange.Size = new System.Drawing.Size(327, 22);
            this.mnuExportAfdRange.Text = "Exportar período...";
            this.mnuExportAfdRange.Click += new System.EventHandler(this.mnuExportAfdRange_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(324, 6);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(324, 6);
            // 
            // mnuAfdConfig
            // 
            this.mnuAfdConfig.Image = ((System.Drawing.Image)(resources.GetObject("mnuAfdConfig.Image")));
            this.mnuAfdConfig.Name = "mnuAfdConfig";
            this.mnuAfdConfig.Size = new System.Drawing.Size(327, 22);
            this.mnuAfdConfig.Text = "Configurações...";
            this.mnuAfdConfig.Click += new System.EventHandler(this.mnuAfdConfig_Click);
            // 
            // mnuTxt
            // 
            this.mnuTxt.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTxtEquip,
            this.mnuTxtUsb,
            this.toolStripSeparator8,
            this.mnuTxtConfig});
            this.mnuTxt.Image = ((System.Drawing.Image)(resources.GetObject("mnuTxt.Image")));
            this.mnuTxt.Name = "mnuTxt";
            this.mnuTxt.Size = new System.Drawing.Size(190, 22);
            this.mnuTxt.Text = "Gerar TXT";
            // 
            // mnuTxtEquip
            // 
            this.mnuTxtEquip.Image = ((System.Drawing.Image)(resources.GetObject("mnuTxtEquip.Image")));
            this.mnuTxtEquip.Name = "mnuTxtEquip";
            this.mnuTxtEquip.Size = new System.Drawing.Size(200, 22);
            this.mnuTxtEquip.Text = "Baixar de equipamentos";
            this.mnuTxtEquip.Click += new System.EventHandler(this.mnuTxtEquip_Click);
            this.mnuTxtEquip.EnabledChanged += new System.EventHandler(this.coletaAutomaticaToolStripMenuItem_EnabledChanged);
            // 
            // mnuTxtUsb
            // 
            this.mnuTxtUsb.Image = ((System.Drawing.Image)(resources.GetObject("mnuTxtUsb.Image")));
            this.mnuTxtUsb.Name = "mnuTxtUsb";
            this.mnuTxtUsb.Size = new System.Drawing.Size(200, 22);
            this.mnuTxtUsb.Text = "Carregar AFD...";
            this.mnuTxtUsb.Click += new System.EventHandler(this.mnuTxtUsb_Click);
            this.mnuTxtUsb.EnabledChanged += new System.EventHandler(this.baixarDeUSBToolStripMenuItem_EnabledChanged);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(197, 6);
            // 
            // mnuTxtConfig
            // 
            this.mnuTxtConfig.Image = ((System.Drawing.Image)(resources.GetObject("mnuTxtConfig.Image")));
            this.mnuTxtConfig.Name = "mnuTxtConfig";
            this.mnuTxtConfig.Size = new System.Drawing.Size(200, 22);
            this.mnuTxtConfig.Text = "Configurações...";
            this.mnuTxtConfig.Click += new System.EventHandler(this.mnuTxtConfig_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(187, 6);
            // 
            // mnuPrefFormat
            // 
            this.mnuPrefFormat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPrefAfd,
            this.mnuPrefTxt});
            this.mnuPrefFormat.Image = global::SeldaDor.Properties.Resources.fav;
            this.mnuPrefFormat.Name = "mnuPrefFormat";
            this.mnuPrefFormat.Size = new System.Drawing.Size(190, 22);
            this.mnuPrefFormat.Text = "Formato preferido";
            this.mnuPrefFormat.DropDownOpening += new System.EventHandler(this.formatoPreferidoToolStripMenuItem_DropDownOpening);
            // 
            // mnuPrefAfd
            // 
            this.mnuPrefAfd.Name = "mnuPrefAfd";
            this.mnuPrefAfd.Size = new System.Drawing.Size(96, 22);
            this.mnuPrefAfd.Text = "AFD";
            this.mnuPrefAfd.Click += new System.EventHandler(this.mnuPrefAfd_Click);
            // 
            // mnuPrefTxt
            // 
            this.mnuPrefTxt.Name = "mnuPrefTxt";
            this.mnuPrefTxt.Size = new System.Drawing.Size(96, 22);
            this.mnuPrefTxt.Text = "TXT";
            this.mnuPrefTxt.Click += new System.EventHandler(this.mnuPrefTxt_Click);
            // 
            // mnuTxtAdv
            // 
            this.mnuTxtAdv.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTxtExport,
            this.toolStripMenuItem1,
            this.mnuColetaAuto,
            this.mnuBobinas});
            this.mnuTxtAdv.Image = ((System.Drawing.Image)(resources.GetObject("mnuTxtAdv.Image")));
            this.mnuTxtAdv.Name = "mnuTxtAdv";
            this.mnuTxtAdv.Size = new System.Drawing.Size(190, 22);
            this.mnuTxtAdv.Text = "Opções avançadas";
            // 
            // mnuTxtExport
            // 
            this.mnuTxtExport.Image = ((System.Drawing.Image)(resources.GetObject("mnuTxtExport.Image")));
            this.mnuTxtExport.Name = "mnuTxtExport";
            this.mnuTxtExport.Size = new System.Drawing.Size(180, 22);
            this.mnuTxtExport.Text = "Exportar...";
            this.mnuTxtExport.Click += new System.EventHandler(this.mnuTXTExport_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(177, 6);
            // 
            // mnuColetaAuto
            // 
            this.mnuColetaAuto.Image = ((System.Drawing.Image)(resources.GetObject("mnuColetaAuto.Image")));
            this.mnuColetaAuto.Name = "mnuColetaAuto";
            this.mnuColetaAuto.Size = new System.Drawing.Size(180, 22);
            this.mnuColetaAuto.Text = "Coleta automática...";
            this.mnuColetaAuto.Click += new System.EventHandler(this.coletaAutomaticaToolStripMenuItem_Click);
            // 
            // mnuBobinas
            // 
            this.mnuBobinas.Image = global::SeldaDor.Properties.Resources.data_view;
            this.mnuBobinas.Name = "mnuBobinas";
            this.mnuBobinas.Size = new System.Drawing.Size(180, 22);
            this.mnuBobinas.Text = "Verificar bobinas";
            this.mnuBobinas.Click += new System.EventHandler(this.mnuBobinas_Click);
            // 
            // geralToolStripMenuItem
            // 
            this.geralToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMonitoring,
            this.toolStripSeparator10,
            this.definirHorárioDeVerãoToolStripMenuItem,
            this.sincronizarDataHoraToolStripMenuItem,
            this.apagarAdministradoresToolStripMenuItem,
            this.tabelasDeHorárioToolStripMenuItem,
            this.mnuSLog,
            this.toolStripMenuItem3,
            this.mnuOpcoesAvancadas,
            this.mnuImportSecullum,
            this.mnuIntegracaoSecullum,
            this.toolStripSeparator5,
            this.criarBackupDoBancoDeDadosToolStripMenuItem,
            this.restaurarBackupDosDadosToolStripMenuItem});
            this.geralToolStripMenuItem.Name = "geralToolStripMenuItem";
            this.geralToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.geralToolStripMenuItem.Text = "G&eral";
            this.geralToolStripMenuItem.DropDownOpening += new System.EventHandler(this.geralToolStripMenuItem_DropDownOpening);
            // 
            // mnuMonitoring
            // 
            this.mnuMonitoring.Image = ((System.Drawing.Image)(resources.GetObject("mnuMonitoring.Image")));
            this.mnuMonitoring.Name = "mnuMonitoring";
            this.mnuMonitoring.Size = new System.Drawing.Size(249, 22);
            this.mnuMonitoring.Text = "Monitoramento...";
            this.mnuMonitoring.Visible = false;
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(246, 6);
            this.toolStripSeparator10.Visible = false;
            // 
            // definirHorárioDeVerãoToolStripMenuItem
            // 
            this.definirHorárioDeVerãoToolStripMenuItem.Name = "definirHorárioDeVerãoToolStripMenuItem";
            this.definirHorárioDeVerãoToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
            this.definirHorárioDeVerãoToolStripMenuItem.Text = "Definir Horário de Verão";
            this.definirHorárioDeVerãoToolStripMenuItem.Click += new System.EventHandler(this.definirHorárioDeVerãoToolStripMenuItem_Click);
            // 
            // sincronizarDataHoraToolStripMenuItem
            // 
            this.sincronizarDataHoraToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("sincronizarDataHoraToolStripMenuItem.Image")));
            this.sincronizarDataHoraToolStripMenuItem.Name = "sincronizarDataHoraToolStripMenuItem";
            this.sincronizarDataHoraToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
            this.sincronizarDataHoraToolStripMenuItem.Text = "&Sincronizar Data/Hora...";
            this.sincronizarDataHoraToolStripMenuItem.Click += new System.EventHandler(this.sincronizarDataHoraToolStripMenuItem_Click);
            this.sincronizarDataHoraToolStripMenuItem.EnabledChanged += new System.EventHandler(this.sincronizarDataHoraToolStripMenuItem_EnabledChanged);
            // 
            // apagarAdministradoresToolStripMenuItem
            // 
            this.apagarAdministradoresToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("apagarAdministradoresToolStripMenuItem.Image")));
            this.apagarAdministradoresToolStripMenuItem.Name = "apagarAdministradoresToolStripMenuItem";
            this.apagarAdministradoresToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
            this.apagarAdministradoresToolStripMenuItem.Text = "&Apagar administradores...";
            this.apagarAdministradoresToolStripMenuItem.Click += new System.EventHandler(this.apagarAdministradoresToolStripMenuItem_Click);
            // 
            // tabelasDeHorárioToolStripMenuItem
            // 
            this.tabelasDeHorárioToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tabeçasDeHorárioToolStripMenuItem,
            this.usuáriosComHorárioToolStripMenuItem});
            this.tabelasDeHorárioToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("tabelasDeHorárioToolStripMenuItem.Image")));
            this.tabelasDeHorárioToolStripMenuItem.Name = "tabelasDeHorárioToolStripMenuItem";
            this.tabelasDeHorárioToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
            this.tabelasDeHorárioToolStripMenuItem.Text = "&Tabelas de horário";
            this.tabelasDeHorárioToolStripMenuItem.Visible = false;
            this.tabelasDeHorárioToolStripMenuItem.Click += new System.EventHandler(this.tabelasDeHorárioToolStripMenuItem_Click);
            // 
            // tabeçasDeHorárioToolStripMenuItem
            // 
            this.tabeçasDeHorárioToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("tabeçasDeHorárioToolStripMenuItem.Image")));
            this.tabeçasDeHorárioToolStripMenuItem.Name = "tabeçasDeHorárioToolStripMenuItem";
            this.tabeçasDeHorárioToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.tabeçasDeHorárioToolStripMenuItem.Text = "&Definir horários...";
            this.tabeçasDeHorárioToolStripMenuItem.Click += new System.EventHandler(this.tabeçasDeHorárioToolStripMenuItem_Click);
            // 
            // usuáriosComHorárioToolStripMenuItem
            // 
            this.usuáriosComHorárioToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("usuáriosComHorárioToolStripMenuItem.Image")));
            this.usuáriosComHorárioToolStripMenuItem.Name = "usuáriosComHorárioToolStripMenuItem";
            this.usuáriosComHorárioToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.usuáriosComHorárioToolStripMenuItem.Text = "Horários de &usuário...";
            this.usuáriosComHorárioToolStripMenuItem.Click += new System.EventHandler(this.usuáriosComHorárioToolStripMenuItem_Click);
            // 
            // mnuSLog
            // 
            this.mnuSLog.Image = ((System.Drawing.Image)(resources.GetObject("mnuSLog.Image")));
            this.mnuSLog.Name = "mnuSLog";
            this.mnuSLog.Size = new System.Drawing.Size(249, 22);
            this.mnuSLog.Text = "Logs de Sistema...";
            this.mnuSLog.Visible = false;
            this.mnuSLog.Click += new System.EventHandler(this.mnuSLog_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(246, 6);
            // 
            // mnuOpcoesAvancadas
            // 
            this.mnuOpcoesAvancadas.Image = ((System.Drawing.Image)(resources.GetObject("mnuOpcoesAvancadas.Image")));
            this.mnuOpcoesAvancadas.Name = "mnuOpcoesAvancadas";
            this.mnuOpcoesAvancadas.Size = new System.Drawing.Size(249, 22);
            this.mnuOpcoesAvancadas.Text = "Opções avançadas...";
            this.mnuOpcoesAvancadas.Click += new System.EventHandler(this.mnuOpcoesAvancadas_Click);
            // 
            // mnuImportSecullum
            // 
            this.mnuImportSecullum.Name = "mnuImportSecullum";
            this.mnuImportSecullum.Size = new System.Drawing.Size(249, 22);
            this.mnuImportSecullum.Text = "Importar dados de funcionários...";
            this.mnuImportSecullum.Click += new System.EventHandler(this.mnuImportSecullum_Click);
            // 
            // mnuIntegracaoSecullum
            // 
            this.mnuIntegracaoSecullum.Name = "mnuIntegracaoSecullum";
            this.mnuIntegracaoSecullum.Size = new System.Drawing.Size(249, 22);
            this.mnuIntegracaoSecullum.Text = "Integração Ponto Secullum";
            this.mnuIntegracaoSecullum.Click += new System.EventHandler(this.mnuIntegracaoSecullum_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(246, 6);
            // 
            // criarBackupDoBancoDeDadosToolStripMenuItem
            // 
            this.criarBackupDoBancoDeDadosToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("criarBackupDoBancoDeDadosToolStripMenuItem.Image")));
            this.criarBackupDoBancoDeDadosToolStripMenuItem.Name = "criarBackupDoBancoDeDadosToolStripMenuItem";
            this.criarBackupDoBancoDeDadosToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
            this.criarBackupDoBancoDeDadosToolStripMenuItem.Text = "Criar Backup dos Dados...";
            this.criarBackupDoBancoDeDadosToolStripMenuItem.Click += new System.EventHandler(this.criarBackupDoBancoDeDadosToolStripMenuItem_Click);
            // 
            // restaurarBackupDosDadosToolStripMenuItem
            // 
            this.restaurarBackupDosDadosToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("restaurarBackupDosDadosToolStripMenuItem.Image")));
            this.restaurarBackupDosDadosToolStripMenuItem.Name = "restaurarBackupDosDadosToolStripMenuItem";
            this.restaurarBackupDosDadosToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
            this.restaurarBackupDosDadosToolStripMenuItem.Text = "Restaurar Backup dos Dados...";
            this.restaurarBackupDosDadosToolStripMenuItem.Click += new System.EventHandler(this.restaurarBackupDosDadosToolStripMenuItem_Click);
            // 
            // sobreToolStripMenuItem
            // 
            this.sobreToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sobreToolStripMenuItem1,
            this.toolStripMenuItem4,
            this.homepageToolStripMenuItem,
            this.mnuCheckUpdates});
            this.sobreToolStripMenuItem.Name = "sobreToolStripMenuItem";
            this.sobreToolStripMenuItem.Size = new System.Drawing.Size(50, 20);
            this.sobreToolStripMenuItem.Text = "A&juda";
            // 
            // sobreToolStripMenuItem1
            // 
            this.sobreToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("sobreToolStripMenuItem1.Image")));
            this.sobreToolStripMenuItem1.Name = "sobreToolStripMenuItem1";
            this.sobreToolStripMenuItem1.Size = new System.Drawing.Size(197, 22);
            this.sobreToolStripMenuItem1.Text = "&Sobre...";
            this.sobreToolStripMenuItem1.Click += new System.EventHandler(this.sobreToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(194, 6);
            // 
            // homepageToolStripMenuItem
            // 
            this.homepageToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("homepageToolStripMenuItem.Image")));
            this.homepageToolStripMenuItem.Name = "homepageToolStripMenuItem";
            this.homepageToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.homepageToolStripMenuItem.Text = "&BrileDex na internet...";
            this.homepageToolStripMenuItem.Click += new System.EventHandler(this.homepageToolStripMenuItem_Click);
            // 
            // mnuCheckUpdates
            // 
            this.mnuCheckUpdates.Image = ((System.Drawing.Image)(resources.GetObject("mnuCheckUpdates.Image")));
            this.mnuCheckUpdates.Name = "mnuCheckUpdates";
            this.mnuCheckUpdates.Size = new System.Drawing.Size(197, 22);
            this.mnuCheckUpdates.Text = "Verificar atualizações...";
            this.mnuCheckUpdates.Click += new System.EventHandler(this.verificarAtualizaçõesToolStripMenuItem_Click);
            // 
            // sairToolStripMenuItem
            // 
            this.sairToolStripMenuItem.Name = "sairToolStripMenuItem";
            this.sairToolStripMenuItem.Size = new System.Drawing.Size(38, 20);
            this.sairToolStripMenuItem.Text = "Sair";
            this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.status,
            this.tsslLoggedAs,
            this.Hora});
            this.statusStrip1.Location = new System.Drawing.Point(0, 177);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(393, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "l";
            // 
            // status
            // 
            this.status.AutoSize = false;
            this.status.AutoToolTip = true;
            this.status.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.status.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(378, 17);
            this.status.Spring = true;
            this.status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.status.TextChanged += new System.EventHandler(this.status_TextChanged);
            // 
            // tsslLoggedAs
            // 
            this.tsslLoggedAs.Name = "tsslLoggedAs";
            this.tsslLoggedAs.Size = new System.Drawing.Size(0, 17);
            // 
            // Hora
            // 
            this.Hora.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Hora.Name = "Hora";
            this.Hora.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel3,
            this.gequip,
            this.toolStripLabel2,
            this.toolStripSeparator4,
            this.toolStripLabel1,
            this.gusers,
            this.EquipparaPC,
            this.PCparaEquip,
            this.toolStripLabel4,
            this.toolStripSeparator1,
            this.toolStripLabel5,
            this.tbtnExport,
            this.tbtnTxtEquip,
            this.tbtnTxtUsb,
            this.toolStripLabel7,
            this.toolStripSeparator2,
            this.toolStripLabel8,
            this.horario,
            this.toolStripLabel9,
            this.toolStripSeparator7,
            this.toolStripLabel6,
            this.tsbLogoff});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(393, 27);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.AutoSize = false;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(16, 22);
            // 
            // gequip
            // 
            this.gequip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.gequip.Image = global::SeldaDor.Properties.Resources.servers;
            this.gequip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.gequip.Name = "gequip";
            this.gequip.Size = new System.Drawing.Size(24, 24);
            this.gequip.Text = "Gerenciar equipamentos";
            this.gequip.Click += new System.EventHandler(this.gequip_Click);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.AutoSize = false;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(16, 22);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AutoSize = false;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(16, 22);
            // 
            // gusers
            // 
            this.gusers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.gusers.Image = global::SeldaDor.Properties.Resources.user;
            this.gusers.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.gusers.Name = "gusers";
            this.gusers.Size = new System.Drawing.Size(24, 24);
            this.gusers.Text = "Gerenciar usuários locais";
            this.gusers.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // EquipparaPC
            // 
            this.EquipparaPC.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EquipparaPC.Image = global::SeldaDor.Properties.Resources.nav_down_blue;
            this.EquipparaPC.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EquipparaPC.Name = "EquipparaPC";
            this.EquipparaPC.Size = new System.Drawing.Size(24, 24);
            this.EquipparaPC.Text = "Equipamento -> PC";
            this.EquipparaPC.Click += new System.EventHandler(this.toolStripButton2_Click_1);
            // 
            // PCparaEquip
            // 
            this.PCparaEquip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PCparaEquip.Image = global::SeldaDor.Properties.Resources.nav_up_blue;
            this.PCparaEquip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PCparaEquip.Name = "PCparaEquip";
            this.PCparaEquip.Size = new System.Drawing.Size(24, 24);
            this.PCparaEquip.Text = "PC -> Equipamento";
            this.PCparaEquip.Click += new System.EventHandler(this.toolStripButton1_Click_1);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.AutoSize = false;
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(16, 22);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.AutoSize = false;
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(16, 22);
            // 
            // tbtnExport
            // 
            this.tbtnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnExport.Image = global::SeldaDor.Properties.Resources.Export;
            this.tbtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnExport.Name = "tbtnExport";
            this.tbtnExport.Size = new System.Drawing.Size(24, 24);
            this.tbtnExport.Text = "Exportar apontamentos";
            this.tbtnExport.Click += new System.EventHandler(this.tbtnExport_Click);
            // 
            // tbtnTxtEquip
            // 
            this.tbtnTxtEquip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnTxtEquip.Image = global::SeldaDor.Properties.Resources.flash;
            this.tbtnTxtEquip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnTxtEquip.Name = "tbtnTxtEquip";
            this.tbtnTxtEquip.Size = new System.Drawing.Size(24, 24);
            this.tbtnTxtEquip.Text = "Baixar apontamentos";
            this.tbtnTxtEquip.Click += new System.EventHandler(this.tbtnTxtEquip_Click);
            // 
            // tbtnTxtUsb
            // 
            this.tbtnTxtUsb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnTxtUsb.Image = global::SeldaDor.Properties.Resources.hotplug;
            this.tbtnTxtUsb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnTxtUsb.Name = "tbtnTxtUsb";
            this.tbtnTxtUsb.Size = new System.Drawing.Size(24, 24);
            this.tbtnTxtUsb.Text = "Gerar TXT a partir de AFD de Pen Drive";
            this.tbtnTxtUsb.Click += new System.EventHandler(this.tbtnTxtUsb_Click);
            // 
            // toolStripLabel7
            // 
            this.toolStripLabel7.AutoSize = false;
            this.toolStripLabel7.Name = "toolStripLabel7";
            this.toolStripLabel7.Size = new System.Drawing.Size(16, 22);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabel8
            // 
            this.toolStripLabel8.AutoSize = false;
            this.toolStripLabel8.Name = "toolStripLabel8";
            this.toolStripLabel8.Size = new System.Drawing.Size(16, 22);
            // 
            // horario
            // 
            this.horario.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.horario.Image = global::SeldaDor.Properties.Resources.wi0122_16;
            this.horario.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.horario.Name = "horario";
            this.horario.Size = new System.Drawing.Size(24, 24);
            this.horario.Text = "Sincronizar Data/Hora";
            this.horario.Click += new System.EventHandler(this.horario_Click);
            // 
            // toolStripLabel9
            // 
            this.toolStripLabel9.AutoSize = false;
            this.toolStripLabel9.Name = "toolStripLabel9";
            this.toolStripLabel9.Size = new System.Drawing.Size(16, 22);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabel6
            // 
            this.toolStripLabel6.AutoSize = false;
            this.toolStripLabel6.Name = "toolStripLabel6";
            this.toolStripLabel6.Size = new System.Drawing.Size(16, 22);
            this.toolStripLabel6.Text = "  ";
            // 
            // tsbLogoff
            // 
            this.tsbLogoff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLogoff.Image = global::SeldaDor.Properties.Resources.Logoff;
            this.tsbLogoff.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbLogoff.Name = "tsbLogoff";
            this.tsbLogoff.Size = new System.Drawing.Size(24, 24);
            this.tsbLogoff.Text = "Fazer Logoff";
            this.tsbLogoff.Click += new System.EventHandler(this.tsbLogoff_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "ID628.jpg");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "cx400oic.jpg");
            this.imageList1.Images.SetKeyName(6, "CX700.bmp");
            this.imageList1.Images.SetKeyName(7, "ID618.bmp");
            this.imageList1.Images.SetKeyName(8, "ID6000.bmp");
            this.imageList1.Images.SetKeyName(9, "ID8000.bmp");
            this.imageList1.Images.SetKeyName(10, "idcolor.bmp");
            this.imageList1.Images.SetKeyName(11, "id-prox.bmp");
            this.imageList1.Images.SetKeyName(12, "CX900.bmp");
            this.imageList1.Images.SetKeyName(13, "ID629.bmp");
            this.imageList1.Images.SetKeyName(14, "ID619.bmp");
            this.imageList1.Images.SetKeyName(15, "CX4000_Color.bmp");
            this.imageList1.Images.SetKeyName(16, "equip_cxprox.bmp");
            this.imageList1.Images.SetKeyName(17, "equip_id628color.bmp");
            this.imageList1.Images.SetKeyName(18, "equip_id629color.bmp");
            this.imageList1.Images.SetKeyName(19, "REP-ID-BIO-2.png");
            this.imageList1.Images.SetKeyName(20, "REP-ID-BIO-2.png");
            this.imageList1.Images.SetKeyName(21, "REP iDX icone.png");
            this.imageList1.Images.SetKeyName(22, "REP iDX icone.png");
            this.imageList1.Images.SetKeyName(23, "REP iDX icone.png");
            this.imageList1.Images.SetKeyName(24, "REP iDClass icone.jpg");
            this.imageList1.Images.SetKeyName(25, "REP iDClass icone.jpg");
            this.imageList1.Images.SetKeyName(26, "REP iDClass icone.jpg");
            this.imageList1.Images.SetKeyName(27, "repfacial.jpg");
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.Equip1);
            this.groupBox1.Location = new System.Drawing.Point(0, 52);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(393, 103);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Equipamentos";
            // 
            // cstrip1
            // 
            this.cstrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cstrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDevDownload,
            this.mnuDevDownloadFull,
            this.mnuDevExportAfd,
            this.toolStripMenuItem2,
            this.mnuDevConfig,
            this.mnuDevProperties,
            this.mnuDevDoor});
            this.cstrip1.Name = "cstrip1";
            this.cstrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cstrip1.Size = new System.Drawing.Size(231, 166);
            this.cstrip1.Opening += new System.ComponentModel.CancelEventHandler(this.cstrip1_Opening);
            // 
            // mnuDevDownload
            // 
            this.mnuDevDownload.Image = ((System.Drawing.Image)(resources.GetObject("mnuDevDownload.Image")));
            this.mnuDevDownload.Name = "mnuDevDownload";
            this.mnuDevDownload.Size = new System.Drawing.Size(230, 26);
            this.mnuDevDownload.Text = "&Baixar novos apontamentos";
            this.mnuDevDownload.Click += new System.EventHandler(this.mnuDevDownload_Click);
            // 
            // mnuDevDownloadFull
            // 
            this.mnuDevDownloadFull.Image = global::SeldaDor.Properties.Resources.flash;
            this.mnuDevDownloadFull.Name = "mnuDevDownloadFull";
            this.mnuDevDownloadFull.Size = new System.Drawing.Size(230, 26);
            this.mnuDevDownloadFull.Text = "Baixar AFD completo (direto)";
            this.mnuDevDownloadFull.Click += new System.EventHandler(this.mnuDevDownload_Click);
            // 
            // mnuDevExportAfd
            // 
            this.mnuDevExportAfd.Image = global::SeldaDor.Properties.Resources.export_afd;
            this.mnuDevExportAfd.Name = "mnuDevExportAfd";
            this.mnuDevExportAfd.Size = new System.Drawing.Size(230, 26);
            this.mnuDevExportAfd.Text = "Exportar AFD...";
            this.mnuDevExportAfd.Click += new System.EventHandler(this.mnuDevExportAfd_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(227, 6);
            // 
            // mnuDevConfig
            // 
            this.mnuDevConfig.Image = ((System.Drawing.Image)(resources.GetObject("mnuDevConfig.Image")));
            this.mnuDevConfig.Name = "mnuDevConfig";
            this.mnuDevConfig.Size = new System.Drawing.Size(230, 26);
            this.mnuDevConfig.Text = "&Configurações...";
            this.mnuDevConfig.Click += new System.EventHandler(this.mnuDevConfig_Click);
            // 
            // mnuDevProperties
            // 
            this.mnuDevProperties.Image = ((System.Drawing.Image)(resources.GetObject("mnuDevProperties.Image")));
            this.mnuDevProperties.Name = "mnuDevProperties";
            this.mnuDevProperties.Size = new System.Drawing.Size(230, 26);
            this.mnuDevProperties.Text = "&Propriedades...";
            this.mnuDevProperties.Click += new System.EventHandler(this.mnuDevProperties_Click);
            // 
            // mnuDevDoor
            // 
            this.mnuDevDoor.Image = ((System.Drawing.Image)(resources.GetObject("mnuDevDoor.Image")));
            this.mnuDevDoor.Name = "mnuDevDoor";
            this.mnuDevDoor.Size = new System.Drawing.Size(230, 26);
            this.mnuDevDoor.Text = "&Abrir porta";
            this.mnuDevDoor.Visible = false;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "BrileDex";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.BalloonTipClicked += new System.EventHandler(this.notifyIcon1_BalloonTipClicked);
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // ctmMnuNotifyIcon
            // 
            this.ctmMnuNotifyIcon.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuNotifyOpen,
            this.mnuNotifyProgress,
            this.mnuNotifySep,
            this.mnuNotifyExit});
            this.ctmMnuNotifyIcon.Popup += new System.EventHandler(this.cxMnuNotifyIcon_Popup);
            // 
            // mnuNotifyOpen
            // 
            this.mnuNotifyOpen.DefaultItem = true;
            this.mnuNotifyOpen.Index = 0;
            this.mnuNotifyOpen.Text = "Abrir...";
            this.mnuNotifyOpen.Click += new System.EventHandler(this.mnuNotifyOpen_Click);
            // 
            // mnuNotifyProgress
            // 
            this.mnuNotifyProgress.Index = 1;
            this.mnuNotifyProgress.Text = "Coleta automática...";
            this.mnuNotifyProgress.Click += new System.EventHandler(this.mnuNotifyProgress_Click);
            // 
            // mnuNotifySep
            // 
            this.mnuNotifySep.Index = 2;
            this.mnuNotifySep.Text = "-";
            // 
            // mnuNotifyExit
            // 
            this.mnuNotifyExit.Index = 3;
            this.mnuNotifyExit.Text = "Sair";
            this.mnuNotifyExit.Click += new System.EventHandler(this.mnuNotifyExit_Click);
            // 
            // Equip1
            // 
            this.Equip1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.Equip1.BackColor = System.Drawing.Color.White;
            this.Equip1.BackgroundImageTiled = true;
            this.Equip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Equip1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.Equip1.ForeColor = System.Drawing.Color.Black;
            this.Equip1.LabelWrap = false;
            this.Equip1.LargeImageList = this.imageList1;
            this.Equip1.Location = new System.Drawing.Point(3, 16);
            this.Equip1.MultiSelect = false;
            this.Equip1.Name = "Equip1";
            this.Equip1.OwnerDraw = true;
            this.Equip1.Size = new System.Drawing.Size(387, 84);
            this.Equip1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.Equip1.TabIndex = 5;
            this.Equip1.TileSize = new System.Drawing.Size(48, 48);
            this.Equip1.UseCompatibleStateImageBehavior = false;
            this.Equip1.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.Equip1_DrawItem);
            this.Equip1.DoubleClick += new System.EventHandler(this.Equip1_DoubleClick);
            // 
            // Principal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 199);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(401, 206);
            this.Name = "Principal";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BrileDex - Gerenciador";
            this.Activated += new System.EventHandler(this.Principal_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Principal_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Principal_FormClosed);
            this.Load += new System.EventHandler(this.Principal_Load);
            this.Shown += new System.EventHandler(this.Principal_Shown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Principal_KeyPress);
            this.Resize += new System.EventHandler(this.Principal_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.cstrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
