// Issue 13: Secullum integration: /f (fun_sai.txt), /i (Users filtered), frmImportPonto4,
// frmSecullumDadosIntegracao, frmSecullumDadosAcesso.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Gerenciador.Tests;
using GerenciadorOrientado.Business;
using SeldaDor;
using Xunit;

[Collection(TestDb.Collection)]
public class SecullumTests : IClassFixture<TestDb>, IDisposable
{
    readonly string m_Temp;
    /// <summary>
    /// fun_sai.txt sits next to the executable, and Dispose deletes it after each test.
    /// </summary>
    readonly string m_FunSai = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "fun_sai.txt");

    public SecullumTests(TestDb db)
    {
        m_Temp = Path.Combine(db.Folder, "secullum_" + Guid.NewGuid().ToString("N"));
        // A fresh GUID-named folder per test instance holds the files other than fun_sai.txt.
        Directory.CreateDirectory(m_Temp);
        // Rows that refer to users and terminals are emptied before the users and terminals
        // themselves.
        foreach (string t in new[] { "USEREQUIP", "DIGITAIS", "USUARIOS", "EQUIPAMENTOS" })
            BaseDados.ExecuteNonQuery("DELETE FROM " + t);
        Principal.Manager.Login("admin", "admin", true);
    }

    public void Dispose()
    {
        // File.Delete does not throw when the file is absent, so tests that never write it also
        // clean up.
        File.Delete(m_FunSai);
        try { Directory.Delete(m_Temp, true); } catch { }
    }

    /// <summary> One line of the fixed-width employee file: id [0,20), name [24,74), registration [74,94), status [95]. </summary>
    static string Linha(long id, string nome, long matricula, string status = "")
    {
        // Example: Linha(1, "Ana Souza", 12345678900) gives nineteen zeros and a 1, four spaces,
        // the name padded to 50, "12345678900" padded to 20, one space and an empty status.
        // PadRight does not cut, so a name over 50 characters would shift the later fields.
        return id.ToString().PadLeft(20, '0') + "    " + nome.PadRight(50) + matricula.ToString().PadRight(20) + " " + status;
    }

    static void Escreve(string arquivo, params string[] linhas)
    {
        // Code page 1252 writes accented names at one byte per character.
        File.WriteAllLines(arquivo, linhas, Encoding.GetEncoding(1252));
    }

    static int Equipamento(string nome)
    {
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP) VALUES ('" + nome + "',21,'TCP/IP','127.0.0.9',115200,1,0,1818)");
        // The code is read back as MAX(CODIGO), so this relies on each new terminal getting a
        // higher code than those before it.
        return Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT MAX(CODIGO) FROM EQUIPAMENTOS").Rows[0][0]);
    }

    static string Usuarios()
    {
        // Rows become id|name|PIS|registration, trimmed and joined by ";" in IDSECULLUM order. An
        // empty table gives "".
        return string.Join(";", BaseDados.ExecuteDataTable("SELECT IDSECULLUM,NOME,PIS,MATRICULA FROM USUARIOS ORDER BY IDSECULLUM").Rows.Cast<DataRow>()
            .Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v).Trim()))));
    }

    static object Call(object o, string metodo, params object[] args)
    {
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static T Campo<T>(object o, string nome)
    {
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    // ---- 1. /f

    [Fact]
    public void BaixarFuncionarios_CriaAtualizaERemoveEAbreASincronizacao()
    {
        Equipamento("REP1");
        Escreve(m_FunSai, Linha(1, "Ana Souza", 12345678900), Linha(2, "Beto Lima", 11111111111), Linha(3, "Caio Reis", 22222222222));
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            // Constructing the form runs the whole import, and the form is disposed at once. The
            // only dialog raised must be the synchronization screen.
            new frmSecullumBaixarFuncionarios().Dispose();
            Assert.Equal(new[] { "frmSincronizarEquips" }, d.Seen.Select(s => s.Split('|')[0]));
        }
        // Each employee gets its id as IDSECULLUM and the file's number as both PIS and
        // registration.
        Assert.Equal("1|Ana Souza|12345678900|12345678900;2|Beto Lima|11111111111|11111111111;3|Caio Reis|22222222222|22222222222", Usuarios());

        // second run: Ana renamed, Caio marked E
        Escreve(m_FunSai, Linha(1, "Ana Souza Dias", 12345678900), Linha(2, "Beto Lima", 11111111111), Linha(3, "Caio Reis", 22222222222, "E"));
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            new frmSecullumBaixarFuncionarios().Dispose();
            Assert.Equal(new[] { "frmSincronizarEquips" }, d.Seen.Select(s => s.Split('|')[0]));
        }
        // Ana's new name replaces the old one, and Caio, with status E, is removed.
        Assert.Equal("1|Ana Souza Dias|12345678900|12345678900;2|Beto Lima|11111111111|11111111111", Usuarios());
    }

    [Fact]
    public void BaixarFuncionarios_SemEquipamentoOuComMatriculaInvalidaAvisa()
    {
        Escreve(m_FunSai, Linha(1, "Ana Souza", 12345678900));
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            new frmSecullumBaixarFuncionarios().Dispose();
            // With no terminal configured, the import warns and stores nobody.
            Assert.Contains(d.Seen, s => s.Contains("configurar os equipamentos"));
        }
        Assert.Equal("", Usuarios());

        Equipamento("REP1");
        // The second line keeps the first 74 characters (id and name) and puts "abc" in the
        // registration field.
        Escreve(m_FunSai, Linha(1, "Ana Souza", 12345678900), Linha(2, "Beto", 0).Substring(0, 74) + "abc".PadRight(21));
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            new frmSecullumBaixarFuncionarios().Dispose();
            // One bad line is enough to skip the synchronization screen, while the valid line is
            // still imported.
            Assert.DoesNotContain(d.Seen, s => s.StartsWith("frmSincronizarEquips"));
        }
        Assert.Equal("1|Ana Souza|12345678900|12345678900", Usuarios());
    }

    // ---- 2. /i

    [Fact]
    public void ComandoI_ListaSoOsFuncionariosDoSecullum()
    {
        // Only the second user has an IdSecullum, so the filter must keep it and drop the local
        // one.
        new Usuario { PIN = 1, Nome = "Local", PIS = 12345678900, Matricula = 12345678900 }.Save();
        new Usuario { PIN = 2, Nome = "Secullum", PIS = 11111111111, Matricula = 11111111111, IdSecullum = "9" }.Save();

        Users us = new Users();
        us.SetFiltroSecullum();
        // The filter is set first, and then Load and Shown are invoked by hand without showing the
        // form.
        Call(us, "Users_Load", us, EventArgs.Empty);
        Call(us, "Users_Shown", us, EventArgs.Empty);
        DataGridView dgv = Campo<DataGridView>(us, "dgv1");
        Assert.Equal(new[] { "Secullum" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NOME"].Value.ToString()));
        us.Dispose();
    }

    // ---- 3. frmImportPonto4

    [Fact]
    public void ImportPonto4_ImportaOArquivoEscolhidoERegistraNoLog()
    {
        string arquivo = Path.Combine(m_Temp, "funcionarios.txt");
        Escreve(arquivo, Linha(10, "Dora Alves", 12345678900), Linha(11, "Ivo", 0).Substring(0, 74) + "x".PadRight(21), Linha(12, "Eva Rocha", 11111111111));
        // The log count is taken beforehand, so rows left by other tests do not matter. CONTAINING
        // is Firebird's substring match.
        int logs = Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM LOG WHERE DESCRI CONTAINING 'Secullum 4'").Rows[0][0]);

        frmImportPonto4 f = new frmImportPonto4();
        string resultado = f.Importar(arquivo);
        f.Dispose();

        // The summary leads the result, and each rejected line follows with its number, as in
        // "Linha 2:".
        Assert.StartsWith("2 funcionário(s) importado(s), 0 removido(s).", resultado);
        Assert.Contains("Linha 2:", resultado);
        Assert.Equal("10|Dora Alves|12345678900|12345678900;12|Eva Rocha|11111111111|11111111111", Usuarios());
        // This import adds exactly one log row mentioning Secullum 4.
        Assert.Equal(logs + 1, Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM LOG WHERE DESCRI CONTAINING 'Secullum 4'").Rows[0][0]));
    }

    // ---- 4. frmSecullumDadosIntegracao

    [Fact]
    public void DadosIntegracao_GravaAIntegracaoPorEquipamento()
    {
        int rep1 = Equipamento("REP1");
        int rep2 = Equipamento("REP2");

        frmSecullumDadosIntegracao f = new frmSecullumDadosIntegracao();
        DataGridView dgv = Campo<DataGridView>(f, "dgvEquipamentos");
        // Column 0 holds the terminal code, column 3 the integration checkbox and column 4 the NSR
        // typed as text.
        DataGridViewRow linha1 = dgv.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells[0].Value) == rep1);
        linha1.Cells[3].Value = true;
        linha1.Cells[4].Value = "15";
        // Salvar returns true when every row is valid and written.
        Assert.True((bool)Call(f, "Salvar"));
        f.Dispose();

        DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO,ISSECULLUM,LAST_NSR_SECULLUM FROM EQUIPAMENTOS ORDER BY CODIGO");
        // The unchanged rep2 keeps ISSECULLUM 0 and NSR 0.
        Assert.Equal(new[] { rep1 + "|1|15", rep2 + "|0|0" }, dt.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1].ToString().Trim() + "|" + r[2]));

        // reopened, the screen shows what was stored; an invalid NSR is refused and nothing changes
        f = new frmSecullumDadosIntegracao();
        dgv = Campo<DataGridView>(f, "dgvEquipamentos");
        // Row 0 is rep1, shown checked as stored.
        Assert.Equal(true, dgv.Rows[0].Cells[3].Value);
        dgv.Rows[0].Cells[3].Value = false;
        // A negative NSR in any row makes Salvar return false, and the unchecked row 0 is not
        // saved either, so rep1 keeps ISSECULLUM 1.
        dgv.Rows[1].Cells[4].Value = "-1";
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
            Assert.False((bool)Call(f, "Salvar"));
        f.Dispose();
        Assert.Equal("1", BaseDados.ExecuteDataTable("SELECT ISSECULLUM FROM EQUIPAMENTOS WHERE CODIGO=" + rep1).Rows[0][0].ToString());
    }

    // ---- 5. frmSecullumDadosAcesso

    [Fact]
    public void DadosAcesso_AbreOFuncionarioImportado()
    {
        new Usuario { PIN = 1, Nome = "Ana", PIS = 12345678900, Matricula = 12345678900, IdSecullum = "42", Rfid = 196613 }.Save();

        frmSecullumDadosAcesso f = new frmSecullumDadosAcesso(42);
        // The constructor finds the user by IdSecullum 42.
        Assert.Equal("Ana", f.User.Nome);
        // Converting the box text back must give the stored Rfid, so the mask shows the value
        // without loss.
        Assert.Equal(196613U, BriledexUtil.ConvertRfidToRep(Campo<MaskedTextBox>(f, "txtRFID").Text));
        f.Dispose();

        // An unknown IdSecullum throws from the constructor, and ThrowsAny accepts any exception
        // type.
        Exception e = Assert.ThrowsAny<Exception>(() => new frmSecullumDadosAcesso(43));
        Assert.Contains("Funcionário não localizado", e.Message);
    }
}
