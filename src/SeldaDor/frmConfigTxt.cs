/*
 * Edits the default TXT output: the layout string, the output path, and whether each run appends
 * to or overwrites the file. All three are kept under the "apontamentos.padrao_txt" keys of
 * CidConfig.Global. Load fills the controls from the configuration, falling back to empty strings
 * and append mode when a key cannot be read. Both text boxes are read-only, so the layout changes
 * only through the Formato dialog and the path only through a save dialog. OK writes the three
 * keys, saves the configuration and logs the change. Cancel closes through CancelButton and saves
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor
{
    public class frmConfigTxt : Form
    {
        private IContainer components;
        private Button btnChangeFileName;
        private Button btnChangeLayout;
        private TextBox txtFilename;
        private Label label17;
        private TextBox txtLayout;
        private Label label14;
        private RadioButton radAppend;
        private RadioButton radOverwrite;
        private Button btnCancel;
        private Button btnOk;
        private PictureBox pctWarning;
        private ToolTip toolTip1;

        public frmConfigTxt()
        {
            InitializeComponent();
        }

        private void frmConfigTXT_Load(object sender, EventArgs e)
        {
            string formato = "";
            CidConfig.Global.TryGetString("apontamentos.padrao_txt.formato", ref formato);

            string filename_padrao = "";
            CidConfig.Global.TryGetString("apontamentos.padrao_txt.caminho", ref filename_padrao);

            bool overwrite = false;
            if (!(CidConfig.Global.TryGetBool("apontamentos.padrao_txt.sobrescrever", ref overwrite)))
                overwrite = false;
            
            this.txtLayout.Text = formato;
            this.txtFilename.Text = filename_padrao;
            // Checking radOverwrite raises radOverwrite_CheckedChanged, which shows the warning
            // icon for a stored overwrite setting.
            if (overwrite)
                this.radOverwrite.Checked = true;
            else
                this.radAppend.Checked = true;
        }

        private void radOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            this.pctWarning.Visible = this.radOverwrite.Checked;
        }

        private void btnChangeLayout_Click(object sender, EventArgs e)
        {
            Formato f = new Formato();
            f.DepForm = true;
            // The current layout is handed to the dialog and copied back only if it returns OK.
            f.FormatoStr = this.txtLayout.Text;
            if (f.ShowDialog() == DialogResult.OK)
            {
                this.txtLayout.Text = f.FormatoStr;
            }
            f.Dispose();
        }

        private void btnChangeFileName_Click(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
	        sf.DefaultExt = "txt";
            sf.Filter = "Arquivos de texto (*.txt)|*.txt";
            sf.FileName = this.txtFilename.Text;
            // With no overwrite prompt, picking an existing file asks for no confirmation, since
            // the file may be appended to.
            sf.OverwritePrompt = false;
            if (sf.ShowDialog() == DialogResult.OK)
            {
                this.txtFilename.Text = sf.FileName;
            }
            sf.Dispose();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            SaveConfig();
            // Setting DialogResult closes a form shown with ShowDialog, so the configuration is
            // saved before the dialog closes.
            this.DialogResult = DialogResult.OK;
        }

        private void SaveConfig()
        {
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.formato", this.txtLayout.Text);
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.caminho", this.txtFilename.Text);
            CidConfig.Global.TrySetNodeValue("apontamentos.padrao_txt.sobrescrever", this.radOverwrite.Checked);
            CidConfig.Global.SaveConfig();
            // The log receives the append flag, which is the inverse of the stored overwrite
            // value.
            ActionLog.LogApontamentosDefaultConfig(Principal.Manager.Username, this.txtLayout.Text, this.txtFilename.Text, !this.radOverwrite.Checked);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmConfigTxt));
            this.btnChangeFileName = new Button();
            this.btnChangeLayout = new Button();
            this.txtFilename = new TextBox();
            this.label17 = new Label();
            this.txtLayout = new TextBox();
            this.label14 = new Label();
            this.radAppend = new RadioButton();
            this.radOverwrite = new RadioButton();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.pctWarning = new PictureBox();
            ((ISupportInitialize)(this.pctWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // btnChangeFileName
            // 
            this.btnChangeFileName.Location = new Point(295, 45);
            this.btnChangeFileName.Name = "btnChangeFileName";
            this.btnChangeFileName.Size = new Size(121, 22);
            this.btnChangeFileName.TabIndex = 103;
            this.btnChangeFileName.Text = "Alterar destino...";
            this.btnChangeFileName.UseVisualStyleBackColor = true;
            this.btnChangeFileName.Click += new EventHandler(this.btnChangeFileName_Click);
            // 
            // btnChangeLayout
            // 
            this.btnChangeLayout.Location = new Point(295, 13);
            this.btnChangeLayout.Name = "btnChangeLayout";
            this.btnChangeLayout.Size = new Size(121, 22);
            this.btnChangeLayout.TabIndex = 102;
            this.btnChangeLayout.Text = "Alterar layout...";
            this.btnChangeLayout.UseVisualStyleBackColor = true;
            this.btnChangeLayout.Click += new EventHandler(this.btnChangeLayout_Click);
            // 
            // txtFilename
            // 
            this.txtFilename.Location = new Point(109, 46);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.ReadOnly = true;
            this.txtFilename.Size = new Size(180, 20);
            this.txtFilename.TabIndex = 101;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(12, 49);
            this.label17.Name = "label17";
            this.label17.Size = new Size(91, 13);
            this.label17.TabIndex = 100;
            this.label17.Text = "Destino de saída:";
            // 
            // txtLayout
            // 
            this.txtLayout.Location = new Point(109, 14);
            this.txtLayout.Name = "txtLayout";
            this.txtLayout.ReadOnly = true;
            this.txtLayout.Size = new Size(180, 20);
            this.txtLayout.TabIndex = 99;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(12, 17);
            this.label14.Name = "label14";
            this.label14.Size = new Size(87, 13);
            this.label14.TabIndex = 98;
            this.label14.Text = "Layout de saída:";
            // 
            // radAppend
            // 
            this.radAppend.AutoSize = true;
            this.radAppend.Checked = true;
            this.radAppend.Location = new Point(163, 72);
            this.radAppend.Name = "radAppend";
            this.radAppend.Size = new Size(106, 17);
            this.radAppend.TabIndex = 105;
            this.radAppend.TabStop = true;
            this.radAppend.Text = "Incluir no arquivo";
            this.radAppend.UseVisualStyleBackColor = true;
            // 
            // radOverwrite
            // 
            this.radOverwrite.AutoSize = true;
            this.radOverwrite.Location = new Point(163, 95);
            this.radOverwrite.Name = "radOverwrite";
            this.radOverwrite.Size = new Size(135, 17);
            this.radOverwrite.TabIndex = 105;
            this.radOverwrite.Text = "Sobrescrever o arquivo";
            this.radOverwrite.UseVisualStyleBackColor = true;
            this.radOverwrite.CheckedChanged += new EventHandler(this.radOverwrite_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(341, 126);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 106;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnOk.Location = new Point(260, 126);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 106;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // pctWarning
            // 
            this.pctWarning.Image = global::SeldaDor.Properties.Resources.warning;
            this.pctWarning.Location = new Point(304, 96);
            this.pctWarning.Name = "pctWarning";
            this.pctWarning.Size = new Size(16, 16);
            this.pctWarning.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pctWarning.TabIndex = 107;
            this.pctWarning.TabStop = false;
            this.toolTip1.SetToolTip(this.pctWarning, "Cuidado: Cada vez que o arquivo for gerado, os dados anteriormente no arquivo serão excluídos.");
            this.pctWarning.Visible = false;
            // 
            // frmConfigTxt
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(428, 161);
            this.Controls.Add(this.pctWarning);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.radOverwrite);
            this.Controls.Add(this.radAppend);
            this.Controls.Add(this.btnChangeFileName);
            this.Controls.Add(this.btnChangeLayout);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.txtLayout);
            this.Controls.Add(this.label14);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigTxt";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Arquivo de bilhetagem padrão";
            this.Load += new EventHandler(this.frmConfigTXT_Load);
            ((ISupportInitialize)(this.pctWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
