/*
 * Lists the devices from EQUIPAMENTOS and collects the export options: a device, an optional date
 * period, an optional first NSR and a target file. It then passes them to Equipamento.ExportAfd. A
 * device asked for through SelectDev is kept in m_CodSelecionado and applied whenever the list is
 * filled. This works whether the caller calls SelectDev before or after the form loads. Filters
 * the user leaves unchecked are sent as open bounds, so every record passes them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    /// <summary>
    /// "Exportar período": writes the AFD of one device, from the punches stored in the database,
    /// to a file the user picks. The records can be limited to a period (dates, both days
    /// included) and to a first NSR. The export does not mark the records as exported, so the
    /// regular AFD and TXT downloads are not affected. With integrador (command line /a) the
    /// main window stays hidden, so the form shows in the task bar.
    /// </summary>
    public class frmExportAfd : Form
    {
        private IContainer components;
        private Label label1;
        private ComboBox cmbEquip;
        private CheckBox chkPeriodo;
        private DateTimePicker dtpInicio;
        private Label label2;
        private DateTimePicker dtpFim;
        private CheckBox chkNsr;
        private NumericUpDown numNsr;
        private Label label3;
        private TextBox txtArquivo;
        private Button btnArquivo;
        private Button btnExportar;
        private Button btnFechar;

        private bool m_Integrador;
        /// <summary>
        /// Device code still to be selected. -1 matches no device, so the first item stays
        /// selected.
        /// </summary>
        private int m_CodSelecionado = -1;

        public frmExportAfd(bool integrador)
        {
            m_Integrador = integrador;
            InitializeComponent();
            if (m_Integrador)
            {
                this.ShowInTaskbar = true;
                this.StartPosition = FormStartPosition.CenterScreen;
            }
        }

        /// <summary>
        /// Preselects the device with this EQUIPAMENTOS.CODIGO (the tile's Tag).
        /// </summary>
        public void SelectDev(int codEquipamento)
        {
            // Before Load the combo is empty, so the code is only stored. frmExportAfd_Load
            // applies it once the items exist.
            m_CodSelecionado = codEquipamento;
            if (cmbEquip.Items.Count > 0) SelecionarEquip();
        }

        /// <summary>
        /// Combo item that keeps the device code next to the name it shows.
        /// </summary>
        private class ItemEquip
        {
            public int Codigo;
            public string Nome;
            public override string ToString() { return Nome; }
        }

        private void SelecionarEquip()
        {
            // If no item has the requested code, the current selection is left as it is.
            foreach (ItemEquip item in cmbEquip.Items)
                if (item.Codigo == m_CodSelecionado)
                {
                    cmbEquip.SelectedItem = item;
                    return;
                }
        }

        private void frmExportAfd_Load(object sender, EventArgs e)
        {
            DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME FROM EQUIPAMENTOS ORDER BY NOME ASC");
            foreach (DataRow row in dt.Rows)
                cmbEquip.Items.Add(new ItemEquip() { Codigo = Convert.ToInt32(row["CODIGO"]), Nome = row["NOME"].ToString().Trim() });
            // The first device is selected first, then replaced by the requested one if it is
            // found.
            if (cmbEquip.Items.Count > 0) cmbEquip.SelectedIndex = 0;
            SelecionarEquip();

            // Defaults to the last month, as the advanced export.
            dtpFim.Value = DateTime.Today;
            dtpInicio.Value = DateTime.Today.AddMonths(-1);
            // The checkboxes got their starting state in InitializeComponent before their handlers
            // were attached. The handlers are therefore called here to enable or disable the date
            // and NSR fields to match.
            chkPeriodo_CheckedChanged(null, null);
            chkNsr_CheckedChanged(null, null);
        }

        private void chkPeriodo_CheckedChanged(object sender, EventArgs e)
        {
            dtpInicio.Enabled = dtpFim.Enabled = chkPeriodo.Checked;
        }

        private void chkNsr_CheckedChanged(object sender, EventArgs e)
        {
            numNsr.Enabled = chkNsr.Checked;
        }

        private void btnArquivo_Click(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.DefaultExt = "txt";
            sf.Filter = "Arquivos AFD (*.txt)|*.txt";
            sf.FileName = this.txtArquivo.Text;
            // The configured default AFD folder is used only while no file has been chosen.
            // Otherwise the dialog opens at the current file name.
            if (this.txtArquivo.Text.Length == 0)
            {
                string pasta = "";
                if (CidConfig.Global.TryGetString("apontamentos.padrao_afd.pasta", ref pasta) && pasta.Length > 0)
                    sf.InitialDirectory = pasta;
            }
            if (sf.ShowDialog() == DialogResult.OK)
            {
                this.txtArquivo.Text = sf.FileName;
            }
            sf.Dispose();
        }

        private void btnExportar_Click(object sender, EventArgs e)
        {
            ItemEquip item = cmbEquip.SelectedItem as ItemEquip;
            if (item == null)
            {
                MessageBox.Show("Por favor, selecione um equipamento.", "Exportar AFD", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (txtArquivo.Text.Length == 0)
            {
                MessageBox.Show("Por favor, defina o arquivo de destino.", "Exportar AFD", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Only dates are compared, so the same day as start and end is accepted.
            if (chkPeriodo.Checked && dtpInicio.Value.Date > dtpFim.Value.Date)
            {
                MessageBox.Show("A data inicial é posterior à data final.", "Exportar AFD", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            Equipamento eqp = Equipamento.GetByCod(item.Codigo);
            // -1 means no NSR filter. numNsr is limited to 1..999999999, so a chosen value always
            // fits an int and is never -1.
            int nsr = chkNsr.Checked ? (int)numNsr.Value : -1;
            DateTime inicio = chkPeriodo.Checked ? dtpInicio.Value.Date : DateTime.MinValue;
            // The end is passed as midnight of the next day so that punches at any hour of the
            // last day are included. For example, an end date of 10 Mar gives 11 Mar 00:00.
            // Without a period the bounds are DateTime.MinValue and DateTime.MaxValue.
            DateTime fim = chkPeriodo.Checked ? dtpFim.Value.Date.AddDays(1) : DateTime.MaxValue;

            this.Cursor = Cursors.WaitCursor;
            // If the device is no longer found, ExportAfd is not called and the error message is
            // shown.
            bool ok = eqp != null && eqp.ExportAfd(txtArquivo.Text, nsr, inicio, fim);
            this.Cursor = Cursors.Default;

            if (ok)
                MessageBox.Show("AFD exportado para o arquivo " + txtArquivo.Text + ".", "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
                MessageBox.Show("Não foi possível exportar o AFD do equipamento '" + item.Nome + "'.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// The period filter starts checked and the NSR filter unchecked. Fechar has no Click
        /// handler: its DialogResult of Cancel closes the form, and Esc does the same.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.label1 = new Label();
            this.cmbEquip = new ComboBox();
            this.chkPeriodo = new CheckBox();
            this.dtpInicio = new DateTimePicker();
            this.label2 = new Label();
            this.dtpFim = new DateTimePicker();
            this.chkNsr = new CheckBox();
            this.numNsr = new NumericUpDown();
            this.label3 = new Label();
            this.txtArquivo = new TextBox();
            this.btnArquivo = new Button();
            this.btnExportar = new Button();
            this.btnFechar = new Button();
            ((ISupportInitialize)(this.numNsr)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(73, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Equipamento:";
            // 
            // cmbEquip
            // 
            this.cmbEquip.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbEquip.Location = new Point(109, 13);
            this.cmbEquip.Name = "cmbEquip";
            this.cmbEquip.Size = new Size(307, 21);
            this.cmbEquip.TabIndex = 1;
            // 
            // chkPeriodo
            // 
            this.chkPeriodo.AutoSize = true;
            this.chkPeriodo.Checked = true;
            this.chkPeriodo.CheckState = CheckState.Checked;
            this.chkPeriodo.Location = new Point(12, 48);
            this.chkPeriodo.Name = "chkPeriodo";
            this.chkPeriodo.Size = new Size(64, 17);
            this.chkPeriodo.TabIndex = 2;
            this.chkPeriodo.Text = "Período:";
            this.chkPeriodo.UseVisualStyleBackColor = true;
            this.chkPeriodo.CheckedChanged += new EventHandler(this.chkPeriodo_CheckedChanged);
            // 
            // dtpInicio
            // 
            this.dtpInicio.Format = DateTimePickerFormat.Short;
            this.dtpInicio.Location = new Point(109, 46);
            this.dtpInicio.Name = "dtpInicio";
            this.dtpInicio.Size = new Size(130, 20);
            this.dtpInicio.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(250, 50);
            this.label2.Name = "label2";
            this.label2.Size = new Size(22, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "até";
            // 
            // dtpFim
            // 
            this.dtpFim.Format = DateTimePickerFormat.Short;
            this.dtpFim.Location = new Point(286, 46);
            this.dtpFim.Name = "dtpFim";
            this.dtpFim.Size = new Size(130, 20);
            this.dtpFim.TabIndex = 5;
            // 
            // chkNsr
            // 
            this.chkNsr.AutoSize = true;
            this.chkNsr.Location = new Point(12, 80);
            this.chkNsr.Name = "chkNsr";
            this.chkNsr.Size = new Size(85, 17);
            this.chkNsr.TabIndex = 6;
            this.chkNsr.Text = "A partir do NSR:";
            this.chkNsr.UseVisualStyleBackColor = true;
            this.chkNsr.CheckedChanged += new EventHandler(this.chkNsr_CheckedChanged);
            // 
            // numNsr
            // 
            this.numNsr.Location = new Point(109, 78);
            this.numNsr.Maximum = new decimal(new int[] { 999999999, 0, 0, 0 });
            this.numNsr.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numNsr.Name = "numNsr";
            this.numNsr.Size = new Size(130, 20);
            this.numNsr.TabIndex = 7;
            this.numNsr.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 115);
            this.label3.Name = "label3";
            this.label3.Size = new Size(46, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Arquivo:";
            // 
            // txtArquivo
            // 
            this.txtArquivo.Location = new Point(109, 112);
            this.txtArquivo.Name = "txtArquivo";
            this.txtArquivo.Size = new Size(180, 20);
            this.txtArquivo.TabIndex = 9;
            // 
            // btnArquivo
            // 
            this.btnArquivo.Location = new Point(295, 111);
            this.btnArquivo.Name = "btnArquivo";
            this.btnArquivo.Size = new Size(121, 22);
            this.btnArquivo.TabIndex = 10;
            this.btnArquivo.Text = "Alterar destino...";
            this.btnArquivo.UseVisualStyleBackColor = true;
            this.btnArquivo.Click += new EventHandler(this.btnArquivo_Click);
            // 
            // btnExportar
            // 
            this.btnExportar.Location = new Point(260, 150);
            this.btnExportar.Name = "btnExportar";
            this.btnExportar.Size = new Size(75, 23);
            this.btnExportar.TabIndex = 11;
            this.btnExportar.Text = "Exportar";
            this.btnExportar.UseVisualStyleBackColor = true;
            this.btnExportar.Click += new EventHandler(this.btnExportar_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.DialogResult = DialogResult.Cancel;
            this.btnFechar.Location = new Point(341, 150);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new Size(75, 23);
            this.btnFechar.TabIndex = 12;
            this.btnFechar.Text = "Fechar";
            this.btnFechar.UseVisualStyleBackColor = true;
            // 
            // frmExportAfd
            // 
            this.AcceptButton = this.btnExportar;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new Size(428, 185);
            this.Controls.Add(this.btnFechar);
            this.Controls.Add(this.btnExportar);
            this.Controls.Add(this.btnArquivo);
            this.Controls.Add(this.txtArquivo);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numNsr);
            this.Controls.Add(this.chkNsr);
            this.Controls.Add(this.dtpFim);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dtpInicio);
            this.Controls.Add(this.chkPeriodo);
            this.Controls.Add(this.cmbEquip);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportAfd";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Exportar AFD";
            this.Load += new EventHandler(this.frmExportAfd_Load);
            ((ISupportInitialize)(this.numNsr)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
