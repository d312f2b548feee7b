// TestDb: a fresh data folder with the shipped empty database, opened the way the program opens it.
//
// Use it as a class fixture, in the TestDb collection (the program keeps ONE static connection and
// ONE static config, so classes that touch the database must not run in parallel):
//
//     [Collection(TestDb.Collection)]
//     public class MyTests : IClassFixture<TestDb>
//     {
//         readonly TestDb m_Db;
//         public MyTests(TestDb db) { m_Db = db; }          // db.Folder = the data folder
//         [Fact] public void X() { var t = BaseDados.ExecuteDataTable("SELECT ..."); ... }
//     }
//
// The fixture runs once per test class: it makes a new folder under the temp folder, copies the
// briledex.fdb that the build puts beside the test assembly, points PathsHelper.localPath at the
// folder (what `Gerenciador.exe -local <folder>` does), forgets the loaded CidConfig.Global and the
// BaseDados connection, and calls BaseDados.Abre(), which runs the upgrade scripts (VERSAO 50000,
// MANAGERS with admin/admin, MODELOS 1-28, ...). gerenciador.conf is not copied: as on a fresh
// install, CidConfig.Global starts from the embedded defaults and SaveConfig writes
// <Folder>/gerenciador.conf. The operator login is not reset (Principal.Manager is static and may keep
// an earlier class's login): call Principal.Manager.Login("admin", "admin", true) when a job checks
// the operator's privileges. Dispose closes the database and deletes the folder.
// TestDb.Open() / TestDb.Close() do the same inside a test that needs a second fresh database.
using System;
using System.IO;
using System.Reflection;
using SeldaDor;
using Xunit;

[CollectionDefinition(TestDb.Collection, DisableParallelization = true)]
public class TestDbCollection
{
}

public sealed class TestDb : IDisposable
{
    public const string Collection = "TestDb";

    /// <summary> The data folder (PathsHelper.AppDataPath()) holding briledex.fdb. </summary>
    public string Folder { get; private set; }

    static Principal s_Principal;

    /// <summary> The main window, made on first use and shared by every test class: the program
    /// makes only one (its collector, m_ColetaAutoNew, is static). </summary>
    public static Principal JanelaPrincipal
    {
        get
        {
            if (s_Principal == null)
                s_Principal = new Principal(new string[0]);
            return s_Principal;
        }
    }

    public TestDb()
    {
        Folder = Open();
    }

    public void Dispose()
    {
        Close();
        try { Directory.Delete(Folder, true); } catch { }
    }

    /// <summary> Closes the current database, makes a new data folder with a copy of the shipped
    /// briledex.fdb, points the program at it and opens it (upgrades included). Returns the folder. </summary>
    public static string Open()
    {
        Close();

        string folder = Path.Combine(Path.GetTempPath(), "gerenciador_tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // the test assembly folder (not Assembly.Location: the runner may shadow-copy the assembly)
        string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "briledex.fdb");
        File.Copy(shipped, Path.Combine(folder, "briledex.fdb"));

        PathsHelper.localPath = folder;
        if (!BaseDados.Abre())
            throw new InvalidOperationException("BaseDados.Abre falhou em " + folder);
        return folder;
    }

    /// <summary> Closes the database and makes the program forget its connection and its config, so
    /// that the next Open (or CidConfig.Global) reads the new folder. </summary>
    public static void Close()
    {
        BaseDados.Fecha();
        SetStatic(typeof(BaseDados), "conn", null);
        SetStatic(typeof(BaseDados), "m_IsInitialized", false);
        SetStatic(typeof(CidConfig), "s_Global", null);
    }

    static void SetStatic(Type t, string field, object value)
    {
        t.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }
}
