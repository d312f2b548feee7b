// Issue 14: database options, backup and restore, update check against the stand-in server (stubs/server).
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Gerenciador.Tests;
using SeldaDor;
using Xunit;

/// <summary>
/// The collection attribute groups this class with the other TestDb classes, so none of them run in
/// parallel against the one shared database and global config.
/// </summary>
[Collection(TestDb.Collection)]
public class DatabaseOptionsTests : IClassFixture<TestDb>
{
    /// <summary>
    /// The fixture is shared by every test in the class; only its Folder is used here, as the place
    /// for the database copy and the server files.
    /// </summary>
    readonly TestDb m_Db;

    public DatabaseOptionsTests(TestDb db)
    {
        m_Db = db;
    }

    /// <summary>
    /// Controls.Find searches the whole control tree, and Single throws if the name is missing or
    /// repeated, so a renamed control fails the test at this call.
    /// </summary>
    static T Ctl<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }

    static string[] Equipamentos()
    {
        // Rows are ordered by CODIGO, so the array follows insertion order; the restore test
        // depends on this because it compares the whole array.
        return BaseDados.ExecuteDataTable("SELECT NOME FROM EQUIPAMENTOS ORDER BY CODIGO").Rows.Cast<DataRow>()
            .Select(r => r["NOME"].ToString()).ToArray();
    }

    /// <summary> Principal_Load at the next start: BaseDados.backup() then Abre(), with the saved config. </summary>
    static void Restart()
    {
        TestDb.Close();
        // Both calls must return true, so a failure in backup() or Abre() stops the test here
        // instead of at a later query.
        Assert.True(BaseDados.backup());
        Assert.True(BaseDados.Abre());
    }

    [Fact]
    public void ALocalDatabaseChosenInTheOptionsIsOpenedAfterTheRestart()
    {
        // The copy is made while the database is closed by Fecha. The row is inserted only after
        // copying, so 'na padrao' exists only in the default file and tells the two databases
        // apart after each restart.
        string outra = Path.Combine(m_Db.Folder, "outra.fdb");
        BaseDados.Fecha();
        File.Copy(Path.Combine(m_Db.Folder, "briledex.fdb"), outra);
        Assert.True(BaseDados.Abre());
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME) VALUES ('na padrao')");

        // what the DB form's OK saves
        Assert.True(CidConfig.Global.TrySetNodeValue("basedados.padrao", (object)false));
        // These are the same keys the DB form saves. SaveConfig must run before Restart, because
        // Restart opens the database from the saved config.
        Assert.True(CidConfig.Global.TrySetNodeValue("basedados.remoto", (object)false));
        Assert.True(CidConfig.Global.TrySetNodeValue("basedados.caminho", outra));
        Assert.True(CidConfig.Global.SaveConfig());
        Restart();

        // With padrao false and remoto false, the database opened must be outra, and outra has no
        // 'na padrao' row.
        Assert.False(BaseDados.IsDBDefault);
        Assert.True(BaseDados.IsDBLocal);
        Assert.DoesNotContain("na padrao", Equipamentos());
        // A new DB form must load its controls from the saved keys: the default box unchecked,
        // local chosen, and the path equal to outra.
        using (DB f = new DB())
        {
            Assert.False(Ctl<CheckBox>(f, "chkDefault").Checked);
            Assert.True(Ctl<RadioButton>(f, "radLocalDB").Checked);
            Assert.Equal(outra, Ctl<TextBox>(f, "txtFileNameLocal").Text);
        }

        // Only padrao is switched back while caminho still names outra, so the default flag has to
        // take precedence over the saved path.
        Assert.True(CidConfig.Global.TrySetNodeValue("basedados.padrao", (object)true));
        Assert.True(CidConfig.Global.SaveConfig());
        Restart();
        Assert.True(BaseDados.IsDBDefault);
        Assert.Contains("na padrao", Equipamentos());
    }

    [Fact]
    public void ARestoredBackupBecomesTheDatabaseAtTheNextStart()
    {
        string banco = Path.Combine(m_Db.Folder, "briledex.fdb");
        // A unique file name in the temp folder keeps runs from colliding; the file is removed in
        // the finally block.
        string cid = Path.Combine(Path.GetTempPath(), "Backup_" + Guid.NewGuid().ToString("N") + ".cid");
        // The table is emptied so the backup holds exactly one row, 'antes'.
        BaseDados.ExecuteNonQuery("DELETE FROM EQUIPAMENTOS");
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME) VALUES ('antes')");
        try
        {
            // Criar Backup dos Dados over the day's earlier backup: the file is replaced and the database open again
            File.WriteAllText(cid, "anterior");
            // The menu handler below runs as the admin logged in here.
            Principal.Manager.Login("admin", "admin", true);
            // salvou makes sure the path is typed and Save is clicked only once; later callbacks
            // for the save dialog return None and leave it to its own loop.
            bool salvou = false;
            using (ModalDialogs d = new ModalDialogs((f, t) =>
            {
                // Every other dialog gets Yes, including the prompt to replace the existing file
                // written with "anterior".
                if (f.Text != "Salvar backup dos dados")
                    return DialogResult.Yes; // replace it
                if (!salvou)
                {
                    salvou = true;
                    // The combo is picked by its suggested name, which starts with Backup_, and
                    // its text is replaced with the full path cid.
                    f.Controls.OfType<ComboBox>().Single(c => c.Text.StartsWith("Backup_")).Text = cid;
                    // BeginInvoke queues the click on the dialog's message loop, so the callback
                    // can return None first and the click lands on the dialog while it is shown.
                    f.BeginInvoke((Action)(() => f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick()));
                }
                return DialogResult.None;
            }))
                typeof(Principal).GetMethod("criarBackupDoBancoDeDadosToolStripMenuItem_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(TestDb.JanelaPrincipal, new object[] { null, EventArgs.Empty });
            // 'depois' is added after the backup. If the backup really replaced the database, this
            // row must be gone after the restart.
            BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME) VALUES ('depois')");

            // Restaurar Backup dos Dados, then the restart
            BaseDados.Fecha();
            // With the database closed, the current file is kept under a timestamped name and the
            // backup is placed as briledex_restore.fdb. The asserts after Restart expect it to
            // become the database and the restore file to be gone.
            File.Copy(banco, PathsHelper.CreateFilePath("briledex.fdb." + DateTime.Now.ToString("yyyyMMddHHmmss")));
            File.Copy(cid, PathsHelper.CreateFilePath("briledex_restore.fdb"));
            Restart();

            // Only 'antes' remains, which is the content at backup time.
            Assert.Equal(new[] { "antes" }, Equipamentos());
            Assert.False(File.Exists(Path.Combine(m_Db.Folder, "briledex_restore.fdb")));
        }
        finally
        {
            // The backup file is removed whether or not the asserts pass.
            File.Delete(cid);
        }
    }

    static int FreePort()
    {
        // Port 0 lets the operating system choose a free port. The listener is stopped right away,
        // so the number can be handed on; later it is also used as a port where nothing listens.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary> Starts the stand-in server (stubs/server) on a free port, serving folder. </summary>
    static int StartServer(string folder)
    {
        // The server runs Program.Main with the port and the folder to serve.
        int port = FreePort();
        Thread t = new Thread(() => global::Program.Main(new[] { port.ToString(), folder }));
        // A background thread does not keep the test process alive after the tests end.
        t.IsBackground = true;
        t.Start();
        // This polls up to 100 times with 50 ms pauses, about 5 seconds, until a connection is
        // accepted.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                // The client only shows that the port accepts connections and is disposed at once.
                using (TcpClient c = new TcpClient("127.0.0.1", port))
                    return port;
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
            }
        }
        // This is thrown only when all 100 attempts fail.
        throw new TimeoutException("servidor não respondeu");
    }

    [Fact]
    public void CheckUpdatesReadsTheStandInServerAndReportsFailureWhenItIsDown()
    {
        string folder = Path.Combine(m_Db.Folder, "servidor");
        Directory.CreateDirectory(folder);
        int port = StartServer(folder);
        // The link points back to the same server, so DownloadAndRun fetches the installer file
        // written below.
        string link = "http://127.0.0.1:" + port + "/gerenciador-setup.msi";
        // The reply has three lines: version, date and link. The version is returned as read,
        // leading '!' included, and the dialog check below expects the important-update status for
        // it.
        File.WriteAllText(Path.Combine(folder, "atualizacao.txt"), "!9.1.0.0\n2026-11-30\n" + link + "\n");
        File.WriteAllText(Path.Combine(folder, "gerenciador-setup.msi"), "instalador");
        Assert.True(CidConfig.Global.TrySetNodeValue("atualizacoes.endereco", "http://127.0.0.1:" + port + "/atualizacoes"));

        try
        {
            string version, l;
            DateTime? date;
            // All three out values come from the three lines of the reply, and the date line is
            // parsed into a DateTime.
            Assert.True(BriledexUtil.CheckUpdates(out version, out date, out l));
            Assert.Equal("!9.1.0.0", version);
            Assert.Equal(new DateTime(2026, 11, 30), date);
            Assert.Equal(link, l);

            // Ajuda > Verificar atualizações...: a newer version, then the same version
            Assert.Equal("Nova atualização importante disponível", CheckUpdateDialogStatus());
            // Once the reply carries the running program's version, the dialog must report that no
            // update is available.
            File.WriteAllText(Path.Combine(folder, "atualizacao.txt"), SeldaDor.Program.Version + "\n2026-11-30\n" + link + "\n");
            Assert.Equal("Nenhuma atualização disponível", CheckUpdateDialogStatus());

            // "Instalar atualização...": the installer is downloaded; running a .msi fails here with its message
            string baixado = Path.Combine(Path.GetTempPath(), "gerenciador-setup.msi");
            // The old file is deleted first, so the later read proves the download wrote it.
            File.Delete(baixado);
            // The single OK answers the message shown when running the downloaded .msi fails.
            using (ModalDialogs dlg = new ModalDialogs(DialogResult.OK))
                BriledexUtil.DownloadAndRun(null, link);
            Assert.Equal("instalador", File.ReadAllText(baixado));
            File.Delete(baixado);

            // no reply, a reply without a version, no address
            Assert.True(CidConfig.Global.TrySetNodeValue("atualizacoes.endereco", "http://127.0.0.1:" + FreePort() + "/atualizacoes"));
            Assert.False(BriledexUtil.CheckUpdates(out version, out date, out l));
            Assert.Null(version);
            Assert.Equal("Não foi possível conectar", CheckUpdateDialogStatus());
            // A reply without a version line also makes CheckUpdates return false, even though the
            // server answers.
            File.WriteAllText(Path.Combine(folder, "atualizacao.txt"), "nova\n");
            Assert.True(CidConfig.Global.TrySetNodeValue("atualizacoes.endereco", "http://127.0.0.1:" + port + "/atualizacoes"));
            Assert.False(BriledexUtil.CheckUpdates(out version, out date, out l));
            // An empty address returns false as well.
            Assert.True(CidConfig.Global.TrySetNodeValue("atualizacoes.endereco", ""));
            Assert.False(BriledexUtil.CheckUpdates(out version, out date, out l));
        }
        finally
        {
            // Poster.Instance is disposed in finally, so it is released even when an assert fails.
            Poster.Instance.Dispose();
        }
    }

    static string CheckUpdateDialogStatus()
    {
        // The form is shown non-modally, and messages are pumped 20 times with 10 ms sleeps, about
        // 200 ms, so the check can finish and update lblStatus before it is read.
        using (frmCheckUpdate f = new frmCheckUpdate())
        {
            f.Show();
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            string status = Ctl<Label>(f, "lblStatus").Text;
            f.Close();
            return status;
        }
    }
}
