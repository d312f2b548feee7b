// Issue 6: local users (Users, frmEditUser, frm_Cadastro_Departamentos): list, add/edit, departments,
// remove (also from a simulated clock), export CSV/TXT/XLS, import, iDAccess export, transmit.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Internal;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Gerenciador.Tests;
using GerenciadorOrientado.Business;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SeldaDor;
using Xunit;

/// <summary>
/// Exercises the local-user screens against a shared test database. Each test seeds rows through
/// BaseDados or NovoUsuario, then opens Users, frmEditUser or frm_Cadastro_Departamentos. It drives
/// their private handlers and controls through Call and Campo, then checks database counts, grid
/// rows, written files, or message texts captured by ModalDialogs. The constructor empties the user
/// tables and logs in as admin before every test, so each test sees only the rows it inserts.
/// Clocks are folders under BRILEDEX_DEVICES. The transmit test runs Program.Main in-process while
/// AppSettingsComChaves supplies the service settings to ConfigurationManager.
/// </summary>
[Collection(TestDb.Collection)]
public class UserTests : IClassFixture<TestDb>, IDisposable
{
    /// <summary>
    /// Scratch folder for this test, given a GUID suffix so every instance gets its own; Dispose
    /// deletes it with its contents.
    /// </summary>
    readonly string m_Temp;

    public UserTests(TestDb db)
    {
        m_Temp = Path.Combine(db.Folder, "users_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Temp);
        // xUnit builds a new instance for every test, so this wipe runs before each one and no
        // test sees another's users, links, templates or equipment.
        foreach (string t in new[] { "USEREQUIP", "USERTIME", "DIGITAIS", "USUARIOS", "EQUIPAMENTOS" })
            BaseDados.ExecuteNonQuery("DELETE FROM " + t);
        // Department 0 is kept, since users default to it (NovoUsuario passes 0) and the
        // departments test asserts it cannot be removed.
        BaseDados.ExecuteNonQuery("DELETE FROM DEPARTAMENTOS WHERE CODDEP <> 0");
        Principal.Manager.Login("admin", "admin", true);
    }

    public void Dispose()
    {
        // Clears the variable that the remove tests point at their clock folder, so later tests
        // run without it.
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
        // Errors while deleting are swallowed so teardown never fails a test.
        try { Directory.Delete(m_Temp, true); } catch { }
    }

    // ---- helpers

    static Usuario NovoUsuario(int pin, string nome, long pis, string idSecullum = "", ulong rfid = 0, int departamento = 0)
    {
        // Matricula is set to the PIS, so two users given the same PIS also share a matricula;
        // asserting Save stops the test right here if the insert fails.
        Usuario u = new Usuario { PIN = pin, Nome = nome, PIS = pis, Matricula = pis, IdSecullum = idSecullum, Rfid = rfid, Departamento = departamento };
        Assert.True(u.Save());
        return u;
    }

    static object Call(object o, string metodo, params object[] args)
    {
        // Looks up a private instance method by name; a wrong name gives a null MethodInfo and a
        // NullReferenceException, and exceptions thrown inside arrive wrapped in
        // TargetInvocationException.
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static T Campo<T>(object o, string nome)
    {
        // Reads a private instance field by name and casts it; this is how the tests reach the
        // forms' controls and dialogs.
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static int Count(string sql)
    {
        // Returns column 0 of row 0, so it serves COUNT queries and single values alike
        // (MAX(CODDEP), CODDEP, PRIVILEGIO); a query with no rows throws.
        return Convert.ToInt32(BaseDados.ExecuteDataTable(sql).Rows[0][0]);
    }

    /// <summary> The Users screen as it is shown: constructor, Load, Shown (first load). </summary>
    static Users TelaUsuarios(bool filtroSecullum = false)
    {
        Users us = new Users();
        if (filtroSecullum)
            us.SetFiltroSecullum();
        // Load then Shown, the order WinForms raises them, so the grid is read only after both
        // have run.
        Call(us, "Users_Load", us, EventArgs.Empty);
        Call(us, "Users_Shown", us, EventArgs.Empty);
        return us;
    }

    static List<string> Nomes(Users us)
    {
        // NOME text of every grid row in display order; callers sort when order is not under test.
        return Campo<DataGridView>(us, "dgv1").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NOME"].Value.ToString()).ToList();
    }

    static void Exportar(Users us, string arquivo)
    {
        // Setting FileName and calling FileOk directly skips the dialog; the csv, xls and txt
        // tests show the extension choosing the format.
        Campo<SaveFileDialog>(us, "saveFileDialog1").FileName = arquivo;
        Call(us, "saveFileDialog1_FileOk", null, new CancelEventArgs());
    }

    static void Importar(Users us, string arquivo)
    {
        Campo<OpenFileDialog>(us, "openFileDialog1").FileName = arquivo;
        // Yes is the answer to every box the import raises, so its confirmations go ahead with no
        // user.
        using (new ModalDialogs(DialogResult.Yes))
            Call(us, "openFileDialog1_FileOk", null, new CancelEventArgs());
    }

    /// <summary>
    /// Puts appSettings keys in place for this process: ConfigurationManager reads its sections through
    /// an IInternalConfigSystem, which this wraps, adding the given keys to appSettings.
    /// </summary>
    sealed class AppSettingsComChaves : IInternalConfigSystem, IDisposable
    {
        /// <summary>
        /// Finds the field by its type, not its name; First throws if the runtime has no static
        /// field of that type.
        /// </summary>
        static readonly FieldInfo s_Campo = typeof(ConfigurationManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
            .First(f => f.FieldType == typeof(IInternalConfigSystem));
        /// <summary>
        /// The config system installed before this one; Dispose puts it back.
        /// </summary>
        readonly IInternalConfigSystem m_Base;
        /// <summary>
        /// Read on every GetSection call, so keys changed after construction apply at once, as when
        /// the transmit test repoints webservice.
        /// </summary>
        public readonly NameValueCollection Chaves = new NameValueCollection();

        public AppSettingsComChaves()
        {
            // the first web-service proxy installs System.Web's config system: let it happen before
            new SeldaDor.wsSincroniza.wsSincroniza().Dispose();
            // The current system is saved before being replaced. From then on, every section
            // lookup in the process passes through GetSection below until Dispose.
            m_Base = (IInternalConfigSystem)s_Campo.GetValue(null);
            s_Campo.SetValue(null, this);
        }

        public object GetSection(string nome)
        {
            object o = m_Base.GetSection(nome);
            // Every section except appSettings passes through untouched.
            if (nome != "appSettings")
                return o;
            if (o is ConfigurationSection)
                o = typeof(ConfigurationSection).GetMethod("GetRuntimeObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
            // A new collection on every call, so the base section's values are never changed.
            NameValueCollection c = new NameValueCollection();
            if (o is NameValueCollection)
                c.Add((NameValueCollection)o);
            c.Add(Chaves);
            return c;
        }

        public void RefreshConfig(string nome) { m_Base.RefreshConfig(nome); }
        public bool SupportsUserConfig { get { return m_Base.SupportsUserConfig; } }
        /// <summary>
        /// Restores the saved system; the using block in the transmit test makes sure this runs.
        /// </summary>
        public void Dispose() { s_Campo.SetValue(null, m_Base); }
    }

    // ---- 1. list and filters

    [Fact]
    public void Lista_FiltraPorNomeESecullumEMarcaPisRepetido()
    {
        // Ana and Bruno share a PIS; Carla has her own PIS and is the only one with an IdSecullum,
        // "42".
        NovoUsuario(1, "Ana Souza", 12345678900);
        NovoUsuario(2, "Bruno Lima", 12345678900);
        NovoUsuario(3, "Carla Dias", 11111111111, "42");

        Users us = TelaUsuarios();
        DataGridView dgv = Campo<DataGridView>(us, "dgv1");
        // Sorted, since grid order is not part of this check.
        Assert.Equal(new[] { "Ana Souza", "Bruno Lima", "Carla Dias" }, Nomes(us).OrderBy(n => n));
        foreach (DataGridViewRow r in dgv.Rows)
        {
            bool repetido = r.Cells["PIS"].Value.ToString().Trim() == "12345678900";
            // Only cells whose PIS appears twice get the pink background; Carla's keeps
            // Color.Empty, meaning no style override.
            Assert.Equal(repetido ? Color.FromArgb(255, 192, 192) : Color.Empty, r.Cells["PIS"].Style.BackColor);
        }

        // Lower-case "bruno" still matches "Bruno Lima", so the text filter ignores case.
        Campo<TextBox>(us, "txtFilter").Text = "bruno";
        Call(us, "btnFilter_Click", null, EventArgs.Empty);
        Assert.Equal(new[] { "Bruno Lima" }, Nomes(us));

        // The text filter is cleared first so only the combo applies; changing its index refilters
        // with no button click, and with this data index 1 keeps the two users without IdSecullum.
        Campo<TextBox>(us, "txtFilter").Text = "";
        Campo<ComboBox>(us, "cmbFilterSecullum").SelectedIndex = 1;
        Assert.Equal(new[] { "Ana Souza", "Bruno Lima" }, Nomes(us).OrderBy(n => n));
        us.Dispose();
    }

    [Fact]
    public void Lista_MostraCemEMostrarTodosCarregaORestante()
    {
        // Rows go straight in through SQL, each with its own PIS and matricula, giving one more
        // row than the first load shows.
        for (int i = 1; i <= 101; i++)
            BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS (ID,NOME,PIS,MATRICULA) VALUES (" + i + ",'U" + i + "','" + (20000000000L + i) + "'," + i + ")");

        Users us = TelaUsuarios();
        // The first load stops at 100 rows and the summary reports the full total of 101.
        Assert.Equal(100, Campo<DataGridView>(us, "dgv1").Rows.Count);
        Assert.Equal("Mostrando 100 de 101 usuários.", Campo<Label>(us, "lblSummary").Text);

        // Show-all loads the one remaining row; the handler ignores its null sender and args.
        Call(us, "lnkShowAll_LinkClicked", null, null);
        Assert.Equal(101, Campo<DataGridView>(us, "dgv1").Rows.Count);
        us.Dispose();
    }

    // ---- 2. add / edit (frmEditUser)

    [Fact]
    public void EditUser_SalvaUsuarioComRfidSimplesEDepartamento()
    {
        BaseDados.ExecuteNonQuery("INSERT INTO DEPARTAMENTOS (NOME,DESCRICAO) VALUES ('Vendas','')");
        // MAX(CODDEP) right after the insert gives the code of the department just added.
        int dep = Count("SELECT MAX(CODDEP) FROM DEPARTAMENTOS");

        frmEditUser f = new frmEditUser();
        // A new form already holds a PIN for its user, used below to read the saved row back.
        int pin = f.User.PIN;
        Campo<TextBox>(f, "txtNome").Text = "Maria";
        Campo<TextBox>(f, "txtPis").Text = "12345678900";
        Campo<MaskedTextBox>(f, "txtRFID").Text = "003,00005";
        ComboBox cmbDepart = Campo<ComboBox>(f, "cmbDepart");
        cmbDepart.SelectedIndex = cmbDepart.Items.IndexOf("Vendas");
        Campo<PictureBox>(f, "pctFoto").Image = new Bitmap(640, 480); // as "Carregar..." leaves it
        // Salvar returns true when the user was stored; calling it directly leaves the form open
        // until Dispose.
        Assert.True((bool)Call(f, "Salvar"));
        f.Dispose();

        Usuario u = Usuario.GetByCod(pin);
        Assert.Equal("Maria", u.Nome);
        Assert.Equal(12345678900L, u.PIS);
        // "003,00005" has first part 3 and second part 5, so the stored value is (3 << 16) | 5 =
        // 196608 + 5 = 196613.
        Assert.Equal((3UL << 16) | 5UL, u.Rfid);
        Assert.Equal(dep, u.Departamento);
        // Saving writes exactly one LOG entry naming the user.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM LOG WHERE DESCRI CONTAINING 'Maria'"));
        u.RetrieveImage();
        // The 640x480 picture comes back as 320x240, so it is stored at half size.
        Assert.Equal(new Size(320, 240), u.Foto.Size);

        // reopened, the three RFID boxes show the stored value
        frmEditUser g = new frmEditUser(u);
        // The mask box converts back to 196613, the dec box shows that number, and the hex box
        // shows it as eight digits, 0003 high and 0005 low.
        Assert.Equal(196613U, BriledexUtil.ConvertRfidToRep(Campo<MaskedTextBox>(g, "txtRFID").Text));
        Assert.Equal("196613", Campo<TextBox>(g, "txtSpecialRfidDec").Text);
        Assert.Equal("00030005", Campo<TextBox>(g, "txtSpecialRfidHex").Text);
        g.Dispose();
    }

    [Fact]
    public void EditUser_RegrasDoRfidDoPisEDaUnicidade()
    {
        // RFID text "FFF,CCCCC" <-> (FFF << 16) | CCCCC; empty or invalid is 0
        Assert.Equal("003,00005", BriledexUtil.ConvertRfidToUser(196613));
        // '.' works as the separator as well as ','.
        Assert.Equal(196613U, BriledexUtil.ConvertRfidToRep("003.00005"));
        // A blank mask, spaces around the separator, converts to 0.
        Assert.Equal(0U, BriledexUtil.ConvertRfidToRep("   .     "));
        Assert.Equal(0U, BriledexUtil.ConvertRfidToRep("abc"));
        Assert.Equal("Usuário", BriledexUtil.privilegioStr(0));
        Assert.Equal("Administrador", BriledexUtil.privilegioStr(1));

        // Ana's matricula, equal to her PIS, is what the duplicate check below runs into.
        NovoUsuario(1, "Ana", 12345678900);
        frmEditUser f = new frmEditUser();
        // PIS check digit (mod 11)
        Assert.True((bool)Call(f, "ValidatePIS", "012345678900"));
        // The same digits as the valid PIS, but with a last digit of 1 instead of 0, fail the
        // check digit.
        Assert.False((bool)Call(f, "ValidatePIS", "12345678901"));
        // the hexa box drives the other two
        Campo<TextBox>(f, "txtSpecialRfidHex").Text = "00030005";
        // 0x00030005 = 3 × 65536 + 5 = 196613, written into the dec box.
        Assert.Equal("196613", Campo<TextBox>(f, "txtSpecialRfidDec").Text);

        // same matricula as Ana: refused with a message, nothing saved
        Campo<TextBox>(f, "txtNome").Text = "Outra";
        // Typing Ana's PIS gives the same matricula, so Salvar shows the message and returns
        // false.
        Campo<TextBox>(f, "txtPis").Text = "12345678900";
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Assert.False((bool)Call(f, "Salvar"));
            Assert.Contains(d.Seen, s => s.Contains("mesmo número de matrícula"));
        }
        // Only Ana is in the table.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM USUARIOS"));

        // no PIS, kept past the invalid-PIS warning: saved without one
        Campo<TextBox>(f, "txtPis").Text = "";
        // The click handler shows the invalid-PIS warning; answering OK lets it go on and save.
        using (new ModalDialogs(DialogResult.OK))
            Call(f, "btnSalvar_Click", null, EventArgs.Empty);
        Assert.Equal(1, Count("SELECT COUNT(1) FROM USUARIOS WHERE NOME='Outra'"));
        f.Dispose();
    }

    [Fact]
    public void EditUser_FecharSemAlteracaoNaoPerguntaComAlteracaoPergunta()
    {
        Usuario u = NovoUsuario(1, "Ana", 12345678900);
        // Opened on a freshly read row, so every field matches the database.
        frmEditUser f = new frmEditUser(Usuario.GetByCod(1));
        // Every question is answered No; ConfirmCancel returns true when the form may close.
        using (ModalDialogs d = new ModalDialogs(DialogResult.No))
        {
            // Nothing changed, so it closes without asking.
            Assert.True((bool)Call(f, "ConfirmCancel"));
            Assert.Empty(d.Seen);

            Campo<TextBox>(f, "txtNome").Text = "Ana Maria";
            // After the name change it asks about discarding; No keeps the form open, so the
            // result is false.
            Assert.False((bool)Call(f, "ConfirmCancel"));
            Assert.Contains(d.Seen, s => s.Contains("descartar"));
        }
        f.Dispose();

        frmEditUser novo = new frmEditUser();
        using (ModalDialogs d = new ModalDialogs(DialogResult.No))
        {
            // A new, untouched form also closes without asking.
            Assert.True((bool)Call(novo, "ConfirmCancel"));
            Assert.Empty(d.Seen);
        }
        novo.Dispose();
    }

    // ---- 3. departments

    [Fact]
    public void Departamentos_IncluiAlteraExcluiEMantemOPadrao()
    {
        frm_Cadastro_Departamentos f = new frm_Cadastro_Departamentos();
        // Load fills the list, which starts with only the default department, so one insert makes
        // two items.
        Call(f, "frm_Cadastro_Departamentos_Load", f, EventArgs.Empty);
        ListView lista = Campo<ListView>(f, "lstDepartamentos");
        Assert.NotEqual(IntPtr.Zero, lista.Handle); // selection needs the control created
        TextBox txtNome = Campo<TextBox>(f, "txtNome");

        txtNome.Text = "Vendas";
        // With nothing selected, saving inserts a new department.
        Call(f, "btnSalvar_Click", null, EventArgs.Empty);
        Assert.Equal(1, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE NOME='Vendas'"));
        Assert.Equal(2, lista.Items.Count);

        // SubItems[1] holds the name and SubItems[0] the code, as the search for "0" below relies
        // on.
        ListViewItem vendas = lista.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text == "Vendas");
        vendas.Selected = true;
        // Selecting the row and raising the handler puts the form in edit mode. The next save
        // renames the row, and the total stays 2.
        Call(f, "lstDepartamentos_SelectedIndexChanged", null, EventArgs.Empty);
        txtNome.Text = "Vendas Sul";
        Call(f, "btnSalvar_Click", null, EventArgs.Empty);
        Assert.Equal(1, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE NOME='Vendas Sul'"));
        Assert.Equal(2, Count("SELECT COUNT(1) FROM DEPARTAMENTOS"));

        // refused while a user belongs to it, whose form then still opens
        Usuario u = NovoUsuario(7, "Maria", 12345678900, departamento: Count("SELECT CODDEP FROM DEPARTAMENTOS WHERE NOME='Vendas Sul'"));
        using (ModalDialogs d = new ModalDialogs(DialogResult.Yes))
        {
            // With a member present, deletion is refused with a message, whatever the Yes answers.
            Call(f, "btnExcluir_Click", null, EventArgs.Empty);
            Assert.Contains(d.Seen, s => s.Contains("Existem usuários neste departamento"));
        }
        // The department still exists, so Maria's form opens without error.
        new frmEditUser(Usuario.GetByCod(7)).Dispose();
        // Once Maria is removed the department has no users and the next delete goes through.
        Assert.True(u.Delete());

        using (new ModalDialogs(DialogResult.Yes))
            Call(f, "btnExcluir_Click", null, EventArgs.Empty);
        Assert.Equal(0, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE NOME='Vendas Sul'"));

        // the default department stays
        lista.SelectedItems.Clear();
        lista.Items.Cast<ListViewItem>().First(i => i.SubItems[0].Text == "0").Selected = true;
        Call(f, "lstDepartamentos_SelectedIndexChanged", null, EventArgs.Empty);
        using (ModalDialogs d = new ModalDialogs(DialogResult.Yes))
        {
            Call(f, "btnExcluir_Click", null, EventArgs.Empty);
            Assert.Contains(d.Seen, s => s.Contains("padrão"));
        }
        Assert.Equal(1, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE CODDEP=0"));
        f.Dispose();
    }

    // ---- 4. remove

    [Fact]
    public void Remover_ApagaDoBancoEDoRelogioVinculado()
    {
        string devices = Path.Combine(m_Temp, "devices");
        // Folder named by the clock's IP, holding equipamento.conf and usuarios.txt, whose lines
        // are PIS and name separated by a tab.
        string relogio = Path.Combine(devices, "127.0.0.5");
        Directory.CreateDirectory(relogio);
        File.WriteAllLines(Path.Combine(relogio, "equipamento.conf"), new[] { "serial=00014003750000001", "modelo=iDX" });
        File.WriteAllLines(Path.Combine(relogio, "usuarios.txt"), new[] { "12345678900\tAna", "11111111111\tBeto" });
        // Points the clock handling at this folder; Dispose clears it again.
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", devices);
        // The equipment row's IP matches the folder name, tying the database equipment to the
        // folder.
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP) VALUES ('REP1',21,'TCP/IP','127.0.0.5',115200,1,0,1818)");
        int equip = Count("SELECT MAX(CODIGO) FROM EQUIPAMENTOS");
        NovoUsuario(1, "Ana", 12345678900);
        NovoUsuario(2, "Beto", 11111111111);
        // Only Ana is linked to the clock and has a template, so Beto must survive untouched.
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID,EQUIPAMENTO) VALUES (1," + equip + ")");
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO,FINGERID,DIGITAL) VALUES (1,0,'AAAA')");

        Users us = TelaUsuarios();
        DataGridView dgv = Campo<DataGridView>(us, "dgv1");
        // The selection is cleared first so Ana is the only row the removal acts on.
        dgv.ClearSelection();
        dgv.Rows.Cast<DataGridViewRow>().First(r => r.Cells["NOME"].Value.ToString() == "Ana").Selected = true;
        using (new ModalDialogs(DialogResult.Yes))
            Call(us, "RemUser_Click", null, EventArgs.Empty);

        // Ana is gone from USUARIOS, USEREQUIP and DIGITAIS and from the clock's file, where only
        // Beto's line remains; the grid is reloaded too.
        Assert.Null(Usuario.GetByCod(1));
        Assert.NotNull(Usuario.GetByCod(2));
        Assert.Equal(0, Count("SELECT COUNT(1) FROM USEREQUIP WHERE ID=1"));
        Assert.Equal(0, Count("SELECT COUNT(1) FROM DIGITAIS WHERE USUARIO=1"));
        Assert.Equal(new[] { "11111111111" }, File.ReadAllLines(Path.Combine(relogio, "usuarios.txt")).Select(l => l.Split('\t')[0]));
        Assert.Equal(new[] { "Beto" }, Nomes(us));
        us.Dispose();
    }

    [Fact]
    public void Remover_RelogioForaDoArAbortarMantemOUsuario()
    {
        string devices = Path.Combine(m_Temp, "devices");
        string relogio = Path.Combine(devices, "127.0.0.6");
        Directory.CreateDirectory(relogio);
        // online=0 makes this clock unreachable.
        File.WriteAllLines(Path.Combine(relogio, "equipamento.conf"), new[] { "serial=00014003750000002", "modelo=iDX", "online=0" });
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", devices);
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP) VALUES ('REP2',21,'TCP/IP','127.0.0.6',115200,1,0,1818)");
        int equip = Count("SELECT MAX(CODIGO) FROM EQUIPAMENTOS");
        NovoUsuario(1, "Ana", 12345678900);
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID,EQUIPAMENTO) VALUES (1," + equip + ")");

        Users us = TelaUsuarios();
        Campo<DataGridView>(us, "dgv1").Rows[0].Selected = true;
        // Abort answers the connection-failure question and Yes answers the rest; aborting shows
        // the removal-failed message and keeps both the user and the link.
        using (ModalDialogs d = new ModalDialogs((f, t) => t.StartsWith("Falha na conexão") ? DialogResult.Abort : DialogResult.Yes))
        {
            Call(us, "RemUser_Click", null, EventArgs.Empty);
            Assert.Contains(d.Seen, s => s.Contains("Falha ao excluir usuário dos equipamentos"));
        }
        Assert.NotNull(Usuario.GetByCod(1));
        Assert.Equal(1, Count("SELECT COUNT(1) FROM USEREQUIP WHERE ID=1"));
        us.Dispose();
    }

    // ---- 5/6. export and import

    [Fact]
    public void ExportarXls_TemAsMesmasCelulasDoCsv()
    {
        // The accented name is why the CSV is read as code page 1252 below; the RFID 196613 should
        // appear in her line.
        NovoUsuario(1, "José Ávila", 12345678900, rfid: 196613);
        NovoUsuario(2, "Beto", 11111111111);
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO,FINGERID,DIGITAL) VALUES (1,0,'T1')");
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO,FINGERID,DIGITAL) VALUES (1,1,'T2')");
        string csv = Path.Combine(m_Temp, "usuarios.csv");
        string xls = Path.Combine(m_Temp, "usuarios.xls");

        Users us = TelaUsuarios();
        Exportar(us, csv);
        Exportar(us, xls);
        us.Dispose();

        string[] linhas = File.ReadAllLines(csv, Encoding.GetEncoding(1252));
        using (FileStream fs = File.OpenRead(xls))
        {
            ISheet sheet = new HSSFWorkbook(fs).GetSheetAt(0);
            // LastRowNum is zero-based, so a sheet with N rows reports N - 1, matching N CSV
            // lines.
            Assert.Equal(linhas.Length - 1, sheet.LastRowNum);
            for (int r = 0; r < linhas.Length; r++)
            {
                string[] esperado = linhas[r].Split(';');
                esperado = esperado.Take(esperado.Length - 1).ToArray(); // every field ends with ';'
                IRow row = sheet.GetRow(r);
                // LastCellNum is one past the last cell, or -1 for a row with no cells, hence the
                // Max with 0; missing cells count as "".
                string[] lido = Enumerable.Range(0, Math.Max(row.LastCellNum, (short)0)).Select(c => row.GetCell(c)?.ToString() ?? "").ToArray();
                Assert.Equal(esperado, lido);
            }
        }
        // Ana's line carries the RFID in decimal and her two templates as the last fields.
        Assert.Contains(linhas, l => l.Contains("196613") && l.EndsWith("T1;T2;"));
    }

    [Fact]
    public void ExportarEImportar_DevolveOsMesmosUsuarios()
    {
        BaseDados.ExecuteNonQuery("INSERT INTO DEPARTAMENTOS (NOME,DESCRICAO) VALUES ('Vendas','')");
        int dep = Count("SELECT MAX(CODDEP) FROM DEPARTAMENTOS");
        Usuario a = NovoUsuario(1, "Ana", 12345678900, rfid: 196613, departamento: dep);
        // Password, code and barcode are set after the first save so they also take part in the
        // round trip.
        a.Senha = "1234"; a.Codigo = 7; a.Barras = "555"; a.Save();
        NovoUsuario(2, "Beto", 11111111111);
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO,FINGERID,DIGITAL) VALUES (1,0,'T1')");
        // The LEFT JOIN keeps Beto, who has no template, with a null DIGITAL.
        string sql = "SELECT u.ID,u.NOME,u.PIS,u.SENHA,u.PRIVILEGIO,u.MATRICULA,u.CARTAO,u.RFID,u.CODIGO,u.DEPARTAMENTOID,d.DIGITAL FROM USUARIOS u LEFT JOIN DIGITAIS d ON d.USUARIO=u.ID ORDER BY u.ID";
        string antes = Tabela(sql);
        string txt = Path.Combine(m_Temp, "usuarios.txt");

        Users us = TelaUsuarios();
        Exportar(us, txt);
        // Only users and templates are emptied; Ana's department stays, so her DEPARTAMENTOID
        // still has a row to point at.
        BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS");
        BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS");
        Importar(us, txt);
        us.Dispose();

        // An identical snapshot means ids, fields and the template all came back unchanged.
        Assert.Equal(antes, Tabela(sql));
    }

    [Fact]
    public void Importar_PrivEDepartamentoDesconhecidoCriaDepartamento()
    {
        string csv = Path.Combine(m_Temp, "novos.csv");
        // The header names the columns, and department 77 does not exist yet.
        File.WriteAllLines(csv, new[] { "PIS;NOME;PRIV;DEPARTAMENTOID", "12345678900;Ana;1;77", "11111111111;Beto;0;77" }, Encoding.GetEncoding(1252));

        Users us = TelaUsuarios();
        Importar(us, csv);
        us.Dispose();

        // One department 77 is created with the Importado_ prefix, and both users point at it.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE CODDEP=77 AND NOME STARTING WITH 'Importado_'"));
        // PRIV 1 in the file becomes PRIVILEGIO 1.
        Assert.Equal(1, Count("SELECT PRIVILEGIO FROM USUARIOS WHERE NOME='Ana'"));
        Assert.Equal(2, Count("SELECT COUNT(1) FROM USUARIOS WHERE DEPARTAMENTOID=77"));
        // the imported user opens in frmEditUser with its department
        frmEditUser f = new frmEditUser(Usuario.GetByPis(12345678900));
        Assert.StartsWith("Importado_", Campo<ComboBox>(f, "cmbDepart").Text);
        f.Dispose();
    }

    [Fact]
    public void Importar_DoisDepartamentosNovosSeguidosCriamOsDois()
    {
        // codes just past the departments' generator: the first is renumbered to the code that the
        // generator gives the second
        int g = Count("SELECT GEN_ID(GEN_DEPARTAMENTOS_ID, 0) FROM RDB$DATABASE");
        string csv = Path.Combine(m_Temp, "deps.csv");
        File.WriteAllLines(csv, new[] { "PIS;NOME;DEPARTAMENTOID", "12345678900;Ana;" + (g + 2), "11111111111;Beto;" + (g + 3) }, Encoding.GetEncoding(1252));

        Users us = TelaUsuarios();
        Importar(us, csv);
        us.Dispose();

        Assert.Equal(2, Count("SELECT COUNT(1) FROM DEPARTAMENTOS WHERE CODDEP IN (" + (g + 2) + "," + (g + 3) + ") AND NOME STARTING WITH 'Importado_'"));
        // No imported user is left pointing at a department that was not created.
        Assert.Equal(0, Count("SELECT COUNT(1) FROM USUARIOS u WHERE NOT EXISTS (SELECT 1 FROM DEPARTAMENTOS d WHERE d.CODDEP=u.DEPARTAMENTOID)"));
    }

    static string Tabela(string sql)
    {
        DataTable dt = BaseDados.ExecuteDataTable(sql);
        // Rows joined by newlines and fields by '|'. Values are trimmed, and Convert.ToString
        // turns DBNull into "", so null columns compare as empty.
        return string.Join("\n", dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v).Trim()))));
    }

    // ---- 7. iDAccess

    [Fact]
    public void ExportarIdAccess_EscreveAsSecoes()
    {
        NovoUsuario(1, "Ana", 12345678900, rfid: 196613);
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO,FINGERID,DIGITAL) VALUES (1,0,'T1')");
        string csv = Path.Combine(m_Temp, "idaccess.csv");

        Users us = TelaUsuarios();
        Campo<SaveFileDialog>(us, "saveFileDialog2").FileName = csv;
        Call(us, "saveFileDialog2_FileOk", null, new CancelEventArgs());
        us.Dispose();

        // Four sections, each a name line, a header, data and a blank line; user_roles has no
        // rows. Ana's PIS is the id, the registration and the user_id.
        Assert.Equal(new[] {
            "users", "id,registration,name,password,salt,expires,user_type_id", "12345678900,12345678900,Ana,,,,", "",
            "templates", "finger_position,finger_type,template,user_id", "0,0,T1,12345678900", "",
            "cards", "value,user_id", "12884901893,12345678900", "",
            "user_roles", "user_id,role", "" }, File.ReadAllLines(csv));
    }

    // ---- 8. transmit

    [Fact]
    public void Transmitir_OServidorRecebeOsUsuarios()
    {
        NovoUsuario(1, "Ana", 12345678900);
        NovoUsuario(2, "Beto", 11111111111);
        // A free port chosen at run time, so the server never clashes with another listener.
        int porta = PortaLivre();
        string pasta = Path.Combine(m_Temp, "servidor");
        // The server runs in this process on a background thread, so it ends with the test run; it
        // gets the port and its folder.
        Thread servidor = new Thread(() => global::Program.Main(new[] { porta.ToString(), pasta })) { IsBackground = true };
        servidor.Start();
        // Folder where the server stores what it receives.
        string store = Path.Combine(pasta, "sincroniza");

        // Settings are installed before the screen is built and removed when the using block ends.
        using (AppSettingsComChaves config = new AppSettingsComChaves())
        {
            config.Chaves["webservice"] = "http://127.0.0.1:" + porta + "/wsSincroniza.asmx";
            config.Chaves["codempresa"] = "5";
            config.Chaves["chavecripto"] = "chave-de-teste";
            Users us = TelaUsuarios();
            using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
            {
                // The click waits until the port accepts connections.
                EsperaServidor(porta);
                Call(us, "btnTransmitir_Click", null, EventArgs.Empty);
                Assert.Contains(d.Seen, s => s.Contains("Informações transmitidas com sucesso"));
            }

            // Exactly one file carries company code 5 in its name; its first table has one row per
            // user.
            string arquivo = Directory.GetFiles(store, "wsRecebeUsuarios_5_*.xml").Single();
            DataSet ds = new DataSet();
            ds.ReadXml(arquivo);
            Assert.Equal(new[] { "Ana", "Beto" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["NOME"].ToString()).OrderBy(n => n));

            // no service at the address: the error is shown and nothing is stored
            config.Chaves["webservice"] = "http://127.0.0.1:" + PortaLivre() + "/wsSincroniza.asmx";
            using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
            {
                Call(us, "btnTransmitir_Click", null, EventArgs.Empty);
                // The error box is captured with this caption prefix.
                Assert.Contains(d.Seen, s => s.StartsWith("MessageBoxForm|Erro|"));
            }
            // The store still holds only the first file.
            Assert.Single(Directory.GetFiles(store));
            us.Dispose();
        }
    }

    static void EsperaServidor(int porta)
    {
        // Up to 100 tries, 100 ms apart, about ten seconds. If the server never answers it returns
        // anyway, and the click that follows fails.
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", porta)) return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    static int PortaLivre()
    {
        // Port 0 makes the system pick a free port; the listener stops right away, so the port is
        // only likely free when used later.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int porta = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return porta;
    }
}
