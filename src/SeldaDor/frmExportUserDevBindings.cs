/*
 * Reads every user–device binding, joined with user and device data, and writes it to a file. The
 * format is chosen by the file extension: semicolons for .CSV, tabs for .TXT, or an Excel .XLS
 * sheet. Gerar does the work and can also be called without the form. btnOk_Click checks the path,
 * runs Gerar and shows either success or the exception message. Each format has a header row
 * followed by one row per binding.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FlexCel.Core;
using FlexCel.XlsAdapter;

namespace SeldaDor
{
    /// <summary>
    /// Writes the report of which users are bound to which devices (USEREQUIP), as the users
    /// export does: .CSV (semicolons), .TXT (tabs) or .XLS.
    /// </summary>
    public class frmExportUserDevBindings : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox txtArquivo;
        private Button btnBrowse;
        private Button btnOk;
        private Button btnClose;
        private SaveFileDialog saveFileDialog1;

        public frmExportUserDevBindings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes the bindings, one line per user and device, ordered by device and name.
        /// Returns the number of lines written.
        /// </summary>
        public int Gerar(string fileName)
        {
            // The format comes from the last four characters, so shorter names cannot carry an
            // extension. For example, "rel.csv" gives ".CSV", and any letter case is accepted.
            if (fileName.Length < 4) throw (new Exception("Nome de arquivo inválido"));
            string fileExt = fileName.Substring(fileName.Length - 4, 4).ToUpper();
            // These titles are both the header row and the column names read from each DataRow, so
            // they must match the aliases in the query.
            string[] titulos = new string[] { "EQUIPAMENTO", "PIS", "NOME", "MATRICULA" };
            // Inner joins keep only bindings whose user and device both still exist.
            DataTable dt = BaseDados.ExecuteDataTable(
                "SELECT e.NOME AS EQUIPAMENTO, u.PIS, u.NOME, u.MATRICULA FROM USEREQUIP ue " +
                "JOIN USUARIOS u ON u.ID=ue.ID JOIN EQUIPAMENTOS e ON e.CODIGO=ue.EQUIPAMENTO " +
                "ORDER BY e.NOME, u.NOME");
            switch (fileExt)
            {
                case ".TXT":
                case ".CSV":
                    string delim = fileExt == ".CSV" ? ";" : "\t";
                    // Any existing file is overwritten. Text is written in code page 1252.
                    using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.GetEncoding(1252)))
                    {
                        sw.WriteLine(String.Join(delim, titulos));
                        foreach (DataRow dr in dt.Rows)
                        {
                            string[] campos = new string[titulos.Length];
                            for (int i = 0; i < titulos.Length; i++)
                                campos[i] = dr[titulos[i]].ToString().Trim();
                            sw.WriteLine(String.Join(delim, campos));
                        }
                    }
                    break;
                case ".XLS":
                    XlsFile xls = new XlsFile(true);
                    xls.NewFile();
                    // Cells are 1-based and row 1 is the header, so data row r goes to sheet row r
                    // + 2. For example, the first binding goes to row 2.
                    for (int i = 0; i < titulos.Length; i++)
                        xls.SetCellValue(1, i + 1, titulos[i]);
                    for (int r = 0; r < dt.Rows.Count; r++)
                        for (int i = 0; i < titulos.Length; i++)
                            xls.SetCellValue(r + 2, i + 1, dt.Rows[r][titulos[i]].ToString().Trim());
                    xls.Save(fileName, TFileFormats.Xls);
                    break;
                default:
                    // The query has already run, but nothing is written for another extension.
                    throw (new Exception("Obrigatória extensão .CSV, .TXT ou .XLS"));
            }
            // The count leaves out the header row. It is 0 when there are no bindings.
            return dt.Rows.Count;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The save dialog's DefaultExt is csv, so a name picked there without an extension
            // gets .csv.
            saveFileDialog1.FileName = txtArquivo.Text;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                txtArquivo.Text = saveFileDialog1.FileName;
        }

        /// <summary>
        /// The form closes only after Gerar succeeds. Any exception leaves it open with the message
        /// shown, so the user can fix the path.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (txtArquivo.Text.Trim() == "")
            {
                MessageBox.Show("Informe o arquivo do relatório!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                Gerar(txtArquivo.Text.Trim());
                MessageBox.Show("Relatório gerado com sucesso!", "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception err)
            {
                MessageBox.Show("Erro: " + err.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtArquivo = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Arquivo:";

            this.txtArquivo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtArquivo.Location = new System.Drawing.Point(64, 12);
            this.txtArquivo.Name = "txtArquivo";
            this.txtArquivo.Size = new System.Drawing.Size(264, 20);
            this.txtArquivo.TabIndex = 1;

            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(334, 11);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 22);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Buscar...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);

            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(253, 50);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "Gerar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(334, 50);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.Filter = "Texto (separado por ponto-e-vírgula) (.csv)|*.csv|Texto (separado por tabulações)" +
    " (.txt)|*.txt|Arquivo Excel (.xls)|*.xls";
            this.saveFileDialog1.Title = "Relatório de associações";

            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(421, 85);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtArquivo);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportUserDevBindings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Relatório de usuários por equipamento";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
