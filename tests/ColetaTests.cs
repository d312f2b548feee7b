// Issue 12: the automatic collection (ColetaAutoNew, frmStopColetaAuto, gaps.md §K).
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using SeldaDor;
using Xunit;

/// <summary>
/// Runs the automatic collection end to end and checks its progress window, task pool and schedule
/// screen. Each test gets its own temporary devices and output folders and points BRILEDEX_DEVICES
/// at the devices one; Relogio creates the EQUIPAMENTOS row together with a simulated clock holding
/// two punches of yesterday, and Agenda enables one slot of apontamentos.coleta_auto in the global
/// config. A fresh ColetaAutoNew is then started, and Espera polls until its file or state appears;
/// Dispose in a finally block stops it before the next test. The constructor disables all 32 slots
/// and stops any collector a main window left armed, so only the schedule a test writes can run.
/// APONTAMENTOS is not emptied here, so the row queries filter by EQUIPAMENTO.
/// </summary>
[Collection(TestDb.Collection)]
public class ColetaTests : IClassFixture<TestDb>, IDisposable
{
    readonly string m_Temp;
    readonly string m_Devices;
    readonly string m_Saida;
    /// <summary>
    /// The punches are dated yesterday, while the file names built by the tests use today's date.
    /// </summary>
    static readonly DateTime Ontem = DateTime.Today.AddDays(-1);

    public ColetaTests(TestDb db)
    {
        // Kept under the system temp folder and deleted as a whole in Dispose.
        m_Temp = Path.Combine(Path.GetTempPath(), "hj_coleta_" + Guid.NewGuid().ToString("N"));
        m_Devices = Path.Combine(m_Temp, "devices");
        m_Saida = Path.Combine(m_Temp, "saida");
        Directory.CreateDirectory(m_Devices);
        Directory.CreateDirectory(m_Saida);
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", m_Devices);
        Principal.Manager.Login("admin", "admin", true);

        CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.pasta", m_Saida);
        // Shared by every slot: the AFD type and a template that, for Portaria, gives
        // AFD_Portaria_<ddMMyyyy of today>.txt.
        CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.nome_arquivo", "AFD_<e>_<dd><MM><yyyy>.txt");
        CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.tipo", "AFD");
        // Slots set by earlier tests or classes stay in the global config, so all 32 are disabled
        // first.
        for (int i = 0; i < 32; i++)
            CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto[" + i + "].habilitado", false);
        // A main window made by another test class leaves its collector armed: it would run these
        // schedules too.
        ColetaAutoNew deixada = (ColetaAutoNew)CampoColeta.GetValue(null);
        if (deixada != null)
            deixada.Stop();
    }

    /// <summary>
    /// Static, so it is set before any constructor that reads it.
    /// </summary>
    static readonly FieldInfo CampoColeta = typeof(Principal).GetField("m_ColetaAutoNew", BindingFlags.Static | BindingFlags.NonPublic);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
        // Errors while deleting are ignored so a file still open does not fail the test.
        try { Directory.Delete(m_Temp, true); } catch { }
    }

    static void Exec(string sql, params object[] values)
    {
        // Values become parameters p0, p1 and so on, in the order of the "?" placeholders.
        BaseDados.ExecuteNonQuery(sql, values.Select((v, i) => new FbParameter("p" + i, v)).ToArray());
    }

    static int Count(string sql, params object[] values)
    {
        return Convert.ToInt32(BaseDados.ExecuteDataTable(sql, values.Select((v, i) => new FbParameter("p" + i, v)).ToArray()).Rows[0][0]);
    }

    /// <summary> A device row and its simulated clock holding two punches of yesterday. </summary>
    int Relogio(string nome, string ip, string serial)
    {
        Exec("INSERT INTO EQUIPAMENTOS(NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,EQUIP_RS485,SERIALNUM) VALUES(?,21,'TCP/IP',?,115200,1,0,1818,1,?)", nome, ip, serial);
        string pasta = Path.Combine(m_Devices, ip);
        Directory.CreateDirectory(pasta);
        File.WriteAllText(Path.Combine(pasta, "equipamento.conf"), "serial=" + serial + "\r\nmodelo=REP iDX\r\n");
        // Two punches in the old layout, NSR 1 at 08:00 and NSR 2 at 17:00 yesterday, for the same
        // 12-digit id.
        File.WriteAllText(Path.Combine(pasta, "afd.txt"),
            "0000000013" + Ontem.ToString("ddMMyyyy") + "0800" + "011111111111\r\n" +
            "0000000023" + Ontem.ToString("ddMMyyyy") + "1700" + "011111111111\r\n");
        // Count is reused to read the new row's CODIGO as an int.
        return Count("SELECT CODIGO FROM EQUIPAMENTOS WHERE NOME=?", nome);
    }

    /// <summary>
    /// dias is a seven-character mask with 'x' on active days, tempos holds times separated by ';'
    /// or the "1" these tests use to make the schedule run soon after Start, and equipamentos is a
    /// ';' list of codes or "*".
    /// </summary>
    static void Agenda(int n, string dias, string tempos, string equipamentos)
    {
        string p = "apontamentos.coleta_auto[" + n + "]";
        CidConfig.Global.TrySetNodeValue(p + ".habilitado", true);
        CidConfig.Global.TrySetNodeValue(p + ".dias", dias);
        CidConfig.Global.TrySetNodeValue(p + ".tempos", tempos);
        CidConfig.Global.TrySetNodeValue(p + ".equipamentos", equipamentos);
    }

    static bool Espera(Func<bool> condicao, int segundos)
    {
        DateTime limite = DateTime.Now.AddSeconds(segundos);
        // Polls every 100 ms and returns true as soon as the condition holds, false once the limit
        // has passed.
        while (!condicao())
        {
            if (DateTime.Now > limite)
                return false;
            Thread.Sleep(100);
        }
        return true;
    }

    [Fact]
    public void ScheduleDueNowDownloadsTheClockAndWritesTheFileOfTheTemplate()
    {
        int cod = Relogio("Portaria", "127.0.0.31", "00014000210000031");
        // Slot 0, every day, this device only.
        Agenda(0, "xxxxxxx", "1", cod.ToString());
        string arquivo = Path.Combine(m_Saida, "AFD_Portaria_" + DateTime.Now.ToString("ddMMyyyy") + ".txt");

        ColetaAutoNew coleta = new ColetaAutoNew();
        int iniciadas = 0;
        // The event can be raised off the test thread, so the counter is updated with Interlocked.
        coleta.ColetaStarted += (s, e) => Interlocked.Increment(ref iniciadas);
        try
        {
            coleta.Start();
            Assert.True(coleta.IsEnabled);
            // Waiting also for !IsRunning makes sure the database writes are finished before the
            // checks below.
            Assert.True(Espera(() => File.Exists(arquivo) && !coleta.IsRunning, 20));
        }
        finally
        {
            coleta.Dispose();
        }

        Assert.True(iniciadas >= 1);
        Assert.Equal(2, Count("SELECT COUNT(1) FROM APONTAMENTOS WHERE EQUIPAMENTO=? AND TIPO_REG=3", cod));
        string[] linhas = File.ReadAllLines(arquivo);
        Assert.Contains(linhas, l => l.StartsWith("0000000013" + Ontem.ToString("ddMMyyyy") + "0800011111111111"));
        Assert.Contains(linhas, l => l.StartsWith("0000000023" + Ontem.ToString("ddMMyyyy") + "1700011111111111"));
        // Writing the file marks every punch of the device as exported.
        Assert.Equal(0, Count("SELECT COUNT(1) FROM APONTAMENTOS WHERE EQUIPAMENTO=? AND GERADO_ARQUIVO=0", cod));
    }

    [Fact]
    public void ProgressWindowShowsEachDeviceOfTheRunWithItsResult()
    {
        int cod = Relogio("Guarita", "127.0.0.34", "00014000210000034");
        Relogio("Desligado", "127.0.0.35", "00014000210000035");
        // Rewriting the conf with online=0 makes this clock fail, giving the "Erro ao baixar
        // apontamentos" row below.
        File.WriteAllText(Path.Combine(m_Devices, "127.0.0.35", "equipamento.conf"), "serial=00014000210000035\r\nonline=0\r\n");
        int desligado = Count("SELECT CODIGO FROM EQUIPAMENTOS WHERE NOME='Desligado'");
        // The list rows appear in this order, Guarita first.
        Agenda(3, "xxxxxxx", "1", cod + ";" + desligado);
        CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.nome_arquivo", "<e>_<sn>.afd");

        ColetaAutoNew coleta = new ColetaAutoNew();
        int iniciadas = 0;
        coleta.ColetaStarted += (s, e) => Interlocked.Increment(ref iniciadas);
        try
        {
            coleta.Start();
            Assert.True(Espera(() => iniciadas > 0 && !coleta.IsRunning, 20));
            // Stopped so no further run changes the rows while they are checked.
            coleta.Stop();

            // The tray item "Coleta automática..." shows the window.
            coleta.SetProgressFormVisible();
            Application.DoEvents();
            frmMultiProgressReport frm = Application.OpenForms.OfType<frmMultiProgressReport>().Single();
            Assert.True(frm.Visible);
            Tasks.ProgressReportListView lista = (Tasks.ProgressReportListView)typeof(frmMultiProgressReport)
                .GetField("progressReportListView1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
            Assert.Equal(2, lista.Items.Count);
            Assert.Equal("Guarita", lista.Items[0].Name);
            Assert.Equal("Arquivo gravado: Guarita_00014000210000034.afd", lista.Items[0].Msg);
            Assert.Equal("Desligado", lista.Items[1].Name);
            Assert.Equal("Erro ao baixar apontamentos", lista.Items[1].Msg);
            // Rendering runs the window's paint code; any exception there fails the test.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(frm.Width, frm.Height))
                frm.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, frm.Width, frm.Height));
        }
        finally
        {
            coleta.Dispose();
        }
        // Disposing the collector also closes its progress window.
        Assert.Empty(Application.OpenForms.OfType<frmMultiProgressReport>());
    }

    [Fact]
    public void ProgressRowShowsTheImageOfItsDevice()
    {
        using (frmMultiProgressReport frm = new frmMultiProgressReport())
        using (System.Drawing.Bitmap icone = new System.Drawing.Bitmap(32, 32))
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(icone))
                g.Clear(System.Drawing.Color.Red);
            // A solid red 32x32 image, so any pixel of it reads red.
            frm.AddProgressReport(1, icone, "Guarita");
            Control lista = (Control)typeof(frmMultiProgressReport)
                .GetField("progressReportListView1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(lista.Width, lista.Height))
            {
                lista.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, lista.Width, lista.Height));
                // The 32x32 image sits in the middle of the row's 52x52 image box.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), bmp.GetPixel(29, 29).ToArgb());
            }
        }
    }

    [Fact]
    public void ProgressWindowButtonFollowsTheTasksAndEveryRowLinksItsDetails()
    {
        using (frmMultiProgressReport frm = new frmMultiProgressReport())
        {
            frm.Show();
            object F(string nome) => typeof(frmMultiProgressReport).GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
            Button botao = (Button)F("btnClose");
            // a task that reports progress before it is added, then finishes with details
            frm.SetProgress(1, 0.5f, "Baixando apontamentos...");
            frm.AddProgressReport(1, null, "Portaria");
            Assert.Equal("Cancelar", botao.Text);
            // Finishing the only task turns the button into "Fechar", and passing details shows
            // the row's link with a LinkClicked handler attached.
            frm.SetTaskFinishedWithDetails(1, false, "Arquivo gravado", new Tasks.ProgressReportResult("Resumo"));
            Assert.Equal("Fechar", botao.Text);
            Tasks.ProgressReportListViewItem item = ((Tasks.ProgressReportListView)F("progressReportListView1")).Items[0];
            Assert.True(item.LinkVisible);
            Assert.NotNull(typeof(Tasks.ProgressReportListViewItem).GetField("LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item));
            // a new task after all had finished: the button cancels it, and says so
            frm.AddProgressReport(2, null, "Fundos");
            Assert.Equal("Cancelar", botao.Text);
        }
    }

    [Fact]
    public void TaskPoolStopsWhenItsPendingTasksAreCancelledDuringDispose()
    {
        ManualResetEvent iniciada = new ManualResetEvent(false), libera = new ManualResetEvent(false);
        // One worker, held by the task until libera is set, so Dispose has to wait on it.
        Tasks.TaskPool pool = new Tasks.TaskPool(1);
        pool.AddTask(new Tasks.Task(args => { iniciada.Set(); libera.WaitOne(); }, null));
        Assert.True(iniciada.WaitOne(5000));
        // Dispose runs on its own thread because it blocks until the running task ends.
        Thread fim = new Thread(pool.Dispose);
        fim.Start();
        System.Collections.Generic.Queue<Tasks.Task> fila = (System.Collections.Generic.Queue<Tasks.Task>)typeof(Tasks.TaskPool)
            .GetField("m_PendingTasks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pool);
        Assert.True(Espera(() => fila.Count == 1, 5));    // the stop marker of Dispose
        try
        {
            // Cancelling now also reaches the stop marker Dispose queued; the Join below checks
            // that Dispose still returns once the running task is released.
            pool.CancelPendingTasks();
        }
        finally
        {
            // Released in finally so the worker is never left blocked.
            libera.Set();
        }
        Assert.True(fim.Join(5000));
    }

    [Fact]
    public void ConfigScreenSavesTheScheduleInGerenciadorConfAndRefusesInvalidTimes()
    {
        frmConfigColetas frm = new frmConfigColetas();
        T C<T>(string nome) => (T)typeof(frmConfigColetas).GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
        C<CheckedListBox>("lstColetas").SetItemChecked(2, true);    // "Coleta 2"
        C<CheckBox>("chkEnable").Checked = true;
        C<TextBox>("txtTempos").Text = "09:30;18:15";
        // Days 1 and 5 give the mask ".x...x." read back below.
        C<CheckedListBox>("lstDays").SetItemChecked(1, true);
        C<CheckedListBox>("lstDays").SetItemChecked(5, true);
        CheckedListBox equips = C<CheckedListBox>("lstEquip");
        // With every device unchecked the slot is saved as "*" when the list is empty and as ""
        // otherwise.
        for (int i = 0; i < equips.Items.Count; i++)
            equips.SetItemChecked(i, false);

        // "tempos" that is neither an interval nor HH:MM keeps the user on the entry.
        C<TextBox>("txtTempos").Text = "às nove";
        using (Gerenciador.Tests.ModalDialogs dialogs = new Gerenciador.Tests.ModalDialogs(DialogResult.OK))
        {
            // An invalid time shows a message and nothing is saved, so the stored tempos cannot be
            // "às nove".
            typeof(frmConfigColetas).GetMethod("btnClose_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frm, new object[] { null, EventArgs.Empty });
            Assert.NotEmpty(dialogs.Seen);
        }
        string tempos = "";
        CidConfig.Global.TryGetString("apontamentos.coleta_auto[1].tempos", ref tempos);
        Assert.NotEqual("às nove", tempos);

        C<TextBox>("txtTempos").Text = "09:30;18:15";
        typeof(frmConfigColetas).GetMethod("btnClose_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frm, new object[] { null, EventArgs.Empty });
        frm.Dispose();

        // Read back from gerenciador.conf, as at the next start.
        Assert.True(File.Exists(CidConfig.Global.FileName));
        // Clearing s_Global makes the next CidConfig.Global read gerenciador.conf from disk.
        typeof(CidConfig).GetField("s_Global", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        CidConfig lido = CidConfig.Global;
        bool habilitado = false;
        // equipamentos starts as "x" so an empty result proves the stored value was read.
        string dias = "", equipamentos = "x";
        Assert.True(lido.TryGetBool("apontamentos.coleta_auto[1].habilitado", ref habilitado));
        lido.TryGetString("apontamentos.coleta_auto[1].dias", ref dias);
        lido.TryGetString("apontamentos.coleta_auto[1].tempos", ref tempos);
        lido.TryGetString("apontamentos.coleta_auto[1].equipamentos", ref equipamentos);
        Assert.True(habilitado);
        Assert.Equal(".x...x.", dias);
        Assert.Equal("09:30;18:15", tempos);
        Assert.Equal(equips.Items.Count == 0 ? "*" : "", equipamentos);
    }

    [Fact]
    public void ScheduleOnAnotherWeekdayDoesNothing()
    {
        int cod = Relogio("Fundos", "127.0.0.32", "00014000210000032");
        char[] dias = ".......".ToCharArray();
        // Marks only the index one after today's DayOfWeek (on a Wednesday, 3, index 4), so
        // today's slot stays '.'.
        dias[((int)DateTime.Now.DayOfWeek + 1) % 7] = 'x';
        Agenda(0, new string(dias), "1", "*");

        ColetaAutoNew coleta = new ColetaAutoNew();
        int iniciadas = 0;
        coleta.ColetaStarted += (s, e) => Interlocked.Increment(ref iniciadas);
        try
        {
            coleta.Start();
            // Enabled (the exit item becomes "Minimizar"), but nothing runs today.
            Assert.True(coleta.IsEnabled);
            // Long enough for a schedule due today to start, as the other tests show within
            // seconds.
            Thread.Sleep(3500);
        }
        finally
        {
            coleta.Dispose();
        }

        Assert.Equal(0, iniciadas);
        Assert.Equal(0, Count("SELECT COUNT(1) FROM APONTAMENTOS WHERE EQUIPAMENTO=?", cod));
        // No file was written either.
        Assert.Empty(Directory.GetFiles(m_Saida));
    }

    [Fact]
    public void EnsureStoppedReturnsOnlyWhenNoCollectionRunsAndStartRearms()
    {
        int cod = Relogio("Entrada", "127.0.0.33", "00014000210000033");
        Agenda(0, "xxxxxxx", "1", cod.ToString());

        ColetaAutoNew coleta = new ColetaAutoNew();
        ManualResetEvent iniciou = new ManualResetEvent(false);
        ManualResetEvent libera = new ManualResetEvent(false);
        int iniciadas = 0;
        coleta.ColetaStarted += (s, e) =>
        {
            Interlocked.Increment(ref iniciadas);
            iniciou.Set();
            // Holds the run open for up to 10 seconds, so EnsureStopped must wait for the running
            // collection.
            libera.WaitOne(10000);
        };

        // frmStopColetaAuto finds the collector through the main window (SeldaDor.Program.FormPrincipal.ColetaAuto).
        object anterior = CampoColeta.GetValue(null);
        // An uninitialized Principal avoids building a real window; SuppressFinalize keeps its
        // finalizer from running on the unconstructed object.
        Principal principal = (Principal)FormatterServices.GetUninitializedObject(typeof(Principal));
        GC.SuppressFinalize(principal);
        SeldaDor.Program.FormPrincipal = principal;
        // The static collector field is replaced for this test and restored in finally.
        CampoColeta.SetValue(null, coleta);
        try
        {
            coleta.Start();
            Assert.True(iniciou.WaitOne(10000));
            Assert.True(coleta.IsRunning);

            // Releases the run after about 1 second; EnsureStopped must block until then, which
            // the check on libera right after confirms.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(1000); libera.Set(); });
            frmStopColetaAuto.EnsureStopped(null);
            Assert.True(libera.WaitOne(0));
            Assert.False(coleta.IsRunning);

            // Stopped: no new run while the interactive job works.
            Thread.Sleep(2500);
            // Still one start after 2.5 seconds, so the stop held.
            Assert.Equal(1, iniciadas);

            // The job's own Start re-arms the schedule.
            iniciou.Reset();
            coleta.Start();
            Assert.True(iniciou.WaitOne(10000));
        }
        finally
        {
            // Set again so the handler thread is not left waiting when the test fails early.
            libera.Set();
            coleta.Dispose();
            SeldaDor.Program.FormPrincipal = null;
            CampoColeta.SetValue(null, anterior);
        }
    }
}
