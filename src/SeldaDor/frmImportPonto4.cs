/*
 * Runs the employee import screen: the browse button fills the path box, and the import button
 * checks that the file exists before calling Importar. Importar reads the file line by line and
 * finds each employee by IdSecullum, then deletes, updates or creates it. Each line has its own
 * error handling, so one bad line is listed in the summary and the import goes on. The action is
 * logged once the file is closed, and the summary text is shown in the read-only result box.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// Geral > Importar dados de funcionários: imports the employees of a Ponto Secullum 4 file.
    /// The layout of that file is not in this program; this reads the only Secullum employee
    /// layout the program has, the fixed-width fun_sai.txt of frmSecullumBaixarFuncionarios (id in
    /// columns 0-19, name in 24-73, registration in 74-93, status 'E' at 95 deletes), so a file in
    /// another layout is not read. Each employee is saved with its IdSecullum.
    /// </summary>
    public class frmImportPonto4 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblArquivo;
        private TextBox txtArquivo;
        private Button btnProcurar;
        private TextBox txtResultado;
        private Button btnImportar;
        private Button btnFechar;
        private OpenFileDialog openFileDialog1;

        public frmImportPonto4()
        {
            InitializeComponent();
        }

        private void btnProcurar_Click(object sender, EventArgs e)
        {
            // Seeds the dialog with the typed path so it opens on the current file, and the box is
            // only overwritten when the user confirms.
            openFileDialog1.FileName = txtArquivo.Text;
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                txtArquivo.Text = openFileDialog1.FileName;
        }

        private void btnImportar_Click(object sender, EventArgs e)
        {
            if (!File.Exists(txtArquivo.Text))
            {
                MessageBox.Show("Selecione o arquivo de funcionários do Ponto Secullum 4.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Per-line failures are caught inside Importar, so this catch only sees errors
                // such as the file failing to open or the log call failing.
                txtResultado.Text = Importar(txtArquivo.Text);
                MessageBox.Show("Importação concluída.", "Importar dados de funcionários", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                txtResultado.Text = ex.Message;
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs in finally so the wait cursor is cleared even after an error.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Imports the file and returns the summary shown on the screen. A line that cannot be
        /// read or saved is listed with its number and the import goes on with the next one.
        /// </summary>
        public string Importar(string fileName)
        {
            int salvos = 0, removidos = 0;
            StringBuilder erros = new StringBuilder();
            int numLinha = 0;
            // Reads with Windows code page 1252 so accented names keep their characters.
            using (StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding(1252)))
            {
                string linha;
                while ((linha = sr.ReadLine()) != null)
                {
                    numLinha++;
                    // Short lines are skipped without an error entry, but numLinha has already
                    // advanced, so reported numbers still match the file's lines.
                    if (linha.Length < 95)
                        continue;
                    try
                    {
                        // The round trip through Int64 drops leading zeros, so "00042" becomes
                        // "42" and matches the stored IdSecullum; non-numeric text throws and the
                        // line is reported.
                        string idSecullum = Convert.ToInt64(linha.Substring(0, 20).Trim()).ToString();
                        string nome = linha.Substring(24, 50).Trim();
                        long pis = long.Parse(linha.Substring(74, 20).Trim());
                        // A line exactly 95 characters long has no status column, so it is saved
                        // rather than deleted.
                        string status = (linha.Length > 95 ? linha.Substring(95, 1) : "");

                        Usuario usuario = Usuario.GetByIdSecullum(idSecullum);
                        if (status.Equals("E", StringComparison.OrdinalIgnoreCase))
                        {
                            if (usuario != null)
                            {
                                if (!usuario.Delete())
                                    throw new Exception("falha ao remover");
                                removidos++;
                            }
                            // A delete line for an unknown employee is neither counted nor
                            // reported.
                            continue;
                        }
                        if (usuario == null)
                        {
                            usuario = new Usuario();
                            int pin;
                            // The new PIN is the highest ID plus one, so with a top ID of 41 it is
                            // 42. On an empty table MAX yields DBNull, whose text does not parse,
                            // so the PIN falls back to 1.
                            if (!int.TryParse(BaseDados.ExecuteDataTable("SELECT MAX(ID)+1 FROM USUARIOS").Rows[0][0].ToString(), out pin))
                                pin = 1;
                            usuario.PIN = pin;
                        }
                        usuario.IdSecullum = idSecullum;
                        usuario.Nome = nome;
                        usuario.PIS = pis;
                        // The registration number is filled from the same column as the PIS.
                        usuario.Matricula = pis;
                        if (!usuario.Save())
                            throw new Exception("falha ao salvar");
                        salvos++;
                    }
                    catch (Exception ex)
                    {
                        erros.AppendLine("Linha " + numLinha.ToString() + ": " + ex.Message);
                    }
                }
            }
            // Logged only when the whole file was read; a failure opening or reading it skips the
            // log.
            ActionLog.LogUsuariosImpSecullum4(Principal.Manager.Username, fileName);

            string resultado = String.Format("{0} funcionário(s) importado(s), {1} removido(s).", salvos, removidos);
            if (erros.Length > 0)
                resultado += Environment.NewLine + "Não importados:" + Environment.NewLine + erros.ToString();
            return resultado;
        }

        private void btnFechar_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton lets Enter start the import, and CancelButton lets Esc close the form
        /// through btnFechar.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblArquivo = new System.Windows.Forms.Label();
            this.txtArquivo = new System.Windows.Forms.TextBox();
            this.btnProcurar = new System.Windows.Forms.Button();
            this.txtResultado = new System.Windows.Forms.TextBox();
            this.btnImportar = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblArquivo
            // 
            this.lblArquivo.AutoSize = true;
            this.lblArquivo.Location = new System.Drawing.Point(12, 12);
            this.lblArquivo.Name = "lblArquivo";
            this.lblArquivo.Text = "Arquivo de funcionários do Ponto Secullum 4:";
            // 
            // txtArquivo
            // 
            this.txtArquivo.Location = new System.Drawing.Point(12, 30);
            this.txtArquivo.Name = "txtArquivo";
            this.txtArquivo.Size = new System.Drawing.Size(360, 20);
            this.txtArquivo.TabIndex = 0;
            // 
            // btnProcurar
            // 
            this.btnProcurar.Location = new System.Drawing.Point(378, 28);
            this.btnProcurar.Name = "btnProcurar";
            this.btnProcurar.Size = new System.Drawing.Size(30, 23);
            this.btnProcurar.TabIndex = 1;
            this.btnProcurar.Text = "...";
            this.btnProcurar.Click += new System.EventHandler(this.btnProcurar_Click);
            // 
            // txtResultado
            // 
            this.txtResultado.Location = new System.Drawing.Point(12, 60);
            this.txtResultado.Multiline = true;
            this.txtResultado.Name = "txtResultado";
            this.txtResultado.ReadOnly = true;
            this.txtResultado.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtResultado.Size = new System.Drawing.Size(396, 130);
            this.txtResultado.TabIndex = 2;
            // 
            // btnImportar
            // 
            this.btnImportar.Location = new System.Drawing.Point(236, 200);
            this.btnImportar.Name = "btnImportar";
            this.btnImportar.Size = new System.Drawing.Size(83, 25);
            this.btnImportar.TabIndex = 3;
            this.btnImportar.Text = "Importar";
            this.btnImportar.Click += new System.EventHandler(this.btnImportar_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFechar.Location = new System.Drawing.Point(325, 200);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(83, 25);
            this.btnFechar.TabIndex = 4;
            this.btnFechar.Text = "Fechar";
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Arquivos texto (*.txt)|*.txt|Todos os arquivos (*.*)|*.*";
            this.openFileDialog1.Title = "Arquivo de funcionários";
            // 
            // frmImportPonto4
            // 
            this.AcceptButton = this.btnImportar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(420, 237);
            this.Controls.Add(this.lblArquivo);
            this.Controls.Add(this.txtArquivo);
            this.Controls.Add(this.btnProcurar);
            this.Controls.Add(this.txtResultado);
            this.Controls.Add(this.btnImportar);
            this.Controls.Add(this.btnFechar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImportPonto4";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Importar dados de funcionários";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
