/*
 * Imports a fixed-width record file from a removable drive into the local database, while the form
 * stays responsive. The form lists removable drives, follows drive arrivals and removals reported
 * by DriveDetector, and fills in the path when a drive root holds one .txt file. btnImport_Click
 * creates a new AfdDownloaderData, runs AfdDownloader on a new thread, and starts a 250 ms timer
 * that copies Result and Progress to the status strip under the shared mutex. The worker checks
 * the header and makes sure the device row exists. It parses each record, compares type counts
 * with the trailer, sorts the records, drops duplicate NSRs and inserts only NSRs not yet stored
 * for that device. It then invokes AfdDownloaderFinished on the UI thread, which restores the
 * controls, sets Baixou and shows any collected errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SeldaDor
{
  public partial class frmLoadAfd : Form
  {
    /// <summary>
    /// Polls the worker's shared state. btnImport_Click creates it for each import and
    /// AfdDownloaderFinished disposes it, so it is null between imports.
    /// </summary>
    private System.Windows.Forms.Timer m_TmrUpdate = null;
    /// <summary>
    /// Gets every window message through the WndProc override and raises DeviceArrived and
    /// DeviceRemoved.
    /// </summary>
    private DriveDetector m_DriveDetector;
    /// <summary>
    /// Shared state for the current import, replaced on each import. The timer, the cancel button
    /// and AfdDownloaderFinished read it on the UI thread.
    /// </summary>
    private AfdDownloaderData m_AfdDownloaderData = null;
    /// <summary>
    /// AfdDownloaderFinished sets this only when an import ends with a positive Retval. Nothing
    /// resets it, so it stays true after later failed or cancelled imports on the same form.
    /// </summary>
    protected bool m_Baixou = false;
    public bool Baixou { get { return m_Baixou; } }

    /// <summary>
    /// Carries everything the worker and the UI thread exchange. The worker writes Progress, Result
    /// and Retval while holding Mutex, and the timer reads them while holding it. The UI sets
    /// ReqExit without locking, and the worker checks it at fixed points. The worker appends to
    /// ErrorLog, and the UI reads it once the worker has handed control to AfdDownloaderFinished.
    /// </summary>
    private class AfdDownloaderData
    {
      /// <summary>
      /// Created not owned. Every WaitOne is paired with a ReleaseMutex on the same thread, which a
      /// Mutex requires.
      /// </summary>
      public Mutex Mutex;

      public string FileName = null;

      /// <summary>
      /// Fraction of the work done, from 0 to 1. The timer scales it to the progress bar and clamps
      /// it.
      /// </summary>
      public float Progress;
      /// <summary>
      /// Negative means the user cancelled. Otherwise it holds the record count kept after sorting
      /// and duplicate removal. It stays 0 when an exception ends the import.
      /// </summary>
      public int Retval;
      /// <summary>
      /// Status text for the status strip. When Retval is negative it is also shown in the error
      /// box.
      /// </summary>
      public string Result;

      /// <summary>
      /// Set by btnCancel_Click. The worker checks it once per line, before each processing stage
      /// and before each insert batch.
      /// </summary>
      public bool ReqExit = false;

      /// <summary>
      /// When the import finishes, all entries are joined and shown in one frmErrorLogReporter
      /// dialog.
      /// </summary>
      public List<string> ErrorLog = new List<string>();

      public AfdDownloaderData()
      {
        Mutex = new Mutex(false);
      }
    }

    /// <summary>
    /// One parsed record line. Campo0 to Campo6 hold raw substrings whose meaning depends on Tipo
    /// and the layout. Fields left empty are inserted as NULL. Timezone is filled only for v4
    /// lines.
    /// </summary>
    private class AfdEntry
    {
      public int Nsr;
      public int Tipo;
      public DateTime Data;
      public int? Timezone;
      public string Campo0;
      public string Campo1;
      public string Campo2;
      public string Campo3;
      public string Campo4;
      public string Campo5;
      public string Campo6;

      public AfdEntry(int nsr, int tipo, DateTime data, int? timezone,
        string campo0, string campo1, string campo2, string campo3, string campo4,
        string campo5, string campo6)
      {
        Nsr = nsr;
        Tipo = tipo;
        Data = data;
        Timezone = timezone;
        Campo0 = campo0;
        Campo1 = campo1;
        Campo2 = campo2;
        Campo3 = campo3;
        Campo4 = campo4;
        Campo5 = campo5;
        Campo6 = campo6;
      }
    }

    /// <summary>
    /// Sort order for rpEntries: nulls first, then Nsr, with ties broken by Data. After List.Sort,
    /// records with the same NSR sit next to each other, earliest Data first. That lets the
    /// duplicate pass keep the earliest one.
    /// </summary>
    private static int AfdEntryComparer(AfdEntry x, AfdEntry y)
    {
      if (x == null)
      {
        if (y == null)
          return 0;

        return -1;
      }
      if (y == null)
        return 1;

      int compareResult = x.Nsr.CompareTo(y.Nsr);
      if (compareResult == 0)
        compareResult = x.Data.CompareTo(y.Data);
      return compareResult;
    }

    /// <summary>
    /// Import gets initial focus, so Enter, which is also the AcceptButton, starts an import. The
    /// detector is created after InitializeComponent, and WndProc forwards messages to it from then
    /// on.
    /// </summary>
    public frmLoadAfd()
    {
      InitializeComponent();

      btnImport.Select();

      // Setup device notification handling.
      m_DriveDetector = new DriveDetector(this);
      m_DriveDetector.DeviceArrived += new DriveDetectorEventHandler(m_DriveDetector_DeviceArrived);
      m_DriveDetector.DeviceRemoved += new DriveDetectorEventHandler(m_DriveDetector_DeviceRemoved);
    }

    /// <summary>
    /// DoEvents lets the form paint before the drive scan runs.
    /// </summary>
    private void frmLoadAfd_Shown(object sender, EventArgs e)
    {
      Application.DoEvents();
      FillUsbDevs();
    }

    /// <summary>
    /// Adds the roots of ready removable drives, leaving out A:\. Setting Sorted after the loop
    /// sorts these entries and keeps later additions from DeviceArrived in order. Nothing is
    /// selected here, so the path stays empty until a drive is selected by the user or by a device
    /// arrival.
    /// </summary>
    private void FillUsbDevs()
    {
      // Get a list of removable drives.
      foreach (DriveInfo drive in DriveInfo.GetDrives())
        if (drive.IsReady && drive.DriveType == DriveType.Removable &&
          drive.Name != "A:\\")
        {
          cmbDrive.Items.Add(drive.Name);
        }
      // Sort for fun and chuckles
      cmbDrive.Sorted = true;
    }

    /// <summary>
    /// A drive already listed just becomes selected. A new drive is added, and it is selected only
    /// when nothing was selected yet. With Sorted on, Add returns the sorted position, so index
    /// points at the new entry. Changing the selection fires cmbDrive_SelectedIndexChanged, which
    /// may fill in the path.
    /// </summary>
    private void m_DriveDetector_DeviceArrived(object sender, DriveDetectorEventArgs e)
    {
      foreach (object item in cmbDrive.Items)
        if (item.ToString() == e.Drive)
        {
          cmbDrive.SelectedItem = item;
          return;
        }
      int index = cmbDrive.Items.Add(e.Drive);
      if (cmbDrive.SelectedIndex < 0)
        cmbDrive.SelectedIndex = index;
    }

    /// <summary>
    /// Clears the path if it lay on the removed drive and removes that drive's entry. If no drive
    /// is selected afterwards, it selects the last remaining entry, which again runs the path
    /// lookup.
    /// </summary>
    private void m_DriveDetector_DeviceRemoved(object sender, DriveDetectorEventArgs e)
    {
      if (txtFileName.Text.StartsWith(e.Drive))
        txtFileName.Text = "";
      for (int i = 0; i < cmbDrive.Items.Count; i++)
        if ((string)cmbDrive.Items[i] == e.Drive)
        {
          cmbDrive.Items.RemoveAt(i);
          break;
        }
      if (cmbDrive.SelectedIndex < 0 && cmbDrive.Items.Count > 0)
        cmbDrive.SelectedIndex = cmbDrive.Items.Count - 1;
    }

    /// <summary>
    /// m_DriveDetector is assigned only after InitializeComponent, so messages that arrive before
    /// that skip the detector. Every message still reaches the base handler.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (m_DriveDetector != null)
        m_DriveDetector.WndProc(ref m);    // Let class check if it is a device change message
      base.WndProc(ref m);
    }

    /// <summary>
    /// Refuses to start unless the path names an existing file. While busy, the button text
    /// "Cancelar" serves as the state flag checked by btnCancel_Click and FormClosing. The worker
    /// starts before the timer is created. The worker reaches AfdDownloaderFinished only through
    /// Invoke, which waits for this UI thread, so the timer exists by the time that method disposes
    /// it.
    /// </summary>
    private void btnImport_Click(object sender, EventArgs e)
    {
      if (!File.Exists(txtFileName.Text))
      {
        MessageBox.Show("O Pen Drive selecionado não é válido! Lembre-se de baixar os apontamentos do equipamento para ele antes de inseri-lo.", "Formato inválido", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return;
      }
      cmbDrive.Enabled = txtFileName.Enabled =
        btnBrowse.Enabled = btnImport.Enabled = false;
      btnCancel.Text = "Cancelar";
      tssProg.Value = 0;
      tssProg.Visible = true;
      m_AfdDownloaderData = new AfdDownloaderData();
      m_AfdDownloaderData.FileName = txtFileName.Text;
      Thread t = new Thread(AfdDownloader);
      // The worker shows its dialogs through Invoke on the UI thread, so it needs no
      // single-threaded apartment.
      t.TrySetApartmentState(ApartmentState.MTA);
      t.Start(m_AfdDownloaderData);
      tssProg.Value = 0;
      tssProg.Visible = true;
      // Unhooks and disposes any timer left from before, so only one timer updates the status
      // strip.
      if (m_TmrUpdate != null)
      {
        m_TmrUpdate.Tick -= TmrDownloaderUpdate_Tick;
        m_TmrUpdate.Dispose();
      }
      m_TmrUpdate = new System.Windows.Forms.Timer();
      m_TmrUpdate.Tick += TmrDownloaderUpdate_Tick;
      m_TmrUpdate.Interval = 250;
      m_TmrUpdate.Enabled = true;
    }

    /// <summary>
    /// True only when every character is a digit from '0' to '9'. An empty string passes. For
    /// example, "000123" passes and " 00123" fails.
    /// </summary>
    static bool CheckNumeric(string str)
    {
      foreach (char chr in str)
        if (chr < '0' || chr > '9')
          return false;
      return true;
    }

    /// <summary>
    /// Rejects ASCII control characters (0 to 31) and DEL (127). Spaces and accented characters
    /// pass, and so does an empty string.
    /// </summary>
    static bool CheckValidText(string str)
    {
      foreach (char chr in str)
        if (chr <= 31 || chr == 127)
          return false;
      return true;
    }

    /// <summary>
    /// Runs on the worker thread. It reports only through privateData and the invoked
    /// AfdDownloaderFinished. Exceptions thrown while parsing or writing are caught at the end and
    /// logged, with Retval left at 0. Each cancel point invokes AfdDownloaderFinished itself and
    /// returns. Every other path reaches the single Invoke at the end, so AfdDownloaderFinished
    /// runs once per import.
    /// </summary>
    private void AfdDownloader(object param)
    {
      AfdDownloaderData privateData = param as AfdDownloaderData;
      if (param == null || privateData.Mutex == null)
        return;

      bool v3 = false;
      bool v4 = false;
      {
        // Abrir o arquivo, interpretar. :::;)
        using (FileStream fs = new FileStream(privateData.FileName, FileMode.Open, FileAccess.Read))
        using (StreamReader reader = new StreamReader(fs, Encoding.GetEncoding(1252)))
        {
          privateData.Mutex.WaitOne();
          privateData.Result = "Carregando arquivo...";
          privateData.Mutex.ReleaseMutex();

          try
          {
            // Linha 1: Lê o cabeçalho
            string line = reader.ReadLine();
            // The header follows the record layout used below: nine NSR digits, then the type
            // digit, here type 1 with NSR 0.
            if (line == null || !line.StartsWith("0000000001"))
              throw new ApplicationException("O Arquivo não é um AFD!");

            // The header length picks the layout. A length of 232 sets neither flag, 236 sets v3
            // only, 302 sets both v3 and v4, and any other length is rejected. Because v4 implies
            // v3, record checks written as "v3 && ..." also apply to v4 unless a v4 branch comes
            // first.
            v3 = line.Length == 236 || line.Length == 302;
            if (!v3 && line.Length != 232)
              throw new ApplicationException("Arquivo AFD inválido!");
            if (line.Length == 302)
              v4 = true;

            string usbNum = null;
            int rpNum;
            string docEmp, docEmpNum, cei, razaoSocial;
            if (v4)
            {
              // The character at offset 10 picks "CNPJ" for '1' or "CPF" for '2'. These strings,
              // like cei and razaoSocial, are used only in the new-device prompt.
              char docEmpTipo = line[10];
              if (docEmpTipo == '1') docEmp = "CNPJ";
              else if (docEmpTipo == '2') docEmp = "CPF";
              else
                throw new ApplicationException("Cabeçalho inválido!");
                
              // v4 offsets: document number at 11 (14 characters), CEI at 25 (14), company name at
              // 39 (150) and serial at 189 (17). The older layouts use a 12-character CEI, so
              // their later fields sit two positions earlier.
              docEmpNum = line.Substring(11, 14);
              cei = line.Substring(25, 14);
              razaoSocial = line.Substring(39, 150);

              usbNum = line.Substring(189, 17);
              // The serial's first five characters must be one of the two accepted prefixes, and
              // the next five must parse as an integer, which becomes rpNum. For example, "00014"
              // followed by "00196" gives rpNum 196.
              if ((usbNum.Substring(0, 5) != "00014" &&
                usbNum.Substring(0, 5) != "37300") || !int.TryParse(usbNum.Substring(5, 5), out rpNum))
                throw new ApplicationException("Arquivo gerado por um relógio não compatível com esse sistema!");
            
              // The parsed value is discarded. If the call throws, the outer catch ends the
              // import.
              BriledexUtil.GetDataHoraFromDH24(line.Substring(226, 24));

              DateTime contInicio, contFim;
              // v4 dates sit at offsets 206 and 216 in yyyy-MM-dd form, and the first must not be
              // later than the second. They are parsed only for validation.
              if (!DateTime.TryParseExact(line.Substring(206, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out contInicio) ||
                !DateTime.TryParseExact(line.Substring(216, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out contFim) ||
                contInicio > contFim)
                throw new ApplicationException("Datas inválidas no cabeçalho do arquivo!");
            }
            else
            {
              char docEmpTipo = line[10];
              if (docEmpTipo == '1') docEmp = "CNPJ";
              else if (docEmpTipo == '2') docEmp = "CPF";
              else
                throw new ApplicationException("Cabeçalho inválido!");

              docEmpNum = line.Substring(11, 14);
              cei = line.Substring(25, 12);
              razaoSocial = line.Substring(37, 150);

              usbNum = line.Substring(187, 17);
              if ((usbNum.Substring(0, 5) != "00014" &&
                usbNum.Substring(0, 5) != "37300") || !int.TryParse(usbNum.Substring(5, 5), out rpNum))
                throw new ApplicationException("Arquivo gerado por um relógio não compatível com esse sistema!");

              DateTime contInicio, contFim, rpDateTime;
              // The older layouts use ddMMyyyy at 204 and 212 and ddMMyyyyHHmm at 220. All three
              // are parsed only to reject a malformed header.
              if (!DateTime.TryParseExact(line.Substring(204, 8), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out contInicio) ||
                !DateTime.TryParseExact(line.Substring(212, 8), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out contFim) ||
                !DateTime.TryParseExact(line.Substring(220, 12), "ddMMyyyyHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out rpDateTime) ||
                contInicio > contFim)
                throw new ApplicationException("Datas inválidas no cabeçalho do arquivo!");
            }

            // Valida se o equipamento necessário consta na base
            DataTable tmpTable = BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE SERIALNUM='" + BaseDados.FormatStringForSql(usbNum) + "'");
            // No device has this serial, so rpNum becomes the model number for the new row, and
            // unlisted values abort the import. In a v4 file any result below 27 is raised to 27.
            // For example, 210 becomes 24, or 27 in a v4 file, while 888 becomes 28 in either
            // layout.
            if (tmpTable.Rows.Count == 0)
            {
              switch (rpNum)
              {
                case 196: rpNum = 22; break;
                case 210: rpNum = 24; break;
                case 211: rpNum = 23; break;
                case 367:
                case 368:
                case 370:
                case 371:
                case 372:
                case 373:
                case 374:
                case 375:
                case 376:
                case 377:
                case 378: rpNum = 25; break;
                case 37367:
                case 37369:
                case 37371:
                case 37373:
                case 37375:
                case 37377: rpNum = 26; break;
                case 888:
                case 889: rpNum = 28; break;
                default:
                  throw new ApplicationException("Arquivo gerado por um relógio não compatível com esse sistema!");
              }
              if (rpNum < 27 && v4) rpNum = 27;
              // The question is asked on the UI thread; this method runs on the worker thread.
              if ((DialogResult)this.Invoke(new Func<DialogResult>(() => MessageBox.Show(this, string.Format("Esse arquivo foi gerado por um equipamento ainda não cadastrado no Gerenciador."
                + "\r\n\r\nDoc. do empregador: {0} {1}\r\nCEI: {2}\r\nRazão social: {3}\r\nNúmero de série: {4}"
                + "\r\n\r\nDeseja cadastrar esse equipamento agora?",
                docEmp, docEmpNum, cei, razaoSocial, usbNum), "Equipamento novo", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question))) == System.Windows.Forms.DialogResult.Yes)
              {
                // Tries up to 100 names: "Novo REP", then "Novo REP 1" through "Novo REP 99". A
                // failing insert is swallowed and the next suffix is tried. Invoke runs the
                // confirmation synchronously before the break, so the lambda shows the suffix that
                // succeeded. j reaches 100 only when every insert failed. Answering No throws,
                // which ends the import through the outer catch.
                int j = 0;
                for (; j < 100; j++)
                {
                  try
                  {
                    BaseDados.ExecuteNonQuery(string.Format("INSERT INTO EQUIPAMENTOS(NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,EQUIP_RS485,SERIALNUM)"
                      + "VALUES('Novo REP{0}',{1},'TCP/IP','255.255.255.255',115200,1,0,1818,1,'{2}')",
                      j>0? " " + j.ToString() : "", rpNum, BaseDados.FormatStringForSql(usbNum)));
                    this.Invoke(new Action(() => MessageBox.Show(this, string.Format("Equipamento criado como 'Novo REP{0}'.", j > 0 ? " " + j.ToString() : ""), "Equipamento criado", MessageBoxButtons.OK, MessageBoxIcon.Information)));
                    break;
                  }
                  catch
                  {
                  }
                }
                if (j == 100)
                  throw new ApplicationException("Não foi possível criar o novo equipamento!");
              }
              else
                throw new ApplicationException("O equipamento precisa ser cadastrado no sistema para ser utilizado!");
            }


            // Reads the row again, so existing and newly created devices follow the same path. The
            // first row's CODIGO becomes equipId.
            tmpTable = BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE SERIALNUM='" + BaseDados.FormatStringForSql(usbNum) + "'");
            if (tmpTable.Rows.Count < 1)
              throw new ApplicationException("Erro inesperado: equipamento não encontrado!");
            int equipId = Convert.ToInt32(tmpTable.Rows[0][0]);


            // errorCount counts every logged line problem. rpLineCount starts at 1 for the header,
            // so messages show the file's 1-based line numbers. The cntTipo counters are compared
            // with the trailer.
            int errorCount = 0;

            List<AfdEntry> rpEntries = new List<AfdEntry>(8192);
            int rpLineCount = 1;
            bool finished = false;

            int cntTipo2 = 0, cntTipo3 = 0, cntTipo4 = 0, cntTipo5 = 0, cntTipo6 = 0, cntTipo7 = 0;
            while ((line = reader.ReadLine()) != null)
            {
              rpLineCount++;

              // After the trailer, blank lines are ignored and any other line is logged and
              // skipped. v3 and v4 leave the loop at a valid trailer, so this branch serves the
              // older layout and any layout whose trailer was rejected.
              if (finished)
              {
                if (line.Length > 0)
                {
                  errorCount++;
                  privateData.ErrorLog.Add(string.Format("Linha {0} ('{1}') inesperada após registro Trailer\r\n", rpLineCount, line));
                }
                continue;
              }

              // Cancel check, once per line. It closes the reader, which the using block disposes
              // again, sets Retval to -1, hands control to AfdDownloaderFinished and returns,
              // skipping the final Invoke.
              if (privateData.ReqExit)
              {
                try { reader.Close(); }
                catch { }
                privateData.Mutex.WaitOne();
                privateData.Retval = -1;
                privateData.Result = "Operação cancelada pelo usuário.";
                privateData.Mutex.ReleaseMutex();
                this.Invoke(new AfdDownloaderFinishedDeleg(AfdDownloaderFinished));
                return;
              }

              int nsr;
              int tipo;
              DateTime data = new DateTime(2000, 1, 1);
              // Stays null outside v4, and the fields stay empty unless a branch fills them, so
              // both are inserted as NULL.
              int? gmtOff = null;
              string campo0 = "", campo1 = "", campo2 = "", campo3 = "", campo4 = "", campo5 = "", campo6 = "";

              // The older layout needs at least 34 characters, v3 and v4 need at least 24, and
              // shorter lines are logged and skipped. v4 lines of 24 to 33 characters fail later,
              // inside the try that reads the 24-character date-time field.
              if ((line.Length < 34 && !v3) ||
                (v3 && line.Length < 24))
              {
                ++errorCount;
                privateData.ErrorLog.Add(string.Format("Linha {0} inválida ('{1}')\r\n", rpLineCount, line));
                continue;
              }
              // A trailer starts with nine 9s and marks the end of records even when it is
              // invalid. Expected lengths are 46 for the older layout and 55 for v3. v4 needs 64,
              // and because v3 is also true for v4, the v4 check replaces the v3 one.
              if (line.StartsWith("999999999"))
              {
                finished = true;
                bool invalidLength = line.Length != 46 && !v3 || v3 && line.Length != 55;
                if (v4)
                  invalidLength = line.Length != 64;
                if (invalidLength)
                {
                  ++errorCount;
                  privateData.ErrorLog.Add(string.Format(
                    "Linha {0} (Trailer) inválida ('{1}'): Tamanho={2}; Esperado:46.\r\n",
                    rpLineCount, line, line.Length));
                  continue;
                }
                // Each count is a 9-digit field at offsets 9, 18, 27 and 36. Only v4 trailers
                // carry the type 6 and type 7 counts at 45 and 54, so for other layouts
                // trailerTipo6 and trailerTipo7 stay 0. The older layout must have '9' at offset 45.
                int trailerTipo2 = 0, trailerTipo3 = 0, trailerTipo4 = 0, trailerTipo5 = 0, trailerTipo6 = 0, trailerTipo7 = 0;
                if (!int.TryParse(line.Substring(9, 9), out trailerTipo2) ||
                  !int.TryParse(line.Substring(18, 9), out trailerTipo3) ||
                  !int.TryParse(line.Substring(27, 9), out trailerTipo4) ||
                  !int.TryParse(line.Substring(36, 9), out trailerTipo5) ||
                  (v4 && !int.TryParse(line.Substring(45, 9), out trailerTipo6)) ||
                  (v4 && !int.TryParse(line.Substring(54, 9), out trailerTipo7)) ||
                  (line[45] != '9' && !v3 && !v4))
                {
                  ++errorCount;
                  privateData.ErrorLog.Add(string.Format("Linha {0} (Trailer) inválida ('{1}').\r\n", rpLineCount, line));
                  continue;
                }
                else if (cntTipo2 != trailerTipo2 ||
                  cntTipo3 != trailerTipo3 ||
                  cntTipo4 != trailerTipo4 ||
                  cntTipo5 != trailerTipo5 ||
                  cntTipo6 != trailerTipo6 ||
                  cntTipo7 != trailerTipo7)
                {
                  ++errorCount;
                  privateData.ErrorLog.Add(string.Format(
                    "Validação no arquivo falhou: número de registros não confere.\r\n" +
                    "Tipo 2: Leu {0} esperava {1}\r\n" +
                    "Tipo 3: Leu {2} esperava {3}\r\n" +
                    "Tipo 4: Leu {4} esperava {5}\r\n" +
                    "Tipo 5: Leu {6} esperava {7}\r\n" +
                    "Tipo 6: Leu {8} esperava {9}\r\n" +
                    "Tipo 7: Leu {10} esperava {11}\r\n.", cntTipo2, trailerTipo2, cntTipo3, trailerTipo3, cntTipo4, trailerTipo4, cntTipo5, trailerTipo5, cntTipo6, trailerTipo6, cntTipo7, trailerTipo7));
                }

                // v3 and v4 stop reading at a valid trailer. The older layout keeps reading so
                // that later lines can be reported by the branch above.
                if (v4) break;
                if (v3) break;
                continue;
              }

              // NSR and the 24-character date-time at offset 10 are parsed inside a try. Any
              // failure, including a Substring past the end of a short line, logs the line and
              // skips it. The helper's tuple supplies Data and Timezone.
              if (v4)
              {
                // PADRÃO V4
                try
                {
                  if (!int.TryParse(line.Substring(0, 9), out nsr))
                    throw new Exception("Erro no NSR");
                  var dataHora = BriledexUtil.GetDataHoraFromDH24(line.Substring(10, 24));
                  data = dataHora.Item1;
                  gmtOff = dataHora.Item2;
                }
                catch
                {
                  ++errorCount;
                  privateData.ErrorLog.Add(string.Format("Linha {0} inválida ('{1}').\r\n", rpLineCount, line));
                  continue;
                }

                // A non-digit at offset 9 yields a value outside 2..7 and falls to the default
                // branch, which logs the line but still stores it.
                tipo = line[9] - '0';
                // Every line that reaches this switch is stored, and types 2 to 7 are counted. A
                // length or field failure only adds to errorCount and ErrorLog. A wrong length
                // leaves the fields empty, so they are inserted as NULL.
                switch (tipo)
                {
                  // Needs 331 characters. The 1-character flag at 48 must be "1" or "2", the
                  // 14-character fields at 49 and 63 must be all digits, and the text fields at 77
                  // (150), 227 (100) and 327 (4) must have no control characters.
                  case 2:
                    cntTipo2++;
                    if (line.Length != 331)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format("Linha {0} inválida ('{1}').\r\n", rpLineCount, line));
                    }
                    else
                    {
                      campo0 = line.Substring(34, 14);
                      campo1 = line.Substring(48, 1);
                      campo2 = line.Substring(49, 14);
                      campo3 = line.Substring(63, 14);
                      campo4 = line.Substring(77, 150);
                      campo5 = line.Substring(227, 100);
                      campo6 = line.Substring(327, 4);
                      if ((campo1 != "1" && campo1 != "2") ||
                          (!CheckNumeric(campo2) || !CheckNumeric(campo3) || !CheckValidText(campo4) || !CheckValidText(campo5) || !CheckValidText(campo6)))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format("Validação falhou para linha {0} ('{1}').", rpLineCount, line));
                      }
                    }
                    break;
                  // Needs 50 characters: a 12-digit field at 34 and 4 characters at 46. A
                  // non-numeric field is logged, then trimmed and zero-padded. For example, "
                  // 12345     " becomes "000000012345".
                  case 3:
                    cntTipo3++;
                    if (line.Length != 50)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:50.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      campo1 = line.Substring(34, 12);
                      campo2 = line.Substring(46, 4);
                      if (!CheckNumeric(campo1))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format(
                          "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                          nsr, tipo, line.Length, line, rpLineCount));
                        campo1 = campo1.Trim().PadLeft(12, '0');
                      }
                    }
                    break;
                  // Needs 73 characters. The fields at 34 (24 characters) and 58 (15) are stored
                  // without content checks.
                  case 4:
                    cntTipo4++;
                    if (line.Length != 73)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:73.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      campo1 = line.Substring(34, 24);
                      campo2 = line.Substring(58, 15);
                    }
                    break;
                  // Needs 118 characters. The flag at 34 must be I, A or E, the 12 characters at
                  // 35 must be digits, and the text at 47 (52) and 99 (19) must have no control
                  // characters. On failure the numeric field is trimmed and zero-padded, as for
                  // type 3.
                  case 5:
                    cntTipo5++;
                    if (line.Length != 118)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:118.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      campo1 = line.Substring(34, 1);
                      campo2 = line.Substring(35, 12);
                      campo3 = line.Substring(47, 52);
                      campo4 = line.Substring(99, 19);
                      if ((campo1 != "I" && campo1 != "A" && campo1 != "E") ||
                          (!CheckNumeric(campo2) || !CheckValidText(campo3) || !CheckValidText(campo4)))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format(
                          "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                          nsr, tipo, line.Length, line, rpLineCount));
                        campo2 = campo2.Trim().PadLeft(12, '0');
                      }
                    }
                    break;
                  // Needs 36 characters, and the two characters at offset 34 become campo1.
                  case 6:
                    cntTipo6++;
                    if (line.Length != 36)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:36.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                      campo1 = line.Substring(34, 2);
                    break;
                  case 7:
                    // Counted for the trailer check and stored without fields.
                    cntTipo7++;
                    break;
                  // Any other type character, including a non-digit, is logged and stored with
                  // empty fields.
                  default:
                    ++errorCount;
                    privateData.ErrorLog.Add(string.Format(
                      "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                      nsr, tipo, line.Length, line, rpLineCount));
                    break;
                }
              }
              else
              {
                // PADRÃO V2 / V3
                if (!int.TryParse(line.Substring(0, 9), out nsr) ||
                  !DateTime.TryParseExact(line.Substring(10, 12), "ddMMyyyyHHmm", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out data))
                  tipo = -1;
                else
                  tipo = line[9] - '0';
                // tipo is -1 when the NSR or the ddMMyyyyHHmm date fails, and a non-digit type
                // character also falls outside 0 to 9. Those lines are skipped. Digits outside 2
                // to 6 pass here, reach the default branch and are stored.
                if (tipo < 0 || tipo > 9)
                {
                  ++errorCount;
                  privateData.ErrorLog.Add(string.Format("Linha {0} inválida ('{1}').\r\n", rpLineCount, line));
                  continue;
                }
                switch (tipo)
                {
                  // Needs 299 characters in the older layout and 317 in v3. v3 fields start 14
                  // positions later. Validation matches v4 type 2 without the last field.
                  case 2:
                    cntTipo2++;
                    if (line.Length != 299 && !v3 ||
                      v3 && line.Length != 317)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:299.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      if (v3)
                      {
                        campo1 = line.Substring(36, 1);
                        campo2 = line.Substring(37, 14);
                        campo3 = line.Substring(51, 12);
                        campo4 = line.Substring(63, 150);
                        campo5 = line.Substring(213, 100);
                      }
                      else
                      {
                        campo1 = line.Substring(22, 1);
                        campo2 = line.Substring(23, 14);
                        campo3 = line.Substring(37, 12);
                        campo4 = line.Substring(49, 150);
                        campo5 = line.Substring(199, 100);
                      }
                      if ((campo1 != "1" && campo1 != "2") ||
                        (!CheckNumeric(campo2) || !CheckNumeric(campo3) || !CheckValidText(campo4) || !CheckValidText(campo5)))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format("Validação falhou para linha {0} ('{1}').", rpLineCount, line));
                      }
                    }
                    break;
                  // Needs 34 characters, or 38 in v3. Both read the 12 characters at 22 and
                  // zero-pad them when they are not all digits.
                  case 3:
                    cntTipo3++;
                    if (line.Length != 34 && !v3 ||
                      v3 && line.Length != 38)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:34.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      campo1 = line.Substring(22, 12);
                      if (!CheckNumeric(campo1))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format(
                          "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                          nsr, tipo, line.Length, line, rpLineCount));
                        campo1 = campo1.Trim().PadLeft(12, '0');
                      }
                    }
                    break;
                  // Needs 34 characters, or 49 in v3. Only the 12 characters at 22 are read and
                  // checked, and they are not padded on failure.
                  case 4:
                    cntTipo4++;
                    if (line.Length != 34 && !v3 ||
                      v3 && line.Length != 49)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:34.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      campo1 = line.Substring(22, 12);
                      if (!CheckNumeric(campo1))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format(
                          "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                          nsr, tipo, line.Length, line, rpLineCount));
                      }
                    }
                    break;
                  // Needs 87 characters, or 106 in v3, with the same offsets in both: flag at 22
                  // (I, A or E), 12 digits at 23 and 52 characters of text at 35.
                  case 5:
                    cntTipo5++;
                    if (line.Length != 87 && !v3 ||
                      v3 && line.Length != 106)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:87.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                    {
                      campo1 = line.Substring(22, 1);
                      campo2 = line.Substring(23, 12);
                      campo3 = line.Substring(35, 52);
                      if ((campo1 != "I" && campo1 != "A" && campo1 != "E") ||
                        (!CheckNumeric(campo2) || !CheckValidText(campo3)))
                      {
                        ++errorCount;
                        privateData.ErrorLog.Add(string.Format(
                          "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                          nsr, tipo, line.Length, line, rpLineCount));
                        campo2 = campo2.Trim().PadLeft(12, '0');
                      }
                    }
                    break;
                  // Accepted only in v3 with exactly 24 characters, and the older layout logs
                  // every type 6 line. These lines are not counted, which matches the non-v4
                  // trailer, whose type 6 count stays 0.
                  case 6:
                    if (!v3 || line.Length != 24)
                    {
                      ++errorCount;
                      privateData.ErrorLog.Add(string.Format(
                        "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}; Esperado:87.\r\n",
                        nsr, tipo, line.Length, line, rpLineCount));
                    }
                    else
                      campo1 = line.Substring(22, 2);
                    break;
                  default:
                    // Keeps at most 150 characters from offset 22. For example, a 100-character
                    // line keeps 78 characters. The length check above guarantees offset 22
                    // exists.
                    campo4 = line.Length > 172 ? line.Substring(22, 150) : line.Substring(22);
                    ++errorCount;
                    privateData.ErrorLog.Add(string.Format(
                      "Linha {4} inválida ('{3}'): NSR={0}  Tipo={1}  Tamanho={2}.\r\n",
                      nsr, tipo, line.Length, line, rpLineCount));
                    break;
                }
              }
              rpEntries.Add(new AfdEntry(nsr, tipo, data, gmtOff, campo0, campo1, campo2, campo3, campo4, campo5, campo6));
            }
            // The file is no longer needed. The later stages use only rpEntries and the database.
            try { reader.Close(); }
            catch { }
            if (privateData.ReqExit)
            {
              try { reader.Close(); }
              catch { }
              privateData.Mutex.WaitOne();
              privateData.Retval = -1;
              privateData.Result = "Operação cancelada pelo usuário.";
              privateData.Mutex.ReleaseMutex();
              this.Invoke(new AfdDownloaderFinishedDeleg(AfdDownloaderFinished));
              return;
            }

            privateData.Mutex.WaitOne();
            // Progress goes to 5% after reading, 10% after duplicate removal and 30% after loading
            // stored NSRs. The insert batches fill the rest.
            privateData.Progress = 0.05f;
            privateData.Result = "Processando dados do arquivo...";
            privateData.Mutex.ReleaseMutex();

            rpEntries.Sort(AfdEntryComparer);

            if (privateData.ReqExit)
            {
              try { reader.Close(); }
              catch { }
              privateData.Mutex.WaitOne();
              privateData.Retval = -1;
              privateData.Result = "Operação cancelada pelo usuário.";
              privateData.Mutex.ReleaseMutex();
              this.Invoke(new AfdDownloaderFinishedDeleg(AfdDownloaderFinished));
              return;
            }

            // Removes later copies of an NSR, keeping the earliest by Data. For example, sorted
            // NSRs 5, 5, 5, 6 leave 5, 6 with dupCount 2. The i-- checks the same index again for
            // a further copy.
            int dupCount = 0;
            for (int i = 1; i < rpEntries.Count; i++)
              if (rpEntries[i].Nsr == rpEntries[i - 1].Nsr)
              {
                dupCount++;
                rpEntries.RemoveAt(i);
                i--;
              }

            privateData.Mutex.WaitOne();
            // The summaries are added under the mutex, alongside the status update.
            if (errorCount > 0)
              privateData.ErrorLog.Add(string.Format("Não foi possível carregar {0} linha{1} do arquivo.", errorCount, errorCount == 1 ? "" : "s"));
            if (dupCount > 0)
              privateData.ErrorLog.Add(string.Format("Fo{1} identificado{2} {0} registro{2} duplicado{2} no arquivo. Isso não afeta as marcações carregadas.", dupCount, dupCount == 1 ? "i" : "ram", dupCount == 1 ? "" : "s"));

            privateData.Progress = 0.1f;
            privateData.Result = "Carregando dados da base de dados local...";
            privateData.Mutex.ReleaseMutex();
            if (privateData.ReqExit)
            {
              try { reader.Close(); }
              catch { }
              privateData.Mutex.WaitOne();
              privateData.Retval = -1;
              privateData.Result = "Operação cancelada pelo usuário.";
              privateData.Mutex.ReleaseMutex();
              this.Invoke(new AfdDownloaderFinishedDeleg(AfdDownloaderFinished));
              return;
            }

            // All stored NSRs for this device, in ascending order. The merge below relies on that
            // order.
            DataTable table = BaseDados.ExecuteDataTable("SELECT NSR FROM APONTAMENTOS WHERE EQUIPAMENTO=" + equipId + " ORDER BY NSR ASC");

            privateData.Mutex.WaitOne();
            privateData.Progress = 0.3f;
            privateData.Result = string.Format("{0} registro{1} encontrados na base de dados...", table.Rows.Count, table.Rows.Count == 1 ? "" : "s");
            privateData.Mutex.ReleaseMutex();

            // Walks both ascending lists once, and nsrIdx never moves back. An entry is kept when
            // its NSR is not stored. For example, with stored 1, 2, 4 and file 2, 3, 5: 2 matches
            // and is skipped, 3 is kept when 4 is reached, and 5 is kept by the end-of-table
            // check. With no stored rows, every entry is kept.
            int nsrIdx = 0;
            List<AfdEntry> applyEntries = new List<AfdEntry>();
            for (int i = 0; i < rpEntries.Count; i++)
            {
              AfdEntry entry = rpEntries[i];
              while (nsrIdx < table.Rows.Count)
              {
                int curNsr = Convert.ToInt32(table.Rows[nsrIdx]["NSR"]);
                if (curNsr < entry.Nsr)
                {
                  nsrIdx++;
                  continue;
                }
                if (curNsr == entry.Nsr) break;
                applyEntries.Add(entry);
                break;
              }
              if (nsrIdx == table.Rows.Count)
                applyEntries.Add(entry);
            }

            privateData.Mutex.WaitOne();
            privateData.Result = string.Format("Adicionando {0} novo{1} registro{1}...", applyEntries.Count, applyEntries.Count == 1 ? "" : "s");
            privateData.Mutex.ReleaseMutex();

            int addedCount = 0, batchStart;
            for (batchStart = 0; batchStart < applyEntries.Count; batchStart += 50)
            {
              if (privateData.ReqExit)
              {
                try { reader.Close(); }
                catch { }
                privateData.Mutex.WaitOne();
                privateData.Retval = -1;
                privateData.Result = "Operação cancelada pelo usuário.";
                if (addedCount > 0)
                  privateData.ErrorLog.Add(string.Format("Operação cancelada pelo usuário. Somente {0} marcaç{2} de um total de {1} fo{3} adicionada{4} à base de dados.",
                    addedCount, applyEntries.Count, addedCount == 1 ? "ão" : "ões", addedCount == 1 ? "i" : "ram", addedCount == 1 ? "" : "s"));
                privateData.Mutex.ReleaseMutex();
                this.Invoke(new AfdDownloaderFinishedDeleg(AfdDownloaderFinished));
                return;
              }

              // Up to 50 inserts are sent as one EXECUTE BLOCK statement. Example: 120 new entries
              // take three statements of 50, 50 and 20. A cancel between statements leaves the
              // earlier batches in the database, and addedCount reports how many were added.
              StringBuilder builder = new StringBuilder("EXECUTE BLOCK AS BEGIN ");
              for (int i = batchStart; i < batchStart + 50 && i < applyEntries.Count; i++)
              {
                AfdEntry entry = applyEntries[i];

                // Dates use yyyy-MM-dd HH:mm:ss. A null Timezone and null or empty fields become
                // NULL, and strings go through FormatStringForSql inside quotes.
                builder.AppendFormat("INSERT INTO APONTAMENTOS(NSR,TIPO_REG,DATA,TIMEZONE,CAMPO_0,CAMPO_1,CAMPO_2,CAMPO_3,CAMPO_4,CAMPO_5,CAMPO_6,EQUIPAMENTO)"
                  + "VALUES({0},{1},'{2}',{3},{4},{5},{6},{7},{8},{9},{10},{11});",
                  entry.Nsr,
                  entry.Tipo,
                  entry.Data.ToString("yyyy-MM-dd HH:mm:ss"),
                  entry.Timezone == null ? "NULL" : entry.Timezone.ToString(),
                  entry.Campo0 == null || entry.Campo0.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo0) + "'",
                  entry.Campo1 == null || entry.Campo1.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo1) + "'",
                  entry.Campo2 == null || entry.Campo2.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo2) + "'",
                  entry.Campo3 == null || entry.Campo3.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo3) + "'",
                  entry.Campo4 == null || entry.Campo4.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo4) + "'",
                  entry.Campo5 == null || entry.Campo5.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo5) + "'",
                  entry.Campo6 == null || entry.Campo6.Length == 0 ? "NULL" : "'" + BaseDados.FormatStringForSql(entry.Campo6) + "'",
                  equipId);

                // Counted as each insert is added to the block, so after a batch runs it equals
                // the rows inserted so far.
                addedCount++;
              }
              builder.Append("END;");
              BaseDados.ExecuteNonQuery(builder.ToString());

              privateData.Mutex.WaitOne();
              privateData.Progress = 0.3f + 0.7f * ((float)addedCount / rpEntries.Count);
              privateData.Mutex.ReleaseMutex();
            }

            // Logged only after every batch has run, with the current user and the device serial.
            ActionLog.LogApontamentosBaixadosUSB(Principal.Manager.Username, usbNum);

            privateData.Mutex.WaitOne();
            privateData.Progress = 1;
            // A positive Retval makes AfdDownloaderFinished set Baixou. The status reports records
            // kept and records newly added.
            privateData.Retval = rpEntries.Count;
            privateData.Result = string.Format("Concluído. {0} apontamento{2} carregado{2}, {1} novo{3}.",
              rpEntries.Count, applyEntries.Count, rpEntries.Count == 1 ? "" : "s", applyEntries.Count == 1 ? "" : "s");
            privateData.Mutex.ReleaseMutex();
          }
          catch (Exception ex)
          {
            // Ends here for an invalid header, a refused or failed device registration, or a
            // database error. Retval stays 0, so AfdDownloaderFinished shows no error box and does
            // not set Baixou, but the message appears in the error log dialog. Batches already run
            // stay in the database.
            privateData.Mutex.WaitOne();
            privateData.Result = "Falha ao importar o arquivo.";
            privateData.ErrorLog.Add("Falha ao importar o arquivo: " + ex.Message);
            privateData.Mutex.ReleaseMutex();
          }
        }
      }
      // Invoke blocks the worker until AfdDownloaderFinished returns on the UI thread, including
      // any error log dialog it shows.
      this.Invoke(new AfdDownloaderFinishedDeleg(AfdDownloaderFinished));
    }

    private delegate void AfdDownloaderFinishedDeleg();
    /// <summary>
    /// Runs on the UI thread through Invoke. The final Result is copied here because the timer may
    /// not have ticked after the last update. Restoring "Fechar" clears the busy state checked by
    /// FormClosing. Enabling btnCancel undoes the disable done after a cancel request. The cancel
    /// box appears only for a negative Retval. The error log dialog is modal.
    /// </summary>
    private void AfdDownloaderFinished()
    {
      m_TmrUpdate.Enabled = false;
      m_TmrUpdate.Dispose();
      m_TmrUpdate = null;
      tssStatus.Text = m_AfdDownloaderData.Result;
      cmbDrive.Enabled = txtFileName.Enabled =
        btnBrowse.Enabled = btnImport.Enabled = btnCancel.Enabled = true;
      btnCancel.Text = "Fechar";
      tssProg.Visible = false;
      if (m_AfdDownloaderData.Retval < 0)
      {
        MessageBox.Show(this, "Código do erro: " + m_AfdDownloaderData.Retval + "\r\n" + m_AfdDownloaderData.Result, "Erro",
          MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else if (m_AfdDownloaderData.Retval > 0)
        m_Baixou = true;
      if (m_AfdDownloaderData.ErrorLog.Count > 0)
      {
        StringBuilder builder = new StringBuilder();
        foreach (var item in m_AfdDownloaderData.ErrorLog)
          builder.AppendLine(item);
        var frm = new frmErrorLogReporter();
        frm.Errors = builder.ToString();
        frm.ShowDialog();
        frm.Dispose();
      }
    }

    private void TmrDownloaderUpdate_Tick(object sender, EventArgs e)
    {
      // Reads Result and Progress while holding the mutex, so the two match. With the default
      // Maximum of 100, a Progress of 0.3 shows as 30, and values outside the range are clamped.
      m_AfdDownloaderData.Mutex.WaitOne();
      tssStatus.Text = m_AfdDownloaderData.Result;
      int progress = (int)(m_AfdDownloaderData.Progress * tssProg.Maximum);
      if (progress < 0)
        progress = 0;
      else if (progress > tssProg.Maximum)
        progress = tssProg.Maximum;
      tssProg.Value = progress;
      m_AfdDownloaderData.Mutex.ReleaseMutex();
    }

    private void cmbDrive_SelectedIndexChanged(object sender, EventArgs e)
    {
      // No drive selected, which happens after a removal, leaves no path.
      if (cmbDrive.SelectedIndex < 0)
      {
        txtFileName.Text = "";
        return;
      }
      // The path is filled in only when the drive root holds exactly one AFD (*.txt) file; with
      // none or several, the user must browse. Any error while reading the drive leaves the path
      // empty.
      if (txtFileName.Text == "")
      {
        // Tentar carregar o path padrão.
        try
        {
          // SelectedItem is a drive root as listed by FillUsbDevs or DeviceArrived.
          DirectoryInfo info = new DirectoryInfo(cmbDrive.SelectedItem.ToString());
          FileInfo[] files = info.GetFiles("*.txt", SearchOption.TopDirectoryOnly);
          if (files.Length == 1)
            txtFileName.Text = files[0].FullName;
        }
        catch
        {
          txtFileName.Text = "";
        }
      }
      else
      {
        // A path on another drive is only cleared here. The new drive's file is looked up on a
        // later selection change, or found with Buscar.
        if (!txtFileName.Text.StartsWith(cmbDrive.SelectedItem.ToString()))
          txtFileName.Text = "";
      }
    }

    /// <summary>
    /// The dialog opens in the current file's folder, or else at the selected drive's root, or else
    /// at the shell location marked below. The path changes only when the user confirms.
    /// </summary>
    private void btnBrowse_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();

      dlg.DefaultExt = "txt";
      dlg.Filter = "Arquivos AFD (*.txt)|*.txt";
      if (File.Exists(txtFileName.Text))
      {
        dlg.InitialDirectory = Path.GetDirectoryName(txtFileName.Text);
        dlg.FileName = Path.GetFileName(txtFileName.Text);
      }
      else if (cmbDrive.SelectedIndex >= 0)
      {
        dlg.InitialDirectory = cmbDrive.SelectedItem.ToString();
      }
      else
      {
        dlg.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"; //My Computer
        dlg.FileName = "";
      }
      if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        txtFileName.Text = dlg.FileName;
      }
      dlg.Dispose();
    }

    /// <summary>
    /// KeyPreview lets Escape reach the form from any control. Close goes through FormClosing,
    /// which refuses while an import runs.
    /// </summary>
    private void Pendrive_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        Close();
      }
    }

    /// <summary>
    /// While busy this only sets ReqExit after the user confirms. The worker stops at its next
    /// check point and then calls AfdDownloaderFinished. Disabling the button blocks repeat
    /// requests until that method enables it again.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      if (btnCancel.Text == "Cancelar")
      {
        if (MessageBox.Show("Você tem certeza de que deseja cancelar esta operação?\r\n"
          + "O processamento de arquivos com muitos registros pode levar alguns minutos.",
          "Confirmar cancelamento",
          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
          m_AfdDownloaderData.ReqExit = true;
          if (btnCancel.Text == "Cancelar")
            btnCancel.Enabled = false;
        }
      }
      else
        Close();
    }

    /// <summary>
    /// Blocks every close while an import runs, whether from the title bar, Escape or Close,
    /// because the worker still invokes methods on this form.
    /// </summary>
    private void frmLoadAfd_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (btnCancel.Text == "Cancelar")
      {
        MessageBox.Show("Por favor aguarde o término da transferência. Se quiser cancelar a operação, clique no botão 'Cancelar'.", "Importação em andamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
        e.Cancel = true;
      }
    }
  }
}
