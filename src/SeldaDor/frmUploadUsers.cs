/*
 * Loads users and devices from the database into two grids, lets the operator tick users and
 * devices, and then writes each ticked user to each ticked device on a background thread.
 * btnUpload_Click gathers the ticked device codes and user IDs into a UserUploaderData, starts
 * UserUploader on a new thread and starts a 150 ms timer. The worker writes Result, Progress,
 * Retval and ErrorLog under that object's Mutex, and the timer's UploaderTick reads them under the
 * same Mutex into the status strip. When the worker ends, it Invokes UserUploaderFinished on the
 * UI thread, which reports the outcome and turns the controls back on through btnStopUpload_Click.
 * Cancelling only sets ReqExit, which the worker polls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Briledex;
using GerenciadorOrientado.Business;
using SeldaDor.Business;
using Timer = System.Windows.Forms.Timer;

namespace SeldaDor
{
	public class frmUploadUsers : Form
	{
		/// <summary>
		/// Device codes where index i belongs to row i of dgvDevs, as filled by FillEquipamentos;
		/// btnUpload_Click refuses to run if the two counts differ.
		/// </summary>
		private int[] m_Codigos;
		/// <summary>
		/// Non-null only while an upload runs; btnStopUpload_Click uses this to decide whether it
		/// may turn the controls back on.
		/// </summary>
		private Timer m_TmrUpdate;

		/// <summary>
		/// State shared by the UI thread and the worker. Devs and Pins are set before the thread
		/// starts and only read afterwards, and ReqExit is set from the UI thread.
		/// </summary>
		private class UserUploaderData
		{
			public Mutex Mutex;
			public List<int> Devs;
			public List<int> Pins;
			/// <summary>
			/// Fraction from 0 to 1 of device-user pairs already reached; UploaderTick scales it to
			/// the progress bar.
			/// </summary>
			public float Progress;
			/// <summary>
			/// Stays 0 on a normal run; the worker sets -2 on cancel and -1 when a device throws
			/// unexpectedly, and any nonzero value makes UserUploaderFinished show an error box.
			/// </summary>
			public int Retval;
			public string Result;
			public bool ReqExit;
			public List<string> ErrorLog = new List<string>();

			public UserUploaderData()
			{
				// Created unowned, so the first WaitOne from either thread takes it without
				// blocking.
				Mutex = new Mutex(false);
			}
		};
		private UserUploaderData m_UserUploaderData;

		private IContainer components;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private Button btnUpload;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel status;
		private DataGridView dgvUsers;
		private DataGridView dgvDevs;
		private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
		private Button btnAllUsers;
		private Button btnNoUsers;
		private DataGridViewCheckBoxColumn Column1;
		private RadioButton radFilterUsers;
		private RadioButton radAllUsers;
		private ComboBox cmbDeparts;
		private Label label1;
		private Button btnPenDrive;
		private Button btnStopUpload;
		private ToolStripProgressBar progBar;
		private CheckBox chkShowPis;

		public frmUploadUsers()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The designer already added a check column at index 0, so the columns added here start at
		/// index 1; btnUpload_Click relies on ID being Cells[1].
		/// </summary>
		private void frmUploadUsers_Load(object sender, EventArgs e)
		{
			status.Text = "";
			dgvUsers.Columns.Add("ID", "ID");
			dgvUsers.Columns.Add("PIS", "PIS");
			dgvUsers.Columns.Add("NOME", "Nome");
			dgvUsers.Columns.Add("SENHA", "Senha");
			dgvUsers.Columns.Add("PRIVILEGIO", "Privilegio");
			dgvUsers.Columns.Add("DEPARTAMENTO", "Depart.");
			dgvUsers.Columns.Add("NDIGITAIS", "No. de digitais");
			dgvUsers.Columns.Add("MATRICULA", "Matricula");
			dgvUsers.Columns["ID"].Visible = false;
			dgvUsers.Columns["ID"].ValueType = typeof(int);
			dgvUsers.Columns["PIS"].ValueType = typeof(Int64);
			dgvUsers.Columns["NOME"].ValueType = typeof(string);
			dgvUsers.Columns["SENHA"].ValueType = typeof(string);
			dgvUsers.Columns["PRIVILEGIO"].ValueType = typeof(string);
			dgvUsers.Columns["DEPARTAMENTO"].ValueType = typeof(string);
			dgvUsers.Columns["NDIGITAIS"].ValueType = typeof(int);
			dgvUsers.Columns["MATRICULA"].ValueType = typeof(Int64);
			Boolean mapeamento = true;
			// mapeamento starts as true, so the MATRICULA column stays visible unless TryGetBool
			// sets it to false.
			CidConfig.Global.TryGetBool("usuarios.mapeamento", ref mapeamento);
			if (!mapeamento)
			{
				dgvUsers.Columns["MATRICULA"].Visible = false;
			}

			dgvDevs.Columns.Add("NOME", "Nome do equipamento");
			// Index 1 is the NOME column just added, because index 0 is the designer's check
			// column.
			dgvDevs.Columns[1].ValueType = typeof(string);

			// Applies the checkbox's starting state to the PIS column, so the column is hidden
			// until the box is ticked.
			chkShowPis_CheckedChanged(null, null);
		}

		private void frmUploadUsers_Shown(object sender, EventArgs e)
		{
			// DoEvents lets the form paint with the wait cursor before the blocking database
			// loads.
			Cursor = Cursors.WaitCursor;
			Application.DoEvents();

			FillUsuarios();
			FillEquipamentos();
			FillDepartamentos();

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// count(dig.usuario) over a LEFT JOIN gives 0 for users without fingerprints, and the
		/// GROUP BY keeps one row per user.
		/// </summary>
		private void FillUsuarios()
		{
			String sql = @"
				SELECT u.ID,
				u.PIS,
				u.NOME,
				u.SENHA,
				u.PRIVILEGIO,
				u.MATRICULA,
				count(dig.usuario) AS NDIGITAIS,
				d.nome AS DEPARTAMENTO 

				FROM USUARIOS u 
				LEFT JOIN DIGITAIS dig on u.id=dig.usuario 
				LEFT JOIN DEPARTAMENTOS d on u.departamentoid=d.coddep ";


			if(radFilterUsers.Checked)
			{
				// Items have the form "ID : Nome" from FillDepartamentos. For "7 : Sales", the
				// text before ':' is "7 " and TryParse accepts the trailing space, giving 7.
				// Without a ':' past position 0, deptId stays 0.
				String deptItm = Convert.ToString(cmbDeparts.SelectedItem);
				if(deptItm.Length > 0)
				{
					int sep = -1;
					int deptId = 0;
					if((sep = deptItm.IndexOf(':')) > 0)
						Int32.TryParse(deptItm.Substring(0, sep), out deptId);
					sql += "WHERE u.departamentoid=" + deptId.ToString();
				}
			}

			sql  += "GROUP BY u.ID,u.NOME,u.SENHA,u.PRIVILEGIO,u.MATRICULA,u.PIS,d.NOME";
			DataTable userTbl = BaseDados.ExecuteDataTable(sql);
			dgvUsers.Rows.Clear();
			// Each row is added in column order: unticked check, ID, PIS, name, "Sim"/"Não" for
			// whether a password exists, privilege text, department, fingerprint count and
			// matricula.
			foreach (DataRow user in userTbl.Rows)
			{
				String temSenha = user["SENHA"].ToString();
				if (temSenha == "") temSenha = "Não";
				else temSenha = "Sim";
				
				String strNome = user["NOME"].ToString();
				String privStr = BriledexUtil.privilegioStr(Convert.ToInt32(user["PRIVILEGIO"]));
				dgvUsers.Rows.Add(false,Convert.ToInt32(user["ID"]),Convert.ToInt64(user["PIS"]),strNome,temSenha, privStr, user["DEPARTAMENTO"].ToString(), user["NDIGITAIS"].ToString(), user["MATRICULA"].ToString());
			}
			// Only the check column can be edited; every other column is made read-only.
			dgvUsers.ReadOnly = false;
			dgvUsers.Columns[0].ReadOnly = false;
			for (int i = 1; i < dgvUsers.Columns.Count; i++)
			{
				dgvUsers.Columns[i].ReadOnly = true;
			}

			// Sorts by column 1, which is the hidden ID column.
			dgvUsers.Sort(dgvUsers.Columns[1], ListSortDirection.Ascending);
		}

		private void FillEquipamentos()
		{
			DataTable dbEquip = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME FROM EQUIPAMENTOS ORDER BY LOWER(NOME) ASC");
			m_Codigos = new int[dbEquip.Rows.Count];
			for (int i = 0; i < dbEquip.Rows.Count; i++)
			{
				m_Codigos[i] = Convert.ToInt32(dbEquip.Rows[i]["CODIGO"]);
				// A device starts ticked only when it is the only device listed.
				dgvDevs.Rows.Add(dbEquip.Rows.Count == 1, dbEquip.Rows[i]["NOME"]);
			}
			dgvDevs.ReadOnly = false;
			dgvDevs.Columns[0].ReadOnly = false;
			// The name column cannot be sorted, so clicking its header cannot reorder rows away
			// from the order in m_Codigos.
			for (int i = 1; i < dgvDevs.Columns.Count; i++)
			{
				dgvDevs.Columns[i].ReadOnly = true;
				dgvDevs.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
			}
		}

		private void FillDepartamentos()
		{
			cmbDeparts.BeginUpdate();
			cmbDeparts.Items.Clear();

			foreach (Departamento dep in ListarDepartamentos.Listar())
			{
				// This "ID : Nome" text is the format FillUsuarios parses back into a department
				// id.
				cmbDeparts.Items.Add(dep.ID.ToString() + " : " + dep.Nome);
			}

			if (cmbDeparts.Items.Count > 0)
			{
				// Selecting the first item fires SelectedIndexChanged, which only reloads users
				// when the department filter is on.
				cmbDeparts.SelectedIndex = 0;
			}

			cmbDeparts.EndUpdate();
		}

		private void btnAllUsers_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < dgvUsers.Rows.Count; i++)
			{
				dgvUsers.Rows[i].Cells[0].Value = true;
			}
		}

		private void btnNoUsers_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < dgvUsers.Rows.Count; i++)
			{
				dgvUsers.Rows[i].Cells[0].Value = false;
			}
		}

		private void btnUpload_Click(object sender, EventArgs e)
		{
			// Catches a device grid that no longer lines up with m_Codigos before any index is
			// used.
			if (m_Codigos == null || m_Codigos.Length != dgvDevs.Rows.Count)
			{
				MessageBox.Show("Erro inesperado com a listagem de equipamentos!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			List<int> cods = new List<int>();
			List<int> pins = new List<int>();
            List<long> pisList = new List<long>();
			int i;
			for (i = 0; i < dgvDevs.Rows.Count; i++)
			{
				// The check cells hold bools, because both fill methods add rows with a bool in
				// column 0.
				if ((Boolean)dgvDevs.Rows[i].Cells[0].Value)
				{
					cods.Add(m_Codigos[i]);
				}
			}
			for (i = 0; i < dgvUsers.Rows.Count; i++)
			{
				if ((Boolean)dgvUsers.Rows[i].Cells[0].Value)
				{
					pins.Add(Convert.ToInt32(dgvUsers.Rows[i].Cells[1].Value));
                    pisList.Add(Convert.ToInt64(dgvUsers.Rows[i].Cells["PIS"].Value));
				}
			}

			if (cods.Count == 0 || pins.Count == 0)
			{
				MessageBox.Show("Selecione ao menos um usuário e um equipamento!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			ActionLog.LogUsuariosPCEquip(Principal.Manager.Username);
			// These controls stay disabled for the whole run; FormClosing treats a disabled
			// btnUpload as an upload in progress.
			btnUpload.Enabled = btnAllUsers.Enabled = cmbDeparts.Enabled = radFilterUsers.Enabled = radAllUsers.Enabled = false;
			btnNoUsers.Enabled = false;
			btnPenDrive.Enabled = false;
			btnStopUpload.Enabled = true;

			// Iniciar thread do upload
			m_UserUploaderData = new UserUploaderData();
			m_UserUploaderData.Devs = cods;
			m_UserUploaderData.Pins = pins;
			// The data object is passed as the thread argument; the form also keeps it in
			// m_UserUploaderData so the timer and the Stop button can reach it.
			Thread uploadThread = new Thread(new ParameterizedThreadStart(UserUploader));
			uploadThread.TrySetApartmentState(ApartmentState.MTA);
			uploadThread.Start(m_UserUploaderData);

			progBar.Value = 0;
			progBar.Visible = true;
			// Iniciar o Timer de atualização
			m_TmrUpdate = new Timer();
			m_TmrUpdate.Tick += new EventHandler(TmrUploaderUpdate_Tick);
			m_TmrUpdate.Interval = 150;
			m_TmrUpdate.Enabled = true;
		}

		private void btnStopUpload_Click(object sender, EventArgs e)
		{
			// Only requests the stop. The upload thread sees the flag at its next device or user
			// check. While it runs (timer still set) the other controls stay off: UserUploaderFinished
			// calls this again to turn them back on once the thread has ended.
			m_UserUploaderData.ReqExit = true;
			btnStopUpload.Enabled = false;
			if (m_TmrUpdate != null)
				return;
			btnUpload.Enabled = btnAllUsers.Enabled = cmbDeparts.Enabled = radFilterUsers.Enabled = radAllUsers.Enabled = true;
			btnNoUsers.Enabled = true;
			btnPenDrive.Enabled = true;
		}
        
		/// <summary>
		/// Used with Invoke so UserUploaderFinished runs on the UI thread and not on the worker.
		/// </summary>
		private delegate void UserUploaderFinishedDeleg();
		/// <summary>
		/// The outer loop goes over devices and the inner loop over users. It connects lazily
		/// before each user, so a device that was disconnected after a failed user is reconnected
		/// for the next one.
		/// </summary>
		private void UserUploader(object data)
		{
			UserUploaderData uud = data as UserUploaderData;
			if (uud == null || uud.Mutex == null || uud.Devs == null || uud.Pins == null)
				return;

			int errs = 0;
			for (int i = 0; i < uud.Devs.Count; i++ )
			{
				Equipamento dev = Equipamento.GetByCod(uud.Devs[i]);
				// The cancel flag is checked before every device and again before every user.
				if (uud.ReqExit)
				{
					uud.Mutex.WaitOne();
					uud.Retval = -2;
					uud.Result = "Cancelado pelo usuário";
					uud.Mutex.ReleaseMutex();
					Invoke(new UserUploaderFinishedDeleg(UserUploaderFinished));
					return;
				}
				try
				{
					uud.Mutex.WaitOne();
					uud.Result = String.Format("Conectando com '{0}'...", dev.Name);
					uud.Mutex.ReleaseMutex();
					for (int j = 0; j < uud.Pins.Count; j++)
					{
						if (!dev.IsConnected)
						{
							RepCid.ErrosRep err;
							// A failed connection is logged according to the reported error.
							if (!dev.Connect(false, out err))
							{
								errs++;
								uud.Mutex.WaitOne();
								if (err == RepCid.ErrosRep.NaoOcioso)
									uud.ErrorLog.Add(String.Format("Erro na conexão com '{0}'. O REP não está ocioso.", dev.Name));
								else if (err == RepCid.ErrosRep.ErroAutenticacao)
									uud.ErrorLog.Add(String.Format("Falha na autenticação com '{0}'. Verifique a chave de comunicação.", dev.Name));
								else
									uud.ErrorLog.Add(String.Format("Falha na conexão com '{0}', verifique os parâmetros e tente novamente.", dev.Name));
								uud.Mutex.ReleaseMutex();
								// Leaves the user loop, so the remaining users are skipped for
								// this device and the outer loop moves on to the next device.
								break;
							}
						}
						try
						{
							RepCid rep = dev.RepCid;
							if(uud.ReqExit)
							{
								dev.Disconnect();
								uud.Mutex.WaitOne();
								uud.Retval = -2;
								uud.Result = "Cancelado pelo usuário";
								uud.Mutex.ReleaseMutex();
								Invoke(new UserUploaderFinishedDeleg(UserUploaderFinished));
								return;
							}
							Int32 uPin = uud.Pins[j];
							Usuario user = Usuario.GetByCod(uPin);
							Boolean stsOk = true;
							if(user == null)
							{
								uud.Mutex.WaitOne();
								uud.ErrorLog.Add(String.Format("Usuário {0} não encontrado!", uPin));
								uud.Mutex.ReleaseMutex();
								// A missing user is logged and skipped; the other users still go
								// to this device.
								continue;
							}
							uud.Mutex.WaitOne();
							uud.Result = String.Format("{0}: Usuário {1}/{2}", dev.Name, j + 1, uud.Pins.Count);
							// For 3 users on 2 devices, with i=1 and j=2, this gives (3*1+2)/(3*2)
							// = 5/6, about 0.83.
							uud.Progress =  (float)(uud.Pins.Count * i + j) / (float)(uud.Pins.Count * uud.Devs.Count);
							uud.Mutex.ReleaseMutex();
							// The model text reported by the device chooses between the iDClass
							// calls and the generic user-plus-templates path.
							if (rep.Modelo.Contains("iDClass"))
							{
								// Facial models identify the user by CPF parsed as a number, not
								// by PIS. If the CPF does not parse, the id is 0 and no write is
								// attempted; stsOk stays true.
								Boolean isFacial = dev.Model == Equipamento.EquipModels.IdClassFacial || dev.Model == Equipamento.EquipModels.IdClassFacialLite;
								// Only IdClassFacial sends the photo; IdClassFacialLite takes the
								// fingerprint call below.
								Boolean haveToUploadModel = dev.Model == Equipamento.EquipModels.IdClassFacial;

								Int64 iclassPIS = user.PIS;
								if(isFacial)
								{
									if(!Int64.TryParse(user.CPF, out iclassPIS))
										iclassPIS = 0;
								}

								if (iclassPIS > 0)
								{
									string strRetorno;
									Boolean IsOK;
									if(haveToUploadModel)
									{
										user.RetrieveImage();
										// Photo feedback is written back only when a photo exists
										// and the stored feedback is empty or "OK"; the new value
										// is "OK" or the device's return text.
										bool pendingUpdate = !String.IsNullOrEmpty(user.FotoBase64) && (String.IsNullOrEmpty(user.FotoFeedback) || user.FotoFeedback == "OK");
										rep.iDClassFacial_GravarUsuario(iclassPIS, user.Nome, user.Codigo, user.Senha, user.Matricula, 
											(uint)user.Rfid, user.Privilegio, user.FotoBase64, (UInt32)(user.FotoTimestamp ?? 0), true, 
											out strRetorno, out stsOk, out IsOK);
										if (pendingUpdate)
											user.UpdatePhotoFeedback((IsOK ? "OK" : strRetorno));
									}
									else
									{
										SeldaDor.Business.UserFingerprints digs = new UserFingerprints();
										digs.LoadUser(uPin);
										rep.iDClass_GravarUsuario(iclassPIS, user.Nome, 0, user.Codigo, user.Senha, user.Barras, (uint)user.Rfid, user.Privilegio, digs.Templates(), out stsOk);
									}
								}

								// On failure, the device's last log is appended, the device is
								// disconnected and the loop moves to the next user.
								if (!stsOk)
								{
									uud.Mutex.WaitOne();
									String errStr;
									if (!rep.GetLastLog(out errStr))
										errStr = "";
									uud.ErrorLog.Add(String.Format("Equipamento {0}: Erro criando usuário {1}. " + errStr, dev.Name, user.PIS));
									uud.Mutex.ReleaseMutex();
									dev.Disconnect();
									continue;
								}
							}
							else
							{
								// Templates are deleted first; stsOk is then overwritten by
								// GravarUsuario, so only the user write decides the error branch.
								rep.ApagarTemplatesUsuario(user.PIS, out stsOk);
								rep.GravarUsuario(user.PIS, user.Nome, user.Codigo, user.Senha, user.Barras, (uint)(user.Rfid), user.Privilegio, out stsOk);
								if (!stsOk)
								{
									uud.Mutex.WaitOne();
									String errStr;
									if (!rep.GetLastLog(out errStr))
										errStr = "";
									uud.ErrorLog.Add(String.Format("Equipamento {0}: Erro criando usuário {1}. " + errStr, dev.Name, user.PIS));
									uud.Mutex.ReleaseMutex();
									dev.Disconnect();
									continue;
								}
								else
								{
									SeldaDor.Business.UserFingerprints digs = new UserFingerprints();
									digs.LoadUser(uPin);
									// Each stored template is Base64-decoded and written; a failed
									// finger is logged but the remaining fingers and the link
									// record still go ahead.
									foreach (Fingerprint dig in digs)
									{
										rep.GravarTemplateUsuario(user.PIS, Convert.FromBase64String(dig.Template), out stsOk);
										if (!stsOk)
										{
											String errStr = "";
											rep.GetLastLog(out errStr);
											if (!String.IsNullOrEmpty(errStr))
												errStr = "\r\n" + errStr;
											uud.Mutex.WaitOne();
											uud.ErrorLog.Add(String.Format("Equipamento {0}: Erro gravando digital {1} do usuário {2}. {3}", dev.Name, dig.Finger, user.PIS, errStr));
											uud.Mutex.ReleaseMutex();
										}
									}
								}
							}
							// Deleting and then inserting leaves exactly one USEREQUIP row for
							// this user and device.
							BaseDados.ExecuteNonQuery("DELETE FROM USEREQUIP WHERE ID=" + uPin.ToString() + " AND EQUIPAMENTO=" + dev.Codigo.ToString());
							BaseDados.ExecuteNonQuery("INSERT INTO USEREQUIP (ID, EQUIPAMENTO) values (" + uPin.ToString() + ", " + dev.Codigo.ToString() + ")");
						}
						catch (Exception ex)
						{
							// A per-user exception is logged and the loop goes on with the next
							// user.
							uud.ErrorLog.Add(String.Format("Equipamento {0}: Erro {1}", dev.Name, ex.Message));
						}
					}
					dev.Disconnect();
				}
				catch (Exception ex)
				{
					uud.Mutex.WaitOne();
					uud.ErrorLog.Add(String.Format("=======\r\nErro inesperado transferindo usuários para equipamento {0}: {1}", dev.Name, ex.ToString()));
					uud.Retval = -1;
					uud.Mutex.ReleaseMutex();
				}
			}
			// Retval keeps the -1 of a device that failed unexpectedly.
			uud.Mutex.WaitOne();
			uud.Result = "Concluído";
			uud.Mutex.ReleaseMutex();
			Invoke(new UserUploaderFinishedDeleg(UserUploaderFinished));
		}

		private void UserUploaderFinished()
		{
			// The timer is cleared first so that the btnStopUpload_Click call at the end finds it
			// null and turns the controls back on.
			m_TmrUpdate.Enabled = false;
			m_TmrUpdate.Dispose();
			m_TmrUpdate = null;
			// One last tick shows the final Result ("Concluído" or the cancel text) and the last
			// progress value.
			UploaderTick();
			btnStopUpload.Enabled = false;
			// Controls stay off while the result dialogs are open, so no new upload can start from
			// behind them.
			btnUpload.Enabled = btnAllUsers.Enabled = cmbDeparts.Enabled = radFilterUsers.Enabled = radAllUsers.Enabled = false;
			btnNoUsers.Enabled = false;
			btnPenDrive.Enabled = false;
			progBar.Visible = false;

			if (m_UserUploaderData.Retval != 0)
			{
				// On cancel this shows code -2 with "Cancelado pelo usuário".
				MessageBox.Show(this, "Código do erro: " + m_UserUploaderData.Retval.ToString() + "\r\n" + m_UserUploaderData.Result, 
						"Erro", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			if (m_UserUploaderData.ErrorLog.Count > 0)
			{
				// Joins the error log, one entry per line, for the report dialog.
				StringBuilder sb = new StringBuilder();
				foreach (String err in m_UserUploaderData.ErrorLog)
				{
					sb.AppendLine(err);
				}
				frmErrorLogReporter ref_frmlog = new frmErrorLogReporter();
				ref_frmlog.Errors = sb.ToString();
				ref_frmlog.ShowDialog();
				ref_frmlog.Dispose();
			}
			// Success is reported only when there was no nonzero code and no logged error.
			if (m_UserUploaderData.Retval == 0 && m_UserUploaderData.ErrorLog.Count == 0)
			{
				MessageBox.Show("Usuários enviados com sucesso!", "Concluído", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			// m_TmrUpdate is now null, so this call turns the controls back on.
			btnStopUpload_Click(null, null);
		}


		
		private void TmrUploaderUpdate_Tick(object sender, EventArgs e)
		{
			UploaderTick();
		}

		private void UploaderTick()
		{
			try
			{
				if (m_UserUploaderData == null)
					return;
				m_UserUploaderData.Mutex.WaitOne();
				status.Text = m_UserUploaderData.Result;
				// Progress is scaled to the bar's Maximum, so 0.83 with a Maximum of 100 becomes
				// 83, then clamped to the range 0 to Maximum.
				int value = (int) (m_UserUploaderData.Progress * progBar.Maximum);
				if (value < 0)
					value = 0;
				else if (value > progBar.Maximum)
					value = progBar.Maximum;
				progBar.Value = value;
			}
			catch (Exception ex) { }
			m_UserUploaderData.Mutex.ReleaseMutex();
		}

		private void radFilterUsers_CheckedChanged(object sender, EventArgs e)
		{
			// Also fires when radAllUsers is chosen, because the two radio buttons uncheck each
			// other, so the list reloads in both directions.
			cmbDeparts.Enabled = radFilterUsers.Checked;
			UpdateFiltering();
		}

		private void cmbDeparts_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(radFilterUsers.Checked)
				UpdateFiltering();
		}

		void UpdateFiltering()
		{
			// Atualizar somente o datagridview de usuários baseado nos filtros
			FillUsuarios();
		}

		/// <summary>
		/// Counts the ticked users to size the array, then fills it with their IDs in grid order.
		/// </summary>
		private void btnPenDrive_Click(object sender, EventArgs e)
		{
			int ucount = 0;
			for (int i = 0; i < dgvUsers.Rows.Count; i++)
			{
				if ((Boolean)dgvUsers.Rows[i].Cells[0].Value)
				{
					ucount++;
				}
			}
			int[] userIDs = new int[ucount];
			ucount = 0;
			for (int i = 0; i < dgvUsers.Rows.Count; i++)
			{
				if ((Boolean)dgvUsers.Rows[i].Cells[0].Value)
				{
					userIDs[ucount++] = Convert.ToInt32(dgvUsers.Rows[i].Cells["ID"].Value);
				}
			}

			frmSaveUsersUSB ref_frmform = new frmSaveUsersUSB();
			// Passes the filter state, the department text and the IDs to the USB save dialog.
			ref_frmform.SetSelection(radFilterUsers.Checked, Convert.ToString(cmbDeparts.SelectedItem), userIDs);
			ref_frmform.ShowDialog();
			ref_frmform.Dispose();
		}

		private void chkShowPis_CheckedChanged(object sender, EventArgs e)
		{
			dgvUsers.Columns["PIS"].Visible = chkShowPis.Checked;
		}

		/// <summary>
		/// Closing is blocked from the start of an upload until btnStopUpload_Click turns btnUpload
		/// back on.
		/// </summary>
		private void frmUploadUsers_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!btnUpload.Enabled)
			{
				MessageBox.Show("Por favor aguarde o término da transferência. Se quiser cancelar a operação, clique no botão 'Parar' ao lado do botão 'Ler usuários'.", 
						"Transferência em andamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. It adds the check column at index 0 of both grids before Load adds the
		/// others, and it wires the form and control events.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmUploadUsers));
			groupBox1 = new GroupBox();
			chkShowPis = new CheckBox();
			radFilterUsers = new RadioButton();
			radAllUsers = new RadioButton();
			cmbDeparts = new ComboBox();
			dgvUsers = new DataGridView();
			Column1 = new DataGridViewCheckBoxColumn();
			groupBox2 = new GroupBox();
			dgvDevs = new DataGridView();
			dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
			btnUpload = new Button();
			statusStrip1 = new StatusStrip();
			status = new ToolStripStatusLabel();
			progBar = new ToolStripProgressBar();
			btnAllUsers = new Button();
			btnNoUsers = new Button();
			label1 = new Label();
			btnPenDrive = new Button();
			btnStopUpload = new Button();
			groupBox1.SuspendLayout();
			((ISupportInitialize)dgvUsers).BeginInit();
			groupBox2.SuspendLayout();
			((ISupportInitialize)dgvDevs).BeginInit();
			statusStrip1.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(chkShowPis);
			groupBox1.Controls.Add(radFilterUsers);
			groupBox1.Controls.Add(radAllUsers);
			groupBox1.Controls.Add(cmbDeparts);
			groupBox1.Controls.Add(dgvUsers);
			groupBox1.Location = new Point(12, 12);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(493, 216);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = "Usuários no PC";
			// 
			// chkShowPis
			// 
			chkShowPis.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			chkShowPis.AutoSize = true;
			chkShowPis.Location = new Point(406, 19);
			chkShowPis.Name = "chkShowPis";
			chkShowPis.Size = new Size(81, 17);
			chkShowPis.TabIndex = 26;
			chkShowPis.Text = "Mostrar PIS";
			chkShowPis.UseVisualStyleBackColor = true;
			chkShowPis.CheckedChanged += new EventHandler(chkShowPis_CheckedChanged);
			// 
			// radFilterUsers
			// 
			radFilterUsers.AutoSize = true;
			radFilterUsers.Location = new Point(6, 42);
			radFilterUsers.Name = "radFilterUsers";
			radFilterUsers.Size = new Size(232, 17);
			radFilterUsers.TabIndex = 25;
			radFilterUsers.Text = "Somente mostrar usuários do departamento:";
			radFilterUsers.UseVisualStyleBackColor = true;
			radFilterUsers.CheckedChanged += new EventHandler(radFilterUsers_CheckedChanged);
			// 
			// radAllUsers
			// 
			radAllUsers.AutoSize = true;
			radAllUsers.Checked = true;
			radAllUsers.Location = new Point(6, 19);
			radAllUsers.Name = "radAllUsers";
			radAllUsers.Size = new Size(145, 17);
			radAllUsers.TabIndex = 24;
			radAllUsers.TabStop = true;
			radAllUsers.Text = "Mostrar todos os usuários";
			radAllUsers.UseVisualStyleBackColor = true;
			// 
			// cmbDeparts
			// 
			cmbDeparts.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbDeparts.Enabled = false;
			cmbDeparts.FormattingEnabled = true;
			cmbDeparts.Location = new Point(241, 41);
			cmbDeparts.Name = "cmbDeparts";
			cmbDeparts.Size = new Size(121, 21);
			cmbDeparts.TabIndex = 23;
			cmbDeparts.SelectedIndexChanged += new EventHandler(cmbDeparts_SelectedIndexChanged);
			// 
			// dgvUsers
			// 
			dgvUsers.AllowUserToAddRows = false;
			dgvUsers.AllowUserToDeleteRows = false;
			dgvUsers.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dgvUsers.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			dgvUsers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			dgvUsers.BackgroundColor = Color.White;
			dgvUsers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvUsers.Columns.AddRange(new DataGridViewColumn[] { Column1 });
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = Color.White;
			dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = Color.White;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			dgvUsers.DefaultCellStyle = dataGridViewCellStyle2;
			dgvUsers.Location = new Point(6, 68);
			dgvUsers.Name = "dgvUsers";
			dgvUsers.RowHeadersVisible = false;
			dgvUsers.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			dataGridViewCellStyle3.BackColor = Color.White;
			dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.SelectionBackColor = Color.White;
			dataGridViewCellStyle3.SelectionForeColor = Color.Black;
			dgvUsers.RowsDefaultCellStyle = dataGridViewCellStyle3;
			dgvUsers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvUsers.Size = new Size(481, 142);
			dgvUsers.TabIndex = 0;
			// 
			// Column1
			// 
			Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			Column1.HeaderText = "";
			Column1.MinimumWidth = 20;
			Column1.Name = "Column1";
			Column1.Width = 20;
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(dgvDevs);
			groupBox2.Location = new Point(12, 263);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new Size(487, 149);
			groupBox2.TabIndex = 4;
			groupBox2.TabStop = false;
			groupBox2.Text = "Equipamentos";
			// 
			// dgvDevs
			// 
			dgvDevs.AllowUserToAddRows = false;
			dgvDevs.AllowUserToDeleteRows = false;
			dgvDevs.AllowUserToResizeColumns = false;
			dgvDevs.AllowUserToResizeRows = false;
			dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dgvDevs.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
			dgvDevs.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			dgvDevs.BackgroundColor = Color.White;
			dgvDevs.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvDevs.Columns.AddRange(new DataGridViewColumn[] { dataGridViewCheckBoxColumn1 });
			dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle5.BackColor = Color.White;
			dataGridViewCellStyle5.Font = new Font("Microsoft Sans Serif", 6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle5.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle5.SelectionBackColor = Color.White;
			dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle5.WrapMode = DataGridViewTriState.False;
			dgvDevs.DefaultCellStyle = dataGridViewCellStyle5;
			dgvDevs.Location = new Point(6, 19);
			dgvDevs.Name = "dgvDevs";
			dgvDevs.RowHeadersVisible = false;
			dgvDevs.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			dataGridViewCellStyle6.BackColor = Color.White;
			dataGridViewCellStyle6.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle6.SelectionBackColor = Color.White;
			dataGridViewCellStyle6.SelectionForeColor = Color.Black;
			dgvDevs.RowsDefaultCellStyle = dataGridViewCellStyle6;
			dgvDevs.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvDevs.Size = new Size(475, 124);
			dgvDevs.TabIndex = 1;
			// 
			// dataGridViewCheckBoxColumn1
			// 
			dataGridViewCheckBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCheckBoxColumn1.HeaderText = "";
			dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
			dataGridViewCheckBoxColumn1.Width = 5;
			// 
			// btnUpload
			// 
			btnUpload.Location = new Point(12, 418);
			btnUpload.Name = "btnUpload";
			btnUpload.Size = new Size(89, 23);
			btnUpload.TabIndex = 5;
			btnUpload.Text = "Transferir";
			btnUpload.UseVisualStyleBackColor = true;
			btnUpload.Click += new EventHandler(btnUpload_Click);
			// 
			// statusStrip1
			// 
			statusStrip1.Items.AddRange(new ToolStripItem[] { status, progBar });
			statusStrip1.Location = new Point(0, 479);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.Size = new Size(517, 22);
			statusStrip1.SizingGrip = false;
			statusStrip1.TabIndex = 7;
			statusStrip1.Text = "statusStrip1";
			// 
			// status
			// 
			status.Name = "status";
			status.Size = new Size(502, 17);
			status.Spring = true;
			status.Text = "Pronto";
			status.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// progBar
			// 
			progBar.Name = "progBar";
			progBar.Size = new Size(200, 16);
			progBar.Visible = false;
			// 
			// btnAllUsers
			// 
			btnAllUsers.Location = new Point(12, 234);
			btnAllUsers.Name = "btnAllUsers";
			btnAllUsers.Size = new Size(181, 23);
			btnAllUsers.TabIndex = 8;
			btnAllUsers.Text = "Marcar todos os usuários";
			btnAllUsers.UseVisualStyleBackColor = true;
			btnAllUsers.Click += new EventHandler(btnAllUsers_Click);
			// 
			// btnNoUsers
			// 
			btnNoUsers.Location = new Point(290, 234);
			btnNoUsers.Name = "btnNoUsers";
			btnNoUsers.Size = new Size(181, 23);
			btnNoUsers.TabIndex = 9;
			btnNoUsers.Text = "Desmarcar todos os usuários";
			btnNoUsers.UseVisualStyleBackColor = true;
			btnNoUsers.Click += new EventHandler(btnNoUsers_Click);
			// 
			// label1
			// 
			label1.ForeColor = SystemColors.GrayText;
			label1.Location = new Point(156, 430);
			label1.Name = "label1";
			label1.Size = new Size(321, 28);
			label1.TabIndex = 10;
			label1.Text = "Nota: Digitais já cadastradas nos equipamentos serão substituídas pelas armazenadas na base de dados do sistema.";
			// 
			// btnPenDrive
			// 
			btnPenDrive.Location = new Point(12, 447);
			btnPenDrive.Name = "btnPenDrive";
			btnPenDrive.Size = new Size(138, 23);
			btnPenDrive.TabIndex = 5;
			btnPenDrive.Text = "Gravar em Pen Drive";
			btnPenDrive.UseVisualStyleBackColor = true;
			btnPenDrive.Click += new EventHandler(btnPenDrive_Click);
			// 
			// btnStopUpload
			// 
			btnStopUpload.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnStopUpload.Enabled = false;
			btnStopUpload.Location = new Point(102, 418);
			btnStopUpload.Name = "btnStopUpload";
			btnStopUpload.Size = new Size(43, 23);
			btnStopUpload.TabIndex = 14;
			btnStopUpload.Text = "Parar";
			btnStopUpload.UseVisualStyleBackColor = true;
			btnStopUpload.Click += new EventHandler(btnStopUpload_Click);
			// 
			// frmUploadUsers
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(517, 501);
			Controls.Add(btnStopUpload);
			Controls.Add(label1);
			Controls.Add(btnNoUsers);
			Controls.Add(btnAllUsers);
			Controls.Add(statusStrip1);
			Controls.Add(groupBox2);
			Controls.Add(btnPenDrive);
			Controls.Add(btnUpload);
			Controls.Add(groupBox1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = ((Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			Name = "frmUploadUsers";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Usuários do PC para o equipamento";
			FormClosing += new FormClosingEventHandler(frmUploadUsers_FormClosing);
			Load += new EventHandler(frmUploadUsers_Load);
			Shown += new EventHandler(frmUploadUsers_Shown);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			((ISupportInitialize)dgvUsers).EndInit();
			groupBox2.ResumeLayout(false);
			((ISupportInitialize)dgvDevs).EndInit();
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
