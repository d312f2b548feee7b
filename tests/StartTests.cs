// Issue 3: the start (database created and upgraded by BaseDados.Abre, operator login, config).
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Gerenciador.Tests;
using SeldaDor;
using Xunit;

/// <summary>
/// Belongs to the shared TestDb collection, so xUnit never runs these facts in parallel with the
/// other classes that close, reopen and reconfigure the same database and the global CidConfig.
/// </summary>
[Collection(TestDb.Collection)]
public class StartTests : IClassFixture<TestDb>
{
    readonly TestDb m_Db;

    public StartTests(TestDb db)
    {
        m_Db = db;
    }

    /// <summary>
    /// Reads the first cell of the first row as an int, which suits COUNT and MAX queries. A query
    /// that returns no row would throw on Rows[0] instead of giving zero.
    /// </summary>
    static int Count(string sql)
    {
        return Convert.ToInt32(BaseDados.ExecuteDataTable(sql).Rows[0][0]);
    }

    [Fact]
    public void FirstOpenUpgradesTheShippedDatabase()
    {
        Assert.Equal(50000, Count("SELECT MAX(VER) FROM VERSAO"));
        Assert.Equal(1, Count("SELECT COUNT(1) FROM MANAGERS WHERE USERNAME='admin'"));
        DataTable modelos = BaseDados.ExecuteDataTable("SELECT CODIGO FROM MODELOS ORDER BY CODIGO");
        Assert.Equal(28, modelos.Rows.Count);
        // After ORDER BY CODIGO, row i must hold i+1, so the codes run from 1 to 28 with no gap
        // and no duplicate.
        for (int i = 0; i < 28; i++)
            Assert.Equal(i + 1, Convert.ToInt32(modelos.Rows[i][0]));
        // the upgrades that the other jobs read
        Assert.Equal(1, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE CODDEP=0"));
        Assert.Equal(1, Count("SELECT COUNT(1) FROM HVERAO WHERE COD=1"));
        Assert.Equal(0, Count("SELECT COUNT(1) FROM EQUIPAMENTOS"));
    }

    [Fact]
    public void SecondStartMakesTodaysBackupAndRepeatsNoUpgrade()
    {
        // Close comes first so that backup works on a closed database. The next Abre then repeats
        // the start-up path, and it must find the version already current.
        TestDb.Close();
        Assert.True(BaseDados.backup());
        Assert.True(BaseDados.Abre());

        // The backup name carries today's date as _yyyyMMdd. For example, 14 March 2024 gives
        // backup_20240314.fdb in the data folder.
        Assert.True(File.Exists(Path.Combine(m_Db.Folder, "backup" + DateTime.Now.ToString("_yyyyMMdd") + ".fdb")));
        // A single VERSAO row and the unchanged MANAGERS and MODELOS counts show that the second
        // Abre repeated no upgrade step. The absence of any logerro_ file shows that it logged no
        // error.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM VERSAO"));
        Assert.Equal(1, Count("SELECT COUNT(1) FROM MANAGERS"));
        Assert.Equal(28, Count("SELECT COUNT(1) FROM MODELOS"));
        Assert.Empty(Directory.GetFiles(m_Db.Folder, "logerro_*"));
    }

    [Fact]
    public void SilentAdminLoginWorksOnAFreshDatabaseAndAWrongPasswordIsRefused()
    {
        // The refused attempt comes first, so the later success also shows that a failed Login
        // leaves the same Manager instance usable.
        Manager m = new Manager();
        Assert.False(m.Login("admin", "errada", true));
        Assert.True(m.Login("admin", "admin", true));
        Assert.Equal("admin", m.Username);
    }

    [Fact]
    public void ConfigSavedInTheDataFolderSurvivesARestart()
    {
        // fresh install: no gerenciador.conf anywhere, SaveConfig creates it in the data folder
        Assert.Equal(Path.Combine(m_Db.Folder, "gerenciador.conf"), CidConfig.Global.FileName);
        // The value reaches gerenciador.conf through SaveConfig. Close followed by Abre must then
        // bring it back, so the reload is what gets checked.
        Assert.True(CidConfig.Global.TrySetNodeValue("apontamentos.padrao", "TXT"));
        Assert.True(CidConfig.Global.SaveConfig());

        TestDb.Close();
        Assert.True(BaseDados.Abre());
        string formato = "";
        Assert.True(CidConfig.Global.TryGetString("apontamentos.padrao", ref formato));
        Assert.Equal("TXT", formato);

        // a line edited by hand, with spaces around the '='
        File.AppendAllText(CidConfig.Global.FileName, "apontamentos.padrao = \"AFD\"\r\n");
        TestDb.Close();
        // The hand-edited line comes after the saved one and must win on reload. It does so even
        // with spaces around '=', and ModalDialogs answers any dialog the reload shows with OK.
        using (new ModalDialogs(DialogResult.OK))
            Assert.True(BaseDados.Abre());
        Assert.True(CidConfig.Global.TryGetString("apontamentos.padrao", ref formato));
        Assert.Equal("AFD", formato);
    }

    [Fact]
    public void TheFirstStartAfterAnUpgradeKeepsTheOtherDatabaseOfTheLegacyConfig()
    {
        // an earlier version's "config" naming a local database other than the default one
        Principal p = TestDb.JanelaPrincipal;
        string outra = Path.Combine(m_Db.Folder, "outra.fdb");
        string legado = Path.Combine(m_Db.Folder, "config");
        TestDb.Close();
        // The copy gives the legacy config a real second database to point at.
        File.Copy(Path.Combine(m_Db.Folder, "briledex.fdb"), outra);
        // With gerenciador.conf gone, Principal_Load has only the legacy config file to go by.
        // That file is written with the other database's path as its fourth line.
        File.Delete(Path.Combine(m_Db.Folder, "gerenciador.conf"));
        File.WriteAllLines(legado, new[] { "N", "N", "", outra, "N", "N" });
        // m_UpgradeResult is private, so reflection sets it to Successful to drive the
        // first-start-after-upgrade path of Principal_Load on the shared main window.
        FieldInfo upgrade = typeof(Principal).GetField("m_UpgradeResult", BindingFlags.NonPublic | BindingFlags.Instance);
        upgrade.SetValue(p, PathsHelper.UpgradeResult.Successful);
        try
        {
            using (new ModalDialogs(DialogResult.OK))
                p.Principal_Load(null, EventArgs.Empty);
            Assert.False(BaseDados.IsDBDefault);
            string caminho = "";
            Assert.True(CidConfig.Global.TryGetString("basedados.caminho", ref caminho));
            Assert.Equal(outra, caminho);
        }
        finally
        {
            // Restores the state shared with later tests: the window's flag back to NotUpgraded,
            // no legacy file, basedados.padrao back to true and saved, and the database reopened.
            upgrade.SetValue(p, PathsHelper.UpgradeResult.NotUpgraded);
            File.Delete(legado);
            CidConfig.Global.TrySetNodeValue("basedados.padrao", (object)true);
            CidConfig.Global.SaveConfig();
            TestDb.Close();
            BaseDados.Abre();
        }
    }

    [Fact]
    public void TileStatusStartsUnknownAndEachChangeIsAnnouncedOnce()
    {
        // The handler counts only this code, so a code far from any real equipment row keeps
        // unrelated status changes out of the count.
        const int cod = 987654;
        int changes = 0;
        StatusEquipamentos.StatusChangedEventHandler h = (s, c) => { if (c == cod) changes++; };
        StatusEquipamentos.StatusChanged += h;
        try
        {
            Assert.Equal(StatusEquipamentos.Status.Unknown, StatusEquipamentos.GetStatus(cod));
            // The second, identical SetStatus must raise no event, which is why changes ends at 1.
            StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.USB);
            StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.USB);
            Assert.Equal(StatusEquipamentos.Status.USB, StatusEquipamentos.GetStatus(cod));
            Assert.Equal(1, changes);
        }
        finally
        {
            // StatusChanged is static, so the handler is removed even when an assertion fails.
            // Otherwise it would keep counting in later tests.
            StatusEquipamentos.StatusChanged -= h;
        }
    }

    [Fact]
    public void DefaultConfigDefinesTheKeysAndTheirTypes()
    {
        // b starts true, so passing the check proves TryGetBool wrote the default false instead of
        // leaving the input untouched.
        bool b = true;
        Assert.True(CidConfig.Global.TryGetBool("usuarios.mapeamento", ref b));
        Assert.False(b);
        string s = null;
        // s starts null for the same reason. The indexed key shows that the default holds
        // array-style entries addressed with [n].
        Assert.True(CidConfig.Global.TryGetString("apontamentos.coleta_auto[31].dias", ref s));
        Assert.Equal(".......", s);
        // gerenciador.conf can only change keys of the default, with the default's type
        Assert.False(CidConfig.Global.TrySetNodeValue("apontamentos.nao_existe", "x"));
        Assert.False(CidConfig.Global.TrySetNodeValue("basedados.padrao", "sim"));
    }
}
