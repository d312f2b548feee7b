/*
 * Lets the user edit the start and end dates kept in table HVERAO, and either date can be switched
 * off with its check box so that null is stored instead. Load fills the pickers from the table.
 * Every change to a picker or check box reruns ValidaHorario, which lists problems in lblInfo and
 * enables Gravar only when there are none. Gravar writes both values back to the row with COD=1.
 * The three year buttons fill in fixed date pairs, which then go through the same validation by
 * way of the change events.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor {
    public class frmHorarioVerao : System.Windows.Forms.Form {

    #region "Windows Form Designer generated code "

        [System.Diagnostics.DebuggerNonUserCode()]
        public frmHorarioVerao() : base()
        {
            InitializeComponent();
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
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dpFim = new System.Windows.Forms.DateTimePicker();
            this.dpInicio = new System.Windows.Forms.DateTimePicker();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnAno1 = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnAno3 = new System.Windows.Forms.Button();
            this.btnAno2 = new System.Windows.Forms.Button();
            this.chkInicio = new System.Windows.Forms.CheckBox();
            this.chkFim = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(216, 124);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Gravar";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(9, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dpFim
            // 
            this.dpFim.Location = new System.Drawing.Point(71, 52);
            this.dpFim.Name = "dpFim";
            this.dpFim.Size = new System.Drawing.Size(220, 20);
            this.dpFim.TabIndex = 2;
            this.dpFim.ValueChanged += new System.EventHandler(this.dp_ValueChanged);
            // 
            // dpInicio
            // 
            this.dpInicio.Location = new System.Drawing.Point(71, 26);
            this.dpInicio.Name = "dpInicio";
            this.dpInicio.Size = new System.Drawing.Size(220, 20);
            this.dpInicio.TabIndex = 3;
            this.dpInicio.ValueChanged += new System.EventHandler(this.dp_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkFim);
            this.groupBox1.Controls.Add(this.chkInicio);
            this.groupBox1.Controls.Add(this.lblInfo);
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.dpInicio);
            this.groupBox1.Controls.Add(this.dpFim);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 159);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Definir horário de verão para todos equipamentos";
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Location = new System.Drawing.Point(6, 77);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(292, 43);
            this.lblInfo.TabIndex = 6;
            this.lblInfo.Text = "?";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnAno1
            // 
            this.btnAno1.Location = new System.Drawing.Point(35, 22);
            this.btnAno1.Name = "btnAno1";
            this.btnAno1.Size = new System.Drawing.Size(75, 23);
            this.btnAno1.TabIndex = 5;
            this.btnAno1.Text = "2015";
            this.btnAno1.UseVisualStyleBackColor = true;
            this.btnAno1.Click += new System.EventHandler(this.btnAno_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnAno3);
            this.groupBox2.Controls.Add(this.btnAno2);
            this.groupBox2.Controls.Add(this.btnAno1);
            this.groupBox2.Location = new System.Drawing.Point(12, 177);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(304, 61);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Usar valores pré-definidos";
            // 
            // btnAno3
            // 
            this.btnAno3.Location = new System.Drawing.Point(197, 21);
            this.btnAno3.Name = "btnAno3";
            this.btnAno3.Size = new System.Drawing.Size(75, 23);
            this.btnAno3.TabIndex = 8;
            this.btnAno3.Text = "2017";
            this.btnAno3.UseVisualStyleBackColor = true;
            this.btnAno3.Click += new System.EventHandler(this.btnAno_Click);
            // 
            // btnAno2
            // 
            this.btnAno2.Location = new System.Drawing.Point(116, 22);
            this.btnAno2.Name = "btnAno2";
            this.btnAno2.Size = new System.Drawing.Size(75, 23);
            this.btnAno2.TabIndex = 6;
            this.btnAno2.Text = "2016";
            this.btnAno2.UseVisualStyleBackColor = true;
            this.btnAno2.Click += new System.EventHandler(this.btnAno_Click);
            // 
            // chkInicio
            // 
            this.chkInicio.AutoSize = true;
            this.chkInicio.Checked = true;
            this.chkInicio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkInicio.Location = new System.Drawing.Point(9, 29);
            this.chkInicio.Name = "chkInicio";
            this.chkInicio.Size = new System.Drawing.Size(56, 17);
            this.chkInicio.TabIndex = 7;
            this.chkInicio.Text = "Início:";
            this.chkInicio.UseVisualStyleBackColor = true;
            this.chkInicio.CheckedChanged += new System.EventHandler(this.dp_ValueChanged);
            // 
            // chkFim
            // 
            this.chkFim.AutoSize = true;
            this.chkFim.Checked = true;
            this.chkFim.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFim.Location = new System.Drawing.Point(9, 57);
            this.chkFim.Name = "chkFim";
            this.chkFim.Size = new System.Drawing.Size(45, 17);
            this.chkFim.TabIndex = 8;
            this.chkFim.Text = "Fim:";
            this.chkFim.UseVisualStyleBackColor = true;
            this.chkFim.CheckedChanged += new System.EventHandler(this.dp_ValueChanged);
            // 
            // frmHorarioVerao
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(323, 250);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "frmHorarioVerao";
            this.Text = "Configuração do Horário de Verão";
            this.Load += new System.EventHandler(this.frmHorarioVerao_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DateTimePicker dpFim;
        private System.Windows.Forms.DateTimePicker dpInicio;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnAno1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnAno3;
        private System.Windows.Forms.Button btnAno2;
        private System.Windows.Forms.CheckBox chkFim;
        private System.Windows.Forms.CheckBox chkInicio;
    #endregion

    #region "Código do formulário"

        private void frmHorarioVerao_Load(object sender, System.EventArgs e) {
            DataTable dtHVerao = BaseDados.ExecuteDataTable("SELECT * FROM HVERAO");
            if (dtHVerao.Rows.Count == 1) {
                DataRow row = dtHVerao.Rows[0];
                // The assignment inside the condition checks the box only when the column holds a
                // date, so a null column unchecks it and leaves the picker's value alone. Any
                // change to Checked or Value reruns ValidaHorario through dp_ValueChanged.
                if (chkInicio.Checked = (row["inicio"] is DateTime)) {
                    dpInicio.Value = (DateTime)row["inicio"];
                }
                if (chkFim.Checked = (row["fim"] is DateTime)) {
                    dpFim.Value = (DateTime)row["fim"];
                }

                // This call is needed so lblInfo and Gravar match the loaded row even when no
                // event fired. With zero rows or several rows nothing is loaded, and lblInfo keeps
                // its designer text.
                ValidaHorario();
            }
        }

        private void ValidaHorario() {
            lblInfo.Text = "";

            dpInicio.Enabled = chkInicio.Checked;
            // The comparison uses the full DateTime, time of day included, against the current
            // moment. For example, a start date of yesterday adds the first message and disables
            // Gravar.
            if ((dpInicio.Value < DateTime.Now) && chkInicio.Checked) {
                lblInfo.Text += "Início do Horário de Verão já passou\r\n";
            }
            dpFim.Enabled = chkFim.Checked;
            if ((dpFim.Value < DateTime.Now) && chkFim.Checked) {
                lblInfo.Text += "Final do Horário de Verão já passou\r\n";
            }

            // Order is checked only when both dates are in use.
            if ((dpFim.Value < dpInicio.Value) && chkInicio.Checked && chkFim.Checked) {
                lblInfo.Text += "Data Inicial maior do que a Final";
            }

            // Gravar is enabled only when none of the checks above added text.
            btnSave.Enabled = string.IsNullOrEmpty(lblInfo.Text);
        }

        private void btnSave_Click(object sender, System.EventArgs e) {
            try {
                // Each date goes into the SQL as quoted yyyy-MM-dd text, which drops the time of
                // day, or as the literal null when its box is unchecked. For example, a checked
                // start of 18 Oct 2015 gives '2015-10-18'.
                string sInicio = (chkInicio.Checked ? ("'" + dpInicio.Value.ToString("yyyy-MM-dd") + "'") : ("null"));
                string sFim = (chkFim.Checked ? ("'" + dpFim.Value.ToString("yyyy-MM-dd") + "'") : ("null"));
                BaseDados.ExecuteNonQuery(@"UPDATE HVERAO SET inicio=" + sInicio + @", FIM=" + sFim + @" WHERE COD=1");
                // The form closes only after the update succeeds. On failure the exception message
                // is shown and the form stays open with the edits.
                this.Close();
            } catch (System.Exception ex) {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ERRO", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btnAno_Click(object sender, System.EventArgs e) {
            DateTime inicio;
            DateTime fim;
            Button btnAno = ((Button)sender);

            // The clicked button is matched by its Name, so only the three designer buttons are
            // accepted and any other sender throws.
            if (btnAno.Name == this.btnAno1.Name) {
                inicio = new DateTime(2015, 10, 18);
                fim = new DateTime(2016, 2, 21);
            } else if (btnAno.Name == this.btnAno2.Name) {
                inicio = new DateTime(2016, 10, 16);
                fim = new DateTime(2017, 2, 19);
            } else if (btnAno.Name == this.btnAno3.Name) {
                inicio = new DateTime(2017, 10, 15);
                fim = new DateTime(2018, 2, 18);
            } else {
                throw new System.Exception("invalido");
            }

            // The assigned date is also the value compared, so a date already past is shown but
            // left unchecked and disabled. For example, after 21 Feb 2016, btnAno1 leaves both
            // boxes unchecked.
            chkInicio.Checked = ((dpInicio.Value = inicio) > DateTime.Now);
            chkFim.Checked = ((dpFim.Value = fim) > DateTime.Now);
        }

        /// <summary>
        /// This handler is shared by both pickers and both check boxes.
        /// </summary>
        private void dp_ValueChanged(object sender, System.EventArgs e) {
            ValidaHorario();
        }
    #endregion
    }
}
