// Issue 11: the advanced export of punches (frmExportAdvanced and its dialogs, gaps.md §J).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Gerenciador.Tests;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SeldaDor;
using Xunit;

/// <summary>
/// The shared collection keeps these tests serial, because they share the seeded database, the
/// config keys and BRILEDEX_DEVICES.
/// </summary>
[Collection(TestDb.Collection)]
public class ExportAdvancedTests : IClassFixture<TestDb>, IDisposable
{
    readonly TestDb m_Db;
    readonly string m_Temp;
    readonly string m_Devices;
    /// <summary>
    /// Ontem is yesterday at 08:00, inside the default last-month period; Antigo is fixed long ago
    /// and falls outside it.
    /// </summary>
    static readonly DateTime Ontem = DateTime.Today.AddDays(-1).AddHours(8);
    static readonly DateTime Antigo = new DateTime(2020, 3, 10, 9, 15, 0);

    public ExportAdvancedTests(TestDb db)
    {
        m_Db = db;
        // One temp folder per instance holds the simulated devices and the output files, and
        // Dispose deletes it.
        m_Temp = Path.Combine(Path.GetTempPath(), "hj_export_" + Guid.NewGuid().ToString("N"));
        m_Devices = Path.Combine(m_Temp, "devices");
        Directory.CreateDirectory(m_Devices);
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", m_Devices);
        Principal.Manager.Login("admin", "admin", true);

        // Two devices, two departments, two users; Portaria has yesterday's punches, Fundos 2020's.
        if (Cod("SELECT COUNT(1) FROM EQUIPAMENTOS WHERE NOME='Portaria'") == 0)
        {
            // The seed is guarded by the check for Portaria, because the fixture database outlives
            // each test instance; it runs once and later instances reuse the data.
            int portaria = Equipamento("Portaria", "127.0.0.21", "00014000210000001");
            int fundos = Equipamento("Fundos", "127.0.0.22", "00014000210000002");
            // The quote in "D'Avila" makes the filter and the export handle quoting.
            Exec("INSERT INTO DEPARTAMENTOS(NOME,DESCRICAO) VALUES(?,?)", "D'Avila", "");
            Exec("INSERT INTO DEPARTAMENTOS(NOME,DESCRICAO) VALUES(?,?)", "Outro", "");
            int davila = Cod("SELECT CODDEP FROM DEPARTAMENTOS WHERE NOME='D''Avila'");
            int outro = Cod("SELECT CODDEP FROM DEPARTAMENTOS WHERE NOME='Outro'");
            Exec("INSERT INTO USUARIOS(ID,NOME,PIS,DEPARTAMENTOID) VALUES(?,?,?,?)", 1, "Ana", "11111111111", davila);
            Exec("INSERT INTO USUARIOS(ID,NOME,PIS,DEPARTAMENTOID) VALUES(?,?,?,?)", 2, "Bruno", "22222222222", outro);
            // Portaria's two punches are yesterday at 08:00 and 09:00; Fundos' are at Antigo and
            // one hour later. Each user has one punch per device.
            Marcacao(portaria, 1, Ontem, "011111111111");
            Marcacao(portaria, 2, Ontem.AddHours(1), "022222222222");
            Marcacao(fundos, 1, Antigo, "011111111111");
            Marcacao(fundos, 2, Antigo.AddHours(1), "022222222222");
        }
        // These options are reset for every test: exported punches stay visible, there is no date
        // limit, and TXT lines are written as "<pis> dd/MM/yyyy HH:mm", for example "011111111111"
        // followed by the date and 08:00.
        CidConfig.Global.TrySetNodeValue("apontamentos.avancado.nao_incluir_exportados", false);
        CidConfig.Global.TrySetNodeValue("apontamentos.avancado.restricao_datas", false);
        CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.formato", "<pis> <dd>/<MM>/<yyyy> <HH>:<mm>");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
        try { Directory.Delete(m_Temp, true); } catch { }
    }

    static void Exec(string sql, params object[] values)
    {
        // The values become parameters p0, p1 and so on, matched in order to the ? placeholders.
        BaseDados.ExecuteNonQuery(sql, values.Select((v, i) => new FbParameter("p" + i, v)).ToArray());
    }

    static int Cod(string sql)
    {
        return Convert.ToInt32(BaseDados.ExecuteDataTable(sql).Rows[0][0]);
    }

    int Equipamento(string nome, string ip, string serial)
    {
        Exec("INSERT INTO EQUIPAMENTOS(NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,EQUIP_RS485,SERIALNUM) VALUES(?,21,'TCP/IP',?,115200,1,0,1818,1,?)", nome, ip, serial);
        // The code is read back by name, so device names must be unique.
        return Cod("SELECT CODIGO FROM EQUIPAMENTOS WHERE NOME='" + nome + "'");
    }

    static void Marcacao(int equip, int nsr, DateTime data, string pis)
    {
        // Every punch is stored with TIPO_REG 3, and the PIS goes in CAMPO_1.
        Exec("INSERT INTO APONTAMENTOS(NSR,TIPO_REG,DATA,CAMPO_1,EQUIPAMENTO) VALUES(?,3,?,?,?)", nsr, data, pis, equip);
    }

    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
    }

    /// <summary> Opens the window as the menu does and waits for its first list. </summary>
    static frmExportAdvanced Abre()
    {
        frmExportAdvanced frm = new frmExportAdvanced();
        frm.Show();
        // This waits up to 10 seconds for m_Loaded while pumping messages, so the first load can
        // finish; the assert fails if it never does.
        DateTime limite = DateTime.Now.AddSeconds(10);
        while (!Field<bool>(frm, "m_Loaded") && DateTime.Now < limite)
            Application.DoEvents();
        Assert.True(Field<bool>(frm, "m_Loaded"));
        return frm;
    }

    static void Marca(Form filtro, string aba, string valor)
    {
        // The filter form has a single TabControl. The page is found by its text and the item by
        // its value; an unknown value gives index -1 and throws.
        TabControl tabs = filtro.Controls.OfType<TabControl>().Single();
        CheckedListBox lista = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == aba).Controls.OfType<CheckedListBox>().Single();
        lista.SetItemChecked(lista.Items.IndexOf(valor), true);
    }

    [Fact]
    public void MoreFiltersRestrictTheGridToTheCheckedDepartmentAndDevice()
    {
        frmExportAdvanced frm = Abre();
        // With no date limit, all four seeded punches are listed.
        Assert.Equal(4, Field<DataTable>(frm, "m_Data").Rows.Count);

        // The user checks the department with a quote in its name and one device, then OK.
        using (ModalDialogs dialogs = new ModalDialogs((f, text) =>
        {
            // Only the filter dialog gets its boxes checked, and every dialog is answered OK.
            if (f is frmFilterData)
            {
                Marca(f, "Departamento", "D'Avila");
                Marca(f, "Equipamento", "Portaria");
            }
            return DialogResult.OK;
        }))
        {
            Call(frm, "btnFilter_Click", null, EventArgs.Empty);
        }

        DataTable data = Field<DataTable>(frm, "m_Data");
        // Only Ana's punch on Portaria matches both the checked department and the checked device.
        Assert.Single(data.Rows);
        Assert.Equal("Ana", data.Rows[0]["NOME"].ToString().Trim());
        Assert.Equal("Portaria", data.Rows[0]["NOME_EQUIP"].ToString().Trim());
        frm.Close();
        frm.Dispose();
    }

    [Fact]
    public void GenerateFileIsRefusedWhenTheGridIsEmpty()
    {
        frmExportAdvanced frm = Abre();
        // A period with no punches empties the grid.
        Field<CheckBox>(frm, "chkRestrictDate").Checked = true;
        Field<DateTimePicker>(frm, "data1").Value = new DateTime(2001, 1, 1);
        Field<DateTimePicker>(frm, "data2").Value = new DateTime(2001, 1, 2);
        Assert.Empty(Field<DataTable>(frm, "m_Data").Rows);

        using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
        {
            Call(frm, "btnGerarArquivo_Click", null, EventArgs.Empty);
            // Distinct collapses repeats, so the assert checks that this message is the only kind
            // shown.
            Assert.Equal(new[] { "MessageBoxForm|Sem dados|Não há dados para exportar!" }, dialogs.Seen.Distinct());
        }
        frm.Close();
        frm.Dispose();
    }

    [Fact]
    public void ExcelFileHoldsTheCellsOfTheTwoPunchesAndMarksThemExported()
    {
        frmExportAdvanced frm = Abre();
        // The default period (last month) leaves Portaria's two punches.
        Field<CheckBox>(frm, "chkRestrictDate").Checked = true;
        DataTable data = Field<DataTable>(frm, "m_Data");
        Assert.Equal(2, data.Rows.Count);
        frm.Close();
        frm.Dispose();

        string xls = Path.Combine(m_Temp, "marcacoes.xls");
        // frmGerarArquivo works from the grid's table without the export window. chkColDep adds
        // the DEPARTAMENTOID and NOMEDEP columns.
        frmGerarArquivo gerar = new frmGerarArquivo(data);
        Field<CheckBox>(gerar, "chkColDep").Checked = true;
        Assert.True((bool)Call(gerar, "GerarExcel", xls));
        gerar.Dispose();

        HSSFWorkbook book;
        using (FileStream fs = File.OpenRead(xls))
            book = new HSSFWorkbook(fs);
        ISheet sheet = book.GetSheetAt(0);
        string[] titulos = Enumerable.Range(0, 10).Select(c => sheet.GetRow(0).GetCell(c).StringCellValue).ToArray();
        Assert.Equal(new[] { "EQUIPAMENTO", "NOME_EQUIP", "PIS/CPF", "USUARIO", "MATRICULA", "NOME", "DEPARTAMENTOID", "NOMEDEP", "DIA", "HORARIO" }, titulos);
        // DataFormatter gives each cell's displayed text, so date and time cells are compared as
        // strings.
        string Celula(int r, int c) => new DataFormatter().FormatCellValue(sheet.GetRow(r).GetCell(c)).Trim();
        Assert.Equal("Portaria", Celula(1, 1));
        Assert.Equal("011111111111", Celula(1, 2));
        Assert.Equal("Ana", Celula(1, 5));
        Assert.Equal("D'Avila", Celula(1, 7));
        Assert.Equal(Ontem.ToString("dd/MM/yyyy"), Celula(1, 8));
        Assert.Equal("08:00:00", Celula(1, 9));
        Assert.Equal("Bruno", Celula(2, 5));
        Assert.Equal("09:00:00", Celula(2, 9));
        // There is no third row: the sheet holds the header and two punches.
        Assert.Null(sheet.GetRow(3));

        // After the export, both Portaria punches are marked GERADO_ARQUIVO=1. Later tests still
        // see them because nao_incluir_exportados is false.
        Assert.Equal(2, Cod("SELECT COUNT(1) FROM APONTAMENTOS a JOIN EQUIPAMENTOS e ON a.EQUIPAMENTO=e.CODIGO WHERE e.NOME='Portaria' AND a.GERADO_ARQUIVO=1"));
    }

    [Fact]
    public void TxtPerDeviceWritesOneFileForEachDevice()
    {
        frmExportAdvanced frm = Abre();
        DataTable data = Field<DataTable>(frm, "m_Data");
        frm.Close();
        frm.Dispose();

        string pasta = Path.Combine(m_Temp, "txt");
        Directory.CreateDirectory(pasta);
        frmGerarArquivo gerar = new frmGerarArquivo(data);
        // radOverwrite replaces existing files instead of adding to them.
        Field<RadioButton>(gerar, "radOverwrite").Checked = true;
        // The pattern "<e>_<sn>.txt" becomes the device name and its serial, one file per device.
        Assert.True((bool)Call(gerar, "GerarTxtPorEquipamento", pasta, "<e>_<sn>.txt"));
        gerar.Dispose();

        // Ordinal ordering keeps the comparison independent of culture.
        Assert.Equal(new[] { "Fundos_00014000210000002.txt", "Portaria_00014000210000001.txt" },
            Directory.GetFiles(pasta).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        Assert.Equal(new[] { "011111111111 " + Ontem.ToString("dd/MM/yyyy") + " 08:00", "022222222222 " + Ontem.ToString("dd/MM/yyyy") + " 09:00" },
            File.ReadAllLines(Path.Combine(pasta, "Portaria_00014000210000001.txt")));
        Assert.Equal(new[] { "011111111111 10/03/2020 09:15", "022222222222 10/03/2020 10:15" },
            File.ReadAllLines(Path.Combine(pasta, "Fundos_00014000210000002.txt")));
    }

    [Fact]
    public void DownloadFromDevicesStoresTheNewRecordsOfTheChosenClockOnly()
    {
        // A third device is added for this test and removed in finally.
        int entrada = Equipamento("Entrada", "127.0.0.23", "00014000210000003");
        try
        {
            // Each record is a 9-digit NSR, type 3, the date as ddMMyyyy, the time as HHmm, and
            // the PIS.
            Relogio("127.0.0.23", "00014000210000003",
                "000000001" + "3" + Antigo.ToString("ddMMyyyy") + "0800" + "011111111111",
                "000000002" + "3" + Antigo.ToString("ddMMyyyy") + "1200" + "022222222222");
            // Fundos has a new record too, but is not chosen.
            Relogio("127.0.0.22", "00014000210000002", "000000005" + "3" + Antigo.ToString("ddMMyyyy") + "1300" + "011111111111");

            frmBaixarApontamentos frm = new frmBaixarApontamentos();
            CustControls.EquipamentoChooser chooser = Field<CustControls.EquipamentoChooser>(frm, "equipamentoChooser1");
            // Only Entrada is selected in the chooser.
            chooser.SetSelectionStatusFor(entrada, CustControls.PropEquipamento.SelectionStatus.Selected);
            using (ModalDialogs dialogs = new ModalDialogs(DialogResult.OK))
            {
                Call(frm, "btnBaixar_Click", null, EventArgs.Empty);
            }
            frm.Dispose();

            DataTable rows = BaseDados.ExecuteDataTable("SELECT NSR,CAMPO_1 FROM APONTAMENTOS WHERE EQUIPAMENTO=" + entrada + " ORDER BY NSR");
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal("011111111111", rows.Rows[0]["CAMPO_1"].ToString().Trim());
            Assert.Equal("022222222222", rows.Rows[1]["CAMPO_1"].ToString().Trim());
            // Fundos still has its two seeded rows, so its NSR 5 record was not downloaded.
            Assert.Equal(2, Cod("SELECT COUNT(1) FROM APONTAMENTOS a JOIN EQUIPAMENTOS e ON a.EQUIPAMENTO=e.CODIGO WHERE e.NOME='Fundos'"));
        }
        finally
        {
            // The other tests count the punches of Portaria and Fundos only.
            Exec("DELETE FROM APONTAMENTOS WHERE EQUIPAMENTO=?", entrada);
            // The punches are deleted before the device that their EQUIPAMENTO column refers to.
            Exec("DELETE FROM EQUIPAMENTOS WHERE CODIGO=?", entrada);
        }
    }

    void Relogio(string ip, string serial, params string[] afd)
    {
        string pasta = Path.Combine(m_Devices, ip);
        Directory.CreateDirectory(pasta);
        // Every simulated clock gets the same modelo line. Records are joined with CRLF and end
        // with one.
        File.WriteAllText(Path.Combine(pasta, "equipamento.conf"), "serial=" + serial + "\r\nmodelo=REP iDX\r\n");
        File.WriteAllText(Path.Combine(pasta, "afd.txt"), string.Join("\r\n", afd) + "\r\n");
    }
}
