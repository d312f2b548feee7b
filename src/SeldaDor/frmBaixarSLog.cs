/*
 * Lists the terminals with MODELNO below 22 in a checked list. For each ticked one, it connects
 * through Principal.cid, inserts every system log record into SLOG and, in the clearing mode
 * chosen at construction, clears the log on the terminal. The load handler fills the list and a
 * parallel array of codes in the same row order. The download button walks the ticked indices,
 * calls BaixarSLog for each terminal and records the outcome in StatusEquipamentos and ActionLog.
 * Everything runs on the UI thread, and Application.DoEvents keeps the status label repainted.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;

using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    /// <summary>
    /// Downloads the system logs of the older terminals (models below 22, through Principal.cid)
    /// into SLOG, and clears them on each terminal when asked to.
    /// </summary>
    public class frmBaixarSLog : Form
    {
        /// <summary>
        /// Fixed at construction; it decides both the window title and whether ClearSLog runs after
        /// each download.
        /// </summary>
        private bool m_ExcluirAposBaixar;
        /// <summary>
        /// Terminal codes indexed like List.Items, so the index of a ticked item gives the CODIGO
        /// of the same query row; rebuilt on every load to stay in step with the list.
        /// </summary>
        private int[] m_CodigosEquips;

        public frmBaixarSLog(bool excluirAposBaixar)
        {
            m_ExcluirAposBaixar = excluirAposBaixar;
            InitializeComponent();
        }

        private void frmBaixarSLog_Load(object sender, EventArgs e)
        {
            status.Text = "";
            if (m_ExcluirAposBaixar)
            {
                Text = "Baixar e excluir logs de sistema";
            }

            DataTable t = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME FROM EQUIPAMENTOS WHERE MODELNO < 22 ORDER BY NOME");
            m_CodigosEquips = new int[t.Rows.Count];
            List.BeginUpdate();
            List.Items.Clear();
            for (int i = 0; i < t.Rows.Count; i++)
            {
                m_CodigosEquips[i] = Convert.ToInt32(t.Rows[i]["CODIGO"]);
                // An item starts ticked only when exactly one terminal is listed, so a lone
                // terminal can be downloaded without ticking it first.
                List.Items.Add(t.Rows[i]["NOME"].ToString(), t.Rows.Count == 1);
            }
            List.EndUpdate();
        }

        private void btnBaixar_Click(object sender, EventArgs e)
        {
            if (List.CheckedItems.Count == 0)
            {
                MessageBox.Show("Selecione ao menos um equipamento antes de continuar", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The indices are copied first because a successful download unticks its item below,
            // which changes CheckedIndices while it would still be enumerated.
            foreach (int i in new System.Collections.ArrayList(List.CheckedIndices))
            {
                int cod = m_CodigosEquips[i];
                string nome = List.Items[i].ToString();

                if (!Principal.Manager.AllowConnectToDev(cod))
                {
                    MessageBox.Show(string.Format("Não é possível conectar com o equipamento {0}.", nome), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                status.Text = nome + ": Conectando...";
                Application.DoEvents();

                // The full row is read again here; a terminal deleted since the list was filled is
                // skipped without any message.
                DataTable eq = BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS WHERE CODIGO=?", new FbParameter[] { new FbParameter("@CODIGO", cod) });
                if (eq.Rows.Count == 0)
                {
                    continue;
                }

                int n = BaixarSLog(eq.Rows[0]);
                if (n < 0)
                {
                    StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.Error);
                    status.Text = nome + ": Erro";
                    // OK goes on to the next ticked terminal; Cancel stops the whole run and
                    // leaves the remaining ones ticked.
                    if (MessageBox.Show("Erro baixando o log de sistema de " + nome, "Erro", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        return;
                    }
                    continue;
                }

                StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.Ok);
                ActionLog.LogSLogBaixado(Principal.Manager.Username, nome, m_ExcluirAposBaixar);
                // Unticking marks success, so pressing the button again retries only the terminals
                // that failed or were skipped.
                List.SetItemChecked(i, false);
                // {2} fills both plural endings: n = 1 gives "1 registro baixado.", n = 3 gives "3
                // registros baixados.".
                status.Text = string.Format("{0}: {1} registro{2} baixado{2}.", nome, n, (n != 1) ? "s" : "");
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Connects to the terminal of an EQUIPAMENTOS row, copies its system log into SLOG and,
        /// when asked to, clears it on the terminal. Returns the number of records, or -1 when the
        /// terminal cannot be reached or read.
        /// </summary>
        private int BaixarSLog(DataRow eqInfo)
        {
            bool ok;
            int dwMachine = Convert.ToInt32(eqInfo["EQUIP_RS485"]);

            // The communication password has to be set before either Connect call.
            Principal.cid.SetCommPassword(Convert.ToInt32(eqInfo["CHAVECOM"].ToString()));
            try
            {
                // Only the texts Serial and RS485 choose the serial link; any other COMUNICACAO
                // value is treated as a network terminal.
                if (eqInfo["COMUNICACAO"].ToString() == "Serial" || eqInfo["COMUNICACAO"].ToString() == "RS485")
                {
                    ok = Principal.cid.Connect_Com(Convert.ToInt32(eqInfo["PORTACOM"].ToString()), dwMachine,
                                                   Convert.ToInt32(eqInfo["BAUDRATE"].ToString()));
                }
                else
                {
                    // The IP column may hold a host name; it is resolved and the first address
                    // returned is used, and a failed lookup throws and is caught below as a failed
                    // connection.
                    ok = Principal.cid.Connect_Net(Dns.GetHostAddresses(eqInfo["IP"].ToString())[0].ToString(),
                                                   Convert.ToInt32(eqInfo["PORTA_TCP"]));
                }
            }
            catch
            {
                ok = false;
            }

            // On this path Disconnect is not called, since the finally block below has not been
            // entered yet.
            if (!ok)
            {
                return -1;
            }

            int n = 0;
            try
            {
                status.Text = eqInfo["NOME"] + ": Baixando...";
                Application.DoEvents();

                // Reading the log into the device object must succeed before GetSuperLogData can
                // hand out its records one by one.
                if (!Principal.cid.ReadSuperLogData(dwMachine))
                {
                    return -1;
                }

                int tMachine, sEnroll, sMachine, gEnroll, gMachine, op, backNum;
                DateTime data;
                // Each call yields one record until it returns false; every record becomes its own
                // SLOG insert, tagged with this terminal's CODIGO.
                while (Principal.cid.GetSuperLogData(dwMachine, out tMachine, out sEnroll, out sMachine, out gEnroll, out gMachine, out op, out backNum, out data))
                {
                    BaseDados.ExecuteNonQuery("INSERT INTO SLOG (EQUIPAMENTO,TMACH,SENROLL,SMACH,GENROLL,GMACH,OP,BACKNUM,DATA) VALUES (?,?,?,?,?,?,?,?,?)",
                        new FbParameter[] {
                            new FbParameter("@EQUIPAMENTO", Convert.ToInt32(eqInfo["CODIGO"])),
                            new FbParameter("@TMACH", tMachine),
                            new FbParameter("@SENROLL", sEnroll),
                            new FbParameter("@SMACH", sMachine),
                            new FbParameter("@GENROLL", gEnroll),
                            new FbParameter("@GMACH", gMachine),
                            new FbParameter("@OP", op),
                            new FbParameter("@BACKNUM", backNum),
                            new FbParameter("@DATA", data) });
                    n++;
                }

                // Clearing runs only after every record has been inserted, and a failed clear
                // still turns the whole result into -1.
                if (m_ExcluirAposBaixar && !Principal.cid.ClearSLog(dwMachine))
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                BaseDados.gravaLog("Erro baixando log de sistema: " + ex.Message);
                return -1;
            }
            finally
            {
                // Runs on every exit from the try, including the early -1 returns, so the shared
                // Principal.cid connection is released before the next terminal.
                Principal.cid.Disconnect();
            }

            return n;
        }

        private void btnFechar_Click(object sender, EventArgs e)
        {
            Close();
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
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.status = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.List = new System.Windows.Forms.CheckedListBox();
            this.btnBaixar = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.status});
            this.statusStrip1.Location = new System.Drawing.Point(0, 313);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(218, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 3;
            // 
            // status
            // 
            this.status.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(43, 17);
            this.status.Text = "status";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.List);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(194, 216);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Escolher Equipamentos";
            // 
            // List
            // 
            this.List.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.List.CheckOnClick = true;
            this.List.FormattingEnabled = true;
            this.List.Location = new System.Drawing.Point(6, 19);
            this.List.Name = "List";
            this.List.ScrollAlwaysVisible = true;
            this.List.Size = new System.Drawing.Size(182, 184);
            this.List.TabIndex = 0;
            // 
            // btnBaixar
            // 
            this.btnBaixar.Location = new System.Drawing.Point(12, 234);
            this.btnBaixar.Name = "btnBaixar";
            this.btnBaixar.Size = new System.Drawing.Size(194, 41);
            this.btnBaixar.TabIndex = 1;
            this.btnBaixar.Text = "Baixar dos equipamentos selecionados";
            this.btnBaixar.UseVisualStyleBackColor = true;
            this.btnBaixar.Click += new System.EventHandler(this.btnBaixar_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFechar.Location = new System.Drawing.Point(131, 281);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(75, 23);
            this.btnFechar.TabIndex = 2;
            this.btnFechar.Text = "Fechar";
            this.btnFechar.UseVisualStyleBackColor = true;
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // frmBaixarSLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(218, 335);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnBaixar);
            this.Controls.Add(this.btnFechar);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBaixarSLog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Baixar logs de sistema";
            this.Load += new System.EventHandler(this.frmBaixarSLog_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel status;
        private GroupBox groupBox1;
        private CheckedListBox List;
        private Button btnBaixar;
        private Button btnFechar;
    }
}
