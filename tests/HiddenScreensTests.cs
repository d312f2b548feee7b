// Issue 15: hidden and superseded screens: frmSLog (+ frmBaixarSLog) and EnviarHorarios on the older
// terminals of the in-memory zkemkeeper.CZKEM stand-in (Principal.cid).
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Gerenciador.Tests;
using SeldaDor;
using Xunit;
using FirebirdSql.Data.FirebirdClient;

[Collection(TestDb.Collection)]
public class HiddenScreensTests : IClassFixture<TestDb>
{
    public HiddenScreensTests(TestDb db)
    {
        // SLOG and USERTIME, whose rows refer to terminals, users or timetables, are emptied
        // before the tables they refer to.
        BaseDados.ExecuteNonQuery("DELETE FROM SLOG");
        BaseDados.ExecuteNonQuery("DELETE FROM USERTIME");
        BaseDados.ExecuteNonQuery("DELETE FROM HORARIOS");
        BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS");
        BaseDados.ExecuteNonQuery("DELETE FROM EQUIPAMENTOS");
        Principal.Manager.Login("admin", "admin", true);
    }

    // ---- helpers

    /// <summary> An older terminal (model 8) reached over the network at a loopback address. </summary>
    static int Terminal(string nome, string ip)
    {
        // Port 4370 and the baud, COM port and key values are fixed, and only name and address
        // vary. Each test uses its own loopback address, so the state kept for one terminal is not
        // shared between tests.
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,EQUIP_RS485) VALUES ('"
            + nome + "',8,'TCP/IP','" + ip + "',115200,1,0,4370,1)");
        // The new terminal's code is looked up by name, so names must be unique within a test.
        return BriledexUtil.CodEquipamento(nome);
    }

    static void SLog(int equip, DateTime data, int op)
    {
        // The three placeholders take, in order, the terminal code, the operation and the date.
        // The other columns are fixed.
        BaseDados.ExecuteNonQuery("INSERT INTO SLOG (EQUIPAMENTO,TMACH,SENROLL,SMACH,GENROLL,GMACH,OP,BACKNUM,DATA) VALUES (?,1,0,1,7,1,?,0,?)",
            new FbParameter[] { new FbParameter("@E", equip), new FbParameter("@O", op), new FbParameter("@D", data) });
    }

    static object Call(object o, string metodo, params object[] args)
    {
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static T Campo<T>(object o, string nome)
    {
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static zkemkeeper.CZKEM.Terminal NaMemoria(string ip)
    {
        return zkemkeeper.CZKEM.Terminais["net:" + ip];
    }

    // ---- frmSLog / frmBaixarSLog

    [Fact]
    public void SLogShowsTheRowsOfTheLastMonthWithTheDateFilterOn()
    {
        int cod = Terminal("Antigo", "127.0.0.51");
        // 0x1b and 0x06 are expected to show as "Cadastro de Digital" and "Configuração de tabelas
        // de horário". The three-month-old row falls outside the date filter.
        SLog(cod, DateTime.Now.AddDays(-1), 0x1b);
        SLog(cod, DateTime.Now.AddDays(-2), 0x06);
        SLog(cod, DateTime.Now.AddMonths(-3), 0x09);

        using (frmSLog f = new frmSLog())
        using (new ModalDialogs(DialogResult.OK))
        {
            f.Show();
            // DoEvents lets the form finish showing before the Shown handler is invoked by hand to
            // load the grid.
            Application.DoEvents();
            Call(f, "frmSLog_Shown", f, EventArgs.Empty);

            DataTable dt = (DataTable)Campo<DataGridView>(f, "dgv1").DataSource;
            // Only the two recent rows pass the default filter, and they come newest first.
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("Cadastro de Digital", dt.Rows[0]["EVENTO"].ToString());
            Assert.Equal("Configuração de tabelas de horário", dt.Rows[1]["EVENTO"].ToString());
            Assert.Equal("2 registros.", Campo<Label>(f, "lblSummary").Text);

            // without the date restriction every row shows
            Campo<CheckBox>(f, "chkRestrictDate").Checked = false;
            // The checkbox change alone must reload the grid, since no handler is invoked here.
            Assert.Equal(3, ((DataTable)Campo<DataGridView>(f, "dgv1").DataSource).Rows.Count);
        }
    }

    [Fact]
    public void BaixarSLogCopiesTheTerminalLogIntoSLogAndClearsItWhenAsked()
    {
        int cod = Terminal("Recepcao", "127.0.0.52");
        // Password 0 and Connect_Net open the terminal. SetTZInfo is expected to leave one entry
        // in its own log, which the download then copies.
        Principal.cid.SetCommPassword(0);
        Assert.True(Principal.cid.Connect_Net("127.0.0.52", 4370));
        Principal.cid.SetTZInfo(1, 4, "08001200130018000800120013001800080012001300180008001200");
        Principal.cid.Disconnect();

        using (frmBaixarSLog f = new frmBaixarSLog(true))
        using (new ModalDialogs(DialogResult.OK))
        {
            f.Show();
            // The form was built with true, and the test expects the terminal's log to be empty
            // afterwards.
            Call(f, "btnBaixar_Click", null, EventArgs.Empty);
        }

        DataTable dt = BaseDados.ExecuteDataTable("SELECT EQUIPAMENTO, OP, BACKNUM FROM SLOG");
        Assert.Equal(1, dt.Rows.Count);
        Assert.Equal(cod, Convert.ToInt32(dt.Rows[0]["EQUIPAMENTO"]));
        Assert.Equal(0x1b, Convert.ToInt32(dt.Rows[0]["OP"]));
        // The expected BACKNUM is the 4 passed to SetTZInfo.
        Assert.Equal(4, Convert.ToInt32(dt.Rows[0]["BACKNUM"]));
        Assert.Empty(NaMemoria("127.0.0.52").SLog);
    }

    // ---- EnviarHorarios

    [Fact]
    public void EnviarHorariosSendsTheTimeTablesAndTheUsersTimeZones()
    {
        Terminal("Portaria", "127.0.0.53");
        // Timetables are sent under NUMERO, not CODIGO, so CODIGO 2 lands in slot 3.
        BaseDados.ExecuteNonQuery("INSERT INTO HORARIOS (CODIGO,NUMERO,NOME,DOMI,DOMT,SEGI,SEGT,TERI,TERT,QUAI,QUAT,QUII,QUIT,SEXI,SEXT,SABI,SABT) VALUES (1,1,'Comercial',0,0,800,1800,800,1800,800,1800,800,1800,800,1800,800,1810)");
        BaseDados.ExecuteNonQuery("INSERT INTO HORARIOS (CODIGO,NUMERO,NOME,DOMI,DOMT,SEGI,SEGT,TERI,TERT,QUAI,QUAT,QUII,QUIT,SEXI,SEXT,SABI,SABT) VALUES (2,3,'Noturno',2200,2359,2200,2359,2200,2359,2200,2359,2200,2359,2200,2359,0,0)");
        BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS (ID, NOME, PIS, PRIVILEGIO) VALUES (5, 'Ana', '12345678901', 0)");
        BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS (ID, NOME, PIS, PRIVILEGIO) VALUES (6, 'Bruno', '12345678902', 0)");
        // User 5 is linked to timetables by CODIGO 1 and 2, and user 6 has none.
        BaseDados.ExecuteNonQuery("INSERT INTO USERTIME (ID, HORARIO) VALUES (5, 1)");
        BaseDados.ExecuteNonQuery("INSERT INTO USERTIME (ID, HORARIO) VALUES (5, 2)");

        // Ignore answers every message box raised by both sends.
        using (new ModalDialogs(DialogResult.Ignore))
        {
            // One send uses false and one uses true. Together they must deliver both the
            // timetables and the user zones.
            using (EnviarHorarios f = new EnviarHorarios(false))
            {
                f.Show();
                Call(f, "button1_Click", null, EventArgs.Empty);
            }
            using (EnviarHorarios f = new EnviarHorarios(true))
            {
                f.Show();
                Call(f, "button1_Click", null, EventArgs.Empty);
            }
        }

        zkemkeeper.CZKEM.Terminal t = NaMemoria("127.0.0.53");
        // Each day adds its start and end as four digits each, Sunday first: Sunday's 0 and 0 give
        // 00000000, and Monday's 800 and 1800 give 08001800.
        Assert.Equal("00000000080018000800180008001800080018000800180008001811", t.Horarios[1]);
        // Saturday's 0 and 0 close this string with 00000000.
        Assert.Equal("22002359220023592200235922002359220023592200235900000000", t.Horarios[3]);
        // User 5's CODIGO 1 and 2 become their NUMEROs 1 and 3, joined by a colon. User 6, with no
        // timetable, is sent "0".
        Assert.Equal("1:3", t.HorariosUsuario["5"]);
        Assert.Equal("0", t.HorariosUsuario["6"]);
    }

    // ---- PCEquip

    [Fact]
    public void PCEquipPenDriveOpensTheSaveDialogWithNoDepartments()
    {
        BaseDados.ExecuteNonQuery("DELETE FROM DEPARTAMENTOS");
        using (PCEquip f = new PCEquip())
        using (ModalDialogs d = new ModalDialogs(DialogResult.Cancel))
        {
            // The form is never shown. Load and department filling are run by hand, with the
            // department table empty.
            Call(f, "PCEquip_Load", null, EventArgs.Empty);
            Call(f, "FillDepartamentos");
            Call(f, "btnPenDrive_Click", null, EventArgs.Empty);
            // Entries in Seen start with the dialog type's name followed by "|", so this checks
            // that the save dialog was opened.
            Assert.Contains(d.Seen, s => s.StartsWith("frmSaveUsersUSB|"));
        }
    }
}
