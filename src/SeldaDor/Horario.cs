/*
 * Sets the clock of the chosen devices to this computer's time and, when enabled, sends stored
 * daylight-saving dates. Loading fills a checklist from EQUIPAMENTOS, pre-checking the only item
 * when there is exactly one. It also reads the single HVERAO row to label and enable the
 * daylight-saving check box. The button handler walks the checked items in list order, connects to
 * each, and writes the current local date and time, then the daylight-saving range. Each item
 * whose connection succeeded is unchecked, so a later run repeats only the rest, and each failed
 * connection asks Abort, Retry or Ignore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GerenciadorOrientado.Business;

namespace SeldaDor
{
    public class Horario : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckedListBox List;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel status;
        /// <summary>
        /// Checked means "also send the daylight-saving range"; Horario_Load sets its label, check
        /// state and enabled state from HVERAO.
        /// </summary>
        private CheckBox chkVerao;

        public Horario()
        {
            InitializeComponent();
        }

        private void Horario_Load(object sender, EventArgs e)
        {
            status.Text = "";
            DataTable dt = BaseDados.ExecuteDataTable("SELECT * from EQUIPAMENTOS");

            List.BeginUpdate();
            List.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                // The second argument is the initial check state, true only when the table has
                // exactly one row.
                List.Items.Add(dr["NOME"].ToString(),dt.Rows.Count == 1);
            }
            List.EndUpdate();
            button1.Enabled = (List.CheckedIndices.Count > 0);

            DataTable dtVerao = BaseDados.ExecuteDataTable("SELECT * FROM HVERAO");
            // If HVERAO has no row or more than one, the check box keeps its designer state:
            // unchecked, enabled and with the default text.
            if (dtVerao.Rows.Count == 1)
            {
                DateTime horarioVeraoInicio = DateTime.MinValue;
                DateTime horarioVeraoFim = DateTime.MinValue;

                // First, set values from the config
                DataRow dr = dtVerao.Rows[0];

                // Accepting future dates only. We assume that if the date is in the past, user has changed his mind and does not want more this change_
                if (dr["inicio"] is DateTime && (DateTime) dr["inicio"] > DateTime.Now)
                    horarioVeraoInicio = (DateTime) dr["inicio"];

                // DateTime.MinValue marks a date that is missing, is not a DateTime, or is not
                // later than now.
                if (dr["fim"] is DateTime && (DateTime) dr["fim"] > DateTime.Now)
                    horarioVeraoFim = (DateTime) dr["fim"];

                // Checked and labelled with whichever future dates exist; when neither exists the
                // box stays unchecked and is disabled.
                if (horarioVeraoInicio > DateTime.MinValue || horarioVeraoFim > DateTime.MinValue)
                {
                    chkVerao.Checked = true;
                    if (horarioVeraoInicio > DateTime.MinValue && horarioVeraoFim > DateTime.MinValue)
                        chkVerao.Text = String.Format("Definir horário de verão para\r\n{0:dd/MM/yy} a {1:dd/MM/yy}", horarioVeraoInicio, horarioVeraoFim);
                    else if (horarioVeraoInicio > DateTime.MinValue)
                        chkVerao.Text = String.Format("Definir início de horário\r\nde verão para {0:dd/MM/yyyy}", horarioVeraoInicio);
                    else if (horarioVeraoFim > DateTime.MinValue)
                        chkVerao.Text = String.Format("Definir termino do horário\r\nde verão para {0:dd/MM/yyyy}", horarioVeraoFim);
                }
                else
                {
                    // date in the past: not worth
                    chkVerao.Text = String.Format("Não há valores de horário\r\nde verão válidos");
                    chkVerao.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The synchronisation is logged once per click, before any device is contacted, whether or
        /// not any device succeeds.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ActionLog.LogTimeSync(Principal.Manager.Username);
            int i;
            DataRow dadosEquip;
            DataTable eqpto = BaseDados.ExecuteDataTable("SELECT * from EQUIPAMENTOS");
			// Keying the table on NOME lets each checked list entry be found by its displayed
			// text; setting the key requires the names to be unique in the table.
			eqpto.PrimaryKey = new DataColumn[] { eqpto.Columns["NOME"] };

			// Se opção de horário de verão checada, recuperar a informação salva
			// Datas no passado: não trataremos como válidas
			DateTime horarioVeraoInicio = DateTime.MinValue;
            DateTime horarioVeraoFim = DateTime.MinValue;
            // The dates are read again at click time with the same future-only rule; with no
            // usable row both stay MinValue and no daylight-saving data is sent.
            if (chkVerao.Checked)
            {
                DataTable dtVerao = BaseDados.ExecuteDataTable("SELECT * FROM HVERAO");
                if (dtVerao.Rows.Count == 1)
                {
                    // First, set values from the config
                    DataRow dr = dtVerao.Rows[0];

                    // Accepting future dates only. We assume that if the date is in the past, user has changed his mind and does not want more this change_
                    if (dr["inicio"] is DateTime && (DateTime) dr["inicio"] > DateTime.Now)
                        horarioVeraoInicio = (DateTime) dr["inicio"];

                    if (dr["fim"] is DateTime && (DateTime) dr["fim"] > DateTime.Now)
                        horarioVeraoFim = (DateTime) dr["fim"];
                }
            }

			bool abortado = false;
			// The list and the button stay off while the run pumps messages, so no second run
			// starts on the same devices.
			groupBox1.Enabled = button1.Enabled = false;
			// Visits every index and skips unchecked ones; i is read after the loop to tell a full
			// pass from an abort.
			for (i = 0; i < List.Items.Count; i++)
            {
                if (List.CheckedIndices.Contains(i))
                {
                    // DoEvents repaints the status label between the blocking device calls.
                    status.Text = "Conectando com: " + List.Items[i].ToString();
                    Application.DoEvents();

					dadosEquip = eqpto.Rows.Find(List.Items[i].ToString());

					// Each pass of this loop is one connection attempt; only Retry repeats it,
					// with a new RepCid.
					while (true)
                    {
                        Briledex.RepCid conexao  = new Briledex.RepCid();

						string strIp ="";
						BriledexUtil.GetIpFromName(dadosEquip["IP"].ToString(), out strIp);
						Briledex.RepCid.ErrosRep res = Briledex.RepCid.ErrosRep.ErroConexao;
						bool isIdClassVerao = false;

						// If strIp comes back empty, no connection is tried and res keeps
						// ErroConexao, so the generic failure prompt is shown.
						if (strIp.Length > 0)
                        {
							int modelo = Convert.ToInt32(dadosEquip["MODELNO"]);
							int porta = Convert.ToInt32(dadosEquip["PORTA_TCP"]);
							// Codes 25 to 28 take port, login and password from the row, with a
							// fixed fallback when LOGIN or SENHA is empty.
							if (modelo == 25 || modelo == 26 || modelo == 27 || modelo == 28)
                            {
								conexao.iDClassPort = porta;
								conexao.iDClassLogin = dadosEquip["LOGIN"].ToString() == "" ? "admin" : dadosEquip["LOGIN"].ToString();
								conexao.iDClassPassword = dadosEquip["SENHA"].ToString() == "" ? "admin" : dadosEquip["SENHA"].ToString();
								isIdClassVerao = (modelo == Equipamento.EquipModels.IdClassFacialLite || modelo == Equipamento.EquipModels.IdClassFacial);
							}
							res = conexao.Conectar(strIp, porta, Convert.ToUInt32(dadosEquip["CHAVECOM"]));
                        }

                        if (res == Briledex.RepCid.ErrosRep.Ok)
                        {
                            // The status is recorded before the clock write, so it reflects the
                            // connection rather than the write.
                            StatusEquipamentos.SetStatus(Convert.ToInt32(dadosEquip["CODIGO"]), StatusEquipamentos.Status.Ok); 
                            
                            status.Text = "Atualizando...";
                            Application.DoEvents();
                            
                            DateTime dt = DateTime.Now;
							bool ret;
							bool ok;
							// The two facial models get the call that also carries the UTC offset.
							// TimeSpan.Hours drops the minutes, so an offset of -3:00 sends -3 and
							// +5:30 sends 5.
							if (isIdClassVerao)
							{
								ret = conexao.GravarDataHora671(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second,
									TimeZoneInfo.Local.GetUtcOffset(dt).Hours, // UTC offset in hours
									out ok);
							}
							else
							{
								ret = conexao.GravarDataHora(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, out ok);
							}
							// A failed write is reported, but the item is still disconnected and
							// unchecked below.
							if (!ret || !ok) {
								MessageBox.Show("Erro tentando atualizar o relógio, por favor, tente novamente", "Erro",
                                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            else if (horarioVeraoInicio > DateTime.MinValue || horarioVeraoFim > DateTime.MinValue)
                            {
								// A missing side is sent as year 1, month 1, day 1, taken from
								// DateTime.MinValue.
								if (!conexao.GravarConfigHVerao(horarioVeraoInicio.Year, horarioVeraoInicio.Month, horarioVeraoInicio.Day,
									horarioVeraoFim.Year, horarioVeraoFim.Month, horarioVeraoFim.Day, out ok) || !ok)
								{
									MessageBox.Show("Erro tentando atualizar o horário de verão do relógio, por favor, tente novamente", "Erro",
										MessageBoxButtons.OK, MessageBoxIcon.Stop);
								}
							}

                            status.Text = "Desconectando";
                            Application.DoEvents();
                            conexao.Desconectar();
                            // Unchecking raises List_ItemCheck; because groupBox1 is disabled,
                            // button1 stays off.
                            List.SetItemChecked(i, false);
                            break;
                        }
                        else
                        {
                            DialogResult result;
                            StatusEquipamentos.SetStatus(Convert.ToInt32(dadosEquip["CODIGO"]), StatusEquipamentos.Status.Error);

							status.Text = "Erro";
							if (res == Briledex.RepCid.ErrosRep.EquipamentoOcupado)
                            {
                                result = MessageBox.Show("Erro na conexão com " + List.Items[i].ToString()
                                                         + ". O equipamento não está ocioso.",
                                                         "Erro",
                                                         MessageBoxButtons.AbortRetryIgnore,
                                                         MessageBoxIcon.Stop);
                            }
                            else if (res == Briledex.RepCid.ErrosRep.ComSenha)
                            {
                                result = MessageBox.Show("Falha na autenticação com " + List.Items[i].ToString() +
                                                         ". Verifique a chave de comunicação.", "Erro",
                                                         MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                            }
                            else
                            {
                                result =
                                    MessageBox.Show("Falha na conexão com " + List.Items[i].ToString() +
                                                    ", verifique os parâmetros e tente novamente.",
                                                    "Erro",
                                                    MessageBoxButtons.AbortRetryIgnore,
                                                    MessageBoxIcon.Stop);
                            }

                            // Abort stops all remaining devices. Any result other than Retry
                            // leaves this item checked and moves to the next one.
                            if (result == DialogResult.Abort)
                            {
                                status.Text = "Erro";
                                Application.DoEvents();
                                abortado = true;
                                break;
                            }
                            else if (result != DialogResult.Retry)
                            {
                                break;
                            }
                            status.Text = "Conectando com: " + List.Items[i].ToString();
                            Application.DoEvents();
                        }
                    } // while(true)

                    if (abortado)
                        break;
                }
            }
            // i equals Items.Count only when the for loop ran to its end, that is, with no Abort.
            if (i == List.Items.Count)
            {
                status.Text = "OK";
            }
            groupBox1.Enabled = true;
            // Items that failed or were ignored are still checked, so the button stays available
            // for another attempt.
            button1.Enabled = (List.CheckedIndices.Count > 0);
        }
        /// <summary>
        /// Recomputes the button state from the checked count whenever the selection changes.
        /// </summary>
        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (List.CheckedIndices.Count > 0)
                button1.Enabled = true;
            else 
                button1.Enabled = false;
        }

        /// <summary>
        /// A check changed by the keyboard or by a click on the selected item changes no selection.
        /// ItemCheck comes before the change, so this item is counted with its new state; during a
        /// run (groupBox1 off) the button stays off.
        /// </summary>
        private void List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Worked example: with 2 items checked, unchecking one gives 2 + 0 - 1 = 1 and the
            // button stays enabled; unchecking the last one gives 1 + 0 - 1 = 0.
            int n = List.CheckedIndices.Count + (e.NewValue == CheckState.Checked ? 1 : 0) - (e.CurrentValue == CheckState.Checked ? 1 : 0);
            button1.Enabled = groupBox1.Enabled && n > 0;
        }

        protected override void Dispose(bool disposing) 
        {
            // Components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Wires Load, List's SelectedIndexChanged and ItemCheck, and button1's Click to the
        /// handlers above. CheckOnClick lets one click toggle a box, and button1 starts disabled
        /// until an item is checked.
        /// </summary>
        private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Horario));
			this.List = new CheckedListBox();
			this.groupBox1 = new GroupBox();
			this.button1 = new Button();
			this.statusStrip1 = new StatusStrip();
			this.status = new ToolStripStatusLabel();
			this.chkVerao = new CheckBox();
			this.groupBox1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// List
			// 
			this.List.Anchor = (((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right));
			this.List.CheckOnClick = true;
			this.List.FormattingEnabled = true;
			this.List.Location = new System.Drawing.Point(13, 19);
			this.List.Name = "List";
			this.List.ScrollAlwaysVisible = true;
			this.List.Size = new System.Drawing.Size(165, 169);
			this.List.Sorted = true;
			this.List.TabIndex = 0;
			this.List.SelectedIndexChanged += new System.EventHandler(this.List_SelectedIndexChanged);
			this.List.ItemCheck += new ItemCheckEventHandler(this.List_ItemCheck);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = (((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right));
			this.groupBox1.Controls.Add(this.List);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(191, 194);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Escolher Equipamentos";
			// 
			// button1
			// 
			this.button1.Anchor = ((AnchorStyles.Left | AnchorStyles.Right));
			this.button1.Enabled = false;
			this.button1.Location = new System.Drawing.Point(25, 215);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(165, 31);
			this.button1.TabIndex = 2;
			this.button1.Text = "Sincronizar Data e Hora";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.status});
			this.statusStrip1.Location = new System.Drawing.Point(0, 306);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(215, 22);
			this.statusStrip1.SizingGrip = false;
			this.statusStrip1.TabIndex = 3;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// status
			// 
			this.status.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(43, 17);
			this.status.Text = "status";
			// 
			// chkVerao
			// 
			this.chkVerao.Anchor = ((AnchorStyles.Left | AnchorStyles.Right));
			this.chkVerao.AutoSize = true;
			this.chkVerao.Location = new System.Drawing.Point(25, 253);
			this.chkVerao.Name = "chkVerao";
			this.chkVerao.Size = new System.Drawing.Size(139, 17);
			this.chkVerao.TabIndex = 4;
			this.chkVerao.Text = "Definir Horário de Verão";
			this.chkVerao.UseVisualStyleBackColor = true;
			// 
			// Horario
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(215, 328);
			this.Controls.Add(this.chkVerao);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Horario";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Horario";
			this.Load += new EventHandler(this.Horario_Load);
			this.groupBox1.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
