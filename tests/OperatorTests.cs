// Issue 4: operators (frmGManagers, Manager), logoff privileges, activity log, command line, frmAdminDB.
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Gerenciador.Tests;
using SeldaDor;
using Xunit;

[Collection(TestDb.Collection)]
public class OperatorTests : IClassFixture<TestDb>
{
    public OperatorTests(TestDb db)
    {
        // each test starts with only admin/admin (Admin) and an empty LOG
        BaseDados.ExecuteNonQuery("DELETE FROM MANAGERS");
        // Creating admin right after emptying the table gives every test exactly one administrator
        // with a known password.
        new Manager().Create("admin", "admin", Manager.Privileges.Admin);
        // LOG is emptied after admin is created, so any entries the creation adds do not count in
        // the tests.
        BaseDados.ExecuteNonQuery("DELETE FROM LOG");
    }

    static T Ctl<T>(Control parent, string name) where T : Control
    {
        // Find searches nested containers, and Single throws unless exactly one control has the
        // name.
        return (T)parent.Controls.Find(name, true).Single();
    }

    static int[] LogOps()
    {
        // Operation codes come back in COD order.
        return BaseDados.ExecuteDataTable("SELECT OP FROM LOG ORDER BY COD").Rows.Cast<DataRow>()
            .Select(r => Convert.ToInt32(r["OP"])).ToArray();
    }

    [Fact]
    public void OperatorsScreenCreatesChangesAndDeletesAnOperatorAndLogsEachChange()
    {
        // The screen is opened by a logged-in administrator.
        Assert.True(Principal.Manager.Login("admin", "admin", false));
        using (frmGManagers f = new frmGManagers())
        {
            f.Show();
            ListView lista = Ctl<ListView>(f, "lvOperadores");
            Assert.Equal(new[] { "admin" }, lista.Items.Cast<ListViewItem>().Select(i => i.Text));

            Ctl<TextBox>(f, "txtUsername").Text = "joao";
            Ctl<TextBox>(f, "txtSenha").Text = "s1";
            Ctl<TextBox>(f, "txtConfirma").Text = "s1";
            // Combo indexes follow the Privileges values, so the enum value picks the matching
            // entry. Operator shows as "Operador".
            Ctl<ComboBox>(f, "cmbPrivilegio").SelectedIndex = (int)Manager.Privileges.Operator;
            Ctl<Button>(f, "btnAdicionar").PerformClick();
            ListViewItem joao = lista.Items.Cast<ListViewItem>().Single(i => i.Text == "joao");
            Assert.Equal("Operador", joao.SubItems[1].Text);

            joao.Selected = true;
            Ctl<TextBox>(f, "txtSenha").Text = "s2";
            Ctl<TextBox>(f, "txtConfirma").Text = "s2";
            // The change applies to the selected list item, here with a new password and the
            // Supervisor privilege.
            Ctl<ComboBox>(f, "cmbPrivilegio").SelectedIndex = (int)Manager.Privileges.Supervisor;
            Ctl<Button>(f, "btnAlterar").PerformClick();
            Manager m = new Manager();
            Assert.False(m.Login("joao", "s1", false));
            Assert.True(m.Login("joao", "s2", false));
            // Supervisor grants device management, as the privilege test also checks.
            Assert.True(m.AllowManageDevice);

            // The item is searched for again, because the list may be rebuilt after a change.
            lista.Items.Cast<ListViewItem>().Single(i => i.Text == "joao").Selected = true;
            // Answers Yes to the delete confirmation.
            using (ModalDialogs dlg = new ModalDialogs(DialogResult.Yes))
                Ctl<Button>(f, "btnExcluir").PerformClick();
            Assert.Equal(new[] { "admin" }, lista.Items.Cast<ListViewItem>().Select(i => i.Text));
            f.Close();
        }

        // Login entries are filtered out, so the check depends only on the three changes, in
        // create, change, delete order.
        Assert.Equal(new[] { (int)ActionLog.Action.OperadorCriado, (int)ActionLog.Action.OperadorAlterado, (int)ActionLog.Action.OperadorApagado },
            LogOps().Where(op => op != (int)ActionLog.Action.OperadorLogin));
    }

    [Fact]
    public void TheLastAdministratorCanBeNeitherDeletedNorDemoted()
    {
        Manager m = new Manager();
        // With a single administrator, both deletion and a change to a lower privilege are
        // refused, and the account keeps working as Admin.
        Assert.False(m.Delete("admin"));
        Assert.False(m.Edit("admin", "admin", Manager.Privileges.Supervisor));
        Assert.True(m.Login("admin", "admin", false));
        Assert.True(m.AllowManageOperatorsView);

        // with a second administrator the first one may go; names stay unique
        Assert.True(m.Create("chefe", "x", Manager.Privileges.Admin));
        // A second Create with an existing name fails whatever the privilege.
        Assert.False(m.Create("chefe", "y", Manager.Privileges.Operator));
        Assert.True(m.Delete("admin"));
        // PreLogin of a deleted name fails.
        Assert.False(m.PreLogin("admin"));
        // chefe is now the only administrator, so the same rule protects it.
        Assert.False(m.Delete("chefe"));
    }

    [Fact]
    public void PrivilegesGateWhatTheLoggedOperatorMayDo()
    {
        Manager m = new Manager();
        Assert.True(m.Create("sup", "1", Manager.Privileges.Supervisor));
        Assert.True(m.Create("op", "2", Manager.Privileges.Operator));

        Assert.True(m.Login("admin", "admin", true));
        // Admin holds every right checked here. Supervisor loses operator management, backup,
        // restore, advanced options and mutex unlock, but keeps device, log, transfer and
        // erase-admin rights. Operator keeps only viewing, downloads, transfers, clock sync and
        // connecting.
        Assert.True(m.AllowManageOperatorsView && m.AllowBackup && m.AllowRestore && m.AllowAdvancedOptions && m.AllowUnlockMutex);

        Assert.True(m.Login("sup", "1", true));
        Assert.False(m.AllowManageOperatorsView || m.AllowBackup || m.AllowRestore || m.AllowAdvancedOptions || m.AllowUnlockMutex);
        Assert.True(m.AllowManageDevice && m.AllowActivityLogView && m.AllowTransferUsers && m.AllowEraseAdmins);

        Assert.True(m.Login("op", "2", true));
        Assert.False(m.AllowManageDevice || m.AllowActivityLogView || m.AllowTransferUsers || m.AllowConfigureAutoCollect);
        Assert.True(m.AllowViewUsers && m.AllowAppointmentsDownload && m.AllowTransferAppointments && m.AllowSyncDateTime && m.AllowConnectToDev(1));

        // a failed login leaves nobody logged in
        Assert.False(m.Login("op", "errada", true));
        // A failed login clears the previous session: Username is null and even viewing users is
        // denied.
        Assert.Null(m.Username);
        Assert.False(m.AllowViewUsers);

        // Only the three successful logins write an OperadorLogin row, and the failed one writes
        // none.
        Assert.Equal(3, LogOps().Count(op => op == (int)ActionLog.Action.OperadorLogin));
    }

    [Fact]
    public void APrivilegeChangedOutsideTheProgramIsRefusedAtLogin()
    {
        Manager m = new Manager();
        Assert.True(m.Create("op", "2", Manager.Privileges.Operator));
        // The privilege is changed by SQL alone, not through Manager, and the login must refuse
        // it.
        BaseDados.ExecuteNonQuery("UPDATE MANAGERS SET PRIVILEGE=0 WHERE USERNAME='op'");
        Assert.False(m.Login("op", "2", false));
    }

    [Fact]
    public void ActivityLogScreenShowsTheNewestActionFirst()
    {
        // The actions are written in this order, so the logout row is the newer one.
        ActionLog.LogOperadorLogin("admin", "Administrador");
        ActionLog.LogOperadorLogout("admin");
        using (frmLogOperadores f = new frmLogOperadores())
        {
            f.Show();
            DataTable log = (DataTable)Ctl<DataGridView>(f, "dgvLog").DataSource;
            Assert.Equal(2, log.Rows.Count);
            // The columns are Ação, Descrição and Operador, and row 0 is the logout.
            Assert.Equal("Logout", log.Rows[0]["Ação"]);
            Assert.Equal("Operador 'admin' fez logoff", log.Rows[0]["Descrição"]);
            Assert.Equal("admin", log.Rows[0]["Operador"]);
            Assert.Equal("Login", log.Rows[1]["Ação"]);
            f.Close();
        }
    }

    [Fact]
    public void PasswdRefusesAWrongUnlockCode()
    {
        // Both a full-length code and a short one are refused for the same number.
        Assert.False(SeldaDor.Program.CheckUnlockCode(123456, "AAAAAAAA"));
        Assert.False(SeldaDor.Program.CheckUnlockCode(123456, "ABC"));
    }

    [Fact]
    public void AdminDbScreenRunsSqlAndReportsErrors()
    {
        using (frmAdminDB f = new frmAdminDB())
        {
            f.Show();
            // A trailing semicolon is accepted.
            Ctl<TextBox>(f, "txtSql").Text = "SELECT USERNAME FROM MANAGERS;";
            Ctl<Button>(f, "btnExecutar").PerformClick();
            DataTable dt = (DataTable)Ctl<DataGridView>(f, "dgvResultado").DataSource;
            // The value is trimmed because it may carry padding.
            Assert.Equal("admin", dt.Rows.Cast<DataRow>().Single()["USERNAME"].ToString().Trim());

            Ctl<TextBox>(f, "txtSql").Text = "SELECT X FROM NAO_EXISTE";
            Ctl<Button>(f, "btnExecutar").PerformClick();
            // A failing statement is reported in lblStatus with text starting "Erro:" rather than
            // by throwing.
            Assert.StartsWith("Erro:", Ctl<Label>(f, "lblStatus").Text);

            // The password is changed first so the reset button's effect is visible: afterwards
            // admin/admin works again.
            Assert.True(new Manager().Edit("admin", "nova", Manager.Privileges.Admin));
            Assert.False(new Manager().Login("admin", "admin", false));
            Ctl<Button>(f, "btnResetSenha").PerformClick();
            Assert.True(new Manager().Login("admin", "admin", false));
            f.Close();
        }
    }
}
