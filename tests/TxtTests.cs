// Issue 10: punches to TXT files (layout editor and configuration, download then TXT, the refusals,
// GravarTXT of a table) and loading an AFD file with frmLoadAfd in each of its three layouts.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Gerenciador.Tests;
using SeldaDor;
using Xunit;

/// <summary>
/// The constructor runs before every fact, so each fact starts with an empty USUARIOS table and the
/// folders AfdTests.Preparar hands back.
/// </summary>
[Collection(TestDb.Collection)]
public class TxtTests : IClassFixture<TestDb>, IDisposable
{
    /// <summary>
    /// Holds the main window shared through TestDb.JanelaPrincipal and is reassigned in every
    /// constructor. It is static only so that the static helpers could reach it.
    /// </summary>
    static Principal s_Principal;
    readonly TestDb m_Db;
    readonly string m_Devices;
    readonly string m_Saida;

    public TxtTests(TestDb db)
    {
        m_Db = db;
        AfdTests.Preparar(db, out m_Devices, out m_Saida);
        BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS");
        s_Principal = TestDb.JanelaPrincipal;
    }

    public void Dispose()
    {
        // Clearing BRILEDEX_DEVICES keeps the simulated device folder from reaching the classes
        // that run after this one.
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
    }

    static void Usuario(int id, string nome, string pis)
    {
        // MATRICULA is 1000 plus the id, so id 1 gives 1001 and id 2 gives 1002. The expected TXT
        // lines below check those values.
        BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS (ID,NOME,PRIVILEGIO,MATRICULA,PIS) VALUES (" + id + ",'" + nome + "',0," + (1000 + id) + ",'" + pis + "')");
    }

    /// <summary>
    /// Sets the three padrao_txt keys without calling SaveConfig. Each TrySetNodeValue result is
    /// ignored, and sobrescrever is passed as a bool to match its type in the default.
    /// </summary>
    static void ConfigTxt(string formato, string caminho, bool sobrescrever)
    {
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.formato", formato);
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.caminho", caminho);
        CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.sobrescrever", sobrescrever);
    }

    [Fact]
    public void ConfiguracoesTxt_LayoutDoFormatoDestinoESobrescreverSalvos()
    {
        string arquivo = Path.Combine(m_Saida, "ponto.txt");
        // The handler answers the layout dialog opened by btnChangeLayout_Click: it types the
        // layout into txtFormato and clicks that dialog's OK, so txtLayout must receive the typed
        // text.
        using (ModalDialogs dialogs = new ModalDialogs((f, texto) =>
        {
            // Formato: the user types the layout and presses OK.
            AfdTests.Campo<TextBox>(f, "txtFormato").Text = "<pis> <dd><MM><yyyy><HH><mm>";
            AfdTests.Campo<Button>(f, "btnOk").PerformClick();
            return DialogResult.OK;
        }))
        using (frmConfigTxt frm = new frmConfigTxt())
        {
            frm.Show();
            AfdTests.Call(frm, "btnChangeLayout_Click", null, EventArgs.Empty);
            Assert.Equal("<pis> <dd><MM><yyyy><HH><mm>", AfdTests.Campo<TextBox>(frm, "txtLayout").Text);
            AfdTests.Campo<TextBox>(frm, "txtFilename").Text = arquivo;
            AfdTests.Campo<RadioButton>(frm, "radOverwrite").Checked = true;
            // The assertions read gerenciador.conf from disk, so btnOk_Click must both set the
            // keys and save the file.
            AfdTests.Call(frm, "btnOk_Click", null, EventArgs.Empty);
        }
        string conf = File.ReadAllText(Path.Combine(m_Db.Folder, "gerenciador.conf"));
        Assert.Contains("apontamentos.padrao_txt.formato=\"<pis> <dd><MM><yyyy><HH><mm>\"", conf);
        Assert.Contains("apontamentos.padrao_txt.caminho=\"" + arquivo + "\"", conf);
        bool sobrescrever = false;
        // sobrescrever is read back through the config, so only its value is checked, not how it
        // is spelled in the file.
        Assert.True(CidConfig.Global.TryGetBool("apontamentos.padrao_txt.sobrescrever", ref sobrescrever));
        Assert.True(sobrescrever);
    }

    [Fact]
    public void BaixarDeEquipamentos_GravaOsNovosNoLayoutEMarca()
    {
        DateTime d = new DateTime(2024, 3, 14, 8, 5, 0);
        // Each simulated clock is a folder under m_Devices named by its IP. equipamento.conf gives
        // its serial, model and layout, and afd.txt holds the punches built by AfdTests.Old.
        string dir = Path.Combine(m_Devices, "127.0.0.21");
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "equipamento.conf"), new[] { "serial=00014001960000021", "modelo=REP iDX", "layout=1510" });
        File.WriteAllText(Path.Combine(dir, "afd.txt"),
            AfdTests.Old(1, '3', d, "012345678901") + "\r\n" + AfdTests.Old(2, '3', d.AddHours(4), "012345678902") + "\r\n");
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,SERIALNUM) VALUES ('Entrada',22,'TCP/IP','127.0.0.21',115200,1,0,1818,'00014001960000021')");
        // a device with its own TXT (Equipamentos > Editar > Opções)
        string especial = Path.Combine(m_Saida, "saida.txt");
        dir = Path.Combine(m_Devices, "127.0.0.22");
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "equipamento.conf"), new[] { "serial=00014001960000022", "modelo=REP iDX", "layout=1510" });
        File.WriteAllText(Path.Combine(dir, "afd.txt"), AfdTests.Old(1, '3', d, "012345678902") + "\r\n");
        // TXT_SPECIAL=1, with its own layout and destination, sends this clock's punch to
        // saida.txt. ponto.txt therefore holds only Entrada's lines.
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,SERIALNUM,TXT_SPECIAL,TXT_LAYOUT,TXT_DESTINO) " +
            "VALUES ('Saida',22,'TCP/IP','127.0.0.22',115200,1,0,1818,'00014001960000022',1,'<nsr>-<pis>','" + especial + "')");
        Usuario(1, "MARIA", "12345678901");
        Usuario(2, "JOSE", "12345678902");
        string arquivo = Path.Combine(m_Saida, "ponto.txt");
        // With sobrescrever false, the second run below must leave the file exactly as the first
        // run wrote it.
        ConfigTxt("<pis>;<dd>/<MM>/<yyyy> <HH>:<mm>;<matricula>;<nome>;<e>", arquivo, false);

        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
            AfdTests.Call(s_Principal, "BaixarEGravarTxt", new object[] { null });

        // Worked through the layout: PIS 012345678901 punching on 14/03/2024 at 08:05 becomes that
        // PIS, the date and time, matricula 1001, MARIA and the clock name Entrada. The second
        // punch, four hours later, shows 12:05.
        string[] esperado = { "012345678901;14/03/2024 08:05;1001;MARIA;Entrada", "012345678902;14/03/2024 12:05;1002;JOSE;Entrada" };
        Assert.Equal(esperado, File.ReadAllLines(arquivo, Encoding.GetEncoding(1252)));
        // <nsr> is zero-padded to nine digits, so NSR 1 gives 000000001, followed by the literal
        // '-' and the PIS.
        Assert.Equal(new[] { "000000001-012345678902" }, File.ReadAllLines(especial));
        // Three punches are marked once written: two from Entrada and one from Saida.
        Assert.Equal(3, AfdTests.Count("SELECT COUNT(*) FROM APONTAMENTOS WHERE GERADO_ARQUIVO=1"));

        // A second run finds nothing new: the file stays as it is.
        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
            AfdTests.Call(s_Principal, "BaixarEGravarTxt", new object[] { null });
        Assert.Equal(esperado, File.ReadAllLines(arquivo, Encoding.GetEncoding(1252)));
    }

    [Fact]
    public void BaixarDeEquipamentos_RecusaPisRepetidoEConfiguracaoIncompleta()
    {
        string arquivo = Path.Combine(m_Saida, "recusa.txt");
        // Two users sharing one PIS must be refused before anything is written. Later an empty
        // formato must be refused as incomplete, and the file must never appear.
        ConfigTxt("<pis>", arquivo, false);
        Usuario(1, "MARIA", "12345678901");
        Usuario(2, "MARIA 2", "12345678901");
        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
        {
            AfdTests.Call(s_Principal, "BaixarEGravarTxt", new object[] { null });
            Assert.Contains(dialogs.Seen, x => x.Contains("PIS repetidos"));

            BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS WHERE ID=2");
            ConfigTxt("", arquivo, false);
            // Seen is cleared so that the second message can only come from the second call.
            dialogs.Seen.Clear();
            AfdTests.Call(s_Principal, "BaixarEGravarTxt", new object[] { null });
            Assert.Contains(dialogs.Seen, x => x.Contains("Configuração incompleta"));
        }
        Assert.False(File.Exists(arquivo));
    }

    [Fact]
    public void GravarTXT_TabelaSobrescreveETextoForaDosCamposFica()
    {
        // The column names feed the layout tags: <nsr> reads NSR, <dep> reads NOMEDEP and <ss>
        // reads the seconds of DATA, so 7, RH and 5 seconds give 000000007|RH|05.
        DataTable data = new DataTable();
        data.Columns.Add("NSR", typeof(int));
        data.Columns.Add("DATA", typeof(DateTime));
        data.Columns.Add("PIS", typeof(string));
        data.Columns.Add("NOMEDEP", typeof(string));
        data.Rows.Add(7, new DateTime(2024, 1, 2, 3, 4, 5), "012345678901", "RH");
        string arquivo = Path.Combine(m_Saida, "avancado.txt");
        // The old line must be gone afterwards, so with these arguments GravarTXT replaces the
        // file. An unknown tag such as <xyz> and a lone '<' stay as literal text.
        File.WriteAllText(arquivo, "antigo\r\n");

        Assert.True(BriledexUtil.GravarTXT(null, data, "<nsr>|<dep>|<ss>|<xyz>|<", arquivo, false, false));
        Assert.Equal(new[] { "000000007|RH|05|<xyz>|<" }, File.ReadAllLines(arquivo));
    }

    [Theory]
    [InlineData(232)]
    [InlineData(236)]
    [InlineData(302)]
    public void CarregarAfd_CadaLayoutGravaOsRegistrosEUmSerialNovoCriaOEquipamento(int cabecalho)
    {
        // cabecalho picks one of three layouts: 302 sets v4, 236 sets v3 and 232 sets neither. The
        // header, punches and trailer below are built to match.
        bool v4 = cabecalho == 302, v3 = cabecalho == 236;
        DateTime d = new DateTime(2024, 3, 14, 8, 0, 0);
        string serial = "00014001960000031";
        // The header body is '1', the employer digits, a zero field of 14 digits in v4 or 12
        // otherwise, the name padded to 150 by AfdTests.P, and then the serial the import looks
        // up.
        string empresa = "1" + "12345678000199" + (v4 ? "00000000000000" : "000000000000") + AfdTests.P("EMPRESA TESTE", 150) + serial;
        string[] linhas;
        if (v4)
            linhas = new[] {
                "0000000001" + empresa + "2024-03-14" + "2024-03-14" + "2024-03-14T09:00:00-0300" + AfdTests.P("003", 52),
                AfdTests.V4(1, '3', d, "012345678901" + "1A2B"),
                AfdTests.V4(2, '7', d.AddHours(1), "012345678901" + AfdTests.P("", 91)),
                "999999999" + "000000000" + "000000001" + "000000000" + "000000000" + "000000000" + "000000001" + "9" };
        else
            linhas = new[] {
                "0000000001" + empresa + "14032024" + "14032024" + "140320240900" + (v3 ? "0000" : ""),
                AfdTests.Old(1, '3', d, "012345678901" + (v3 ? "1A2B" : "")),
                AfdTests.Old(2, '3', d.AddHours(1), "012345678902" + (v3 ? "3C4D" : "")),
                "999999999" + "000000000" + "000000002" + "000000000" + "000000000" + (v3 ? "0000000009" : "9") };
        string arquivo = Path.Combine(m_Saida, "afd_" + cabecalho + ".txt");
        // Written in code page 1252, with CRLF after every line including the trailer.
        File.WriteAllText(arquivo, string.Concat(linhas.Select(l => l + "\r\n")), Encoding.GetEncoding(1252));
        // a write-protected file, as on a locked pen drive (immutable too: root writes read-only files)
        File.SetAttributes(arquivo, FileAttributes.ReadOnly);
        System.Diagnostics.Process.Start("chattr", "+i \"" + arquivo + "\"").WaitForExit();
        try
        {
            // Yes answers the new-equipment question, so the import creates a clock named 'Novo
            // REP' for the unknown serial.
            using (ModalDialogs dialogs = new ModalDialogs(DialogResult.Yes))
            {
                Assert.True(AfdTests.Importar(arquivo));
                Assert.Contains(dialogs.Seen, x => x.Contains("Equipamento novo"));
                Assert.Contains(dialogs.Seen, x => x.Contains("Equipamento criado como 'Novo REP'"));
                Assert.DoesNotContain(dialogs.Seen, x => x.StartsWith("frmErrorLogReporter"));
            }
        }
        finally
        {
            // The immutable flag is removed in finally, because such a file cannot be deleted.
            // This way the folder can still be cleaned after a failed assertion.
            System.Diagnostics.Process.Start("chattr", "-i \"" + arquivo + "\"").WaitForExit();
        }
        // The created clock's MODELNO depends on the layout, 27 for v4 and 22 otherwise.
        // AfdTests.Count returns the first cell of the query.
        Assert.Equal(v4 ? 27 : 22, AfdTests.Count("SELECT MODELNO FROM EQUIPAMENTOS WHERE NOME='Novo REP' AND SERIALNUM='" + serial + "'"));
        Assert.Equal(2, AfdTests.Count("SELECT COUNT(*) FROM APONTAMENTOS"));
        DataRow primeiro = BaseDados.ExecuteDataTable("SELECT DATA,TIMEZONE,CAMPO_1 FROM APONTAMENTOS WHERE NSR=1").Rows[0];
        Assert.Equal(d, Convert.ToDateTime(primeiro["DATA"]));
        // Only v4 fills TIMEZONE, with -180 for this punch. The older layouts leave it null.
        Assert.Equal(v4 ? (object)(-180) : DBNull.Value, primeiro["TIMEZONE"]);
        // CAMPO_1 holds the PIS alone, without the four characters that v3 and v4 append after it.
        Assert.Equal("012345678901", primeiro["CAMPO_1"]);
    }
}
