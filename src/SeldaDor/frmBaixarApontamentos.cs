using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CustControls;

namespace SeldaDor
{
    /// <summary>
    /// "Baixar de equipamentos": the chosen clocks' new records are downloaded into the database
    /// (BriledexUtil.BaixarApontamentos). No file is written here.
    /// </summary>
    public class frmBaixarApontamentos : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private EquipamentoChooser equipamentoChooser1;
        private Button btnSelectAll;
        private Button btnDeselectAll;
        private Button btnBaixar;
        private Button btnClose;
        private Label lblStatus;

        public frmBaixarApontamentos()
        {
            InitializeComponent();
            FillEquipamentos();
        }

        private void FillEquipamentos()
        {
            DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME,MODELNO FROM EQUIPAMENTOS WHERE COMUNICACAO<>'Pen Drive' ORDER BY NOME ASC");
            foreach (DataRow row in dt.Rows)
            {
                // A single device starts out chosen.
                equipamentoChooser1.AddItem(new PropEquipamento(Convert.ToInt32(row["CODIGO"]), row["NOME"].ToString(), Convert.ToInt32(row["MODELNO"]),
                    dt.Rows.Count == 1 ? PropEquipamento.SelectionStatus.Selected : PropEquipamento.SelectionStatus.Unselected, null));
            }
        }

        /// <summary>
        /// Codes of the chosen devices.
        /// </summary>
        private int[] GetSelecionados()
        {
            List<int> cods = new List<int>();
            foreach (PropEquipamento equip in equipamentoChooser1.Items)
            {
                if (equip.Status == PropEquipamento.SelectionStatus.Selected)
                    cods.Add(equip.Codigo);
            }
            return cods.ToArray();
        }

        private void btnBaixar_Click(object sender, EventArgs e)
        {
            int[] cods = GetSelecionados();
            if (cods.Length == 0)
            {
                MessageBox.Show("Selecione pelo menos um equipamento.", "Nenhum equipamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The automatic collection must not use the clocks at the same time.
            ColetaAutoNew coleta = (Program.FormPrincipal != null) ? Program.FormPrincipal.ColetaAuto : null;
            if (coleta != null && coleta.IsEnabled) frmStopColetaAuto.EnsureStopped(this);

            this.Cursor = Cursors.WaitCursor;
            btnBaixar.Enabled = btnClose.Enabled = false;
            try
            {
                int success, error;
                string log;
                if (!BriledexUtil.BaixarApontamentos(new BriledexUtil.StatusCallback(StatusCallback), cods, out success, out error, out log, false))
                {
                    StatusCallback("Houve erros ao baixar os apontamentos.");
                    frmErrorLogReporter frel = new frmErrorLogReporter();
                    frel.Errors = log;
                    frel.ShowDialog(this);
                    frel.Dispose();
                }
                else
                {
                    StatusCallback("Apontamentos baixados.");
                    if (log.Length > 0)
                    {
                        frmSummaryReporter fsm = new frmSummaryReporter();
                        fsm.Log = log;
                        fsm.ShowDialog(this);
                        fsm.Dispose();
                    }
                }
            }
            finally
            {
                btnBaixar.Enabled = btnClose.Enabled = true;
                this.Cursor = Cursors.Default;
                if (coleta != null) coleta.Start();
            }
        }

        private void StatusCallback(string text)
        {
            lblStatus.Text = text;
            Application.DoEvents();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            equipamentoChooser1.SelectAll();
        }

        private void btnDeselectAll_Click(object sender, EventArgs e)
        {
            equipamentoChooser1.DeselectAll();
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
            this.label1 = new Label();
            this.equipamentoChooser1 = new EquipamentoChooser();
            this.btnSelectAll = new Button();
            this.btnDeselectAll = new Button();
            this.btnBaixar = new Button();
            this.btnClose = new Button();
            this.lblStatus = new Label();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Location = new Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(366, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selecione os equipamentos dos quais deseja baixar os novos apontamentos para a base de dados.";
            //
            // equipamentoChooser1
            //
            this.equipamentoChooser1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.equipamentoChooser1.Location = new Point(12, 42);
            this.equipamentoChooser1.Name = "equipamentoChooser1";
            this.equipamentoChooser1.Size = new Size(360, 220);
            this.equipamentoChooser1.TabIndex = 1;
            //
            // btnSelectAll
            //
            this.btnSelectAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnSelectAll.Location = new Point(12, 268);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new Size(100, 23);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.Text = "Marcar todos";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
            //
            // btnDeselectAll
            //
            this.btnDeselectAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnDeselectAll.Location = new Point(118, 268);
            this.btnDeselectAll.Name = "btnDeselectAll";
            this.btnDeselectAll.Size = new Size(100, 23);
            this.btnDeselectAll.TabIndex = 3;
            this.btnDeselectAll.Text = "Desmarcar todos";
            this.btnDeselectAll.UseVisualStyleBackColor = true;
            this.btnDeselectAll.Click += new EventHandler(this.btnDeselectAll_Click);
            //
            // lblStatus
            //
            this.lblStatus.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblStatus.Location = new Point(9, 300);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(200, 23);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            //
            // btnBaixar
            //
            this.btnBaixar.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnBaixar.Location = new Point(216, 300);
            this.btnBaixar.Name = "btnBaixar";
            this.btnBaixar.Size = new Size(75, 23);
            this.btnBaixar.TabIndex = 5;
            this.btnBaixar.Text = "Baixar";
            this.btnBaixar.UseVisualStyleBackColor = true;
            this.btnBaixar.Click += new EventHandler(this.btnBaixar_Click);
            //
            // btnClose
            //
            this.btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(297, 300);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            //
            // frmBaixarApontamentos
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(384, 335);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.equipamentoChooser1);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnDeselectAll);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnBaixar);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 250);
            this.Name = "frmBaixarApontamentos";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Baixar apontamentos dos equipamentos";
            this.ResumeLayout(false);
        }
    }
}
