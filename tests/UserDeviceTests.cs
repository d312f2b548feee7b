// Issue 7: users and clocks (PC -> clock, clock -> PC, pen drive, bindings, synchronisation), on
// simulated clocks kept in a temporary folder (BRILEDEX_DEVICES).
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Briledex;
using Gerenciador.Tests;
using GerenciadorOrientado.Business;
using SeldaDor;
using Xunit;

/// <summary>
/// Each fact gets its own devices folder and empty user, binding and clock tables, and logs
/// Principal.Manager in as admin before any form is opened.
/// </summary>
[Collection(TestDb.Collection)]
public class UserDeviceTests : IClassFixture<TestDb>, IDisposable
{
    readonly string m_Devices;

    public UserDeviceTests(TestDb db)
    {
        // A GUID in the folder name keeps the simulated clocks of different facts apart.
        // BRILEDEX_DEVICES points the clock access at this folder.
        m_Devices = Path.Combine(db.Folder, "devices_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Devices);
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", m_Devices);
        // LOG is cleared along with the data tables, so the log assertions count only this fact's
        // entries.
        foreach (string t in new[] { "USEREQUIP", "DIGITAIS", "USUARIOS", "TEMPUSER", "TMPUSERDIG", "EQUIPAMENTOS", "LOG" })
            BaseDados.ExecuteNonQuery("DELETE FROM " + t);
        Principal.Manager.Login("admin", "admin", true);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("BRILEDEX_DEVICES", null);
        // Any error while deleting is swallowed, so leftover files cannot fail a fact that
        // otherwise passed.
        try { Directory.Delete(m_Devices, true); } catch { }
    }

    // ---- helpers

    /// <summary> A simulated iDX clock and its EQUIPAMENTOS row; returns the row's code. </summary>
    int Relogio(string nome, string ip, params string[] conf)
    {
        string dir = Path.Combine(m_Devices, ip);
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "equipamento.conf"),
            new[] { "serial=000140021000000" + ip.Substring(ip.Length - 2), "modelo=iDX" }.Concat(conf));
        BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP) VALUES ('"
            + nome + "',21,'TCP/IP','" + ip + "',115200,1,0,1818)");
        return BriledexUtil.CodEquipamento(nome);
    }

    /// <summary> Users kept by a simulated clock: PIS → the tab-separated fields of its line. </summary>
    Dictionary<long, string[]> NoRelogio(string ip)
    {
        // A missing usuarios.txt means the clock holds nobody. Blank lines are skipped, and the
        // first tab field is parsed as the PIS key, so a PIS listed twice would make ToDictionary
        // throw.
        string arq = Path.Combine(m_Devices, ip, "usuarios.txt");
        if (!File.Exists(arq))
            return new Dictionary<long, string[]>();
        return File.ReadAllLines(arq).Where(l => l.Trim() != "").Select(l => l.Split('\t')).ToDictionary(c => long.Parse(c[0]));
    }

    void GravarNoRelogio(string ip, params string[] linhas)
    {
        // Replaces the clock's whole user list. Each line is PIS, name, then the other tab fields,
        // with the template as the eleventh field (index 10).
        File.WriteAllLines(Path.Combine(m_Devices, ip, "usuarios.txt"), linhas);
    }

    static void Usuario(int id, string pis, string nome, int departamento = 0)
    {
        // CODIGO is id+100 and SENHA is '12' followed by the id. For example, id 1 gives CODIGO
        // 101 and SENHA 121, the values the download must bring back.
        BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS (ID,NOME,PIS,CODIGO,SENHA,PRIVILEGIO,DEPARTAMENTOID) VALUES ("
            + id + ",'" + nome + "','" + pis + "'," + (id + 100) + ",'12" + id + "',0," + departamento + ")");
    }

    static List<string> Linhas(string sql)
    {
        // Each row becomes its trimmed values joined by '|', so padding in a column value does not
        // affect the comparison.
        return BaseDados.ExecuteDataTable(sql).Rows.Cast<DataRow>()
            .Select(r => String.Join("|", r.ItemArray.Select(v => v.ToString().Trim()))).ToList();
    }

    static object Call(object o, string metodo, params object[] args)
    {
        // Finds only non-public instance methods. A public method gives null here, and an
        // overloaded name makes GetMethod throw AmbiguousMatchException.
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static T Campo<T>(object o, string nome)
    {
        // Reads a non-public instance field by name. A field declared only on a base class would
        // not be found through GetType().
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Mostrar(Form f)
    {
        f.Show();
        // DoEvents lets the shown form process its Load and other pending messages before the fact
        // starts driving its handlers.
        Application.DoEvents();
    }

    static void Esperar(Func<bool> pronto)
    {
        // Pumps messages every 20 ms for up to 30 seconds, so Invoke calls from worker threads can
        // reach this thread. The final assert fails the fact if the condition never held.
        Stopwatch sw = Stopwatch.StartNew();
        while (!pronto() && sw.Elapsed.TotalSeconds < 30)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        Assert.True(pronto());
    }

    /// <summary> Answers the confirmation screen by applying it, every other dialog with OK. </summary>
    static ModalDialogs Confirmando(List<string> erros)
    {
        // Aplicar's error messages are collected so a fact can assert that no clock reported a
        // failure.
        return new ModalDialogs((d, t) =>
        {
            if (d is frmConfirmPCEquipChanges)
                erros.AddRange(((frmConfirmPCEquipChanges)d).Aplicar());
            return DialogResult.OK;
        });
    }

    // ---- jobs 1 and 2: PC -> clock, clock -> PC

    [Fact]
    public void UploadThenDownloadGivesBackTheUserAndTemplate()
    {
        int cod = Relogio("Portaria", "127.0.0.51");
        Usuario(1, "12345678901", "Maria Souza");
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO, FINGERID, DIGITAL) VALUES (1, 0, 'AQIDBAUG')");

        using (frmUploadUsers f = new frmUploadUsers())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            // Ticking the first cell of the only row selects Maria for upload.
            Campo<DataGridView>(f, "dgvUsers").Rows[0].Cells[0].Value = true;
            Call(f, "btnUpload_Click", null, EventArgs.Empty);
            // btnUpload is enabled again only when the upload has ended, so waiting for it waits
            // for the worker.
            Esperar(() => Campo<Button>(f, "btnUpload").Enabled);
            Assert.Contains(d.Seen, s => s.Contains("Usuários enviados com sucesso!"));
        }
        // Field 1 of the clock's line is the name and field 10 is the template.
        string[] noRelogio = NoRelogio("127.0.0.51")[12345678901];
        Assert.Equal("Maria Souza", noRelogio[1]);
        Assert.Equal("AQIDBAUG", noRelogio[10]);
        // The upload also records the binding of user 1 to this clock in USEREQUIP.
        Assert.Equal(new[] { "1|" + cod }, Linhas("SELECT ID, EQUIPAMENTO FROM USEREQUIP"));

        // With users and templates deleted, anything saved afterwards can only come from what was
        // read off the clock.
        BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS");
        BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS");
        using (frmDownloadUsers f = new frmDownloadUsers())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            Call(f, "btnLer_Click", null, EventArgs.Empty);
            Esperar(() => Campo<Button>(f, "btnLer").Enabled);
            Assert.Equal(1, Campo<DataGridView>(f, "dgvUsers").Rows.Count);
            // btnSalvar_Click writes the read users and templates to the database and adds the LOG
            // entry checked below.
            Call(f, "btnSalvar_Click", null, EventArgs.Empty);
        }
        // ID, CODIGO and SENHA come back as 1, 101 and 121, the values Usuario stored before the
        // upload.
        Assert.Equal(new[] { "1|Maria Souza|12345678901|101|121" }, Linhas("SELECT ID, NOME, PIS, CODIGO, SENHA FROM USUARIOS"));
        Assert.Equal(new[] { "AQIDBAUG" }, Linhas("SELECT DIGITAL FROM DIGITAIS WHERE USUARIO=1"));
        Assert.Single(Linhas("SELECT 1 FROM LOG WHERE DESCRI='Usuários foram baixados para o banco de dados'"));
    }

    [Fact]
    public void DownloadKeepsAPisReadTwiceOnceAndGivesNewUsersNewIds()
    {
        Relogio("Portaria", "127.0.0.52");
        Relogio("Fundos", "127.0.0.53");
        Usuario(5, "111", "Ana");
        GravarNoRelogio("127.0.0.52", "111\tAna\t1\t\t\t0\t0\t0\t0\t\t");
        GravarNoRelogio("127.0.0.53", "111\tAna\t1\t\t\t0\t0\t0\t0\t\t", "222\tBeto\t2\t\t\t0\t0\t0\t0\t\tAQID");

        using (frmDownloadUsers f = new frmDownloadUsers())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            // Ticking every row of dgvDevs makes the read cover both clocks, so PIS 111 is read
            // twice.
            foreach (DataGridViewRow r in Campo<DataGridView>(f, "dgvDevs").Rows)
                r.Cells[0].Value = true;
            Call(f, "btnLer_Click", null, EventArgs.Empty);
            Esperar(() => Campo<Button>(f, "btnLer").Enabled);
        }
        // "Fundos" is read first; the existing PIS keeps its ID, the new one gets MAX(ID)+1+its place
        // in the list read (5+1+1)
        Assert.Equal(new[] { "5|111|0", "7|222|1" }, Linhas("SELECT ID, PIS, NDIG FROM TEMPUSER ORDER BY ID"));
        // Only Beto's line carried a template, so TMPUSERDIG holds just his row under the new ID
        // 7.
        Assert.Equal(new[] { "7|0|AQID" }, Linhas("SELECT USUARIO, FINGERID, DIGITAL FROM TMPUSERDIG"));
    }

    [Fact]
    public void StopKeepsTransferAndClosingBlockedUntilTheUploadThreadEnds()
    {
        Relogio("Portaria", "127.0.0.61");
        Usuario(1, "111", "Ana");
        using (frmUploadUsers f = new frmUploadUsers())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            Campo<DataGridView>(f, "dgvUsers").Rows[0].Cells[0].Value = true;
            Call(f, "btnUpload_Click", null, EventArgs.Empty);
            // the thread cannot end before this thread pumps its Invoke
            Call(f, "btnStopUpload_Click", null, EventArgs.Empty);
            // Enabled is sampled before any message is pumped. The worker cannot have finished
            // yet, so it must still be false.
            bool liberado = Campo<Button>(f, "btnUpload").Enabled;
            // m_TmrUpdate becoming null marks the end of the upload's cleanup. Only then may
            // btnUpload be enabled again.
            Esperar(() => Campo<Timer>(f, "m_TmrUpdate") == null);
            Assert.False(liberado);
            Assert.True(Campo<Button>(f, "btnUpload").Enabled);
        }
    }

    [Fact]
    public void DepartmentFilterAndPenDriveCopeWithNoDepartments()
    {
        // With DEPARTAMENTOS empty, the department filter must still list Ana, and the pen-drive
        // button must still open its form.
        BaseDados.ExecuteNonQuery("DELETE FROM DEPARTAMENTOS");
        Usuario(1, "111", "Ana");
        using (frmUploadUsers f = new frmUploadUsers())
        using (ModalDialogs d = new ModalDialogs(DialogResult.Cancel))
        {
            Mostrar(f);
            // no department: nothing to filter by
            Campo<RadioButton>(f, "radFilterUsers").Checked = true;
            Assert.Equal("Ana", Campo<DataGridView>(f, "dgvUsers").Rows.Cast<DataGridViewRow>().Single().Cells["NOME"].Value);
            Call(f, "btnPenDrive_Click", null, EventArgs.Empty);
            // Seen records the pen-drive form by its type name followed by '|', and Cancel is the
            // answer given to it.
            Assert.Contains(d.Seen, s => s.StartsWith("frmSaveUsersUSB|"));
        }
    }

    // ---- job 1 (pen drive) and the pen-drive import behind job 2

    [Fact]
    public void PenDriveFilesReadBackThroughTheImport()
    {
        Usuario(1, "12345678901", "Maria Souza");
        Usuario(2, "22222222222", "João", 3);
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO, FINGERID, DIGITAL) VALUES (1, 0, 'AQIDBAUG')");
        string pasta = Path.Combine(m_Devices, "pendrive");
        Directory.CreateDirectory(pasta);

        using (frmSaveUsersUSB f = new frmSaveUsersUSB())
        {
            // SetSelection takes the filter flag, the department as 'code : name' and the ticked
            // IDs. Gravar returns how many users it wrote, and its second argument decides whether
            // templates go too.
            f.SetSelection(false, "0 : PADRAO", new[] { 1 });
            Assert.Equal(1, f.Gravar(pasta, true));
        }
        BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS");
        using (frmDownloadUsersUSB f = new frmDownloadUsersUSB())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            Campo<TextBox>(f, "txtUsersFileName").Text = Path.Combine(pasta, "usuarios.dat");
            Campo<TextBox>(f, "txtTemplatesFileName").Text = Path.Combine(pasta, "digitais.dat");
            Campo<CheckBox>(f, "chkTemplates").Checked = true;
            // The import fills TEMPUSER and TMPUSERDIG from the two .dat files. An empty Seen
            // shows it ended without showing any dialog.
            Call(f, "btnOk_Click", null, EventArgs.Empty);
            Assert.Empty(d.Seen);
        }
        // NDIG is 1 because Maria had one template.
        Assert.Equal(new[] { "1|101|Maria Souza|12345678901|121|1" }, Linhas("SELECT ID, CODIGO, NOME, PIS, SENHA, NDIG FROM TEMPUSER"));
        Assert.Equal(new[] { "1|AQIDBAUG" }, Linhas("SELECT USUARIO, DIGITAL FROM TMPUSERDIG"));

        // no user ticked: every user of the department, here without templates
        using (frmSaveUsersUSB f = new frmSaveUsersUSB())
        {
            // No ID is ticked, so department 3 picks its users, and João is the only one. Gravar
            // returns 1 and replaces usuarios.dat.
            f.SetSelection(true, "3 : Vendas", new int[0]);
            Assert.Equal(1, f.Gravar(pasta, false));
        }
        using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(pasta, "usuarios.dat"))))
        {
            // Single shows that the earlier record is gone, and a null Digitais shows that no
            // template was written.
            CidUsuario u = RepCidUsbUserManagement.LerDados(r, null).Single();
            Assert.Equal(22222222222, u.PIS);
            Assert.Null(u.Digitais);
        }
    }

    // ---- job 4: bindings grid, Aplicar, report

    [Fact]
    public void AplicarChangesUserEquipAndTheClockAsConfirmed()
    {
        int cod = Relogio("Portaria", "127.0.0.54");
        Relogio("Fundos", "127.0.0.53"); // with two clocks the chooser starts unticked
        Usuario(1, "111", "Ana");
        Usuario(2, "222", "Beto");
        // Ana starts bound to Portaria and is already on its clock, so the first Aplicar has
        // nothing to change.
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + cod + ")");
        GravarNoRelogio("127.0.0.54", "111\tAna\t101\t\t\t0\t0\t0\t0\t\t");

        List<string> erros = new List<string>();
        using (frmUsers f = new frmUsers())
        using (Confirmando(erros))
        {
            Mostrar(f);
            // Aplicar right after opening changes nothing
            Call(f, "btnApply_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "1|" + cod }, Linhas("SELECT ID, EQUIPAMENTO FROM USEREQUIP"));
            Assert.Equal(new long[] { 111 }, NoRelogio("127.0.0.54").Keys.ToArray());
            DataGridView dgv = Campo<DataGridView>(f, "dgvUsers");
            CustControls.EquipamentoChooser chooser = Campo<CustControls.EquipamentoChooser>(f, "equipamentoChooser1");
            // The chooser edits the bindings of the selected rows, so each user is selected alone
            // before Portaria is set: unticked for Ana, ticked for Beto.
            dgv.ClearSelection();
            dgv.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells["ID"].Value == 1).Selected = true;
            chooser.SetSelectionStatusFor(cod, CustControls.PropEquipamento.SelectionStatus.Unselected);
            dgv.ClearSelection();
            dgv.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells["ID"].Value == 2).Selected = true;
            chooser.SetSelectionStatusFor(cod, CustControls.PropEquipamento.SelectionStatus.Selected);
            // This Aplicar must take Ana off the clock and USEREQUIP, send Beto, and log the
            // deletion.
            Call(f, "btnApply_Click", null, EventArgs.Empty);
        }
        Assert.Empty(erros);
        Assert.Equal(new[] { "2|" + cod }, Linhas("SELECT ID, EQUIPAMENTO FROM USEREQUIP"));
        Assert.Equal(new long[] { 222 }, NoRelogio("127.0.0.54").Keys.ToArray());
        Assert.Equal("Beto", NoRelogio("127.0.0.54")[222][1]);
        // The doubled quotes are SQL's escape for the apostrophes around the clock name.
        Assert.Single(Linhas("SELECT 1 FROM LOG WHERE DESCRI='Alguns usuários foram apagados do equipamento ''Portaria'''"));
    }

    [Theory]
    [InlineData("online=0", "Falha na conexão com 'Portaria', verifique os parâmetros e tente novamente.")]
    [InlineData("chave=99", "Falha na autenticação com 'Portaria'. Verifique a chave de comunicação.")]
    [InlineData("ocupado=1", "Erro na conexão com 'Portaria'. O REP não está ocioso.")]
    public void AplicarOnAClockThatDoesNotConnectTellsWhyAndKeepsTheBindings(string conf, string erro)
    {
        // Each theory row adds one conf line that makes the simulated clock fail in a different
        // way. The expected message names the reason.
        int cod = Relogio("Portaria", "127.0.0.55", conf);
        Usuario(1, "111", "Ana");
        Usuario(2, "222", "Beto");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + cod + ")");
        // The changes are built directly, without frmUsers: add Beto and delete Ana on this clock,
        // with the model number the EQUIPAMENTOS row uses.
        DeviceUserChanges chg = new DeviceUserChanges(new CustControls.PropEquipamento(cod, "Portaria", 21));
        chg.UsersToAdd.Add(2);
        chg.UsersToDelete.Add(1);

        using (frmConfirmPCEquipChanges f = new frmConfirmPCEquipChanges(new[] { chg }))
            Assert.Equal(new[] { erro }, f.Aplicar());
        Assert.Equal(new[] { "1|" + cod }, Linhas("SELECT ID, EQUIPAMENTO FROM USEREQUIP"));
        Assert.Empty(NoRelogio("127.0.0.55"));
    }

    [Fact]
    public void ReportListsEachBindingByClockAndName()
    {
        int a = Relogio("Portaria", "127.0.0.56");
        int b = Relogio("Fundos", "127.0.0.57");
        Usuario(1, "111", "Ana");
        Usuario(2, "222", "Beto");
        // Bindings are inserted out of order. The report lists them sorted by clock and then by
        // name.
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (2, " + a + ")");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + a + ")");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (2, " + b + ")");
        string arq = Path.Combine(m_Devices, "vinculos.csv");

        using (frmExportUserDevBindings f = new frmExportUserDevBindings())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            Campo<TextBox>(f, "txtArquivo").Text = arq;
            Call(f, "btnOk_Click", null, EventArgs.Empty);
        }
        // MATRICULA is blank because Usuario never sets it.
        Assert.Equal(new[] { "EQUIPAMENTO;PIS;NOME;MATRICULA", "Fundos;222;Beto;", "Portaria;111;Ana;", "Portaria;222;Beto;" },
            File.ReadAllLines(arq));
    }

    // ---- job 5: one user's clocks, and the up-arrow of frmEditUser

    [Fact]
    public void BindUserDevMovesTheUserAndTheArrowSendsItToTheBoundClock()
    {
        int a = Relogio("Portaria", "127.0.0.58");
        int b = Relogio("Fundos", "127.0.0.59");
        Usuario(1, "111", "Ana");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + a + ")");
        GravarNoRelogio("127.0.0.58", "111\tAna\t101\t\t\t0\t0\t0\t0\t\t");

        List<string> erros = new List<string>();
        using (frmBindUserDev f = new frmBindUserDev())
        using (Confirmando(erros))
        {
            // User is set before Show, so the chooser opens with Ana's current clock ticked.
            f.User = GerenciadorOrientado.Business.Usuario.GetByCod(1);
            Mostrar(f);
            CustControls.EquipamentoChooser chooser = Campo<CustControls.EquipamentoChooser>(f, "equipamentoChooser1");
            Assert.Equal(CustControls.PropEquipamento.SelectionStatus.Selected, chooser.GetSelectionStatusFor(a));
            chooser.SetSelectionStatusFor(a, CustControls.PropEquipamento.SelectionStatus.Unselected);
            chooser.SetSelectionStatusFor(b, CustControls.PropEquipamento.SelectionStatus.Selected);
            // OK applies the move: Ana is removed from Portaria's clock and written to Fundos'.
            Call(f, "btnOk_Click", null, EventArgs.Empty);
        }
        Assert.Empty(erros);
        Assert.Equal(new[] { "1|" + b }, Linhas("SELECT ID, EQUIPAMENTO FROM USEREQUIP"));
        Assert.Empty(NoRelogio("127.0.0.58"));
        Assert.Equal("Ana", NoRelogio("127.0.0.59")[111][1]);

        // The rename happens only in the database, so the new name can reach the clock only
        // through the arrow's export.
        BaseDados.ExecuteNonQuery("UPDATE USUARIOS SET NOME='Ana Lima' WHERE ID=1");
        using (frmEditUser f = new frmEditUser(GerenciadorOrientado.Business.Usuario.GetByCod(1)))
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            // picUp_Click exports the user to each bound clock and reports the result for each.
            Call(f, "picUp_Click", null, EventArgs.Empty);
            Assert.Contains(d.Seen, s => s.Contains("Equipamento Fundos: Dados exportados com sucesso."));
        }
        Assert.Equal("Ana Lima", NoRelogio("127.0.0.59")[111][1]);

        // next, a clock keyed by CPF (model 27): Ana has no CPF, so nothing is written there
        int c = Relogio("Catraca", "127.0.0.57");
        string conf = Path.Combine(m_Devices, "127.0.0.57", "equipamento.conf");
        File.WriteAllText(conf, File.ReadAllText(conf).Replace("modelo=iDX", "modelo=iDClass"));
        BaseDados.ExecuteNonQuery("UPDATE EQUIPAMENTOS SET MODELNO=27 WHERE CODIGO=" + c);
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + c + ")");
        using (frmEditUser f = new frmEditUser(GerenciadorOrientado.Business.Usuario.GetByCod(1)))
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            Call(f, "picUp_Click", null, EventArgs.Empty);
            // Both clocks are reported in one message, joined by CRLF with Fundos first, and
            // Catraca's part is an error.
            Assert.Contains(d.Seen, s => s.Contains("Equipamento Fundos: Dados exportados com sucesso.\r\nEquipamento Catraca: Erro exportando dados."));
        }
        Assert.Empty(NoRelogio("127.0.0.57"));
    }

    /// <summary> What the chooser's OnPaint draws when asked to repaint clip, in client coordinates. </summary>
    static Bitmap Pintar(CustControls.EquipamentoChooser chooser, Rectangle clip)
    {
        // Calls OnPaint directly on a bitmap the size of the client area, clipped to clip. Only
        // pixels inside clip are meant to be compared.
        Bitmap bmp = new Bitmap(chooser.ClientSize.Width, chooser.ClientSize.Height);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.SetClip(clip);
            Call(chooser, "OnPaint", new PaintEventArgs(g, clip));
        }
        return bmp;
    }

    [Fact]
    public void BindUserDevChooserShowsTicksAndRepaintsAPartAsInTheWhole()
    {
        int a = Relogio("Portaria", "127.0.0.61");
        Relogio("Fundos", "127.0.0.62");
        Usuario(1, "111", "Ana");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + a + ")");

        using (frmBindUserDev f = new frmBindUserDev())
        {
            f.User = GerenciadorOrientado.Business.Usuario.GetByCod(1);
            Mostrar(f);
            CustControls.EquipamentoChooser chooser = Campo<CustControls.EquipamentoChooser>(f, "equipamentoChooser1");
            Bitmap todo = Pintar(chooser, chooser.ClientRectangle);
            // "Fundos" (unticked) is tile 0 at (5,5), "Portaria" (ticked) tile 1 at (90,5): the same
            // spot of each, left of the icon
            Assert.NotEqual(todo.GetPixel(12, 20), todo.GetPixel(97, 20));
            // a click repaints tile 1 alone
            Rectangle tile = new Rectangle(88, 3, 85, 53);
            // Every pixel inside tile 1 must match the full paint, so a partial repaint draws the
            // tile exactly as a whole repaint does.
            Bitmap parte = Pintar(chooser, tile);
            for (int x = tile.Left; x < tile.Right; x++)
                for (int y = tile.Top; y < tile.Bottom; y++)
                    Assert.Equal(todo.GetPixel(x, y), parte.GetPixel(x, y));
            // the strip right of the last column
            int fim = 5 + Campo<int>(chooser, "m_nCols") * 85 + 1;
            // The strip is painted on a background thread joined with a 10-second limit, so a
            // paint that never returns fails the fact instead of hanging the run.
            System.Threading.Thread t = new System.Threading.Thread(() =>
                Pintar(chooser, new Rectangle(fim, 10, chooser.ClientSize.Width - fim, 20))) { IsBackground = true };
            t.Start();
            Assert.True(t.Join(10000));
        }
    }

    [Fact]
    public void BindUserDevChooserTakesKeysWithNoClockAndClicksAfterTheBarHides()
    {
        Usuario(1, "111", "Ana");
        using (frmBindUserDev f = new frmBindUserDev())
        {
            f.User = GerenciadorOrientado.Business.Usuario.GetByCod(1);
            Mostrar(f);
            CustControls.EquipamentoChooser chooser = Campo<CustControls.EquipamentoChooser>(f, "equipamentoChooser1");
            // With no clock at all, arrow and space keys must be handled without throwing.
            Call(chooser, "OnKeyDown", new KeyEventArgs(Keys.Down));
            Call(chooser, "OnKeyDown", new KeyEventArgs(Keys.Space));
        }

        int a = Relogio("A", "127.0.0.63");
        Relogio("B", "127.0.0.64");
        Relogio("C", "127.0.0.65");
        using (frmBindUserDev f = new frmBindUserDev())
        {
            f.User = GerenciadorOrientado.Business.Usuario.GetByCod(1);
            Mostrar(f);
            CustControls.EquipamentoChooser chooser = Campo<CustControls.EquipamentoChooser>(f, "equipamentoChooser1");
            // At 180×60 the three clocks do not fit, so the bar shows. It is then scrolled to its
            // last reachable value, Maximum - LargeChange + 1.
            chooser.Size = new Size(180, 60);
            VScrollBar bar = Campo<VScrollBar>(chooser, "vScroll");
            Assert.True(bar.Visible);
            bar.Value = bar.Maximum - bar.LargeChange + 1;
            // enlarged so that every clock fits, the bar hides; a click on the first tile ticks "A"
            chooser.Size = new Size(360, 180);
            Assert.False(bar.Visible);
            Call(chooser, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            Assert.Equal(CustControls.PropEquipamento.SelectionStatus.Selected, chooser.GetSelectionStatusFor(a));
        }
    }

    // ---- job 6: synchronisation

    [Fact]
    public void SincronizarSendsTheBoundUsersAndRemovesTheOnesGoneFromTheDatabase()
    {
        int cod = Relogio("Portaria", "127.0.0.60");
        Usuario(1, "111", "Ana");
        Usuario(2, "222", "Beto");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (1, " + cod + ")");
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (2, " + cod + ")");
        // ID 50 has no USUARIOS row, so its binding stands for a user gone from the database and
        // must be dropped.
        BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) VALUES (50, " + cod + ")");
        // The clock already holds Ana and an unbound 999, which synchronisation must remove.
        GravarNoRelogio("127.0.0.60", "111\tAna\t101\t\t\t0\t0\t0\t0\t\t", "999\tAntigo\t9\t\t\t0\t0\t0\t0\t\t");

        using (frmSincronizarEquips f = new frmSincronizarEquips())
        using (ModalDialogs d = new ModalDialogs(DialogResult.OK))
        {
            Mostrar(f);
            Call(f, "btnOk_Click", null, EventArgs.Empty);
            Assert.Contains(d.Seen, s => s.Contains("Sincronização concluída com sucesso!"));
            // The two sent are Ana and Beto, and the one removed is 999.
            Assert.Contains("Equipamento Portaria: 2 usuário(s) enviado(s), 1 removido(s).", Campo<TextBox>(f, "txtResultado").Text);
        }
        Assert.Equal(new long[] { 111, 222 }, NoRelogio("127.0.0.60").Keys.OrderBy(k => k).ToArray());
        Assert.Equal(new[] { "1", "2" }, Linhas("SELECT ID FROM USEREQUIP ORDER BY ID"));
    }
}
