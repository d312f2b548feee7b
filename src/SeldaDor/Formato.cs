/*
 * The caller sets DepForm and FormatoStr before showing the dialog. On load, the token list is
 * built from s_Campos, filtered by DepForm. The user types in the text box or inserts tokens at
 * the caret. OK copies the text into m_Formato only when it is not blank, while Cancel leaves
 * m_Formato as it was, because the text box holds separate state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Editor of the TXT layout ("arquivo de bilhetagem"). A layout is one line of free text in
    /// which each field is written as a token between angle brackets; every punch gives one line
    /// of the file with the tokens replaced by its values (BriledexUtil.GravarTXT). Example:
    /// "<pis> <dd>/<MM>/<yyyy> <HH>:<mm>" gives "012345678901 14/03/2024 08:05".
    /// FormatoStr changes only on OK, so a caller that ignores the result keeps the old layout.
    /// </summary>
    public class Formato : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox txtFormato;
        private Label label2;
        private ListBox lstCampos;
        private Button btnInserir;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Never null: starts empty, and the setter maps null to "".
        /// </summary>
        private string m_Formato = "";
        /// <summary>
        /// Read only in Formato_Load, so it must be set before the dialog is shown.
        /// </summary>
        private bool m_DepForm = false;

        /// <summary>
        /// Tokens and their descriptions, as listed in the screen. The department tokens are
        /// listed only when DepForm is set.
        /// </summary>
        private static readonly string[,] s_Campos = new string[,]
        {
            { "<dd>", "Dia da marcação" },
            { "<MM>", "Mês da marcação" },
            { "<yyyy>", "Ano da marcação (4 dígitos)" },
            { "<yy>", "Ano da marcação (2 dígitos)" },
            { "<HH>", "Hora da marcação" },
            { "<mm>", "Minuto da marcação" },
            { "<ss>", "Segundo da marcação" },
            { "<nsr>", "NSR (9 dígitos)" },
            { "<pis>", "PIS/CPF da marcação (12 dígitos)" },
            { "<id>", "Código do usuário" },
            { "<matricula>", "Matrícula do usuário" },
            { "<nome>", "Nome do usuário" },
            { "<e>", "Nome do equipamento" },
            { "<sn>", "Número de série do equipamento" },
            { "<coddep>", "Código do departamento" },
            { "<dep>", "Nome do departamento" },
        };

        public Formato()
        {
            InitializeComponent();
        }

        public bool DepForm
        {
            get { return m_DepForm; }
            set { m_DepForm = value; }
        }

        public string FormatoStr
        {
            get { return m_Formato; }
            set
            {
                m_Formato = value ?? "";
                // txtFormato already exists after the constructor, so the layout can be assigned
                // before ShowDialog.
                this.txtFormato.Text = m_Formato;
            }
        }

        private void Formato_Load(object sender, EventArgs e)
        {
            lstCampos.Items.Clear();
            for (int i = 0; i < s_Campos.GetLength(0); i++)
            {
                // Hides every token containing "dep", which means <coddep> and <dep>; with DepForm
                // false, 14 of the 16 rows are listed. Any new token containing "dep" would be
                // hidden too.
                if (!m_DepForm && s_Campos[i, 0].IndexOf("dep") >= 0) continue;
                // Each row is the token, three spaces and its description; btnInserir_Click relies
                // on the token starting the row and ending at the first '>'.
                lstCampos.Items.Add(s_Campos[i, 0] + "   " + s_Campos[i, 1]);
            }
            if (lstCampos.Items.Count > 0) lstCampos.SelectedIndex = 0;
        }

        private void btnInserir_Click(object sender, EventArgs e)
        {
            if (lstCampos.SelectedItem == null) return;
            string item = lstCampos.SelectedItem.ToString();
            // Cuts through the first '>': "<nsr>   NSR (9 dígitos)" gives "<nsr>".
            string token = item.Substring(0, item.IndexOf('>') + 1);
            int pos = txtFormato.SelectionStart;
            // Replaces the selected text with the token, or inserts it at the caret when nothing
            // is selected. Example: "ab" with the caret at 1 becomes "a<dd>b", and the caret moves
            // to 1 + 4 = 5.
            txtFormato.Text = txtFormato.Text.Remove(pos, txtFormato.SelectionLength).Insert(pos, token);
            txtFormato.SelectionStart = pos + token.Length;
            txtFormato.Focus();
        }

        private void lstCampos_DoubleClick(object sender, EventArgs e)
        {
            btnInserir_Click(sender, e);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only layout is rejected and the dialog stays open; accepted
            // text is stored as typed, without trimming.
            if (txtFormato.Text.Trim().Length == 0)
            {
                MessageBox.Show("Por favor, defina o layout do arquivo.", "Layout vazio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            m_Formato = txtFormato.Text;
            // Setting DialogResult closes the modal dialog and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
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
            this.txtFormato = new TextBox();
            this.label2 = new Label();
            this.lstCampos = new ListBox();
            this.btnInserir = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(162, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Layout de cada linha do arquivo:";
            // 
            // txtFormato
            // 
            this.txtFormato.Location = new Point(12, 33);
            this.txtFormato.Name = "txtFormato";
            this.txtFormato.Size = new Size(404, 20);
            this.txtFormato.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 64);
            this.label2.Name = "label2";
            this.label2.Size = new Size(250, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Campos (o restante do texto é copiado como está):";
            // 
            // lstCampos
            // 
            this.lstCampos.FormattingEnabled = true;
            this.lstCampos.Location = new Point(12, 82);
            this.lstCampos.Name = "lstCampos";
            this.lstCampos.Size = new Size(323, 173);
            this.lstCampos.TabIndex = 3;
            this.lstCampos.DoubleClick += new EventHandler(this.lstCampos_DoubleClick);
            // 
            // btnInserir
            // 
            this.btnInserir.Location = new Point(341, 82);
            this.btnInserir.Name = "btnInserir";
            this.btnInserir.Size = new Size(75, 23);
            this.btnInserir.TabIndex = 4;
            this.btnInserir.Text = "Inserir";
            this.btnInserir.UseVisualStyleBackColor = true;
            this.btnInserir.Click += new EventHandler(this.btnInserir_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(260, 268);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(341, 268);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // Formato
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(428, 303);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnInserir);
            this.Controls.Add(this.lstCampos);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFormato);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Formato";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Layout do arquivo de bilhetagem";
            this.Load += new EventHandler(this.Formato_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
