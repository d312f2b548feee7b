/*
 * Edits three settings under apontamentos.padrao_afd in CidConfig.Global: the output folder, the
 * file name template and the exclusion checkbox. Load copies stored values over the designer
 * defaults, the folder button fills the read-only folder box, and OK validates both texts before
 * SaveConfig writes and persists them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Options of "Gerar no formato AFD": destination folder, file name template (tokens as in
    /// BaixarEGravarAFDs) and whether records already exported are left out. OK saves the three
    /// keys and returns DialogResult.OK.
    /// </summary>
    public class frmConfigAfd : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox txtPasta;
        private Button btnPasta;
        private Label label2;
        private TextBox txtNomeArquivo;
        private Label label3;
        private Label label4;
        private CheckBox chkNaoIncluirExportados;
        private Button btnOk;
        private Button btnCancel;

        public frmConfigAfd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Missing keys leave an empty folder, the template shown in the designer and "não incluir
        /// exportados" checked.
        /// </summary>
        private void frmConfigAfd_Load(object sender, EventArgs e)
        {
            string pasta = "";
            CidConfig.Global.TryGetString("apontamentos.padrao_afd.pasta", ref pasta);
            string nome = "";
            CidConfig.Global.TryGetString("apontamentos.padrao_afd.nome_arquivo", ref nome);
            bool naoIncluir = true;
            // Whatever a failed read left in naoIncluir is discarded, and the default is set
            // again.
            if (!CidConfig.Global.TryGetBool("apontamentos.padrao_afd.nao_incluir_exportados", ref naoIncluir))
                naoIncluir = true;

            this.txtPasta.Text = pasta;
            if (!string.IsNullOrEmpty(nome))
                this.txtNomeArquivo.Text = nome;
            this.chkNaoIncluirExportados.Checked = naoIncluir;
        }

        private void btnPasta_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.Description = "Pasta de destino dos arquivos AFD";
            // The browser opens on the folder already shown; the text box itself is read-only, so
            // this dialog is the only way to change the folder.
            fb.SelectedPath = this.txtPasta.Text;
            if (fb.ShowDialog() == DialogResult.OK)
            {
                this.txtPasta.Text = fb.SelectedPath;
            }
            fb.Dispose();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The folder is tested as shown and the name after trimming, so a template made only
            // of blanks is rejected too.
            if (this.txtPasta.Text.Length == 0 || this.txtNomeArquivo.Text.Trim().Length == 0)
            {
                MessageBox.Show("Por favor, defina a pasta de destino e o nome dos arquivos.", "Configuração incompleta", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            SaveConfig();
            // Setting DialogResult on a modal form closes it; after the validation message above,
            // the form stays open.
            this.DialogResult = DialogResult.OK;
        }

        private void SaveConfig()
        {
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao_afd.pasta", this.txtPasta.Text);
            // The name is stored trimmed, while the folder is stored exactly as chosen.
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao_afd.nome_arquivo", this.txtNomeArquivo.Text.Trim());
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao_afd.nao_incluir_exportados", this.chkNaoIncluirExportados.Checked);
            // The three nodes are set first and then written out together in one SaveConfig call.
            CidConfig.Global.SaveConfig();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.label1 = new Label();
            this.txtPasta = new TextBox();
            this.btnPasta = new Button();
            this.label2 = new Label();
            this.txtNomeArquivo = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.chkNaoIncluirExportados = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(91, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Pasta de destino:";
            // 
            // txtPasta
            // 
            this.txtPasta.Location = new Point(109, 14);
            this.txtPasta.Name = "txtPasta";
            this.txtPasta.ReadOnly = true;
            this.txtPasta.Size = new Size(180, 20);
            this.txtPasta.TabIndex = 1;
            // 
            // btnPasta
            // 
            this.btnPasta.Location = new Point(295, 13);
            this.btnPasta.Name = "btnPasta";
            this.btnPasta.Size = new Size(121, 22);
            this.btnPasta.TabIndex = 2;
            this.btnPasta.Text = "Alterar destino...";
            this.btnPasta.UseVisualStyleBackColor = true;
            this.btnPasta.Click += new EventHandler(this.btnPasta_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 49);
            this.label2.Name = "label2";
            this.label2.Size = new Size(91, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Nome do arquivo:";
            // 
            // txtNomeArquivo
            // 
            this.txtNomeArquivo.Location = new Point(109, 46);
            this.txtNomeArquivo.Name = "txtNomeArquivo";
            this.txtNomeArquivo.Size = new Size(180, 20);
            this.txtNomeArquivo.TabIndex = 4;
            this.txtNomeArquivo.Text = "AFD_<e>_<dd><MM><yyyy>.txt";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = SystemColors.GrayText;
            this.label3.Location = new Point(109, 72);
            this.label3.Name = "label3";
            this.label3.Size = new Size(67, 65);
            this.label3.TabIndex = 5;
            this.label3.Text = "Dia:   <dd>\r\nMês:  <MM>\r\nAno:  <yy>\r\nAno:  <yyyy>\r\nHora (12h): <hh>";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = SystemColors.GrayText;
            this.label4.Location = new Point(210, 72);
            this.label4.Name = "label4";
            this.label4.Size = new Size(103, 65);
            this.label4.TabIndex = 6;
            this.label4.Text = "Hora:              <HH>\r\nMinuto:           <mm>\r\nSegundo:       <ss>\r\nNome equip.:  <e>\r\nNum. série:     <sn>";
            // 
            // chkNaoIncluirExportados
            // 
            this.chkNaoIncluirExportados.AutoSize = true;
            this.chkNaoIncluirExportados.Checked = true;
            this.chkNaoIncluirExportados.CheckState = CheckState.Checked;
            this.chkNaoIncluirExportados.Location = new Point(15, 148);
            this.chkNaoIncluirExportados.Name = "chkNaoIncluirExportados";
            this.chkNaoIncluirExportados.Size = new Size(205, 17);
            this.chkNaoIncluirExportados.TabIndex = 7;
            this.chkNaoIncluirExportados.Text = "Não incluir registros já exportados";
            this.chkNaoIncluirExportados.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(260, 178);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(341, 178);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmConfigAfd
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(428, 213);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.chkNaoIncluirExportados);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtNomeArquivo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnPasta);
            this.Controls.Add(this.txtPasta);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigAfd";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Arquivos AFD";
            this.Load += new EventHandler(this.frmConfigAfd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
