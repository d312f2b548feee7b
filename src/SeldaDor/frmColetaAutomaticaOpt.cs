/*
 * Lets the user switch automatic collection on or off and set its interval in seconds. The
 * interval is stored in TEMPO_COLETA_AUTO on the COLETAS row with the highest CODIGO. On load, the
 * form first counts duplicated PIS values in USUARIOS and hides the warning icon and label when
 * there are none. It then reads the stored interval and shows it as enabled only when it is
 * positive and the database is local. Checking the box is refused on a non-local database, and
 * unchecking resets the interval to 0. OK validates the text as an unsigned integer, adds a
 * placeholder row if COLETAS is empty, updates the interval on the latest row, logs the change and
 * closes with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor
{
    public class frmColetaAutomaticaOpt : Form
    {
        private IContainer components;
        private GroupBox groupBox6;
        private CheckBox chkAtivaAuto;
        private Label label2;
        private TextBox txtTempoAuto;
        private Button btnOk;
        private Label lblPis;
        private PictureBox pctPis;
        private RadioButton radAdf;
        private RadioButton radTxt;

        public frmColetaAutomaticaOpt()
        {
            InitializeComponent();
        }

        private void frmColetaAutomaticaOpt_Load(object sender, EventArgs e)
        {
            // Each PIS that appears on more than one user yields one result row, so the count is
            // the number of duplicated PIS values, not the number of users.
            DataTable pisDuplicados = BaseDados.ExecuteDataTable("SELECT PIS,COUNT(PIS) AS N FROM USUARIOS GROUP BY PIS HAVING(COUNT(PIS)>1)");
            int pisDups = pisDuplicados.Rows.Count;
            pisDuplicados.Dispose();

            if (pisDups == 0)
            {
                // The form shrinks by the label height plus a 4-pixel gap, for example 29 + 4 = 33
                // pixels, so no blank band is left where the warning was.
                this.Height -= this.lblPis.Height + 4;
                this.pctPis.Visible = this.lblPis.Visible = false;
            }

            // Settings live on the COLETAS row with the highest CODIGO, and an empty table means
            // off. The duplicate PIS check above runs before these early returns.
            DataTable dtmax = BaseDados.ExecuteDataTable("SELECT MAX(CODIGO) FROM COLETAS");
            if (dtmax.Rows[0][0] == System.DBNull.Value) //se a consulta de máximo retornar nula, inicia como desativada
            {
                this.chkAtivaAuto.Checked = false;
                return;
            }
            int codigoMax = (int)dtmax.Rows[0][0];
            dtmax = BaseDados.ExecuteDataTable("SELECT TEMPO_COLETA_AUTO FROM COLETAS WHERE CODIGO=" + codigoMax);
            if (dtmax.Rows[0][0] == System.DBNull.Value)
            {
                this.chkAtivaAuto.Checked = false;  //se a consulta de registro máximo retornar nula, inicia como desativada
                return;
            }

            int tempoColeta = (int)dtmax.Rows[0][0];

            // When this branch is skipped, the text box keeps its designer value "0" and stays
            // read-only.
            if (tempoColeta > 0 && BaseDados.IsDBLocal)
            {
                // Setting Checked raises chkAtivaAuto_CheckedChanged, which makes the text box
                // editable before the stored value is written into it.
                this.chkAtivaAuto.Checked = true;
                this.txtTempoAuto.Text = tempoColeta.ToString();
            }
            else
            {
                this.chkAtivaAuto.Checked = false;
            }
        }

        private void chkAtivaAuto_CheckedChanged(object sender, EventArgs e)
        {
            this.txtTempoAuto.ReadOnly = !this.chkAtivaAuto.Checked;
            if (this.chkAtivaAuto.Checked)
            {
                if (!BaseDados.IsDBLocal)
                {
                    MessageBox.Show("Essa função só funciona com base de dados local!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Unchecking here re-enters this handler, and its else branch resets the
                    // interval to "0".
                    this.chkAtivaAuto.Checked = false;
                }
            }
            else
            {
                // A saved 0 is read back on load as disabled, because only positive intervals turn
                // the box on.
                this.txtTempoAuto.Text = "0";
            }
        }

        private void txtTempoAuto_TextChanged(object sender, EventArgs e)
        {
            uint i;
            // Empty text is allowed so the user can clear the box while typing. Any other text
            // that is not an unsigned integer, such as "-5" or "abc", is wiped, and the resulting
            // TextChanged passes because the text is then empty.
            if (this.txtTempoAuto.Text != "" && !uint.TryParse(this.txtTempoAuto.Text, out i))
            {
                MessageBox.Show("Informe um número válido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.txtTempoAuto.Text = "";
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            uint time_coleta;
            // Unlike the TextChanged check, this rejects empty text, so a value is always saved.
            if (this.txtTempoAuto.Text == "" || !uint.TryParse(this.txtTempoAuto.Text, out time_coleta))
            {
                MessageBox.Show("Informe um número válido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.txtTempoAuto.Text = "";
                return;
            }

            DataTable dtmax = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM COLETAS");
            if (Convert.ToInt32(dtmax.Rows[0][0]) == 0)//talvez seja o primeiro registro, insere ele em branco
            {
                // The placeholder row has interval 0 and gives the MAX(CODIGO) query below a row
                // to update.
                BaseDados.ExecuteNonQuery("INSERT INTO COLETAS (ARQUIVO,DATA,FORMATO,APPEND,TEMPO_COLETA_AUTO) VALUES ('','" + string.Format("{0:MM-dd-yyyy}", DateTime.Now) + "','',1,0)");
            }
            dtmax = BaseDados.ExecuteDataTable("SELECT MAX(CODIGO) FROM COLETAS");
            if (dtmax.Rows[0][0] == System.DBNull.Value)
            {
                MessageBox.Show("Não foi possível salvar as alterações. Por favor tente novamente.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                //não foi possível editar o último registo na tabela apesar dela existir, então rejeita.
                return;
            }

            // This writes to the same highest-CODIGO row that the load handler reads, so the next
            // opening shows this value.
            BaseDados.ExecuteNonQuery("UPDATE COLETAS SET TEMPO_COLETA_AUTO=" + time_coleta.ToString() + " WHERE CODIGO=" + ((int)dtmax.Rows[0][0]).ToString());
            ActionLog.LogColetaAutoConfig(Principal.Manager.Username, time_coleta);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components in this form, so this branch is
            // skipped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmColetaAutomaticaOpt));
            this.groupBox6 = new GroupBox();
            this.chkAtivaAuto = new CheckBox();
            this.label2 = new Label();
            this.txtTempoAuto = new TextBox();
            this.btnOk = new Button();
            this.lblPis = new Label();
            this.pctPis = new PictureBox();
            this.radTxt = new RadioButton();
            this.radAdf = new RadioButton();
            this.groupBox6.SuspendLayout();
            ((ISupportInitialize)(this.pctPis)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.groupBox6.Controls.Add(this.radAdf);
            this.groupBox6.Controls.Add(this.radTxt);
            this.groupBox6.Controls.Add(this.chkAtivaAuto);
            this.groupBox6.Controls.Add(this.label2);
            this.groupBox6.Controls.Add(this.txtTempoAuto);
            this.groupBox6.Location = new Point(12, 12);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(241, 90);
            this.groupBox6.TabIndex = 98;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Coleta automática";
            // 
            // chkAtivaAuto
            // 
            this.chkAtivaAuto.AutoSize = true;
            this.chkAtivaAuto.Location = new Point(9, 20);
            this.chkAtivaAuto.Name = "chkAtivaAuto";
            this.chkAtivaAuto.Size = new Size(104, 17);
            this.chkAtivaAuto.TabIndex = 52;
            this.chkAtivaAuto.Text = "Executar a cada";
            this.chkAtivaAuto.UseVisualStyleBackColor = true;
            this.chkAtivaAuto.CheckedChanged += new EventHandler(this.chkAtivaAuto_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(175, 21);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 13);
            this.label2.TabIndex = 55;
            this.label2.Text = "segundos";
            // 
            // txtTempoAuto
            // 
            this.txtTempoAuto.Location = new Point(122, 18);
            this.txtTempoAuto.Name = "txtTempoAuto";
            this.txtTempoAuto.ReadOnly = true;
            this.txtTempoAuto.Size = new Size(47, 20);
            this.txtTempoAuto.TabIndex = 54;
            this.txtTempoAuto.Text = "0";
            this.txtTempoAuto.TextChanged += new EventHandler(this.txtTempoAuto_TextChanged);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOk.Location = new Point(178, 139);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 99;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // lblPis
            // 
            this.lblPis.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblPis.Location = new Point(34, 105);
            this.lblPis.Name = "lblPis";
            this.lblPis.Size = new Size(219, 29);
            this.lblPis.TabIndex = 100;
            this.lblPis.Text = "Usuários com PIS duplicados impedem o funcionamento da coleta automática";
            // 
            // pctPis
            // 
            this.pctPis.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.pctPis.Image = global::SeldaDor.Properties.Resources.error;
            this.pctPis.Location = new Point(12, 110);
            this.pctPis.Name = "pctPis";
            this.pctPis.Size = new Size(16, 16);
            this.pctPis.TabIndex = 101;
            this.pctPis.TabStop = false;
            // 
            // radTxt
            // 
            this.radTxt.AutoSize = true;
            this.radTxt.Checked = true;
            this.radTxt.Enabled = false;
            this.radTxt.Location = new Point(21, 44);
            this.radTxt.Name = "radTxt";
            this.radTxt.Size = new Size(75, 17);
            this.radTxt.TabIndex = 56;
            this.radTxt.TabStop = true;
            this.radTxt.Text = "Gerar TXT";
            this.radTxt.UseVisualStyleBackColor = true;
            // 
            // radAdf
            // 
            this.radAdf.AutoSize = true;
            this.radAdf.Enabled = false;
            this.radAdf.Location = new Point(21, 67);
            this.radAdf.Name = "radAdf";
            this.radAdf.Size = new Size(75, 17);
            this.radAdf.TabIndex = 56;
            this.radAdf.Text = "Gerar AFD";
            this.radAdf.UseVisualStyleBackColor = true;
            // 
            // frmColetaAutomaticaOpt
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(265, 174);
            this.Controls.Add(this.pctPis);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.lblPis);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmColetaAutomaticaOpt";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Coleta automática";
            this.Load += new EventHandler(this.frmColetaAutomaticaOpt_Load);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((ISupportInitialize)(this.pctPis)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
