// Issue 8: fingerprint enrolment (frmDigitalUsuario with frmCaptureBiokey), the iDBio reader
// reading its captures from image files in a temporary folder (BRILEDEX_IDBIO).
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Gerenciador.Tests;
using GerenciadorOrientado.Business;
using SeldaDor;
using Xunit;

[Collection(TestDb.Collection)]
public class FingerprintTests : IClassFixture<TestDb>, IDisposable
{
    /// <summary>
    /// Folder for the capture images. A fresh GUID name in "N" form (32 hex digits, no hyphens)
    /// gives each test instance its own folder, because xUnit builds a new instance for every test
    /// and runs this constructor and Dispose each time.
    /// </summary>
    readonly string m_Capturas;

    public FingerprintTests(TestDb db)
    {
        m_Capturas = Path.Combine(db.Folder, "idbio_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Capturas);
        // The enrolment screens are opened as the administrator, and this login runs before each
        // test.
        Principal.Manager.Login("admin", "admin", true);
    }

    public void Dispose()
    {
        // Clearing the variable after every test keeps a later test, such as the one that expects
        // no sensor, from finding the previous test's captures.
        Environment.SetEnvironmentVariable("BRILEDEX_IDBIO", null);
        // Deletion errors are swallowed, so cleanup never fails a test that already passed.
        try { Directory.Delete(m_Capturas, true); } catch { }
    }

    // ---- helpers

    /// <summary> Ridges at three angles: three captures of one finger for the iDBio folder. </summary>
    void Digitais()
    {
        for (int k = 0; k < 3; k++)
        {
            using (Bitmap b = new Bitmap(260, 300))
            {
                for (int y = 0; y < 300; y++)
                    for (int x = 0; x < 260; x++)
                    {
                        // Each angle, 0.5 + 0.3k radians (0.5, 0.8 and 1.1), turns a sine stripe
                        // pattern with a wavelength of 8π, about 25 pixels. The grey level stays
                        // within 28..228, inside the 0..255 that Color.FromArgb accepts.
                        int g = (int)(128 + 100 * Math.Sin((x * Math.Cos(0.5 + k * 0.3) + y * Math.Sin(0.5 + k * 0.3)) / 4.0));
                        b.SetPixel(x, y, Color.FromArgb(g, g, g));
                    }
                // The files are named captura0.png to captura2.png.
                b.Save(Path.Combine(m_Capturas, "captura" + k + ".png"), ImageFormat.Png);
            }
        }
        // The variable is set only once all three files exist, and it points the reader at this
        // test's own folder.
        Environment.SetEnvironmentVariable("BRILEDEX_IDBIO", m_Capturas);
    }

    static Usuario NovoUsuario(int id)
    {
        // The user's fingerprint rows are deleted first, so the new user starts with no enrolled
        // fingers even if an earlier run left some.
        BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS WHERE USUARIO=" + id);
        BaseDados.ExecuteNonQuery("DELETE FROM USUARIOS WHERE ID=" + id);
        // The PIS is 12345678900 plus the id, so user 801 gets 12345679701 and every test user
        // gets a distinct one.
        BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS (ID, NOME, PIS, PRIVILEGIO) VALUES (" + id + ", 'Usuario " + id + "', '" + (12345678900L + id) + "', 0)");
        return Usuario.GetByCod(id);
    }

    static object Call(object o, string metodo, params object[] args)
    {
        // Reaches the forms' private event handlers. Arguments are passed as given, so handlers
        // receive (null, EventArgs.Empty). Invoke wraps any exception thrown inside in
        // TargetInvocationException, and a misspelt name makes GetMethod return null.
        return o.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static T Campo<T>(object o, string nome)
    {
        // Reads a private field, such as a designer control, declared on the runtime type itself.
        // Private fields of base classes are not found this way.
        return (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Selecionar(frmDigitalUsuario f, int dedo)
    {
        ListView lv = Campo<ListView>(f, "lvDedos");
        // The item index is the finger number: selecting item 2 stores FINGERID 2, as the
        // enrolment test checks.
        lv.Items[dedo].Selected = true;
    }

    // ---- jobs

    [Fact]
    public void EnrolmentStoresThreeImagesAndATemplateForTheChosenFinger()
    {
        Digitais();
        Usuario u = NovoUsuario(801);

        using (frmDigitalUsuario f = new frmDigitalUsuario(u))
        {
            // Showing the form creates its control handles and runs its load, which fills lvDedos
            // from the database.
            f.Show();
            Selecionar(f, 2);
            // The click captures from the three images in the folder and saves them for the
            // selected finger.
            Call(f, "btnCadastrar_Click", null, EventArgs.Empty);
            Assert.Equal("Cadastrada", Campo<ListView>(f, "lvDedos").Items[2].SubItems[1].Text);
            Assert.Equal("1 digital cadastrada.", Campo<Label>(f, "lblTotal").Text);
        }

        DataTable dt = BaseDados.ExecuteDataTable("SELECT FINGERID, DIGITAL, IMAGEM1, IMAGEM2, IMAGEM3 FROM DIGITAIS WHERE USUARIO=801");
        Assert.Equal(1, dt.Rows.Count);
        Assert.Equal(2, Convert.ToInt32(dt.Rows[0]["FINGERID"]));
        // DIGITAL holds the template as Base64 and must decode to at least one byte.
        Assert.NotEmpty(Convert.FromBase64String(dt.Rows[0]["DIGITAL"].ToString()));
        for (int i = 1; i <= 3; i++)
        {
            // Each stored image must decode back to the 260 by 300 size that Digitais drew.
            using (Image img = Image.FromStream(new MemoryStream((byte[])dt.Rows[0]["IMAGEM" + i])))
                Assert.Equal(new Size(260, 300), img.Size);
        }
    }

    [Fact]
    public void DeletingAFingerRemovesOnlyItsRow()
    {
        Usuario u = NovoUsuario(802);
        // Two fingers, 1 and 3, are stored so that deleting one can be told apart from deleting
        // all.
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO, FINGERID, DIGITAL) VALUES (802, 1, 'AQID')");
        BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO, FINGERID, DIGITAL) VALUES (802, 3, 'BAUG')");

        using (frmDigitalUsuario f = new frmDigitalUsuario(u))
        {
            f.Show();
            Selecionar(f, 1);
            // Answers Yes to the delete confirmation.
            using (new ModalDialogs(DialogResult.Yes))
                Call(f, "btnExcluir_Click", null, EventArgs.Empty);
            // The status column of the deleted finger also goes blank on screen.
            Assert.Equal("", Campo<ListView>(f, "lvDedos").Items[1].SubItems[1].Text);
        }

        DataTable dt = BaseDados.ExecuteDataTable("SELECT FINGERID FROM DIGITAIS WHERE USUARIO=802");
        Assert.Equal(1, dt.Rows.Count);
        Assert.Equal(3, Convert.ToInt32(dt.Rows[0]["FINGERID"]));

        // A second form reloads the remaining finger from the database before all of them are
        // deleted.
        using (frmDigitalUsuario f = new frmDigitalUsuario(u))
        {
            f.Show();
            using (new ModalDialogs(DialogResult.Yes))
                Call(f, "btnExcluirTodas_Click", null, EventArgs.Empty);
        }
        Assert.Equal(0, BaseDados.ExecuteDataTable("SELECT FINGERID FROM DIGITAIS WHERE USUARIO=802").Rows.Count);
    }

    [Fact]
    public void TheCaptureDialogStopsOnCancelAndWhenTheHandlerAborts()
    {
        Digitais();

        // Cancel clicked while the reader loop waits for the last print
        using (GerenciadorOrientado.Digitais.frmCaptureBiokey c = new GerenciadorOrientado.Digitais.frmCaptureBiokey(3))
        {
            // A WinForms timer ticks on the UI thread, so the Cancel click arrives through the
            // dialog's own message loop. It stops itself first, so the click happens only once.
            Timer clique = new Timer { Interval = 1 };
            clique.Tick += (s, e) => { clique.Stop(); Campo<Button>(c, "btnCancel").PerformClick(); };
            // When the count reaches one, the handler arms the timer and sleeps 50 ms, giving the
            // tick time to come due while captures are still pending.
            c.CapturedFingerprint += fp => { if (c.NumCaptured == 1) { clique.Start(); System.Threading.Thread.Sleep(50); } };
            Assert.Equal(DialogResult.Cancel, c.ShowDialog());
            // The dialog must stop with two of its three captures taken, so cancelling keeps the
            // count of prints already taken.
            Assert.Equal(2, c.NumCaptured);
            c.Destroy();
        }

        // the handler asks to abort at the first print
        using (GerenciadorOrientado.Digitais.frmCaptureBiokey c = new GerenciadorOrientado.Digitais.frmCaptureBiokey(3))
        {
            // Setting AbortCapture at the first print must end the dialog with Cancel, and that
            // print is not counted.
            c.CapturedFingerprint += fp => fp.AbortCapture = true;
            Assert.Equal(DialogResult.Cancel, c.ShowDialog());
            Assert.Equal(0, c.NumCaptured);
            c.Destroy();
        }
    }

    [Fact]
    public void WithNoReaderTheCaptureDialogReportsNoSensorAndNothingIsStored()
    {
        // Digitais is not called here, so BRILEDEX_IDBIO is unset and no reader is found.
        Usuario u = NovoUsuario(803);

        // The ModalDialogs callback answers None for the capture dialog and OK for message boxes,
        // and records their texts in Seen.
        using (frmDigitalUsuario f = new frmDigitalUsuario(u))
        using (ModalDialogs d = new ModalDialogs((dlg, texto) => dlg is GerenciadorOrientado.Digitais.frmCaptureBiokey ? DialogResult.None : DialogResult.OK))
        {
            f.Show();
            Selecionar(f, 0);
            Call(f, "btnCadastrar_Click", null, EventArgs.Empty);
            // One recorded text must carry both the initialization error and the no-sensor detail.
            Assert.Contains(d.Seen, s => s.Contains("Erro inicializando sensor!") && s.Contains("Nenhum sensor detectado!"));
        }

        // With the capture failed, no fingerprint row is written for the user.
        Assert.Equal(0, BaseDados.ExecuteDataTable("SELECT FINGERID FROM DIGITAIS WHERE USUARIO=803").Rows.Count);
    }
}
