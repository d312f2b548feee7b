/*
 * Lists the rows of EQUIPAMENTOS as checkable devices and, on the button click, connects to each
 * checked device in turn over serial/RS485 or the network. It then sends either the HORARIOS table
 * or each user's schedule numbers, depending on the constructor flag, and disconnects. Load must
 * run before the click, because it fills m_CodigosEquips in the same order as the list items. The
 * click reads codes by list index and sets dwMachine before either send method runs.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Windows.Forms;
using zkemkeeper;

#endregion

namespace SeldaDor
{
    public partial class EnviarHorarios : Form
    {
        /// <summary>
        /// Chooses the mode. When true, it sends per-user schedule assignments via ENVIAUSERS,
        /// renames the window and pre-checks every device. When false, it sends the schedule table
        /// via ENVIAHORARIOS.
        /// </summary>
        private bool user;
        /// <summary>
        /// Device codes indexed exactly like List.Items, filled in Load. The click reads
        /// m_CodigosEquips[i] with a checked list index, so the array and the list must keep the
        /// same order.
        /// </summary>
        private int[] m_CodigosEquips;
        /// <summary>
        /// Machine number taken from EQUIP_RS485 of the device being handled. It is assigned in the
        /// click before each send and passed to every SDK call in both send methods.
        /// </summary>
        private int dwMachine;

        public EnviarHorarios(bool usuarios)
        {
            user = usuarios;
            InitializeComponent();
        }

        private void EnviarHorarios_Load(object sender, EventArgs e)
        {
            status.Text = "";
            if (user)
            {
                Text = "Usuários";
            }
            // The query has no ORDER BY; the code array and the list items both follow whatever
            // row order it returns.
            DataTable t = BaseDados.ExecuteDataTable("SELECT CODIGO,NOME from EQUIPAMENTOS");
            m_CodigosEquips = new int[t.Rows.Count];
            List.BeginUpdate();
            List.Items.Clear();
            for (var i = 0; i < t.Rows.Count; i++)
            {
                DataRow r = t.Rows[i];
                m_CodigosEquips[i] = Convert.ToInt32(r["CODIGO"]);
                // Items start checked in user mode or when there is exactly one device; with a
                // single row, even schedule mode pre-checks it.
                List.Items.Add(r["NOME"].ToString(), user || t.Rows.Count == 1);
            }

            List.EndUpdate();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (List.CheckedItems.Count == 0)
            {
                MessageBox.Show("Selecione ao menos um equipamento antes de continuar", "Erro", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                return;
            }

            bool ok;

            // Full rows are keyed by NOME so the checked item's display text finds its row.
            // Setting the primary key requires NOME to be unique across devices.
            DataTable eqlist = BaseDados.ExecuteDataTable("SELECT * from EQUIPAMENTOS");
            eqlist.PrimaryKey = new[] {eqlist.Columns["NOME"]};
            // CheckedIndices is copied first because SetItemChecked inside the loop changes the
            // live collection, and enumerating it directly would then fail.
            foreach (int i in new ArrayList(List.CheckedIndices))
            {
                DataRow eqInfo = eqlist.Rows.Find(List.Items[i].ToString());

                // A device the manager refuses is reported once and skipped with no retry offer.
                if (!Principal.Manager.AllowConnectToDev(Convert.ToInt32(eqInfo["CODIGO"])))
                {
                    MessageBox.Show(
                        string.Format("Não é possível conectar com o equipamento {0}.", eqInfo["NOME"].ToString()),
                        "Erro",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                // Retry loop for one device. It leaves by break on success or Ignore, repeats the
                // connection on Retry, and returns on Abort, which leaves the remaining checked
                // devices untouched.
                do
                {
                    status.Text = List.Items[i] + ": Conectando...";
                    // Lets the status label repaint while the blocking connect runs.
                    Application.DoEvents();
                    Principal.cid.SetCommPassword(Convert.ToInt32(eqInfo["CHAVECOM"].ToString()));
                    try
                    {
                        // Only the exact strings "Serial" and "RS485" use the COM port, RS485
                        // address and baud rate; any other value connects over TCP.
                        if (eqInfo["COMUNICACAO"].ToString() == "Serial" || eqInfo["COMUNICACAO"].ToString() == "RS485")
                        {
                            ok = Principal.cid.Connect_Com(Convert.ToInt32(eqInfo["PORTACOM"].ToString()),
                                                           Convert.ToInt32(eqInfo["EQUIP_RS485"]),
                                                           Convert.ToInt32(eqInfo["BAUDRATE"].ToString()));
                        }
                        else
                        {
                            // The IP field goes through DNS, so it may hold a host name or a
                            // literal address; the first resolved address is used. Any exception
                            // here, including a failed conversion or resolution, is caught and
                            // treated as a failed connection.
                            ok = Principal.cid.Connect_Net(Dns.GetHostAddresses(eqInfo["IP"].ToString())[0].ToString(),
                                                           Convert.ToInt32(eqInfo["PORTA_TCP"]));
                        }
                    }
                    catch
                    {
                        ok = false;
                    }

                    // Set for both transports, since the send methods address the device by this
                    // number.
                    dwMachine = Convert.ToInt32(eqInfo["EQUIP_RS485"]);
                    if (ok)
                    {
                        StatusEquipamentos.SetStatus(Convert.ToInt32(eqInfo["CODIGO"]), StatusEquipamentos.Status.Ok);

                        status.Text = "Enviando...";
                        Application.DoEvents();
                        bool ret = false;
                        if (!user)
                        {
                            ret = ENVIAHORARIOS(m_CodigosEquips[i], List.Items[i].ToString());
                        }
                        else
                        {
                            ret = ENVIAUSERS(m_CodigosEquips[i], List.Items[i].ToString());
                        }

                        status.Text = "Desconectando";
                        Application.DoEvents();
                        Principal.cid.Disconnect();
                        // A successful send unchecks the device and a failed one stays checked, so
                        // pressing the button again resends only the failures.
                        List.SetItemChecked(i, !ret);
                        status.Text = "Horários enviados.";
                        break;
                    }
                    else
                    {
                        StatusEquipamentos.SetStatus(Convert.ToInt32(eqInfo["CODIGO"]), StatusEquipamentos.Status.Error);

                        status.Text = List.Items[i] + ": Erro";
                        Application.DoEvents();
                        DialogResult r = MessageBox.Show("Erro na conexão com " + List.Items[i], "Erro",
                                                         MessageBoxButtons.
                                                            AbortRetryIgnore, MessageBoxIcon.
                                                                                  Error);
                        // Retry continues the do-while, whose true condition re-runs the
                        // connection; Ignore falls through to break and moves to the next device.
                        if (r == DialogResult.Retry)
                        {
                            continue;
                        }
                        if (r == DialogResult.Abort)
                        {
                            return;
                        }
                        break;
                    }
                } while (true);
            }
        }

        /// <summary>
        /// Builds one colon-joined string of schedule numbers per user ID and sends it with
        /// SetUserTZStr, returning false if any send failed.
        /// </summary>
        private bool ENVIAUSERS(int codEquip, string equipName)
        {
            bool ok = true;


            status.Text = string.Format("{0}: Preparando transferência.", equipName);

            // The LEFT JOINs give one row per user per assigned schedule. A user with no schedule
            // yields a single row whose NUMERO is null, and its ToString is empty.
            DataTable userlist = BaseDados.ExecuteDataTable(
                "SELECT u.ID, h.NUMERO FROM USUARIOS u " +
                "LEFT JOIN USERTIME ut ON ut.ID=u.ID " +
                "LEFT JOIN HORARIOS h ON ut.HORARIO=h.CODIGO " +
                "ORDER BY u.ID");

            DataTable listaEnvio = new DataTable();
            listaEnvio.Columns.Add("ID", typeof(int));
            listaEnvio.Columns.Add("TZ", typeof(string));

            //preparar lista de envio
            ArrayList _added = new ArrayList();
            // The first pass creates one output row per distinct ID, in ID order, with an empty
            // TZ.
            foreach (DataRow row in userlist.Rows)
            {
                int uid = Convert.ToInt32(row["ID"]);
                if (!_added.Contains(uid))
                {
                    _added.Add(uid);
                    DataRow newRow = listaEnvio.NewRow();
                    newRow["ID"] = uid;
                    newRow["TZ"] = "";
                    listaEnvio.Rows.Add(newRow);
                }
            }

            //preencher lista de envio
            foreach (DataRow row in userlist.Rows)
            {
                // The second pass appends each NUMERO to its user's row by a linear search. For
                // example, rows (5,2) and (5,7) give "2" and then "2:7".
                int uid = Convert.ToInt32(row["ID"]);
                foreach (DataRow r in listaEnvio.Rows)
                {
                    if (Convert.ToInt32(r["ID"]) == uid)
                    {
                        if (r["TZ"].ToString() != "")
                        {
                            r["TZ"] = r["TZ"].ToString() + ":";
                        }
                        r["TZ"] = r["TZ"] + row["NUMERO"].ToString();
                        break;
                    }
                }
            }
            int n = 0;
            foreach (DataRow row in listaEnvio.Rows)
            {
                n++;
                string tz = row["TZ"].ToString();
                // A user with no schedule numbers is sent "0".
                if (tz == "")
                {
                    tz = "0";
                }
                // Because of &&, once one call fails no later SetUserTZStr calls are made, but the
                // loop still runs and the progress text still counts up.
                ok = ok && Principal.cid.SetUserTZStr(dwMachine,
                                                      Convert.ToInt32(row["ID"]),
                                                          /*HORARIOS*/tz);
                // Progress shows the position among distinct users, for example "Enviando 3/40."
                status.Text = string.Format("{0}: Enviando {1}/{2}.", equipName, n, listaEnvio.Rows.Count);
                Application.DoEvents();
            }

            status.Text = string.Format("{0}: Concluído.", equipName);
            if (!ok)
            {
                MessageBox.Show("Não foi possível enviar os dados para o equipamento " + equipName + ".", "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
            return ok;
        }

        /// <summary>
        /// Sends every HORARIOS row as a 56-character string of fourteen 4-digit fields, in column
        /// order DOMI, DOMT through SABI, SABT, under that row's NUMERO.
        /// </summary>
        private bool ENVIAHORARIOS(int codEquip, string equipName)
        {
            bool ok = true;
            DataTable horarios = BaseDados.ExecuteDataTable("SELECT * FROM HORARIOS");

            foreach (DataRow r in horarios.Rows)
            {
                // The (short) casts require the columns to hold Int16 values. The d4 format
                // zero-pads, so 900 becomes "0900".
                string txSabT = string.Format("{0:d4}", (short)r["SABT"]);
                // Only SABT is adjusted: any value whose text ends in "10" has its last two digits
                // replaced, so 1810 is sent as "1811" and 0010 as "0011".
                if (txSabT.EndsWith("10"))
                    txSabT = txSabT.Substring(0, 2) + "11";
                // The && short-circuit stops further SetTZInfo calls after the first failure,
                // leaving later rows unsent.
                ok = ok && Principal.cid.SetTZInfo(dwMachine, (short)r["NUMERO"],
                                                       string.Format("{0:d4}", (short)r["DOMI"]) +
                                                       string.Format("{0:d4}", (short)r["DOMT"]) +
                                                       string.Format("{0:d4}", (short)r["SEGI"]) +
                                                       string.Format("{0:d4}", (short)r["SEGT"]) +
                                                       string.Format("{0:d4}", (short)r["TERI"]) +
                                                       string.Format("{0:d4}", (short)r["TERT"]) +
                                                       string.Format("{0:d4}", (short)r["QUAI"]) +
                                                       string.Format("{0:d4}", (short)r["QUAT"]) +
                                                       string.Format("{0:d4}", (short)r["QUII"]) +
                                                       string.Format("{0:d4}", (short)r["QUIT"]) +
                                                       string.Format("{0:d4}", (short)r["SEXI"]) +
                                                       string.Format("{0:d4}", (short)r["SEXT"]) +
                                                       string.Format("{0:d4}", (short)r["SABI"]) +
                                                       txSabT);
            }
            if (!ok)
            {
                MessageBox.Show("Não foi possível enviar os dados para o equipamento " + equipName + ".", "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
            // The click uses this result to decide whether the device stays checked.
            return ok;
        }
    }
}
