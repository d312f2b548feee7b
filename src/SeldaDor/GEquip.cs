/*
 * Lists the equipment names stored in EQUIPAMENTOS and lets the user add, edit, remove or discover
 * devices. Every action ends with AtualizarParams. It reloads the list from the database, resets
 * the button states and tells the owning Principal form to refresh its own equipment data. Removal
 * deletes the equipment's APONTAMENTOS and USEREQUIP rows before the equipment row itself.
 * Discovery asks Briledex.RepCid for devices on the network and reads each one's serial number. It
 * inserts only devices whose IP and serial number are both new, then shows a per-device log in
 * frmSummaryReporter.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SeldaDor
{
	public class GEquip : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owning form; AtualizarParams calls its AtualizaEquip after every reload so it works with
		/// the same equipment set.
		/// </summary>
		private Principal Origin;

		private System.Windows.Forms.ListBox ListEquip;
		private System.Windows.Forms.GroupBox Equipamentos;
		private System.Windows.Forms.Button Remover;
		private System.Windows.Forms.Button Add;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button Editar;
		private System.Windows.Forms.Button btLocalizar;

		public GEquip(Principal parent)
		{
			Origin = parent;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Items.Clear drops any selection, so whenever rows exist the first line of the sorted
		/// list ends up selected, and Remover and Editar are enabled only then. Runs on load and
		/// after each add, edit, remove and discovery run.
		/// </summary>
		private void AtualizarParams()
		{
			DataTable dt = BaseDados.ExecuteDataTable("SELECT * from EQUIPAMENTOS");

			ListEquip.BeginUpdate();
			ListEquip.Items.Clear();
			foreach (DataRow dr in dt.Rows)
			{
				ListEquip.Items.Add(dr["NOME"].ToString());
			}
			ListEquip.EndUpdate();
			if (ListEquip.SelectedItem == null && dt.Rows.Count != 0)
			{
				ListEquip.SelectedIndex = 0;
			}
			this.Remover.Enabled = dt.Rows.Count != 0;
			this.Editar.Enabled = dt.Rows.Count != 0;

			Origin.AtualizaEquip();
		}

		private void GEquip_Load(object sender, System.EventArgs e)
		{
			AtualizarParams();
		}

		/// <summary>
		/// The index is saved first so the same position can be reselected after the reload if it
		/// still exists. For example, removing item 2 of 4 leaves 3 items, and index 2 then selects
		/// the item that followed the removed one.
		/// </summary>
		private void Remover_Click(object sender, System.EventArgs e)
		{
			int i = ListEquip.SelectedIndex;

			if (i < 0) return;

			if (MessageBox.Show("Tem certeza de que quer remover o equipamento selecionado?",
									"Confirmar",
									MessageBoxButtons.YesNo,
									MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The code is looked up by the displayed name, with quotes doubled so a name
				// containing an apostrophe still matches.
				int codigoEquip = Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE NOME ='" + ListEquip.SelectedItem.ToString().Replace("'", "''") + "'").Rows[0]["CODIGO"].ToString());
				// The second prompt appears only when time records reference this equipment;
				// answering No there leaves the database untouched.
				if (Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM APONTAMENTOS WHERE EQUIPAMENTO=" + codigoEquip).Rows[0][0]) > 0)
				{
					if (MessageBox.Show("Se você continuar, os apontamentos associados a esse equipamento serão excluídos. Deseja continuar assim mesmo?",
						"Excluir apontamentos",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning) != DialogResult.Yes) return;
				}
				// Dependent rows go first, so no APONTAMENTOS or USEREQUIP row is left holding the
				// code of a deleted equipment.
				BaseDados.ExecuteNonQuery("DELETE FROM APONTAMENTOS WHERE EQUIPAMENTO = " + codigoEquip);
				BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE EQUIPAMENTO = " + codigoEquip);
				BaseDados.ExecuteNonQuery("DELETE FROM EQUIPAMENTOS WHERE CODIGO = " + codigoEquip);
				// Logged before AtualizarParams, which clears the list and changes SelectedItem.
				ActionLog.LogEquipamentoApagado(Principal.Manager.Username, ListEquip.SelectedItem.ToString());
				AtualizarParams();
			}

			if (i < ListEquip.Items.Count)
			{
				ListEquip.SelectedIndex = i;
			}
		}

		/// <summary>
		/// The dialog opens with an empty name; the list is reloaded after it closes, whatever the
		/// user did in it.
		/// </summary>
		private void Add_Click_1(object sender, System.EventArgs e)
		{
			PropGerEquip prop = new PropGerEquip("",-1);
			prop.ShowDialog();
			prop.Dispose();

			AtualizarParams();
		}

		/// <summary>
		/// Expects a selected row: Editar is enabled only when the list has rows, and
		/// AtualizarParams then selects one.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			PropGerEquip prop = new PropGerEquip(ListEquip.SelectedItem.ToString(), -1);
			prop.ShowDialog();
			prop.Dispose();

			AtualizarParams();
		}

		private void ListEquip_DoubleClick(object sender, EventArgs e)
		{
			// Opens the editor only when some row is selected.
			if(ListEquip.SelectedIndex < 0) return;
			button1_Click(null, null);
		}

		private void buscarNaRedeToolStripMenuItem_Click(object sender, EventArgs e)
		{

		}

		private void btLocalizar_Click(object sender, EventArgs e)
		{
			// Null here and an empty list both lead to the same "not found" line in the report.
			List<System.Net.IPEndPoint> endPoints = null;
			StringBuilder log = new StringBuilder();
			try
			{
				// Any exception from discovery is swallowed and treated like an empty result.
				endPoints = Briledex.RepCid.ListarREPs();
			}
			catch { }

			if (endPoints == null || endPoints.Count == 0)
			{
				log.AppendLine("Nenhum equipamento iDX, iDClass ou 373 foi encontrado!");
			}
			else
			{
				foreach (System.Net.IPEndPoint ep in endPoints)
				{
					string ip = ep.Address.ToString();
					try
					{
						Briledex.RepCid conexao = new Briledex.RepCid();
						// Key 0 is passed, so a device with a communication key answers ComSenha
						// and is only logged.
						Briledex.RepCid.ErrosRep res = conexao.Conectar(ip, ep.Port, 0);
						if (res == Briledex.RepCid.ErrosRep.Ok)
						{
							string SN; uint patrimonio, firmwareVersion, firmwareDate, iOPPar, iOPFunc, iOPAlarme;

							if (!conexao.LerInfo(out SN, out patrimonio, out firmwareVersion, out firmwareDate, out iOPPar, out iOPFunc, out iOPAlarme))
							{
								log.AppendFormat("[{0}:{1}] Erro de comunicação lendo número de série\r\n", ip, ep.Port);
								conexao.Desconectar();
								continue;
							}
							// The connection is closed right after the info is read; the remaining
							// checks use the database only.
							conexao.Desconectar();

							// REP is either a 373 or an idx or an idclass
							int modelCode;
							// Characters 5 to 9 of the serial number, parsed as an integer, pick
							// the model code; a substring "00210" gives 210 and code 24. Any other
							// value is logged and the device is skipped, because the continue
							// inside the switch moves to the next endpoint.
							switch (int.Parse(SN.Substring(5,5)))
							{
								case 196:
									modelCode = 22; // 373
									break;
								case 210:
									modelCode = 24; // iDX
									break;
								case 211:
									modelCode = 23; // iDX
									break;
								case 367: //idClass
								case 368: //idClass
								case 370: //idClass
								case 371: //idClass
								case 372: //idClass
								case 373: //idClass
								case 374: //idClass
								case 375: //idClass
								case 376: //idClass
								case 377: //idClass
								case 378: //idClass
									modelCode = 25; // iDClass
									break;
								default:
									log.AppendFormat("[{0}:{1}] Modelo desconhecido. SN = {2}\r\n", ip, ep.Port, SN);
									continue;
							}
							// The chosen code must exist in MODELOS before anything is inserted.
							DataTable dtAux = BaseDados.ExecuteDataTable("SELECT NOME FROM MODELOS WHERE CODIGO=" + modelCode);
							if (dtAux == null || dtAux.Rows.Count < 1)
							{
								log.AppendFormat("[{0}:{1}] Erro inesperado validando o modelo. SN = {2}\r\n", ip, ep.Port, SN);
								continue;
							}
							// A device already registered at this IP is never changed; its serial
							// number is only compared and reported.
							dtAux = BaseDados.ExecuteDataTable($"SELECT NOME,SERIALNUM FROM EQUIPAMENTOS WHERE IP='{ep.Address.ToString()}'");

							if (dtAux == null)
							{
								log.AppendFormat("[{0}:{1}] Erro inesperado na base de dados (1). SN = {2}\r\n", ip, ep.Port, SN);
								continue;
							}
							if (dtAux.Rows.Count >= 1)
							{
								string eqptoNome = Convert.ToString(dtAux.Rows[0]["NOME"]);
								string eqptoSN = Convert.ToString(dtAux.Rows[0]["SERIALNUM"]);
								if (eqptoSN != SN)
								{
									log.AppendFormat("[{0}:{1}] Número de série lido ({2}) NÃO confere com o cadastrado na base de dados (\"{3}\": {4})\r\n", ip, ep.Port, SN, eqptoNome, eqptoSN);
								}
								else
								{
									log.AppendFormat("[{0}:{1}] OK (\"{2}\": {3})\r\n", ip, ep.Port, eqptoNome, SN);
								}
								continue; // equipamento já cadastrado
							}
							// The same serial number at a different IP is reported for a manual
							// update instead of being inserted a second time.
							dtAux = BaseDados.ExecuteDataTable($"SELECT NOME FROM EQUIPAMENTOS WHERE SERIALNUM='{SN.Replace("'", "''")}'");
							if (dtAux == null)
							{
								log.AppendFormat("[{0}:{1}] Erro inesperado na base de dados (2). SN = {2}\r\n", ip, ep.Port, SN);
								continue;
							}
							if (dtAux.Rows.Count >= 1)
							{
								string eqptoNome = Convert.ToString(dtAux.Rows[0]["NOME"]);
								log.AppendFormat("[{0}:{1}] Equipamento existe na base de dados (\"{2}\": {3}), mas houve alteração de IP. Por favor atualize o cadastro.\r\n", ip, ep.Port, eqptoNome, SN);
								continue;
							}
							// Only codes 25 to 28 get the iDClass prefix, and every other code
							// gets iDX. The prefix plus an IPv4 address can reach 23 characters,
							// which is why the name is cut to its first 20 below.
							string name = (modelCode == 25 || modelCode == 26 || modelCode == 27 || modelCode == 28) ? "iDClass " : "iDX ";
							name += ip;

							log.AppendFormat("[{0}:{1}] Novo equipamento será adicionado (\"{2}\": {3}).\r\n", ip, ep.Port, name, SN);
							// New rows always get TCP/IP communication, baud 115200, COM port 1,
							// key 0 and the port the device answered on.
							BaseDados.ExecuteNonQuery("INSERT INTO EQUIPAMENTOS (NOME,MODELNO,COMUNICACAO,IP,BAUDRATE,PORTACOM,CHAVECOM,PORTA_TCP,SERIALNUM) values ('{0}',{1},'TCP/IP','{2}',115200,1,0,{3},'{4}')",
									name.Length > 20 ? name.Substring(0, 20) : name, // nome do equipamento
									modelCode.ToString(), // modelo
									ip, // IP
									ep.Port.ToString(),
								    SN.Replace("'", "''"));
						}
						else if (res == Briledex.RepCid.ErrosRep.ComSenha)
						{
							log.AppendFormat("{0}:{1}  Erro: REP tem senha de comunicação.\r\n", ip, ep.Port);
						}
						else if (res == Briledex.RepCid.ErrosRep.EquipamentoOcupado)
						{
							log.AppendFormat("{0}:{1}  Erro: Equipamento não está ocioso.\r\n", ip, ep.Port);
						}
						else
						{
							log.AppendFormat("{0}:{1}  Erro: Não foi possível conectar.\r\n", ip, ep.Port);
						}
					}
					catch (Exception ex)
					{
						// A failure on one device, such as a serial number too short for
						// Substring, is logged and the loop goes on.
						log.AppendFormat("{0}:{1}  Erro: {2}\r\n", ip, ep.Port, ex.Message);
					}
				}
				// Reloads only when discovery returned endpoints; the report dialog is shown in
				// both cases.
				AtualizarParams();
			}
			frmSummaryReporter frm = new frmSummaryReporter();
			frm.Log = log.ToString();
			frm.ShowDialog();
			frm.Dispose();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not from the
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GEquip));
			this.ListEquip = new System.Windows.Forms.ListBox();
			this.Equipamentos = new System.Windows.Forms.GroupBox();
			this.btLocalizar = new System.Windows.Forms.Button();
			this.Editar = new System.Windows.Forms.Button();
			this.Remover = new System.Windows.Forms.Button();
			this.Add = new System.Windows.Forms.Button();
			this.Equipamentos.SuspendLayout();
			this.SuspendLayout();
			// 
			// ListEquip
			// 
			this.ListEquip.FormattingEnabled = true;
			this.ListEquip.ItemHeight = 16;
			this.ListEquip.Location = new System.Drawing.Point(8, 21);
			this.ListEquip.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.ListEquip.Name = "ListEquip";
			this.ListEquip.ScrollAlwaysVisible = true;
			this.ListEquip.Size = new System.Drawing.Size(211, 212);
			this.ListEquip.Sorted = true;
			this.ListEquip.TabIndex = 0;
			this.ListEquip.DoubleClick += new System.EventHandler(this.ListEquip_DoubleClick);
			// 
			// Equipamentos
			// 
			this.Equipamentos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Equipamentos.Controls.Add(this.btLocalizar);
			this.Equipamentos.Controls.Add(this.Editar);
			this.Equipamentos.Controls.Add(this.Remover);
			this.Equipamentos.Controls.Add(this.Add);
			this.Equipamentos.Controls.Add(this.ListEquip);
			this.Equipamentos.Location = new System.Drawing.Point(16, 7);
			this.Equipamentos.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Equipamentos.Name = "Equipamentos";
			this.Equipamentos.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Equipamentos.Size = new System.Drawing.Size(229, 327);
			this.Equipamentos.TabIndex = 1;
			this.Equipamentos.TabStop = false;
			this.Equipamentos.Text = "Equipamentos";
			// 
			// btLocalizar
			// 
			this.btLocalizar.Location = new System.Drawing.Point(8, 283);
			this.btLocalizar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.btLocalizar.Name = "btLocalizar";
			this.btLocalizar.Size = new System.Drawing.Size(95, 32);
			this.btLocalizar.TabIndex = 4;
			this.btLocalizar.Text = "Localizar";
			this.btLocalizar.UseVisualStyleBackColor = true;
			this.btLocalizar.Click += new System.EventHandler(this.btLocalizar_Click);
			// 
			// Editar
			// 
			this.Editar.Enabled = false;
			this.Editar.Location = new System.Drawing.Point(125, 244);
			this.Editar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Editar.Name = "Editar";
			this.Editar.Size = new System.Drawing.Size(95, 32);
			this.Editar.TabIndex = 2;
			this.Editar.Text = "Editar";
			this.Editar.UseVisualStyleBackColor = true;
			this.Editar.Click += new System.EventHandler(this.button1_Click);
			// 
			// Remover
			// 
			this.Remover.Enabled = false;
			this.Remover.Location = new System.Drawing.Point(125, 283);
			this.Remover.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Remover.Name = "Remover";
			this.Remover.Size = new System.Drawing.Size(95, 32);
			this.Remover.TabIndex = 3;
			this.Remover.Text = "Remover";
			this.Remover.UseVisualStyleBackColor = true;
			this.Remover.Click += new System.EventHandler(this.Remover_Click);
			// 
			// Add
			// 
			this.Add.Location = new System.Drawing.Point(8, 244);
			this.Add.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Add.Name = "Add";
			this.Add.Size = new System.Drawing.Size(95, 32);
			this.Add.TabIndex = 1;
			this.Add.Text = "Adicionar";
			this.Add.UseVisualStyleBackColor = true;
			this.Add.Click += new System.EventHandler(this.Add_Click_1);
			// 
			// GEquip
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(261, 343);
			this.Controls.Add(this.Equipamentos);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.MaximizeBox = false;
			this.Name = "GEquip";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Equipamentos";
			this.Load += new System.EventHandler(this.GEquip_Load);
			this.Equipamentos.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

}
