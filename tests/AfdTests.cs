// Issue 9: punches to AFD files (download of new records, AFD export and its file names, full AFD,
// period export, preferred format) on simulated clocks kept in a temporary folder (BRILEDEX_DEVICES).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Gerenciador.Tests;
using GerenciadorOrientado.Business;
using SeldaDor;
using Xunit;

/// <summary>
/// Runs the punch-to-AFD features end to end against simulated clocks. Each test writes a clock
/// folder (equipamento.conf and afd.txt) under its own devices folder, adds a matching EQUIPAMENTOS
/// row, then runs the download, export or form code and checks the written files and the
/// APONTAMENTOS table. The constructor calls Preparar before every test, so each test starts with
/// fresh folders, empty APONTAMENTOS and EQUIPAMENTOS, and admin logged in. Private form members
/// are reached through Call and Campo, and ModalDialogs answers the message boxes. Old and V4 build
/// lines in the two layouts, so expected file lines can be compared exactly.
/// </summary>
[Collection(TestDb.Collection)]
public class AfdTests : IClassFixture<TestDb>, IDisposable
{
    /// <summary>
    /// Set from TestDb.JanelaPrincipal in every constructor; tests call its private menu and button
    /// handlers through Call.
    /// </summary>
    static Principal s_Principal;
    readonly TestDb m_Db;
    readonly string m_Devices;
    readonly string m_Saida;

    public AfdTests(TestDb db)
    {
        m_Db = db;
        // xUnit builds a new instance for each test, so this preparation runs once per test, not
        // once per class.
        Preparar(db, out m_Devices, out m_Saida);
        s_Principal = TestDb.JanelaPrincipal;
    }

    /// <summary> New folders for the simulated clocks and the output, no punches nor devices,
    /// admin logged in (also for TxtTests). </summary>
    internal static void Preparar(TestDb db, out string devices, out string saida)
    {
        // The GUID suffix gives every test its own folders under db.Folder, so files left by an
        // earlier test never match a name a later test expects.
        devices = Path.Combine(db.Folder, "devices_" + Guid.NewGuid().ToString("N"));
        saida = Path.Combine(db.Folder, "saida_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(devices);
        Directory.CreateDirectory(saida);
        // Relogio writes one subfolder per IP under this folder; Dispose clears the variable
        // again.
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", devices);
        // Both tables start empty, so the COUNT assertions see only the rows the current test
        // creates.
        BaseDados.ExecuteNonQuery("DELETE FROM APONTAMENTOS");
        BaseDados.ExecuteNonQuery("DELETE FROM EQUIPAMENTOS");
        Principal.Manager.Login("admin", "admin", true);
    }

    public void Dispose()
    {
        // Only the variable is reset; the folders stay under db.Folder.
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
    }

    // ---- helpers (AFD lines in the layouts frmLoadAfd reads)

    internal static string Old(int nsr, char tipo, DateTime d, string resto)
    {
        // Example: Old(3, '3', 14/03/2024 09:00, "012345678901") gives "000000003" + "3" +
        // "140320240900" + "012345678901", a 34-character line.
        return nsr.ToString("D9") + tipo + d.ToString("ddMMyyyyHHmm") + resto;
    }

    internal static string V4(int nsr, char tipo, DateTime d, string resto)
    {
        // Example: V4(1, '2', 14/03/2024 08:00, rest) gives "000000001" + "2" +
        // "2024-03-14T08:00:00" + "-0300" + rest; the offset is always "-0300".
        return nsr.ToString("D9") + tipo + d.ToString("yyyy-MM-ddTHH:mm:ss") + "-0300" + resto;
    }

    internal static string P(string s, int n)
    {
        // PadRight only adds spaces; a longer string keeps its length, which would shift every
        // later field.
        return s.PadRight(n);
    }

    /// <summary> Employer (type 2), two punches and an employee (type 5) in the clock's layout. </summary>
    static string[] Registros(bool v4, DateTime d)
    {
        // Both layouts return the same four records, NSR 1 to 4: employer at d, employee at d+1
        // min, punches at d+1 h and d+2 h.
        if (v4)
            return new[] {
                V4(1, '2', d, "00000000000000" + "1" + "12345678000199" + "00000000000000" + P("EMPRESA TESTE", 150) + P("SAO PAULO", 100) + "0000"),
                V4(2, '5', d.AddMinutes(1), "I" + "012345678901" + P("MARIA", 52) + P("", 19)),
                V4(3, '3', d.AddHours(1), "012345678901" + "1A2B"),
                V4(4, '3', d.AddHours(2), "012345678901" + "3C4D") };
        return new[] {
            Old(1, '2', d, "1" + "12345678000199" + "000000000000" + P("EMPRESA TESTE", 150) + P("SAO PAULO", 100)),
            Old(2, '5', d.AddMinutes(1), "I" + "012345678901" + P("MARIA", 52)),
            Old(3, '3', d.AddHours(1), "012345678901"),
            Old(4, '3', d.AddHours(2), "012345678901") };
    }

    string Relogio(string ip, string serial, string layout, IEnumerable<string> linhas)
    {
        // The folder is named by the IP, the same IP Cadastrar stores for the device row.
        string dir = Path.Combine(m_Devices, ip);
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "equipamento.conf"),
            new[] { "serial=" + serial, "modelo=REP iDX", "layout=" + layout, "tipo_doc=1", "doc=12345678000199", "razao_social=EMPRESA TESTE" });
        // Every line, the last included, ends in CRLF, and the text is written in code page 1252,
        // as the tests read it back.
        File.WriteAllText(Path.Combine(dir, "afd.txt"), string.Concat(linhas.Select(l => l + "\r\n")), Encoding.GetEncoding(1252));
        return dir;
    }

    static int Cadastrar(string nome, int modelo, string ip, string serial)
    {
        // The name and serial go straight into the SQL text, so they must not contain quotes.
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,SERIALNUM) VALUES ('"
            + nome + "'," + modelo + ",'TCP/IP','" + ip + "',115200,1,0,1818,'" + serial + "')");
        // The code is looked up by name, so names must be unique in a test; the emptied table
        // ensures that.
        return BriledexUtil.CodEquipamento(nome);
    }

    internal static int Count(string sql)
    {
        // Reads the first column of the first row, so it also serves single-value queries such as
        // LAST_NSR; an empty result throws.
        return Convert.ToInt32(BaseDados.ExecuteDataTable(sql).Rows[0][0]);
    }

    static string Linhas(string sql)
    {
        // One line per row, columns joined by "|" and DBNull shown as NULL, so two snapshots can
        // be compared as strings.
        return string.Join("\n", BaseDados.ExecuteDataTable(sql).Rows.Cast<DataRow>()
            .Select(r => string.Join("|", r.ItemArray.Select(v => v == DBNull.Value ? "NULL" : Convert.ToString(v)))));
    }

    internal static object Call(object o, string metodo, params object[] args)
    {
        // Only non-public instance methods are found; for any other name GetMethod returns null
        // and the Invoke call throws NullReferenceException.
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    internal static T Campo<T>(object o, string nome)
    {
        // The cast must match the field's type, or InvalidCastException is thrown.
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary> frmLoadAfd as the user runs it: file name, "Importar", wait for the worker. </summary>
    internal static bool Importar(string arquivo)
    {
        frmLoadAfd f = new frmLoadAfd();
        // Shown first so the form's controls exist before the handler runs.
        f.Show();
        Campo<TextBox>(f, "txtFileName").Text = arquivo;
        Call(f, "btnImport_Click", null, EventArgs.Empty);
        DateTime limite = DateTime.Now.AddSeconds(60);
        // Pumps messages until the cancel button no longer reads "Cancelar" or 60 seconds pass; on
        // timeout Baixou is read anyway.
        while (Campo<Button>(f, "btnCancel").Text == "Cancelar" && DateTime.Now < limite)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        // Read before Close and Dispose.
        bool baixou = f.Baixou;
        f.Close();
        f.Dispose();
        return baixou;
    }

    static void ConfigAfd(string pasta, string nome)
    {
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_afd.pasta", pasta);
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_afd.nome_arquivo", nome);
        // With this set to true the export marks the rows it writes, which BaixarNovos checks
        // through GERADO_ARQUIVO.
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_afd.nao_incluir_exportados", true);
    }

    const string Colunas = "SELECT NSR,TIPO_REG,DATA,TIMEZONE,CAMPO_0,CAMPO_1,CAMPO_2,CAMPO_3,CAMPO_4,CAMPO_5,CAMPO_6 FROM APONTAMENTOS ORDER BY NSR";

    // ---- jobs

    [Fact]
    public void ConfiguracoesAfd_SalvaPastaModeloENaoIncluirExportados()
    {
        using (frmConfigAfd f = new frmConfigAfd())
        {
            f.Show();
            Campo<TextBox>(f, "txtPasta").Text = m_Saida;
            Campo<TextBox>(f, "txtNomeArquivo").Text = "AFD_<e>_<dd><MM><yyyy>.txt";
            // Unchecked so the saved value differs from the true that ConfigAfd leaves in the
            // global config.
            Campo<CheckBox>(f, "chkNaoIncluirExportados").Checked = false;
            Call(f, "btnOk_Click", null, EventArgs.Empty);
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
        // The form saves into gerenciador.conf in the database folder, with the template quoted.
        string conf = File.ReadAllText(Path.Combine(m_Db.Folder, "gerenciador.conf"));
        Assert.Contains("apontamentos.padrao_afd.nome_arquivo=\"AFD_<e>_<dd><MM><yyyy>.txt\"", conf);
        Assert.Contains(m_Saida, conf);
        // Starts true, so a false afterwards can only come from the stored value.
        bool naoIncluir = true;
        Assert.True(CidConfig.Global.TryGetBool("apontamentos.padrao_afd.nao_incluir_exportados", ref naoIncluir));
        Assert.False(naoIncluir);
    }

    [Fact]
    public void BaixarApontamentos_DoisRegistrosDepoisUmNovo()
    {
        DateTime d = new DateTime(2024, 3, 14, 8, 0, 0);
        // Skip(2) leaves only the two punches, NSR 3 and 4, so the first download stores two type
        // 3 rows.
        string dir = Relogio("127.0.0.11", "00014001960000001", "1510", Registros(false, d).Skip(2));
        int cod = Cadastrar("Portaria", 22, "127.0.0.11", "00014001960000001");

        int s, e;
        string log;
        Assert.True(BriledexUtil.BaixarApontamentos(null, new[] { cod }, out s, out e, out log, false));
        Assert.Equal(2, Count("SELECT COUNT(*) FROM APONTAMENTOS WHERE TIPO_REG=3"));

        // Adds NSR 5 for a second employee; the next download must pick up only this line, giving
        // 3 rows, LAST_NSR 5 and "1 registro novo" in the log.
        File.AppendAllText(Path.Combine(dir, "afd.txt"), Old(5, '3', d.AddHours(3), "012345678902") + "\r\n");
        Assert.True(BriledexUtil.BaixarApontamentos(null, new[] { cod }, out s, out e, out log, false));
        Assert.Equal(3, Count("SELECT COUNT(*) FROM APONTAMENTOS"));
        Assert.Contains("1 registro novo", log);
        Assert.Equal(5, Count("SELECT LAST_NSR FROM EQUIPAMENTOS WHERE CODIGO=" + cod));
        Assert.Equal("012345678902", BaseDados.ExecuteDataTable("SELECT CAMPO_1 FROM APONTAMENTOS WHERE NSR=5").Rows[0][0]);
    }

    [Fact]
    public void BaixarApontamentos_RelogioForaDoArFalhaComLog()
    {
        // No folder exists for this IP, so the download fails and counts one error in e.
        int cod = Cadastrar("Sem relogio", 22, "127.0.0.99", "00014001960000099");
        int s, e;
        string log;
        Assert.False(BriledexUtil.BaixarApontamentos(null, new[] { cod }, out s, out e, out log, false));
        Assert.Equal(1, e);
        Assert.Contains("Sem relogio: não foi possível conectar", log);
    }

    [Fact]
    public void BaixarNovos_GravaAfdComNomeDoModeloEMarcaExportados()
    {
        DateTime d = new DateTime(2024, 3, 14, 8, 0, 0);
        Relogio("127.0.0.12", "00014001960000002", "1510", Registros(false, d));
        int cod = Cadastrar("Recepcao", 22, "127.0.0.12", "00014001960000002");
        // With this template the file becomes AFD_Recepcao_00014001960000002_<current year>.txt,
        // the year taken from DateTime.Now, not from the punches.
        ConfigAfd(m_Saida, "AFD_<e>_<sn>_<yyyy>.txt");

        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
            Call(s_Principal, "BaixarEGravarAFDs", new[] { cod }, false);

        string arquivo = Path.Combine(m_Saida, "AFD_Recepcao_00014001960000002_" + DateTime.Now.Year + ".txt");
        Assert.True(File.Exists(arquivo));
        string[] afd = File.ReadAllLines(arquivo, Encoding.GetEncoding(1252));
        // Header, the four records and a trailer make 6 lines; the header is expected to be 232
        // characters.
        Assert.Equal(6, afd.Length);
        Assert.Equal(232, afd[0].Length);
        Assert.Equal(Old(3, '3', d.AddHours(1), "012345678901"), afd[3]);
        // The non-zero counts in the trailer match Registros: one type 2, two type 3 and one type
        // 5 record.
        Assert.Equal("999999999" + "000000001" + "000000002" + "000000000" + "000000001" + "9", afd[5]);
        // Every stored row is marked exported after the file is written.
        Assert.Equal(0, Count("SELECT COUNT(*) FROM APONTAMENTOS WHERE GERADO_ARQUIVO=0"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ExportAfd_RecarregadoPeloFrmLoadAfdDaOsMesmosRegistros(bool v4)
    {
        // The v4 case uses its own serial, layout and model code so the clock yields the V4 lines.
        string serial = v4 ? "00014008880000003" : "00014001960000003";
        Relogio("127.0.0.13", serial, v4 ? "671" : "1510", Registros(v4, new DateTime(2024, 3, 14, 8, 0, 0)));
        int cod = Cadastrar("Galpao", v4 ? 28 : 22, "127.0.0.13", serial);
        int s, e;
        string log;
        Assert.True(BriledexUtil.BaixarApontamentos(null, new[] { cod }, out s, out e, out log, false));
        string antes = Linhas(Colunas);

        string arquivo = Path.Combine(m_Saida, "galpao.txt");
        Assert.True(Equipamento.GetByCod(cod).ExportAfd(arquivo, -1, false));
        // The header length tells the two layouts apart: 302 characters for V4, 232 for the old
        // one.
        Assert.Equal(v4 ? 302 : 232, File.ReadAllLines(arquivo)[0].Length);

        // Emptying the table first makes the comparison below prove the file alone rebuilds every
        // stored column.
        BaseDados.ExecuteNonQuery("DELETE FROM APONTAMENTOS");
        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
        {
            Assert.True(Importar(arquivo));
            Assert.Empty(dialogs.Seen);     // no error log: every line and the trailer counts check
        }
        Assert.Equal(antes, Linhas(Colunas));
    }

    [Fact]
    public void BaixarAfdCompleto_GravaOAfdDoRelogio()
    {
        DateTime d = new DateTime(2024, 3, 14, 8, 0, 0);
        Relogio("127.0.0.14", "00014001960000004", "1510", Registros(false, d));
        int cod = Cadastrar("Doca", 22, "127.0.0.14", "00014001960000004");
        ConfigAfd(m_Saida, "<e>_completo.txt");

        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
            Call(s_Principal, "BaixarEGravarAFDs", new[] { cod }, true);

        // "<e>_completo.txt" with device name Doca gives Doca_completo.txt.
        string[] afd = File.ReadAllLines(Path.Combine(m_Saida, "Doca_completo.txt"), Encoding.GetEncoding(1252));
        Assert.Equal(6, afd.Length);
        Assert.Contains("00014001960000004", afd[0]);
        // The records between header and trailer are the clock's lines unchanged.
        Assert.Equal(Registros(false, d), afd.Skip(1).Take(4).ToArray());
        // The full download writes the file without storing any punch.
        Assert.Equal(0, Count("SELECT COUNT(*) FROM APONTAMENTOS"));
    }

    [Fact]
    public void ExportarPeriodo_SoOsRegistrosDoPeriodoSemMarcar()
    {
        DateTime d = new DateTime(2024, 3, 14, 8, 0, 0);
        // Three punches one day apart, NSR 1 to 3.
        Relogio("127.0.0.15", "00014001960000005", "1510", new[] {
            Old(1, '3', d, "012345678901"), Old(2, '3', d.AddDays(1), "012345678901"), Old(3, '3', d.AddDays(2), "012345678901") });
        int cod = Cadastrar("Patio", 22, "127.0.0.15", "00014001960000005");
        int s, e;
        string log;
        BriledexUtil.BaixarApontamentos(null, new[] { cod }, out s, out e, out log, false);

        string arquivo = Path.Combine(m_Saida, "periodo.txt");
        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
        using (frmExportAfd f = new frmExportAfd(false))
        {
            f.SelectDev(cod);
            f.Show();
            Campo<CheckBox>(f, "chkPeriodo").Checked = true;
            // Start and end are the same day, holding only NSR 2, so the file is header, that
            // record and trailer.
            Campo<DateTimePicker>(f, "dtpInicio").Value = d.Date.AddDays(1);
            Campo<DateTimePicker>(f, "dtpFim").Value = d.Date.AddDays(1);
            Campo<TextBox>(f, "txtArquivo").Text = arquivo;
            Call(f, "btnExportar_Click", null, EventArgs.Empty);
            Assert.Contains(dialogs.Seen, x => x.Contains("AFD exportado"));
        }
        string[] afd = File.ReadAllLines(arquivo);
        Assert.Equal(3, afd.Length);
        Assert.Equal(Old(2, '3', d.AddDays(1), "012345678901"), afd[1]);
        // A period export leaves all three rows unmarked.
        Assert.Equal(3, Count("SELECT COUNT(*) FROM APONTAMENTOS WHERE GERADO_ARQUIVO=0"));
    }

    [Fact]
    public void FormatoPreferido_SalvoEOBotaoSegueOFormato()
    {
        // Blank TXT format and AFD settings, so each press of tbtnTxtEquip shows a message naming
        // the settings it needs.
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.formato", "");
        ConfigAfd("", "");
        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.No))
        {
            Call(s_Principal, "mnuPrefTxt_Click", null, EventArgs.Empty);
            Assert.Contains("apontamentos.padrao=\"TXT\"", File.ReadAllText(Path.Combine(m_Db.Folder, "gerenciador.conf")));
            Call(s_Principal, "tbtnTxtEquip_Click", null, EventArgs.Empty);
            Assert.Contains(dialogs.Seen, x => x.Contains("formato do arquivo de bilhetagem"));

            dialogs.Seen.Clear();
            Call(s_Principal, "mnuPrefAfd_Click", null, EventArgs.Empty);
            // Choosing AFD also changes the download menu caption.
            Assert.Equal("Baixar apontamentos --> AFD's", Campo<ToolStripMenuItem>(s_Principal, "mnuDevDownload").Text);
            Call(s_Principal, "tbtnTxtEquip_Click", null, EventArgs.Empty);
            Assert.Contains(dialogs.Seen, x => x.Contains("opções de geração do AFD"));
        }
    }
}
