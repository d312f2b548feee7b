/*
 * Imports clock punches from a tab-separated *_attlog.dat file on a removable drive into the
 * APONTAMENTOS table for one chosen device. Init loads the eligible devices into cmbDev, with
 * their comm mode and user-mapping flag stored in arrays that share cmbDev's indexes.
 * DriveDetector events and FillUsbDevs keep cmbDrive current, and changing the drive or device
 * fills in the file paths. btnImport_Click checks the inputs, may read a user.dat map, and starts
 * UsbDownloader on a worker thread that parses, sorts, removes duplicates, skips rows already
 * stored and inserts the rest in batches. The worker and the UI share one UsbDownloaderData: a 250
 * ms timer shows its progress, btnCancel sets ReqExit, and UsbDownloaderFinished restores the form
 * on the UI thread.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using SeldaDor.Properties;

namespace SeldaDor
{
    public partial class frmBaixarApontamentosUsb : Form
    {
        /// <summary>
        /// Progress, Result, Retval and ErrorLog are read and written under Mutex by both threads.
        /// FileName, DevCod, DevName and Pin2 are set before the thread starts and only read after
        /// that. ReqExit is written by the UI without the mutex and polled by the worker between
        /// steps.
        /// </summary>
        private class UsbDownloaderData // Classe para comunicação entre threads
        {
            /// <summary>
            /// The mutex starts unowned, so the first WaitOne from either thread gets it at once.
            /// </summary>
            public UsbDownloaderData() { Mutex = new Mutex(false); }
            public Mutex Mutex;
            public string FileName;
            public int DevCod;
            public string DevName;
            /// <summary>
            /// Maps a PIN read from the file to the value it is replaced with. It is null when no
            /// user file was read, and then PINs are kept as they are.
            /// </summary>
            public Dictionary<int, int> Pin2;
            public List<string> ErrorLog = new List<string>();
            /// <summary>
            /// Fraction from 0 to 1. TmrDownloaderUpdate_Tick scales it to the progress bar.
            /// </summary>
            public float Progress;
            /// <summary>
            /// Stays 0 until the worker ends. It is -1 on an unreadable file or a cancel, and the
            /// number of punches loaded from the file on success.
            /// </summary>
            public int Retval;
            public string Result;
            public bool ReqExit;
        }
        /// <summary>
        /// One punch: PIN, timestamp and type. Two punches count as the same only when all three
        /// fields match.
        /// </summary>
        private class Apontamento
        {
            public Apontamento(int pin, DateTime date, int type)
            {
                Pin = pin;
                Date = date;
                Type = type;
            }
            public int Pin;
            public DateTime Date;
            public int Type;
        };
        /// <summary>
        /// Indexed like cmbDev.Items. Only a value of 0 allows the user file to be used.
        /// </summary>
        private int[] m_CommModes;
        /// <summary>
        /// Indexed like cmbDev.Items. A true entry, together with comm mode 0, turns chkUsrs on for
        /// that device.
        /// </summary>
        private bool[] m_MapearUsuariosUsb;
        private System.Windows.Forms.Timer m_TmrUpdate;
        private DriveDetector m_DriveDetector;
        private UsbDownloaderData m_UsbDownloaderData;
        /// <summary>
        /// Set only in UsbDownloaderFinished, when an import ends with at least one punch loaded
        /// from the file.
        /// </summary>
        protected bool m_Baixou;
        public bool Baixou
        {
            get
            {
                return m_Baixou;
            }
        }

        public frmBaixarApontamentosUsb()
        {
            Init();
        }

        /// <summary>
        /// Preselects the device named equip. If it is not in the list, a warning is shown and the
        /// first device, selected by Init, stays selected.
        /// </summary>
        public frmBaixarApontamentosUsb(string equip)
        {
            // When Init fails the controls were never created, so the loop below must not run.
            if (!Init())
                return;

            int i;
            for (i = 0; i < cmbDev.Items.Count; i++)
            {
                if ((string)cmbDev.Items[i] == equip)
                {
                    cmbDev.SelectedIndex = i;
                    break;
                }
            }
            // The loop only reaches Items.Count when no name matched.
            if (i == cmbDev.Items.Count)
            {
                MessageBox.Show("O equipamento selecionado '" + equip + "' não está disponível para esta operação. Por favor, selecione outro equipamento da lista.", "Equipamento inválido", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns false, after showing a message and disposing the form, when no eligible device
        /// exists. InitializeComponent is called only after that check, so a failed Init leaves the
        /// form without controls.
        /// </summary>
        private bool Init()
        {
            Application.DoEvents();
            // Row order sets the order of cmbDev and of both arrays filled below, so index i
            // refers to the same device in all three.
            DataTable dt = BaseDados.ExecuteDataTable("SELECT e.NOME,m.COMM_MODE,e.MapearUsuariosUsb FROM EQUIPAMENTOS e LEFT JOIN MODELOS m ON m.CODIGO=e.MODELNO WHERE m.COMM IN (8,9,10,11,12,13,14,15) ORDER BY e.COMUNICACAO ASC,e.NOME ASC");
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("Antes de fazer a coleta do Pen Drive, é preciso cadastrar um equipamento que aceite Pen Drive no sistema!", "Nenhum equipamento com Pen Drive cadastrado", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Dispose();
                return false;
            }
            InitializeComponent();

            int i = 0;
            m_CommModes = new int[dt.Rows.Count];
            m_MapearUsuariosUsb = new bool[dt.Rows.Count];
            foreach (DataRow dr in dt.Rows)
            {
                cmbDev.Items.Add(dr["NOME"].ToString());
                m_CommModes[i] = Convert.ToInt32(dr["COMM_MODE"]);
                m_MapearUsuariosUsb[i] = Convert.ToBoolean(dr["MapearUsuariosUsb"]);
                ++i;
            }

            // Setting index 0 raises cmbDev_SelectedIndexChanged, so chkUsrs is already set for
            // the first device when the form opens.
            cmbDev.SelectedIndex = 0;
            btnImport.Select();

            // Created last. Until then m_DriveDetector is null, and WndProc skips it.
            m_DriveDetector = new DriveDetector(this);
            m_DriveDetector.DeviceArrived += m_DriveDetector_DeviceArrived;
            m_DriveDetector.DeviceRemoved += m_DriveDetector_DeviceRemoved;
            return true;
        }

        private void frmBaixarApontamentosUsb_Load(object sender, EventArgs e)
        {
        }
        private bool m_IsShown = false;
        /// <summary>
        /// DoEvents lets the form paint before the drive scan, which checks every drive for
        /// readiness.
        /// </summary>
        private void frmBaixarApontamentosUsb_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            FillUsbDevs();
        }

        /// <summary>
        /// Lists ready removable drives other than A:\. Setting Sorted after the adds sorts the
        /// items already added, and later adds are inserted in sorted order.
        /// </summary>
        private void FillUsbDevs()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.IsReady && drive.DriveType == DriveType.Removable && drive.Name != "A:\\")
                {
                    cmbDrive.Items.Add(drive.Name);
                }
            }
            cmbDrive.Sorted = true;
        }

        /// <summary>
        /// If the drive is already listed it is only selected. A new drive is added and selected
        /// only when nothing is selected yet, so a drive the user picked stays selected. A change
        /// of selection fills in the file paths through cmbDrive_SelectedIndexChanged.
        /// </summary>
        private void m_DriveDetector_DeviceArrived(object sender, DriveDetectorEventArgs e)
        {
            foreach (var x in cmbDrive.Items)
            {
                if (x.ToString() == e.Drive)
                {
                    cmbDrive.SelectedItem = x;
                    return;
                }
            }

            // With Sorted on, Add returns the sorted position of the new item, which is why that
            // index is used instead of the last one.
            int i = cmbDrive.Items.Add(e.Drive);
            if (cmbDrive.SelectedIndex < 0)
                cmbDrive.SelectedIndex = i;
        }

        /// <summary>
        /// Clears the file paths when they point to the removed drive, removes the drive, and if
        /// that left nothing selected, selects the last remaining drive.
        /// </summary>
        private void m_DriveDetector_DeviceRemoved(object sender, DriveDetectorEventArgs e)
        {
            if (txtAttFileName.Text.StartsWith(e.Drive))
            {
                txtAttFileName.Text = "";
                txtUsrFileName.Text = "";
            }
            for (int i = 0; i < cmbDrive.Items.Count; ++i)
            {
                if ((string)cmbDrive.Items[i] == e.Drive)
                {
                    cmbDrive.Items.RemoveAt(i);
                    break;
                }
            }
            if (cmbDrive.SelectedIndex < 0 && cmbDrive.Items.Count > 0)
                cmbDrive.SelectedIndex = cmbDrive.Items.Count - 1;
        }

        /// <summary>
        /// Device arrival and removal arrive as window messages, so each message goes to the
        /// detector first and then to the normal form handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m_DriveDetector != null) m_DriveDetector.WndProc(ref m);

            base.WndProc(ref m);
        }

        /// <summary>
        /// Checks the files and the device choice, switches the form to its busy state, starts the
        /// worker thread and the progress timer. It returns at once, and the import's outcome is
        /// shown later by UsbDownloaderFinished.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            if (!File.Exists(txtAttFileName.Text))
            {
                MessageBox.Show("Arquivo de marcações não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (chkUsrs.Checked && !File.Exists(txtUsrFileName.Text))
            {
                MessageBox.Show("Arquivo de usuários não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Checks the whole device list, not the selected device. The confirmation is shown
            // only when the list has devices with both flag values. The loop stops as soon as both
            // values are seen.
            bool algumMapeia = false, algumNaoMapeia = false;
            // se todas combinações de "mapear usuários usb" forem consistentes, o usuário não precisa confirmar:
            for (int i = 0; i < m_MapearUsuariosUsb.Length; ++i)
            {
                if (m_MapearUsuariosUsb[i])
                    algumMapeia = true;
                else
                    algumNaoMapeia = true;
                if (algumMapeia && algumNaoMapeia)
                    break;
            }
            if (algumMapeia) // se já "sabemos" de alguma maneira qual pin é o ID e qual 2 pin é o pin2 (mapearUsuariosUsb é true no modelo), então mostrar a seleção pro usuário!
                if (algumNaoMapeia && MessageBox.Show("Por favor confirme que os dados a serem importados são de fato do equipamento:\r\n\r\n" + cmbDev.Text + "\r\n\r\nSe a seleção estiver errada, os dados poderão ser carregados incorretamente. Neste caso, pressione Cancelar e corrija o equipamento selecionado.", "Confirmar seleção do equipamento", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) != DialogResult.OK)
                    return;

            // btnCancel stays enabled and its "Cancelar" text marks the import as running for
            // btnCancel_Click and frmBaixarApontamentosUsb_FormClosing.
            cmbDev.Enabled = cmbDrive.Enabled = txtAttFileName.Enabled = btnBrowseAtt.Enabled = btnImport.Enabled = false;
            btnCancel.Text = "Cancelar";
            tssProg.Value = 0;
            tssProg.Visible = true;

            // With no device selected the array access throws, and commMode stays 0.
            int commMode = 0;
            try
            {
                commMode = m_CommModes[cmbDev.SelectedIndex];
            }
            catch
            {
                // cmbDev.SelectedIndex < 0
            }
            Dictionary <int, int> pin2 = null;
            // chkUsrs is only checked by cmbDev_SelectedIndexChanged when the comm mode is 0, so
            // both tests normally agree. If ReadUsers returns null the punches are kept unmapped.
            if (chkUsrs.Checked && commMode == 0)
                pin2 = ReadUsers(txtUsrFileName.Text);
            m_UsbDownloaderData = new UsbDownloaderData();
            m_UsbDownloaderData.FileName = txtAttFileName.Text;
            m_UsbDownloaderData.DevCod = BriledexUtil.CodEquipamento(cmbDev.SelectedItem.ToString());
            m_UsbDownloaderData.DevName = cmbDev.SelectedItem.ToString();
            m_UsbDownloaderData.Pin2 = pin2; // Se a máquina retornar o PIN2 em attlog.dat, leia o user.dat para atualizar os PINs dos funcionários
            // The worker receives the same object kept in m_UsbDownloaderData, so the timer, the
            // cancel button and UsbDownloaderFinished all see its updates.
            Thread th = new Thread(new ParameterizedThreadStart(UsbDownloader));
            th.TrySetApartmentState(ApartmentState.MTA);
            th.Start(m_UsbDownloaderData);

            tssProg.Value = 0;
            tssProg.Visible = true;

            // Removes any timer left from an earlier run so that only one timer calls
            // TmrDownloaderUpdate_Tick.
            if (m_TmrUpdate != null)
            {
                m_TmrUpdate.Tick -= new System.EventHandler(TmrDownloaderUpdate_Tick);
                m_TmrUpdate.Dispose();
            }
            m_TmrUpdate = new System.Windows.Forms.Timer();
            m_TmrUpdate.Tick += new System.EventHandler(TmrDownloaderUpdate_Tick);
            m_TmrUpdate.Interval = 250;
            m_TmrUpdate.Enabled = true;
        }

        /// <summary>
        /// Reads fixed 28-byte user records and maps each PIN to the group value that
        /// GetUserInfoFromDat returns. For example, an 84-byte file gives 3 records, and a 90-byte
        /// file is rejected and returns null. A record that fails to decode is skipped. When a PIN
        /// appears twice, the first record wins. Any other error returns the map built so far.
        /// </summary>
        private Dictionary<int, int> ReadUsers(string filename)
        {
            Dictionary<int, int> pin2 = new Dictionary<int, int>();
            FileStream fs = null;
            try
            {
                UdiskDataBW.UDisk usbUdisk = new UdiskDataBW.UDisk();
                byte[] buffer = null;
                int numRegistros;
                int pos;
                int iLength;

                int iPIN = 0;
                int iPIN2 = 0;
                string sTMP = "";
                string sName = "";
                int nPwd = 0;
                int nCard = 0;
                int nGrp = 0;
                int nPri = 0;
                fs = new FileStream(txtUsrFileName.Text, FileMode.OpenOrCreate, FileAccess.Read);
                buffer = File.ReadAllBytes(txtUsrFileName.Text);
                iLength = Convert.ToInt32(fs.Length);
                byte[] registro;
                if ((iLength % 28) != 0)
                {
                    MessageBox.Show("Arquivo de usuários inválido!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return null;
                }
                numRegistros = iLength / 28;
                for (int i = 0; i < numRegistros; i++)
                {
                    try
                    {
                        registro = new byte[28];
                        for (pos = 0; pos < 28; pos++)
                        {
                            registro[pos] = buffer[(i * 28) + pos];
                        }

                        // Only iPIN and nGrp are used. The other outputs are read and then
                        // ignored.
                        usbUdisk.GetUserInfoFromDat(registro, out iPIN, out iPIN2, out sTMP, out sName, out nPwd, out nCard, out nPri, out nGrp);
                        if (!pin2.ContainsKey(iPIN))
                            pin2.Add(iPIN, nGrp);
                    }
                    catch (Exception)
                    {
                    }
                }
                fs.Close();
            }
            catch (Exception)
            {
                return pin2;
            }
            finally
            {
                // The file is closed on the early return and after an error too.
                if (fs != null)
                    fs.Close();
            }
            return pin2;
        }

        /// <summary>
        /// Orders by Date, then Pin, then Type, with nulls first. Identical punches end up next to
        /// each other, which the duplicate removal needs, and ascending dates let the merge move
        /// through the database rows in one direction only.
        /// </summary>
        private int ApontamentoComparer(Apontamento x, Apontamento y)
        {
            if (x == null)
            {
                if (y == null)
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (y == null)
                    return 1;
            }
            int retval = x.Date.CompareTo(y.Date);
            if (retval == 0)
            {
                retval = x.Pin.CompareTo(y.Pin);
                if (retval == 0)
                {
                    retval = x.Type.CompareTo(y.Type);
                }
            }
            return retval;
        }

        /// <summary>
        /// Runs on the worker thread. Every exit path, early or not, calls UsbDownloaderFinished on
        /// the UI thread through Invoke, and the final Invoke covers the success path and the catch
        /// block. ReqExit is checked on each line and between phases. A cancel leaves any batches
        /// already inserted in the database.
        /// </summary>
        private void UsbDownloader(object data)
        {
            UsbDownloaderData ddata = data as UsbDownloaderData;
            if (data == null || ddata.Mutex == null)
                return;

            int devCod = ddata.DevCod;

            try
            {
                StreamReader reader;
                try
                {
                    reader = new StreamReader(ddata.FileName);
                }
                catch
                {
                    // The file could not be opened. Setting Retval to -1 makes
                    // UsbDownloaderFinished show the error box together with the error log.
                    ddata.Mutex.WaitOne();
                    ddata.Retval = -1;
                    ddata.Result = "Arquivo inválido!";
                    ddata.ErrorLog.Add("O Pen Drive selecionado não é válido! Lembre-se de baixar os apontamentos do equipamento para ele antes de inseri-lo.");
                    ddata.Mutex.ReleaseMutex();
                    this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                    return;
                }

                List<Apontamento> nuevo = new List<Apontamento>(4096);

                // Fase 1: leitura do arquivo:
                ddata.Mutex.WaitOne();
                ddata.Result = "Carregando arquivo...";
                ddata.Mutex.ReleaseMutex();

                // Example line: "15<TAB>YYYY-MM-DD hh:mm:ss<TAB>x<TAB>0" gives PIN 15 and type 0.
                // The timestamp is read at fixed offsets 0, 5, 8, 11, 14 and 17, and the third
                // field is ignored.
                int lineNr = 0;
                int errLines = 0;
                char[] separators = { '\t' };
                string tmpStr;
                while ((tmpStr = reader.ReadLine()) != null)
                {
                    // Counted before the skips, so empty lines still advance lineNr and change
                    // which line is treated as the first.
                    ++lineNr;
                    if (ddata.ReqExit)
                    {
                        try { reader.Close(); } catch { }
                        ddata.Mutex.WaitOne();
                        ddata.Retval = -1;
                        ddata.Result = "Operação cancelada pelo usuário.";
                        ddata.Mutex.ReleaseMutex();
                        this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                        return;
                    }
                    if (tmpStr == "")
                        continue;
                    if (lineNr == 1 && tmpStr.StartsWith("SN="))
                        continue; // primeira linha é número de série
                    if (lineNr > 2 && tmpStr.StartsWith("CHECKSUM="))
                        continue; // linha de checksum
                    try
                    {
                        string[] st = tmpStr.Split(separators);
                        // A line with fewer than four fields is counted as an error without
                        // throwing.
                        if (st.Length < 4)
                        {
                            ++errLines;
                            continue;
                        }
                        int pin = Convert.ToInt32(st[0]);
                        int year = Convert.ToInt32(st[1].Substring(0, 4));
                        int month = Convert.ToInt32(st[1].Substring(5, 2));
                        int day = Convert.ToInt32(st[1].Substring(8, 2));
                        int hour = Convert.ToInt32(st[1].Substring(11, 2));
                        int min = Convert.ToInt32(st[1].Substring(14, 2));
                        int sec = Convert.ToInt32(st[1].Substring(17, 2));
                        int type = Convert.ToInt32(st[3]);
                        // Replaces the PIN with its mapped value when the user file had that PIN.
                        // Otherwise the PIN from the file is kept.
                        if (ddata.Pin2 != null && ddata.Pin2.ContainsKey(pin))
                            pin = ddata.Pin2[pin];
                        nuevo.Add(new Apontamento(pin, new DateTime(year, month, day, hour, min, sec), type));
                    }
                    catch
                    {
                        ++errLines;
                    }
                }
                try { reader.Close(); } catch { }

                if (ddata.ReqExit)
                {
                    try { reader.Close(); } catch { }
                    ddata.Mutex.WaitOne();
                    ddata.Retval = -1;
                    ddata.Result = "Operação cancelada pelo usuário.";
                    ddata.Mutex.ReleaseMutex();
                    this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                    return;
                }

                // Fase 2: remover os registros duplicados:
                ddata.Mutex.WaitOne();
                ddata.Progress = 0.05F;
                ddata.Result = "Processando dados do arquivo...";
                ddata.Mutex.ReleaseMutex();

                // Sorting first makes every duplicate a neighbour of its twin, and puts the
                // earliest punch at index 0 for the database query.
                nuevo.Sort(ApontamentoComparer);
                if (ddata.ReqExit)
                {
                    try { reader.Close(); } catch { }
                    ddata.Mutex.WaitOne();
                    ddata.Retval = -1;
                    ddata.Result = "Operação cancelada pelo usuário.";
                    ddata.Mutex.ReleaseMutex();
                    this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                    return;
                }
                int dupeCount = 0;
                // After a RemoveAt the index steps back so the element that moved into place is
                // compared too. Example: three identical punches in a row leave one and give
                // dupeCount 2.
                for (int i = 1; i < nuevo.Count; ++i)
                {
                    if (nuevo[i].Date == nuevo[i - 1].Date && nuevo[i].Pin == nuevo[i - 1].Pin && nuevo[i].Type == nuevo[i - 1].Type)
                    {
                        ++dupeCount;
                        nuevo.RemoveAt(i);
                        --i;
                    }
                }

                ddata.Mutex.WaitOne();
                if (errLines > 0)
                {
                    // The suffix arguments choose between the singular and plural forms of the
                    // message.
                    ddata.ErrorLog.Add(string.Format("Não foi possível carregar {0} linha{1} do arquivo.", errLines, errLines == 1 ? "" : "s"));
                }
                if (dupeCount > 0)
                {
                    ddata.ErrorLog.Add(string.Format("Fo{1} identificado{2} {0} registro{2} duplicado{2} no arquivo. Isso não afeta as marcações carregadas.", dupeCount, dupeCount == 1 ? "i" : "ram", dupeCount == 1 ? "" : "s"));
                }

                ddata.Progress = 0.1F;
                ddata.Result = "Carregando dados da base de dados local...";
                ddata.Mutex.ReleaseMutex();

                // Fase 3: ler database para comparar:
                if (ddata.ReqExit)
                {
                    try { reader.Close(); } catch { }
                    ddata.Mutex.WaitOne();
                    ddata.Retval = -1;
                    ddata.Result = "Operação cancelada pelo usuário.";
                    ddata.Mutex.ReleaseMutex();
                    this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                    return;
                }
                // Only stored rows for this device at or after the earliest loaded punch are
                // fetched (none when no punch was loaded). The merge below relies on the ORDER BY
                // DATA ASC.
                DataTable dt = BaseDados.ExecuteDataTable("SELECT USUARIO,DATA,TIPO FROM APONTAMENTOS WHERE EQUIPAMENTO=" + devCod + " AND DATA>='" + (nuevo.Count > 0 ? nuevo[0].Date : DateTime.MaxValue).ToString("yyyy-MM-dd HH:mm:ss") + "' ORDER BY DATA ASC");
                ddata.Mutex.WaitOne();
                ddata.Progress = 0.3F;
                ddata.Result = string.Format("{0} registro{1} encontrados na base de dados...", dt.Rows.Count, dt.Rows.Count == 1 ? "" : "s");
                ddata.Mutex.ReleaseMutex();

                // Fase 4: lista com que ficou no usbdev, exceto pelas repetidas:
                int processed = 0;
                // Position in dt. Both lists are in ascending date order, so j only moves forward
                // across all punches.
                int j = 0;
                List<Apontamento> toAdd = new List<Apontamento>();
                for (int i = 0; i < nuevo.Count; ++i)
                {
                    if (ddata.ReqExit)
                    {
                        try { reader.Close(); } catch { }
                        ddata.Mutex.WaitOne();
                        ddata.Retval = -1;
                        ddata.Result = "Operação cancelada pelo usuário.";
                        ddata.Mutex.ReleaseMutex();
                        this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                        return;
                    }
                    Apontamento n = nuevo[i];
                    // Advances j past stored rows earlier than the punch. A later stored row means
                    // the punch is new. An equal date starts the exact-match search below.
                    while (true)
                    {
                        if (j >= dt.Rows.Count)
                        {
                            // acabou o database, só resta esse para carregar
                            toAdd.Add(n);
                            break;
                        }
                        DateTime d = Convert.ToDateTime(dt.Rows[j]["DATA"]);
                        if (d < n.Date)
                        {
                            // continua averiguação até encontrar
                            ++j;
                        }
                        else if (d > n.Date)
                        {
                            // terminou averiguação, datas são de fato posteriores
                            toAdd.Add(n);
                            break;
                        }
                        else
                        {
                            // datas são equivalentes
                            bool found = false;
                            // Searches every row from j to the end for an exact match. j is not
                            // moved forward, so the next punch with the same timestamp searches
                            // the same rows again. Example: a punch for PIN 15 at time T is
                            // skipped only if a stored row has user 15, the same type and time T.
                            for (int k = j; k < dt.Rows.Count; ++k)
                            {
                                d = Convert.ToDateTime(dt.Rows[k]["DATA"]);
                                int u = Convert.ToInt32(dt.Rows[k]["USUARIO"]);
                                int tp = Convert.ToInt32(dt.Rows[k]["TIPO"]);
                                if (u == n.Pin && tp == n.Type && d == n.Date)
                                {
                                    found = true;
                                    ++processed;
                                    ddata.Mutex.WaitOne();
                                    // processed counts punches already stored. Phase 5 adds each
                                    // inserted one to it, so at the end it equals nuevo.Count and progress
                                    // reaches 1. Example: 200 punches with 50 already stored gives
                                    // 0.3 + 0.7 * 50/200 = 0.475 here, then 1.0 after the 150
                                    // inserts.
                                    ddata.Progress = 0.3F + 0.7F * ((float)processed / nuevo.Count);
                                    ddata.Mutex.ReleaseMutex();
                                    break;
                                }
                            }
                            if (!found)
                                toAdd.Add(n);
                            // else: não adiciona, já existe
                            break;
                        }
                    }
                }

                // Fase 5: inserir no banco o que ficou:
                ddata.Mutex.WaitOne();
                ddata.Result = string.Format("Adicionando {0} novo{1} registro{1}...", toAdd.Count, toAdd.Count == 1 ? "" : "s");
                ddata.Mutex.ReleaseMutex();
                int count = 0;
                // Sends up to 50 INSERTs in one EXECUTE BLOCK statement. For example, 120 new
                // punches take three calls, of 50, 50 and 20. The cancel check runs between
                // batches only, so count holds the number of rows already written.
                for (int i = 0; i < toAdd.Count; )
                {
                    if (ddata.ReqExit)
                    {
                        try { reader.Close(); } catch { }
                        ddata.Mutex.WaitOne();
                        ddata.Retval = -1;
                        ddata.Result = "Operação cancelada pelo usuário.";
                        if (count > 0)
                        {
                            ddata.ErrorLog.Add(string.Format("Operação cancelada pelo usuário. Somente {0} marcaç{2} de um total de {1} fo{3} adicionada{4} à base de dados.", count, toAdd.Count, count == 1 ? "ão" : "ões", count == 1 ? "i" : "ram", count == 1 ? "" : "s"));
                        }
                        ddata.Mutex.ReleaseMutex();
                        this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
                        return;
                    }
                    StringBuilder builder = new StringBuilder("EXECUTE BLOCK AS BEGIN ");
                    int end;
                    for (end = i; end < i + 50 && end < toAdd.Count; ++end)
                    {
                        Apontamento n = toAdd[end];
                        builder.AppendFormat("INSERT INTO APONTAMENTOS(USUARIO,DATA,TIPO,EQUIPAMENTO)VALUES({0},'{1}',{2},{3});", n.Pin, n.Date.ToString("yyyy-MM-dd HH:mm:ss"), n.Type, devCod);
                        ++count;
                        ++processed;
                    }
                    builder.Append("END;");
                    BaseDados.ExecuteNonQuery(builder.ToString());
                    i = end;
                    ddata.Mutex.WaitOne();
                    ddata.Progress = 0.3F + 0.7F * ((float)processed / nuevo.Count);
                    ddata.Mutex.ReleaseMutex();
                }

                // Reached only when every batch was written. An exception skips this log entry and
                // the success result.
                ActionLog.LogApontamentosBaixadosUSB(Principal.Manager.Username, ddata.DevName);
                ddata.Mutex.WaitOne();
                ddata.Progress = 1;
                // A file with no valid punches gives 0, so UsbDownloaderFinished neither shows an
                // error nor sets m_Baixou.
                ddata.Retval = nuevo.Count;
                ddata.Result = string.Format("Concluído. {0} apontamento{2} carregado{2}, {1} novo{3}.", nuevo.Count, toAdd.Count, nuevo.Count == 1 ? "" : "s", toAdd.Count == 1 ? "" : "s");
                ddata.Mutex.ReleaseMutex();
            }
            catch (Exception ex)
            {
                // Retval is left at 0, so no error box appears. The exception message reaches the
                // user through the error log dialog.
                ddata.Mutex.WaitOne();
                ddata.Result = "Falha ao importar o arquivo.";
                ddata.ErrorLog.Add("Falha ao importar o arquivo: " + ex.Message);
                ddata.Mutex.ReleaseMutex();
            }
            this.Invoke(new UsbDownloaderFinishedDeleg(UsbDownloaderFinished));
        }

        private delegate void UsbDownloaderFinishedDeleg();
        /// <summary>
        /// Runs on the UI thread through Invoke while the worker waits, so m_UsbDownloaderData is
        /// read here without the mutex. It stops the polling timer, restores the controls and shows
        /// the final status, an error box when Retval is negative, and the error log when it has
        /// entries.
        /// </summary>
        private void UsbDownloaderFinished()
        {
            m_TmrUpdate.Enabled = false;
            m_TmrUpdate.Dispose();
            m_TmrUpdate = null;

            tssStatus.Text = m_UsbDownloaderData.Result;
            // btnCancel is re-enabled here because a cancel request disabled it. The "Fechar" text
            // that follows ends the busy state.
            cmbDev.Enabled = cmbDrive.Enabled = txtAttFileName.Enabled = btnBrowseAtt.Enabled = btnImport.Enabled = btnCancel.Enabled = true;
            btnCancel.Text = "Fechar";
            tssProg.Visible = false;

            if (m_UsbDownloaderData.Retval < 0)
            {
                MessageBox.Show(this, "Código do erro: " + m_UsbDownloaderData.Retval + "\r\n" + m_UsbDownloaderData.Result, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (m_UsbDownloaderData.Retval > 0)
            {
                m_Baixou = true;
            }

            if (m_UsbDownloaderData.ErrorLog.Count > 0)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string str in m_UsbDownloaderData.ErrorLog)
                {
                    builder.AppendLine(str);
                }
                frmErrorLogReporter er = new frmErrorLogReporter();
                er.Errors = builder.ToString();
                er.ShowDialog();
                er.Dispose();
            }
        }

        /// <summary>
        /// Copies the worker's status under the mutex and clamps the scaled value to the bar's
        /// range. Example: Progress 0.475 with Maximum 100 gives a bar value of 47.
        /// </summary>
        private void TmrDownloaderUpdate_Tick(object sender, EventArgs e)
        {
            m_UsbDownloaderData.Mutex.WaitOne();
            tssStatus.Text = m_UsbDownloaderData.Result;
            int progress = (int)(m_UsbDownloaderData.Progress * tssProg.Maximum);
            if (progress < 0)
                progress = 0;
            else if (progress > tssProg.Maximum)
                progress = tssProg.Maximum;
            tssProg.Value = progress;
            m_UsbDownloaderData.Mutex.ReleaseMutex();
        }

        /// <summary>
        /// A cleared selection empties both paths. Otherwise an empty attlog path is filled in only
        /// when the drive's root holds exactly one *_attlog.dat. A path on another drive is
        /// cleared.
        /// </summary>
        private void cmbDrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDrive.SelectedIndex < 0)
            {
                txtAttFileName.Text = "";
                txtUsrFileName.Text = "";
                return;
            }
            // Assumes a device is selected, which Init ensures by selecting index 0.
            bool device = m_CommModes[cmbDev.SelectedIndex] == 0;
            bool canMapUsers = device && m_MapearUsuariosUsb[cmbDev.SelectedIndex];
            if (txtAttFileName.Text == "")
            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(cmbDrive.SelectedItem.ToString());
                    FileInfo[] fsi = info.GetFiles("*_attlog.dat", SearchOption.TopDirectoryOnly);
                    if (fsi.Length == 1)
                    {
                        string newName = fsi[0].FullName;
                        txtAttFileName.Text = newName;
                        if (canMapUsers)
                        {
                            // The user file is the attlog file's name with the trailing
                            // "attlog.dat" replaced, so "E:\1_attlog.dat" becomes "E:\1_user.dat".
                            // The i > 0 test skips a name that starts with "attlog.dat".
                            int i = newName.LastIndexOf("attlog.dat", StringComparison.InvariantCultureIgnoreCase);
                            if (i > 0)
                            {
                                newName = newName.Substring(0, i) + "user.dat";
                                txtUsrFileName.Text = newName;
                            }
                        }
                        else
                            txtUsrFileName.Text = "";
                    }
                }
                catch
                {
                    txtAttFileName.Text = "";
                }
            }
            else if (!txtAttFileName.Text.StartsWith(cmbDrive.SelectedItem.ToString()))
            {
                txtAttFileName.Text = "";
                txtUsrFileName.Text = "";
            }
        }

        private void btnBrowseAtt_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "dat";
            dlg.Filter = "Arquivo de Registros (*_attlog.dat)|*_attlog.dat";
            // The dialog opens at the current file when it exists. Otherwise it opens at the
            // selected drive with "1_attlog.dat" suggested, or at the computer view when no drive
            // is selected.
            if (File.Exists(txtAttFileName.Text))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(txtAttFileName.Text);
                dlg.FileName = Path.GetFileName(txtAttFileName.Text);
            }
            else
            {
                if (cmbDrive.SelectedIndex >= 0)
                {
                    dlg.InitialDirectory = cmbDrive.SelectedItem.ToString();
                    dlg.FileName = "1_attlog.dat";
                }
                else
                {
                    dlg.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"; // CLSID de "Meu Computador"
                    dlg.FileName = "";
                }
            }
            bool device = m_CommModes[cmbDev.SelectedIndex] == 0;
            bool canMapUsers = device && m_MapearUsuariosUsb[cmbDev.SelectedIndex];
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string newName = dlg.FileName;
                txtAttFileName.Text = newName;
                // The user file path is derived only for devices that map users and for names
                // ending in "attlog.dat". Any other choice clears it.
                if (canMapUsers && newName.EndsWith("attlog.dat", StringComparison.InvariantCultureIgnoreCase))
                {
                    int i = newName.LastIndexOf("attlog.dat", StringComparison.InvariantCultureIgnoreCase);
                    if (i > 0)
                    {
                        newName = newName.Substring(0, i) + "user.dat";
                        txtUsrFileName.Text = newName;
                    }
                }
                else
                    txtUsrFileName.Text = "";
            }
            dlg.Dispose();
        }

        /// <summary>
        /// KeyPreview is on, so Escape closes the form even when a child control has focus. While
        /// an import runs, frmBaixarApontamentosUsb_FormClosing refuses the close.
        /// </summary>
        private void Pendrive_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The button text tells which role the button has. "Cancelar" asks the worker to stop, and
        /// any other text closes the form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnCancel.Text == "Cancelar")
            {
                if (MessageBox.Show("Você tem certeza de que deseja cancelar esta operação?\r\nO processamento de arquivos com muitos registros pode levar alguns minutos.", "Confirmar cancelamento", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // The worker only stops at its next ReqExit check, so the result arrives later
                    // through UsbDownloaderFinished.
                    m_UsbDownloaderData.ReqExit = true;
                    // The confirmation box pumps messages, so the import may have finished and
                    // changed the text back to "Fechar" while it was open. The second check keeps
                    // a "Fechar" button from being disabled.
                    if (btnCancel.Text == "Cancelar")
                        btnCancel.Enabled = false;
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Keeps the form open while the worker runs. Otherwise its Invoke back into this form
        /// would reach a closed form.
        /// </summary>
        private void frmBaixarApontamentosUsb_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (btnCancel.Text == "Cancelar")
            {
                MessageBox.Show("Por favor aguarde o término da transferência. Se quiser cancelar a operação, clique no botão 'Cancelar'.", "Importação em andamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// chkUsrs is disabled, so this handler is the only place its value is set. The user file
        /// path is derived again from the attlog path whenever the device changes.
        /// </summary>
        private void cmbDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDev.SelectedIndex < 0)
                return;
            bool device = m_CommModes[cmbDev.SelectedIndex] == 0;
            bool canMapUsers = device && m_MapearUsuariosUsb[cmbDev.SelectedIndex];
            chkUsrs.Checked = canMapUsers;
            string attFileName = txtAttFileName.Text;
            if (canMapUsers && attFileName.EndsWith("attlog.dat", StringComparison.InvariantCultureIgnoreCase))
            {
                int i = attFileName.LastIndexOf("attlog.dat", StringComparison.InvariantCultureIgnoreCase);
                if (i > 0)
                {
                    attFileName = attFileName.Substring(0, i) + "user.dat";
                    txtUsrFileName.Text = attFileName;
                }
            }
            else
                txtUsrFileName.Text = "";
        }

        /// <summary>
        /// Shows a tooltip explaining why chkUsrs cannot be changed. The pointer position is
        /// checked on the form with GetChildAtPoint, and m_IsShown keeps the tooltip from being
        /// shown again on every mouse move while the pointer stays over the checkbox.
        /// </summary>
        private void frmBaixarApontamentosUsb_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.GetChildAtPoint(e.Location) == chkUsrs)
            {
                if (!m_IsShown)
                {
                    toolTip1.Show("Esta opção é definida por equipamento. Para alterar, entre nas\r\nconfigurações deste equipamento (Menu Gerenciamento -> Equipamentos -> Editar).", this, e.Location);
                    m_IsShown = true;
                }
            }
            else
            {
                toolTip1.Hide(this);
                m_IsShown = false;
            }
        }
    }
}
