/*
 * Imports employees from fun_sai.txt, a fixed-width file in the executable's folder, into Usuario
 * records, and opens frmSincronizarEquips once every line has been stored. All the work runs in
 * the constructor, so the message boxes appear while the form is being created, and the form
 * itself has no controls. Each line is matched to an existing user by the id in its first 20
 * characters. A new user gets a PIN from NewPin, and a status of E deletes the user instead of
 * saving it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GerenciadorOrientado.Business;

namespace SeldaDor {
    public class frmSecullumBaixarFuncionarios : System.Windows.Forms.Form {


        #region Códigos Gerados pelo Windows Form Designer
        [System.Diagnostics.DebuggerStepThrough()]
        public frmSecullumBaixarFuncionarios()
        {
            InitializeComponent();

            try {
                // With no equipment configured, the import stops after the message.
                if (GerenciadorOrientado.Business.Equipamento.GetAll().Count == 0) {
                    MessageBox.Show("Para sincronizar funcionários antes é necessário configurar os equipamentos.", "BrileDex", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                StringBuilder sb = new StringBuilder();
                // The file is read line by line in Windows code page 1252.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(Path.GetDirectoryName(Application.ExecutablePath) + "/fun_sai.txt", System.Text.Encoding.GetEncoding(1252))) {
                    string linha = sr.ReadLine();
                    while (linha != null) {
                        // Shorter lines are skipped. The fields sit at columns 0-19 (id), 24-73
                        // (name) and 74-93 (number), and a line of exactly 95 characters has no
                        // status, so it is saved.
                        if (linha.Length >= 95) {
                            long idSecullum = Convert.ToInt64(linha.Substring(0, 20).Trim());
                            // An empty char array makes TrimStart and TrimEnd remove white space.
                            string nome = linha.Substring(24, 50).TrimStart(new char[] { }).TrimEnd(new char[] { });
                            string matricula = linha.Substring(74, 20).Trim();

                            string status = (linha.Length > 95 ? linha.Substring(95, 1) : "");

                            GerenciadorOrientado.Business.Usuario usuario = GerenciadorOrientado.Business.Usuario.GetByIdSecullum(idSecullum.ToString());
                            if (usuario == null) {
                                usuario = new GerenciadorOrientado.Business.Usuario();
                                usuario.PIN = NewPin();
                            }

                            // A status of E in either case deletes the user; for example, a
                            // 96-character line ending in e removes it.
                            if (status.Equals("E", StringComparison.OrdinalIgnoreCase)) {
                                if (!usuario.Delete()) {
                                    // Failed deletes and saves are collected as "PIS - Nome" lines
                                    // instead of stopping the loop.
                                    sb.AppendLine(usuario.PIS + " - " + usuario.Nome);
                                }
                            } else {
                                usuario.IdSecullum = idSecullum.ToString();
                                usuario.Nome = nome;
                                // The number field must parse as a long and is stored as both PIS
                                // and Matricula. A parse failure ends the whole import in the
                                // catch below, and lines already processed stay stored.
                                usuario.PIS = long.Parse(matricula);
                                usuario.Matricula = usuario.PIS;
                                if (!usuario.Save()) {
                                    sb.AppendLine(usuario.PIS + " - " + usuario.Nome);
                                }
                            }

                        }
                        //próxima linha
                        linha = sr.ReadLine();
                    }
                }

                // Equipment sync runs only when every line was stored.
                if (!string.IsNullOrWhiteSpace(sb.ToString())) {
                    MessageBox.Show("Não foi possível efetuar a sincronização pois os seguintes funcionários não foram atualizados no gerenciador:" + Environment.NewLine + sb.ToString(), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                } else {
                    frmSincronizarEquips f = new frmSincronizarEquips();
                    f.ShowDialog();
                    f.Dispose();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Returns MAX(ID)+1 from USUARIOS, for example 42 when the highest id is 41. With no users
        /// the query gives null, which does not parse, so 1 is used.
        /// </summary>
        protected int NewPin()
        {
            int pin;
            if (!int.TryParse(BaseDados.ExecuteDataTable("SELECT MAX(ID)+1 FROM USUARIOS").Rows[0][0].ToString(), out pin)) {
                pin = 1;
            }

            return pin;
        }

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            this.SuspendLayout();
            //
            //frmSecullumBaixarFuncionarios
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "frmSecullumBaixarFuncionarios";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmSecullumBaixarFuncionarios";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
