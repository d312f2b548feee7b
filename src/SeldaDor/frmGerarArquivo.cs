/*
 * Writes the DataTable given to the constructor to disk in one of three ways picked by radio
 * buttons: a single TXT in the chosen layout, one TXT per device, or an Excel sheet. The
 * constructor loads its settings from CidConfig.Global, and a successful TXT run writes them back
 * through SaveConfig. A successful Excel run instead flags the exported APONTAMENTOS rows in the
 * database. Every writer reports progress through StatusCallback and records its file through
 * SetLastFile so Visualizar can open it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    /// <summary>
    /// "Gerar arquivo" of frmExportAdvanced: writes the rows it is given as one TXT file in a
    /// layout (GravarTXT), one TXT file per device (file-name template with &lt;e&gt; and
    /// &lt;sn&gt;), or an Excel .xls (ApontamentosExcel.GravarEspecificos). The layout, the TXT
    /// path and append/overwrite are the apontamentos.avancado_txt keys.
    /// </summary>
    public class frmGerarArquivo : Form
    {
        /// <summary>
        /// Holds the rows to export for the life of the form; the form never changes them.
        /// </summary>
        private DataTable m_Data;
        /// <summary>
        /// Path of the most recent file written. btnView is enabled only once it is set.
        /// </summary>
        private string m_LastFile;

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private RadioButton radTxt;
        private RadioButton radTxtEquip;
        private RadioButton radExcel;
        private GroupBox grpTxt;
        private Label label1;
        private TextBox txtLayout;
        private Button btnChangeLayout;
        private Label label2;
        private TextBox txtFilename;
        private Button btnChangeFileName;
        private Label label3;
        private TextBox txtFolder;
        private Button btnChangeFolder;
        private Label label4;
        private TextBox txtFileTemplate;
        private Label lblTokens;
        private RadioButton radAppend;
        private RadioButton radOverwrite;
        private GroupBox grpExcel;
        private CheckBox chkColDep;
        private Label lblStatus;
        private Button btnGerar;
        private Button btnView;
        private Button btnClose;

        public frmGerarArquivo(DataTable data)
        {
            m_Data = data;
            InitializeComponent();

            string formato = "";
            // The try-getters leave the default when a key is missing. A first run therefore
            // starts with an empty layout and path, and with append selected.
            CidConfig.Global.TryGetString("apontamentos.avancado_txt.formato", ref formato);
            string caminho = "";
            CidConfig.Global.TryGetString("apontamentos.avancado_txt.caminho", ref caminho);
            bool overwrite = false;
            CidConfig.Global.TryGetBool("apontamentos.avancado_txt.sobrescrever", ref overwrite);
            txtLayout.Text = formato;
            txtFilename.Text = caminho;
            if (!string.IsNullOrEmpty(caminho))
            {
                // The folder box is seeded from the single-file path's directory. GetDirectoryName
                // throws ArgumentException on invalid path characters, and the folder is then left
                // empty.
                try { txtFolder.Text = Path.GetDirectoryName(caminho); }
                catch (ArgumentException) { }
            }
            radOverwrite.Checked = overwrite;
            radAppend.Checked = !overwrite;
            // Example: 1 row gives "1 registro a exportar.", while 0 or 2 rows take the plural.
            lblStatus.Text = string.Format("{0} registro{1} a exportar.", data.Rows.Count, data.Rows.Count != 1 ? "s" : "");
            UpdateControls();
        }

        private void UpdateControls()
        {
            // Excel disables the whole TXT group. Within that group, the file box works only for
            // the single TXT, and the folder and template only for per-device output. Layout and
            // append/overwrite serve both TXT modes.
            grpTxt.Enabled = !radExcel.Checked;
            grpExcel.Enabled = radExcel.Checked;
            txtFilename.Enabled = btnChangeFileName.Enabled = radTxt.Checked;
            txtFolder.Enabled = btnChangeFolder.Enabled = txtFileTemplate.Enabled = radTxtEquip.Checked;
        }

        /// <summary>
        /// Shared by the three radio buttons. A switch fires it once for the button unchecked and
        /// once for the button checked; both calls recompute the same state.
        /// </summary>
        private void rad_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Stores only the layout, the single-file path and the overwrite flag; the folder and
        /// template are not kept.
        /// </summary>
        private void SaveConfig()
        {
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.formato", txtLayout.Text);
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.caminho", txtFilename.Text);
            CidConfig.Global.TrySetNodeValue("apontamentos.avancado_txt.sobrescrever", radOverwrite.Checked);
            CidConfig.Global.SaveConfig();
        }

        private void btnChangeLayout_Click(object sender, EventArgs e)
        {
            Formato txtformat = new Formato();
            txtformat.DepForm = true;
            txtformat.FormatoStr = this.txtLayout.Text;
            if (txtformat.ShowDialog() == DialogResult.OK)
            {
                this.txtLayout.Text = txtformat.FormatoStr;
            }
            txtformat.Dispose();
        }

        private void btnChangeFileName_Click(object sender, EventArgs e)
        {
            SaveFileDialog browse = new SaveFileDialog();
            browse.DefaultExt = "txt";
            browse.Filter = "Arquivos de texto (*.txt)|*.txt";
            browse.FileName = this.txtFilename.Text;
            // Appending or replacing is decided by the radio buttons.
            browse.OverwritePrompt = false;
            if (browse.ShowDialog() == DialogResult.OK)
            {
                this.txtFilename.Text = browse.FileName;
            }
            browse.Dispose();
        }

        private void btnChangeFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            if (Directory.Exists(txtFolder.Text))
            {
                dlg.SelectedPath = txtFolder.Text;
            }
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                txtFolder.Text = dlg.SelectedPath;
            }
            dlg.Dispose();
        }

        private void btnGerar_Click(object sender, EventArgs e)
        {
            if (radExcel.Checked)
            {
                // Excel asks for a path each time and skips the layout check. FileName is read
                // before Dispose and used only on OK.
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Arquivos do Excel (*.xls)|*.xls";
                DialogResult res = dialog.ShowDialog();
                string file = dialog.FileName;
                dialog.Dispose();
                if (res != DialogResult.OK)
                    return;
                GerarExcel(file);
                return;
            }
            if (txtLayout.Text.Length == 0)
            {
                MessageBox.Show("Por favor, defina o layout do arquivo.", "Layout", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (radTxt.Checked)
            {
                if (txtFilename.Text.Length == 0)
                {
                    MessageBox.Show("Por favor, defina o arquivo de destino.", "Destino", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                GerarTxt(txtFilename.Text);
            }
            else
            {
                if (txtFolder.Text.Length == 0 || txtFileTemplate.Text.Length == 0)
                {
                    MessageBox.Show("Por favor, defina a pasta e o nome dos arquivos.", "Destino", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                GerarTxtPorEquipamento(txtFolder.Text, txtFileTemplate.Text);
            }
        }

        /// <summary>
        /// All the rows in one file.
        /// </summary>
        private bool GerarTxt(string arquivo)
        {
            StatusCallback("Gerando arquivo...");
            // radAppend chooses append over overwrite, and the same callback shows the writer's
            // progress in lblStatus.
            bool ok = BriledexUtil.GravarTXT(this.StatusCallback, m_Data, txtLayout.Text, arquivo, radAppend.Checked, true);
            if (ok)
            {
                SaveConfig();
                SetLastFile(arquivo);
                StatusCallback("Arquivo gerado.");
            }
            else
            {
                StatusCallback("Falha ao gerar o arquivo.");
            }
            return ok;
        }

        /// <summary>
        /// One file per EQUIPAMENTO of the rows, named by the template: &lt;e&gt; device name,
        /// &lt;sn&gt; serial, and the date and time tokens of the AFD file names.
        /// </summary>
        private bool GerarTxtPorEquipamento(string pasta, string modelo)
        {
            // Groups rows by EQUIPAMENTO code, keeping the order in which codes first appear:
            // codes 3,1,3 give ordem [3,1] with two rows in table 3. Clone copies only the
            // columns, and ImportRow copies each row into its device's table.
            Dictionary<int, DataTable> porEquip = new Dictionary<int, DataTable>();
            List<int> ordem = new List<int>();
            foreach (DataRow row in m_Data.Rows)
            {
                int cod = Convert.ToInt32(row["EQUIPAMENTO"]);
                if (!porEquip.ContainsKey(cod))
                {
                    porEquip.Add(cod, m_Data.Clone());
                    ordem.Add(cod);
                }
                porEquip[cod].ImportRow(row);
            }

            // One timestamp covers the whole run, so every file name gets the same date and time
            // tokens.
            DateTime dt = DateTime.Now;
            int gerados = 0;
            string ultimo = null;
            foreach (int cod in ordem)
            {
                DataTable data = porEquip[cod];
                // Each table has at least one row, since it is created only when a row arrives.
                // Name and serial come from that first row, and the code is used as the name when
                // NOME_EQUIP is null.
                DataRow first = data.Rows[0];
                string nome = first["NOME_EQUIP"] == DBNull.Value ? cod.ToString() : Convert.ToString(first["NOME_EQUIP"]);
                string serial = first["SN_EQUIP"] == DBNull.Value ? "" : Convert.ToString(first["SN_EQUIP"]).Trim();
                string arquivo = ColetaAutoNew.NomeArquivo(modelo, dt, nome, serial);
                try
                {
                    // Path.Combine throws ArgumentException on invalid characters. That device is
                    // then skipped and counts as not generated.
                    arquivo = Path.Combine(pasta, arquivo);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                StatusCallback(nome + ": gerando arquivo...");
                if (BriledexUtil.GravarTXT(this.StatusCallback, data, txtLayout.Text, arquivo, radAppend.Checked, true))
                {
                    gerados++;
                    ultimo = arquivo;
                }
            }
            // Config and Visualizar change only when at least one file was written, and Visualizar
            // then points at the last one.
            if (ultimo != null)
            {
                SaveConfig();
                SetLastFile(ultimo);
            }
            StatusCallback(string.Format("Arquivos gerados para {0}/{1} equipamentos.", gerados, ordem.Count));
            // Returns true only when every device got its file. With no rows, ordem is empty, so
            // the result is true and the status shows "0/0".
            return gerados == ordem.Count;
        }

        /// <summary>
        /// The rows in an .xls; they are then marked as exported.
        /// </summary>
        private bool GerarExcel(string arquivo)
        {
            StatusCallback("Gerando arquivo...");
            if (!ApontamentosExcel.GravarEspecificos(arquivo, m_Data, chkColDep.Checked))
            {
                StatusCallback("Falha ao gerar o arquivo.");
                return false;
            }
            // Rows are flagged only after the file is written, so a failed write leaves them
            // unmarked. The Excel path never calls SaveConfig.
            MarcarExportados();
            SetLastFile(arquivo);
            StatusCallback("Arquivo gerado.");
            return true;
        }

        private void MarcarExportados()
        {
            // Updates run in batches of 200 codes, with one ? marker per parameter in the same
            // order. For example, 450 rows give batches of 200, 200 and 50.
            const int LOTE = 200;
            for (int i = 0; i < m_Data.Rows.Count; i += LOTE)
            {
                int n = Math.Min(LOTE, m_Data.Rows.Count - i);
                FbParameter[] parms = new FbParameter[n];
                string[] marcas = new string[n];
                for (int j = 0; j < n; j++)
                {
                    parms[j] = new FbParameter("c" + j, FbDbType.Integer) { Value = Convert.ToInt32(m_Data.Rows[i + j]["CODIGO"]) };
                    marcas[j] = "?";
                }
                BaseDados.ExecuteNonQuery("UPDATE APONTAMENTOS SET GERADO_ARQUIVO=1 WHERE CODIGO IN (" + string.Join(",", marcas) + ")", parms);
            }
        }

        private void SetLastFile(string arquivo)
        {
            m_LastFile = arquivo;
            btnView.Enabled = true;
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            if (m_LastFile == null)
                return;
            // If the file was removed since it was written, the button is disabled until another
            // file is generated.
            if (!File.Exists(m_LastFile))
            {
                MessageBox.Show("O arquivo não existe!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                btnView.Enabled = false;
                return;
            }
            try
            {
                // Process.Start with a file path opens it in the program the system associates
                // with its extension. Failures are shown in a message, not thrown.
                Process.Start(m_LastFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Falha ao abrir o arquivo (" + ex.Message + ")", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Application.DoEvents lets the label repaint while the writers run on the UI thread.
        /// </summary>
        private void StatusCallback(string text)
        {
            lblStatus.Text = text;
            Application.DoEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The form starts with the single TXT chosen, the template set to
        /// "&lt;e&gt;_&lt;dd&gt;&lt;MM&gt;&lt;yyyy&gt;.txt" and Visualizar disabled. The three
        /// radio buttons share rad_CheckedChanged, and Fechar closes the form as its CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.radTxt = new RadioButton();
            this.radTxtEquip = new RadioButton();
            this.radExcel = new RadioButton();
            this.grpTxt = new GroupBox();
            this.label1 = new Label();
            this.txtLayout = new TextBox();
            this.btnChangeLayout = new Button();
            this.label2 = new Label();
            this.txtFilename = new TextBox();
            this.btnChangeFileName = new Button();
            this.label3 = new Label();
            this.txtFolder = new TextBox();
            this.btnChangeFolder = new Button();
            this.label4 = new Label();
            this.txtFileTemplate = new TextBox();
            this.lblTokens = new Label();
            this.radAppend = new RadioButton();
            this.radOverwrite = new RadioButton();
            this.grpExcel = new GroupBox();
            this.chkColDep = new CheckBox();
            this.lblStatus = new Label();
            this.btnGerar = new Button();
            this.btnView = new Button();
            this.btnClose = new Button();
            this.groupBox1.SuspendLayout();
            this.grpTxt.SuspendLayout();
            this.grpExcel.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.radTxt);
            this.groupBox1.Controls.Add(this.radTxtEquip);
            this.groupBox1.Controls.Add(this.radExcel);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(420, 90);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Tipo de arquivo";
            //
            // radTxt
            //
            this.radTxt.Checked = true;
            this.radTxt.Location = new Point(12, 18);
            this.radTxt.Name = "radTxt";
            this.radTxt.Size = new Size(400, 20);
            this.radTxt.TabIndex = 0;
            this.radTxt.TabStop = true;
            this.radTxt.Text = "Arquivo TXT padrão (bilhetagem)";
            this.radTxt.CheckedChanged += new EventHandler(this.rad_CheckedChanged);
            //
            // radTxtEquip
            //
            this.radTxtEquip.Location = new Point(12, 40);
            this.radTxtEquip.Name = "radTxtEquip";
            this.radTxtEquip.Size = new Size(400, 20);
            this.radTxtEquip.TabIndex = 1;
            this.radTxtEquip.Text = "Arquivos TXT separados por equipamento";
            this.radTxtEquip.CheckedChanged += new EventHandler(this.rad_CheckedChanged);
            //
            // radExcel
            //
            this.radExcel.Location = new Point(12, 62);
            this.radExcel.Name = "radExcel";
            this.radExcel.Size = new Size(400, 20);
            this.radExcel.TabIndex = 2;
            this.radExcel.Text = "Arquivo Excel";
            this.radExcel.CheckedChanged += new EventHandler(this.rad_CheckedChanged);
            //
            // grpTxt
            //
            this.grpTxt.Controls.Add(this.label1);
            this.grpTxt.Controls.Add(this.txtLayout);
            this.grpTxt.Controls.Add(this.btnChangeLayout);
            this.grpTxt.Controls.Add(this.label2);
            this.grpTxt.Controls.Add(this.txtFilename);
            this.grpTxt.Controls.Add(this.btnChangeFileName);
            this.grpTxt.Controls.Add(this.label3);
            this.grpTxt.Controls.Add(this.txtFolder);
            this.grpTxt.Controls.Add(this.btnChangeFolder);
            this.grpTxt.Controls.Add(this.label4);
            this.grpTxt.Controls.Add(this.txtFileTemplate);
            this.grpTxt.Controls.Add(this.lblTokens);
            this.grpTxt.Controls.Add(this.radAppend);
            this.grpTxt.Controls.Add(this.radOverwrite);
            this.grpTxt.Location = new Point(12, 108);
            this.grpTxt.Name = "grpTxt";
            this.grpTxt.Size = new Size(420, 210);
            this.grpTxt.TabIndex = 1;
            this.grpTxt.TabStop = false;
            this.grpTxt.Text = "Arquivo de bilhetagem";
            //
            // label1
            //
            this.label1.Location = new Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 20);
            this.label1.Text = "Layout:";
            //
            // txtLayout
            //
            this.txtLayout.Location = new Point(105, 19);
            this.txtLayout.Name = "txtLayout";
            this.txtLayout.ReadOnly = true;
            this.txtLayout.Size = new Size(200, 20);
            this.txtLayout.TabIndex = 0;
            //
            // btnChangeLayout
            //
            this.btnChangeLayout.Location = new Point(311, 17);
            this.btnChangeLayout.Name = "btnChangeLayout";
            this.btnChangeLayout.Size = new Size(100, 23);
            this.btnChangeLayout.TabIndex = 1;
            this.btnChangeLayout.Text = "Alterar layout...";
            this.btnChangeLayout.UseVisualStyleBackColor = true;
            this.btnChangeLayout.Click += new EventHandler(this.btnChangeLayout_Click);
            //
            // label2
            //
            this.label2.Location = new Point(9, 51);
            this.label2.Name = "label2";
            this.label2.Size = new Size(95, 20);
            this.label2.Text = "Arquivo:";
            //
            // txtFilename
            //
            this.txtFilename.Location = new Point(105, 48);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new Size(200, 20);
            this.txtFilename.TabIndex = 2;
            //
            // btnChangeFileName
            //
            this.btnChangeFileName.Location = new Point(311, 46);
            this.btnChangeFileName.Name = "btnChangeFileName";
            this.btnChangeFileName.Size = new Size(100, 23);
            this.btnChangeFileName.TabIndex = 3;
            this.btnChangeFileName.Text = "Alterar destino...";
            this.btnChangeFileName.UseVisualStyleBackColor = true;
            this.btnChangeFileName.Click += new EventHandler(this.btnChangeFileName_Click);
            //
            // label3
            //
            this.label3.Location = new Point(9, 80);
            this.label3.Name = "label3";
            this.label3.Size = new Size(95, 20);
            this.label3.Text = "Pasta:";
            //
            // txtFolder
            //
            this.txtFolder.Location = new Point(105, 77);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new Size(200, 20);
            this.txtFolder.TabIndex = 4;
            //
            // btnChangeFolder
            //
            this.btnChangeFolder.Location = new Point(311, 75);
            this.btnChangeFolder.Name = "btnChangeFolder";
            this.btnChangeFolder.Size = new Size(100, 23);
            this.btnChangeFolder.TabIndex = 5;
            this.btnChangeFolder.Text = "Alterar pasta...";
            this.btnChangeFolder.UseVisualStyleBackColor = true;
            this.btnChangeFolder.Click += new EventHandler(this.btnChangeFolder_Click);
            //
            // label4
            //
            this.label4.Location = new Point(9, 109);
            this.label4.Name = "label4";
            this.label4.Size = new Size(95, 20);
            this.label4.Text = "Nome dos arquivos:";
            //
            // txtFileTemplate
            //
            this.txtFileTemplate.Location = new Point(105, 106);
            this.txtFileTemplate.Name = "txtFileTemplate";
            this.txtFileTemplate.Size = new Size(200, 20);
            this.txtFileTemplate.TabIndex = 6;
            this.txtFileTemplate.Text = "<e>_<dd><MM><yyyy>.txt";
            //
            // lblTokens
            //
            this.lblTokens.Location = new Point(105, 130);
            this.lblTokens.Name = "lblTokens";
            this.lblTokens.Size = new Size(306, 28);
            this.lblTokens.Text = "Nome equip.: <e>   Num. série: <sn>   Dia: <dd>   Mês: <MM>   Ano: <yyyy>   Hora: <HH>   Minuto: <mm>";
            //
            // radAppend
            //
            this.radAppend.Location = new Point(12, 162);
            this.radAppend.Name = "radAppend";
            this.radAppend.Size = new Size(400, 20);
            this.radAppend.TabIndex = 7;
            this.radAppend.Text = "Incluir registros no arquivo (padrão)";
            //
            // radOverwrite
            //
            this.radOverwrite.Location = new Point(12, 184);
            this.radOverwrite.Name = "radOverwrite";
            this.radOverwrite.Size = new Size(400, 20);
            this.radOverwrite.TabIndex = 8;
            this.radOverwrite.Text = "Sobrescrever arquivo";
            //
            // grpExcel
            //
            this.grpExcel.Controls.Add(this.chkColDep);
            this.grpExcel.Location = new Point(12, 324);
            this.grpExcel.Name = "grpExcel";
            this.grpExcel.Size = new Size(420, 48);
            this.grpExcel.TabIndex = 2;
            this.grpExcel.TabStop = false;
            this.grpExcel.Text = "Arquivo Excel";
            //
            // chkColDep
            //
            this.chkColDep.Location = new Point(12, 19);
            this.chkColDep.Name = "chkColDep";
            this.chkColDep.Size = new Size(400, 20);
            this.chkColDep.TabIndex = 0;
            this.chkColDep.Text = "Coluna para departamentos";
            //
            // lblStatus
            //
            this.lblStatus.Location = new Point(12, 385);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(175, 23);
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            //
            // btnGerar
            //
            this.btnGerar.Location = new Point(193, 385);
            this.btnGerar.Name = "btnGerar";
            this.btnGerar.Size = new Size(75, 23);
            this.btnGerar.TabIndex = 3;
            this.btnGerar.Text = "Gerar";
            this.btnGerar.UseVisualStyleBackColor = true;
            this.btnGerar.Click += new EventHandler(this.btnGerar_Click);
            //
            // btnView
            //
            this.btnView.Enabled = false;
            this.btnView.Location = new Point(274, 385);
            this.btnView.Name = "btnView";
            this.btnView.Size = new Size(75, 23);
            this.btnView.TabIndex = 4;
            this.btnView.Text = "Visualizar";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new EventHandler(this.btnView_Click);
            //
            // btnClose
            //
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(355, 385);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            //
            // frmGerarArquivo
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(444, 420);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpTxt);
            this.Controls.Add(this.grpExcel);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnGerar);
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGerarArquivo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gerar arquivo";
            this.groupBox1.ResumeLayout(false);
            this.grpTxt.ResumeLayout(false);
            this.grpTxt.PerformLayout();
            this.grpExcel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
