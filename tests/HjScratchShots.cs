// temporary (hj): screenshots of the new windows; deleted after use
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SeldaDor;
using Xunit;

[Collection(TestDb.Collection)]
public class HjScratchShots : IClassFixture<TestDb>
{
    static void Shot(Form f, string name)
    {
        f.Show();
        for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        using (Bitmap b = new Bitmap(f.Width, f.Height))
        {
            f.DrawToBitmap(b, new Rectangle(0, 0, f.Width, f.Height));
            b.Save("/tmp/hj_shots/" + name + ".png", ImageFormat.Png);
        }
        f.Close();
    }

    [Fact]
    public void Shots()
    {
        frmFilterData fd = new frmFilterData();
        fd.AddStringFilter("Departamento", "d.NOME", new[] { "PADRAO", "Vendas" }, frmFilterData.FilterData.Categoria.UsuarioDepartamento);
        fd.AddNumericFilter("Equipamento", "a.EQUIPAMENTO", new[] { "Portaria" }, new[] { 1 }, frmFilterData.FilterData.Categoria.ApontamentosEquipamento);
        Shot(fd, "filter");
        DataTable t = new DataTable(); t.Columns.Add("CODIGO");
        Shot(new frmGerarArquivo(t), "gerar");
        Shot(new frmBaixarApontamentos(), "baixar");
        frmMultiProgressReport mp = new frmMultiProgressReport();
        mp.WatchOnly = true;
        mp.AddProgressReport(1, null, "Portaria");
        mp.AddProgressReport(2, null, "Fundos");
        mp.SetProgress(1, 0.5f, "Baixando apontamentos...");
        mp.SetTaskFinishedWithDetails(2, true, "Erro ao baixar", new Tasks.ProgressReportResult("Erro", "detalhe"));
        Shot(mp, "progress");
        Shot(new frmStopColetaAuto(), "stop");
    }
}
