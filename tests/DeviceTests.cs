// Issue 5: devices (GEquip, PropGerEquip, EquipProp, Horario, frmHorarioVerao, ClearAdmin, paper-roll
// sentinel) on simulated clocks kept in a temporary folder (BRILEDEX_DEVICES).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Gerenciador.Tests;
using GerenciadorOrientado.Business;
using SeldaDor;
using Xunit;

/// <summary>
/// The shared collection keeps these tests serial, because they change the database, the
/// environment variable and static state.
/// </summary>
[Collection(TestDb.Collection)]
public class DeviceTests : IClassFixture<TestDb>, IDisposable
{
    /// <summary>
    /// This is static but reset by every constructor to TestDb.JanelaPrincipal, the window passed
    /// to GEquip.
    /// </summary>
    static Principal s_Principal;
    readonly string m_Devices;

    public DeviceTests(TestDb db)
    {
        // Each test instance gets its own folder, and BRILEDEX_DEVICES points the program at it,
        // so a test sees only the clocks it created.
        m_Devices = Path.Combine(db.Folder, "devices_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Devices);
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", m_Devices);
        // Punches and user links store device codes in their EQUIPAMENTO column, so they are
        // deleted before the devices.
        BaseDados.ExecuteNonQuery("DELETE FROM APONTAMENTOS");
        BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP");
        BaseDados.ExecuteNonQuery("DELETE FROM EQUIPAMENTOS");
        // Clearing the daylight-saving dates lets the Horario test start with none set.
        BaseDados.ExecuteNonQuery("UPDATE HVERAO SET INICIO=NULL, FIM=NULL WHERE COD=1");
        Principal.Manager.Login("admin", "admin", true);
        s_Principal = TestDb.JanelaPrincipal;
    }

    public void Dispose()
    {
        // The variable is cleared before the folder is removed. Errors while deleting are ignored,
        // so a locked file cannot fail the test.
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
        try { Directory.Delete(m_Devices, true); } catch { }
    }

    // ---- helpers

    /// <summary> A simulated clock: folder named by its IP with equipamento.conf. </summary>
    string Relogio(string ip, string serial, string modelo, params string[] conf)
    {
        // Each extra conf entry, such as "chave=1234", "ocupado=1" or "online=0", is written after
        // the serial and modelo lines.
        string dir = Path.Combine(m_Devices, ip);
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "equipamento.conf"),
            new[] { "serial=" + serial, "modelo=" + modelo }.Concat(conf));
        return dir;
    }

    static Dictionary<string, string> Conf(string dir)
    {
        // Each line is split at its first '=', so values may themselves contain '='. Lines without
        // '=' are skipped, and a repeated key makes ToDictionary throw.
        return File.ReadAllLines(Path.Combine(dir, "equipamento.conf")).Where(l => l.Contains("="))
            .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
    }

    static int Cadastrar(string nome, int modelo, string ip, int chave = 0, string login = "admin", string senha = "admin")
    {
        // The row uses TCP/IP, port 1818 and 115200 baud. The code is then looked up by name, so
        // names must be unique.
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,LOGIN,SENHA) VALUES ('"
            + nome + "'," + modelo + ",'TCP/IP','" + ip + "',115200,1," + chave + ",1818,'" + login + "','" + senha + "')");
        return BriledexUtil.CodEquipamento(nome);
    }

    static int Count(string sql)
    {
        // Returns the first column of the first row, which fits the COUNT queries below.
        return Convert.ToInt32(BaseDados.ExecuteDataTable(sql).Rows[0][0]);
    }

    static object Call(object o, string metodo, params object[] args)
    {
        // GetMethod returns null for an unknown name, so a renamed handler fails with a
        // NullReferenceException.
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static T Campo<T>(object o, string nome)
    {
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary> What Propriedades shows that the clock itself reports: name → value. </summary>
    static Dictionary<string, string> Propriedades(string nomeEquip)
    {
        // The form must be shown so its list loads. Only items in the "equipamento" group are
        // kept, and each is keyed by its text with the second column as the value.
        using (EquipProp f = new EquipProp(nomeEquip))
        {
            f.Show();
            return Campo<ListView>(f, "lvProps").Items.Cast<ListViewItem>()
                .Where(i => i.Group.Name == "equipamento").ToDictionary(i => i.Text, i => i.SubItems[1].Text);
        }
    }

    /// <summary> Sincronizar Data/Hora on every device, the dialogs answered with resposta; returns them. </summary>
    static List<string> Sincronizar(DialogResult resposta, Action<Horario> depois = null)
    {
        // Every device in the list is checked before button1_Click. depois runs while the form is
        // still open so it can inspect it, and d.Seen collects the text of every dialog raised.
        using (Horario f = new Horario())
        using (ModalDialogs d = new ModalDialogs(resposta))
        {
            f.Show();
            CheckedListBox lista = Campo<CheckedListBox>(f, "List");
            for (int i = 0; i < lista.Items.Count; i++)
                lista.SetItemChecked(i, true);
            Call(f, "button1_Click", null, EventArgs.Empty);
            if (depois != null)
                depois(f);
            return d.Seen;
        }
    }

    // ---- GEquip

    [Fact]
    public void LocalizarAddsTheNewClocksWithTheModelOfTheirSerial()
    {
        // Of five clocks, two answer normally; one has a communication key, one is busy and one is
        // offline, so only the first two may be added.
        Relogio("127.0.0.21", "00014003670000001", "iDClass 1510");
        Relogio("127.0.0.22", "00014002110000002", "iDX");
        Relogio("127.0.0.23", "00014002100000003", "iDX", "chave=1234");
        Relogio("127.0.0.24", "00014002100000004", "iDX", "ocupado=1");
        Relogio("127.0.0.25", "00014002100000005", "iDX", "online=0");

        string log = null;
        // The callback keeps the log of the summary window and answers every dialog with OK.
        using (GEquip f = new GEquip(s_Principal))
        using (new ModalDialogs((d, t) => { if (d is frmSummaryReporter) log = ((frmSummaryReporter)d).Log; return DialogResult.OK; }))
        {
            f.Show();
            Call(f, "btLocalizar_Click", null, EventArgs.Empty);
            // The list in the window already shows the two clocks before it closes.
            Assert.Equal(2, Campo<ListBox>(f, "ListEquip").Items.Count);
        }
        DataTable dt = BaseDados.ExecuteDataTable("SELECT NOME, MODELNO, IP, PORTA_TCP, SERIALNUM FROM EQUIPAMENTOS ORDER BY IP");
        Assert.Equal(2, dt.Rows.Count);
        // Each name is the model name reported by the clock, a space, and the IP.
        Assert.Equal("iDClass 127.0.0.21", dt.Rows[0]["NOME"].ToString());
        Assert.Equal(25, Convert.ToInt32(dt.Rows[0]["MODELNO"]));
        Assert.Equal("00014003670000001", dt.Rows[0]["SERIALNUM"].ToString());
        Assert.Equal("iDX 127.0.0.22", dt.Rows[1]["NOME"].ToString());
        Assert.Equal(23, Convert.ToInt32(dt.Rows[1]["MODELNO"]));
        Assert.Equal(1818, Convert.ToInt32(dt.Rows[1]["PORTA_TCP"]));
        // The keyed clock and the busy clock appear in the log with their errors, while the
        // offline clock is left out of the log altogether.
        Assert.Contains("127.0.0.23:1818  Erro: REP tem senha de comunicação.", log);
        Assert.Contains("127.0.0.24:1818  Erro: Equipamento não está ocioso.", log);
        Assert.DoesNotContain("127.0.0.25", log);

        // the iDClass clock found has no LOGIN/SENHA: Propriedades and Sincronizar Data/Hora take admin/admin
        Assert.Contains("Bobina restante", Propriedades("iDClass 127.0.0.21").Keys);
        // An empty list means Sincronizar raised no dialog, so the admin/admin login worked for
        // the found clock.
        Assert.Empty(Sincronizar(DialogResult.Abort));

        // a second search finds the same clocks registered
        using (GEquip f = new GEquip(s_Principal))
        using (new ModalDialogs((d, t) => { if (d is frmSummaryReporter) log = ((frmSummaryReporter)d).Log; return DialogResult.OK; }))
        {
            f.Show();
            Call(f, "btLocalizar_Click", null, EventArgs.Empty);
        }
        // The second search reports the existing clock as OK with its name and serial, and the
        // count stays at 2, so nothing is registered twice.
        Assert.Contains("[127.0.0.21:1818] OK (\"iDClass 127.0.0.21\": 00014003670000001)", log);
        Assert.Equal(2, Count("SELECT COUNT(1) FROM EQUIPAMENTOS"));
    }

    [Fact]
    public void RemoverDeletesTheDeviceAndItsRecordsAfterBothConfirmations()
    {
        // Only Portaria gets a punch and a user link; Fundos checks that other devices are left
        // alone.
        int cod = Cadastrar("Portaria", 24, "127.0.0.30");
        Cadastrar("Fundos", 24, "127.0.0.31");
        BaseDados.ExecuteNonQuery("INSERT INTO APONTAMENTOS (NSR, TIPO_REG, DATA, EQUIPAMENTO) VALUES (1, 3, '2026-01-02 08:00:00', " + cod + ")");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + cod + ")");

        using (GEquip f = new GEquip(s_Principal))
        {
            f.Show();
            ListBox lista = Campo<ListBox>(f, "ListEquip");
            lista.SelectedItem = "Portaria";
            // Answering No to the first confirmation cancels, so both devices stay in the list.
            using (ModalDialogs d = new ModalDialogs(DialogResult.No))
                Call(f, "Remover_Click", null, EventArgs.Empty);
            Assert.Equal(2, lista.Items.Count);
            using (ModalDialogs d = new ModalDialogs(DialogResult.Yes))
            {
                // With Yes, two confirmations are shown and both are accepted before the device is
                // deleted.
                Call(f, "Remover_Click", null, EventArgs.Empty);
                Assert.Equal(2, d.Seen.Count);
            }
            Assert.Equal(new object[] { "Fundos" }, lista.Items.Cast<object>().ToArray());
        }
        Assert.Equal(0, Count("SELECT COUNT(1) FROM APONTAMENTOS WHERE EQUIPAMENTO=" + cod));
        Assert.Equal(0, Count("SELECT COUNT(1) FROM USEREQUIP WHERE EQUIPAMENTO=" + cod));
        // The quotes are doubled inside the SQL literal; the stored text is Equipamento 'Portaria'
        // foi excluído.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM LOG WHERE DESCRI='Equipamento ''Portaria'' foi excluído'"));
    }

    // ---- PropGerEquip

    [Fact]
    public void PropGerEquipAddsThenEditsADevice()
    {
        // The arguments ("", -1) open an empty form for a new device; an existing code opens that
        // device.
        using (PropGerEquip f = new PropGerEquip("", -1))
        {
            f.Show();
            Campo<TextBox>(f, "txtNome").Text = "Recepção";
            Campo<ComboBox>(f, "cmbModelo").SelectedValue = 27;
            Campo<TextBox>(f, "txtIP").Text = "127.0.0.40";
            Campo<TextBox>(f, "txtSerial").Text = "00014003700000040";
            Campo<TextBox>(f, "txtDoc").Text = "12345678000199";
            Call(f, "btnOk_Click", null, EventArgs.Empty);
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
        // The form fills in TCP/IP, port 1818 and the admin login even though the test never types
        // them.
        DataTable dt = BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS");
        Assert.Equal(1, dt.Rows.Count);
        Assert.Equal(27, Convert.ToInt32(dt.Rows[0]["MODELNO"]));
        Assert.Equal("TCP/IP", dt.Rows[0]["COMUNICACAO"].ToString());
        Assert.Equal(1818, Convert.ToInt32(dt.Rows[0]["PORTA_TCP"]));
        Assert.Equal("admin", dt.Rows[0]["LOGIN"].ToString());
        // Trim allows for padding in the stored DOC value.
        Assert.Equal("12345678000199", dt.Rows[0]["DOC"].ToString().Trim());
        int cod = Convert.ToInt32(dt.Rows[0]["CODIGO"]);

        // "/e <code>" opens the same device; a comm key set in the options is saved, the roll size is sent
        string dir = Relogio("127.0.0.40", "00014003700000040", "iDClass Facial", "chave=4321");
        // The clock has a single record in its afd.txt.
        File.WriteAllLines(Path.Combine(dir, "afd.txt"), new[] { "0000000013020120260800012345678901" });
        using (PropGerEquip f = new PropGerEquip("", cod))
        {
            f.Show();
            Assert.Equal("Recepção", Campo<TextBox>(f, "txtNome").Text);
            Assert.Equal("127.0.0.40", Campo<TextBox>(f, "txtIP").Text);
            // These private fields are set directly with the values the options would hold:
            // m_CommKey matches chave=4321 on the clock, and m_iDClassBobina is the roll size sent
            // on OK.
            typeof(PropGerEquip).GetField("m_CommKey", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, "4321");
            typeof(PropGerEquip).GetField("m_iDClassBobina", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, "150");
            Campo<TextBox>(f, "txtNome").Text = "Recepção 2";
            Call(f, "btnOk_Click", null, EventArgs.Empty);
        }
        dt = BaseDados.ExecuteDataTable("SELECT NOME, CHAVECOM FROM EQUIPAMENTOS WHERE CODIGO=" + cod);
        Assert.Equal("Recepção 2", dt.Rows[0]["NOME"].ToString());
        Assert.Equal(4321, Convert.ToInt32(dt.Rows[0]["CHAVECOM"]));
        // Renaming writes a log row whose text starts with 'Antigo equipamento' and contains
        // 'renomeado'.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM LOG WHERE DESCRI LIKE 'Antigo equipamento%renomeado%'"));
        // After sending a roll size of "150", the test expects the clock to report "1500"
        // remaining.
        Assert.Equal("1500", Propriedades("Recepção 2")["Bobina restante"]);
    }

    [Fact]
    public void PropGerEquipRefusesARepeatedNameAndAnUnknownCode()
    {
        Cadastrar("Portaria", 24, "127.0.0.30");
        using (PropGerEquip f = new PropGerEquip("", -1))
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            f.Show();
            Campo<TextBox>(f, "txtNome").Text = "Portaria";
            Campo<TextBox>(f, "txtIP").Text = "127.0.0.41";
            Call(f, "btnOk_Click", null, EventArgs.Empty);
            // A repeated name raises this message, and no row is inserted, so the count stays at
            // 1.
            Assert.Contains(d.Seen, s => s.Contains("Já existe um equipamento com este nome."));
        }
        Assert.Equal(1, Count("SELECT COUNT(1) FROM EQUIPAMENTOS"));

        // No device has code 999, so the invalid-code message appears while the form is being
        // shown.
        using (PropGerEquip f = new PropGerEquip("", 999))
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            f.Show();
            Assert.Contains(d.Seen, s => s.Contains("Código inválido"));
        }
    }

    // ---- EquipProp

    [Fact]
    public void EquipPropShowsWhatTheClockReports()
    {
        // The test expects 798 remaining from bobina=800 with these two records, the last NSR
        // taken from the second record, and one user per line of usuarios.txt.
        string dir = Relogio("127.0.0.50", "00014002100000050", "iDX", "bobina=800");
        File.WriteAllLines(Path.Combine(dir, "usuarios.txt"), new[] { "12345678901\tAna", "22345678901\tBeto" });
        File.WriteAllLines(Path.Combine(dir, "afd.txt"), new[] { "0000000073020120260800012345678901", "0000000083020120261200012345678901" });
        Cadastrar("Portaria", 24, "127.0.0.50");
        Dictionary<string, string> props = Propriedades("Portaria");
        Assert.Equal("00014002100000050", props["Nº de série"]);
        Assert.Equal("2", props["Usuários"]);
        Assert.Equal("798", props["Bobina restante"]);
        Assert.Equal("8", props["Último NSR"]);
    }

    // ---- Horario, frmHorarioVerao

    [Fact]
    public void HorarioSetsTheClocksAndTheDaylightSavingDates()
    {
        // relogio_offset_s=-7200 puts this clock 7200 seconds off. After syncing it must be within
        // 5 seconds either way.
        string idx = Relogio("127.0.0.60", "00014002100000060", "iDX", "relogio_offset_s=-7200");
        // The facial clock has its own login and password, matching LOGIN and SENHA in its row, so
        // authentication succeeds.
        string facial = Relogio("127.0.0.61", "00014008880000061", "iDClass Facial", "login=op", "senha=segredo");
        Cadastrar("Portaria", 24, "127.0.0.60");
        Cadastrar("Facial", 28, "127.0.0.61", 0, "op", "segredo");
        // The start is 30 days and the end 120 days after today.
        DateTime ini = DateTime.Today.AddDays(30), fim = DateTime.Today.AddDays(120);

        using (frmHorarioVerao hv = new frmHorarioVerao())
        {
            hv.Show();
            Campo<CheckBox>(hv, "chkInicio").Checked = true;
            Campo<CheckBox>(hv, "chkFim").Checked = true;
            Campo<DateTimePicker>(hv, "dpInicio").Value = ini;
            Campo<DateTimePicker>(hv, "dpFim").Value = fim;
            Call(hv, "btnSave_Click", null, EventArgs.Empty);
        }
        // The saved start date is read back from HVERAO row 1.
        Assert.Equal(ini, (DateTime)BaseDados.ExecuteDataTable("SELECT INICIO FROM HVERAO WHERE COD=1").Rows[0][0]);

        // No dialog may appear. While the form is open, chkVerao is checked because of the saved
        // dates, and the status reads OK.
        Assert.Empty(Sincronizar(DialogResult.Abort, f =>
        {
            Assert.True(Campo<CheckBox>(f, "chkVerao").Checked);
            Assert.Equal("OK", Campo<ToolStripStatusLabel>(f, "status").Text);
        }));
        foreach (string dir in new[] { idx, facial })
        {
            Dictionary<string, string> conf = Conf(dir);
            Assert.InRange(long.Parse(conf["relogio_offset_s"]), -5, 5);
            Assert.Equal(ini.ToString("yyyy-MM-dd"), conf["hverao_inicio"]);
            Assert.Equal(fim.ToString("yyyy-MM-dd"), conf["hverao_fim"]);
            // Each clock gains an afd record with '4' at index 9, the type position in the layout
            // that ExportAdvancedTests' Relogio writes.
            Assert.Contains(File.ReadAllLines(Path.Combine(dir, "afd.txt")), l => l.Substring(9, 1) == "4");
        }
        // the 671 clock takes the UTC offset in whole hours
        Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours.ToString(), Conf(facial)["utc_offset"]);
        // A successful sync sets this device's status to Ok.
        Assert.Equal(StatusEquipamentos.Status.Ok, StatusEquipamentos.GetStatus(BriledexUtil.CodEquipamento("Facial")));
    }

    [Fact]
    public void HorarioReportsAWrongKeyAndAnOfflineClock()
    {
        // The clock requires key 55 while its row keeps key 0, so authentication fails and the
        // offset stays at -7200.
        string dir = Relogio("127.0.0.62", "00014002100000062", "iDX", "chave=55", "relogio_offset_s=-7200");
        Relogio("127.0.0.63", "00014002100000063", "iDX", "online=0");
        int comChave = Cadastrar("A Chave", 24, "127.0.0.62");
        int offline = Cadastrar("B Desligado", 24, "127.0.0.63");
        // ignored devices stay checked
        List<string> seen = Sincronizar(DialogResult.Ignore, f => Assert.Equal(2, Campo<CheckedListBox>(f, "List").CheckedIndices.Count));
        // Each failed device raises one dialog, in list order; with Ignore both stay checked, as
        // the callback asserts.
        Assert.Equal(2, seen.Count);
        Assert.Contains("Falha na autenticação com A Chave. Verifique a chave de comunicação.", seen[0]);
        Assert.Contains("Falha na conexão com B Desligado, verifique os parâmetros", seen[1]);
        Assert.Equal("-7200", Conf(dir)["relogio_offset_s"]);
        // Both failures set the device status to Error.
        Assert.Equal(StatusEquipamentos.Status.Error, StatusEquipamentos.GetStatus(comChave));
        Assert.Equal(StatusEquipamentos.Status.Error, StatusEquipamentos.GetStatus(offline));
    }

    // ---- ClearAdmin

    [Fact]
    public void ClearAdminRemovesOnlyTheAdministrators()
    {
        string dir = Relogio("127.0.0.70", "00014002100000070", "iDX");
        // The users are tab-separated. Chefe and Gerente have 1 in the last field and Ana has 0;
        // the two with 1 are removed and Ana stays.
        File.WriteAllLines(Path.Combine(dir, "usuarios.txt"), new[] {
            "12345678901\tChefe\t1\t\t\t0\t1", "22345678901\tAna\t2\t\t\t0\t0", "32345678901\tGerente\t3\t\t\t0\t1" });
        // Fundos' clock requires key 9 while its row has key 0, so its part of the log is an
        // authentication failure.
        Relogio("127.0.0.71", "00014002100000071", "iDX", "chave=9");
        Cadastrar("Portaria", 24, "127.0.0.70");
        Cadastrar("Fundos", 24, "127.0.0.71");
        using (ClearAdmin f = new ClearAdmin())
        {
            f.Show();
            // m_Equips is filled when the form is shown. ApagarAdministradores is called with it
            // directly and returns the log text.
            List<Equipamento> equips = Campo<List<Equipamento>>(f, "m_Equips");
            string log = (string)Call(f, "ApagarAdministradores", equips);
            Assert.Contains("Equipamento 'Portaria': 2 administrador(es) apagado(s).", log);
            Assert.Contains("Falha na autenticação com 'Fundos'. Verifique a chave de comunicação.", log);
        }
        string[] usuarios = File.ReadAllLines(Path.Combine(dir, "usuarios.txt"));
        Assert.Single(usuarios);
        Assert.StartsWith("22345678901\tAna", usuarios[0]);
        // One record per deleted administrator is expected, with '5' at index 9 and 'E' at index
        // 22.
        Assert.Equal(2, File.ReadAllLines(Path.Combine(dir, "afd.txt")).Count(l => l.Substring(9, 1) == "5" && l[22] == 'E'));
        // A single log row covers the whole operation.
        Assert.Equal(1, Count("SELECT COUNT(1) FROM LOG WHERE DESCRI LIKE 'Administradores foram apagados%'"));
    }

    // ---- paper roll

    [Fact]
    public void SentinelListsOnlyTheClocksAtOrUnderTheLimit()
    {
        // Pouca has a roll of 101 and one record; Cheia has 102 and none; Classe has 20 and its
        // own login. The message must list Classe and Pouca only.
        string pouca = Relogio("127.0.0.80", "00014002100000080", "iDX", "bobina=101");
        File.WriteAllLines(Path.Combine(pouca, "afd.txt"), new[] { "0000000013020120260800012345678901" });
        Relogio("127.0.0.81", "00014002100000081", "iDX", "bobina=102");
        Relogio("127.0.0.82", "00014003670000082", "iDClass", "bobina=20", "login=op", "senha=x");
        Cadastrar("Pouca", 24, "127.0.0.80");
        Cadastrar("Cheia", 24, "127.0.0.81");
        Cadastrar("Classe", 25, "127.0.0.82", 0, "op", "x");
        // The setting is saved here and restored in finally, so the other tests see the original
        // value.
        int tamanho = SeldaDor.Properties.Settings.Default.bobinaTamanho;
        SeldaDor.Properties.Settings.Default.bobinaTamanho = 10;
        try
        {
            // The type is not public, so it is looked up by name and created through Activator.
            // timer_tick is called directly instead of waiting for the timer.
            Type t = typeof(BaseDados).Assembly.GetType("SeldaDor.VerificacaoBobinaAuto");
            object sentinela = Activator.CreateInstance(t);
            using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
            {
                t.GetMethod("timer_tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sentinela, new object[] { null, EventArgs.Empty });
                // Destroy runs before the asserts; exactly one dialog is expected, listing the
                // names Classe then Pouca.
                t.GetMethod("Destroy").Invoke(sentinela, null);
                Assert.Single(d.Seen);
                Assert.Contains("Há 2 equipamento's com pouca bobina\r\n - Classe\r\n - Pouca", d.Seen[0]);
            }
        }
        finally
        {
            SeldaDor.Properties.Settings.Default.bobinaTamanho = tamanho;
        }
    }
}
