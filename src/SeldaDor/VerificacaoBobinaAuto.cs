/*
 * Periodically checks every networked clock for remaining paper and shows one message naming those
 * running low. A WinForms timer fires timer_tick on the UI thread at an interval taken in minutes
 * from the bobinaTempo setting. Each tick connects to each device and reads its info: models 25 to
 * 28 go through iDClass_Conectar with the stored login on port 443, and the rest through Conectar
 * on the stored port. Remaining paper at or below bobinaTamanho times 10 counts as low. Destroy
 * stops the timer.
 */
using System;
using System.Windows.Forms;

namespace SeldaDor
{
    class VerificacaoBobinaAuto
    {
        private System.Windows.Forms.Timer msgTimer;

        public VerificacaoBobinaAuto()
        {
            msgTimer = new Timer();
            // Minutes are converted to milliseconds; a setting of 5 gives 300000. A setting of
            // zero or less makes Interval throw.
            msgTimer.Interval = Properties.Settings.Default.bobinaTempo * 60000;
            msgTimer.Tick += new EventHandler(timer_tick);
            msgTimer.Start();
        }

        private void timer_tick(object sender, EventArgs e)
        {
            try
            {
                int qtdPoucaBobina = 0;
                string listaBobina = "";
                String ip;
                int porta;

                // Because the tick runs on the UI thread, each connection and read blocks the
                // interface until it returns.
                foreach (var equip in GerenciadorOrientado.Business.Equipamento.GetAllNetworked(true))
                {
                    Briledex.RepCid Rep = null;
                    try
                    {
                        Rep = new Briledex.RepCid();

                        // A device whose address does not resolve is skipped without notice.
                        if (BriledexUtil.GetIpFromName(equip.IP, out ip))
                        {
                            porta = equip.Porta;

                            if (equip.Model == 25 || equip.Model == 26 || equip.Model == 27 || equip.Model == 28)
                            {
                                if (Rep.iDClass_Conectar(ip, equip.iDClassLogin, equip.iDClassSenha, 443) == Briledex.RepCid.ErrosRep.Sucesso)
                                {
                                    uint numFuncionarios, espacoBobina, nsr;

                                    if (!Rep.LerInfo(out _, out numFuncionarios, out espacoBobina, out _, out nsr, out _, out _))
                                    {
                                        Rep.Desconectar();
                                        // A device whose info cannot be read is disconnected and
                                        // left out of the count.
                                        continue;
                                    }

                                    // With bobinaTamanho at 5, a reading of 50 or less marks the
                                    // device as low.
                                    if (espacoBobina <= Properties.Settings.Default.bobinaTamanho * 10)
                                    {
                                        qtdPoucaBobina += 1;
                                        listaBobina = listaBobina + "\r\n - " + equip.Name;
                                    }

                                    Rep.Desconectar();
                                }
                            }
                            else
                            {
                                if (Rep.Conectar(ip, porta, 0) == Briledex.RepCid.ErrosRep.Sucesso)
                                {
                                    uint numFuncionarios, espacoBobina, nsr;

                                    if (!Rep.LerInfo(out _, out numFuncionarios, out espacoBobina, out _, out nsr, out _, out _))
                                    {
                                        Rep.Desconectar();
                                        continue;
                                    }

                                    if (espacoBobina <= Properties.Settings.Default.bobinaTamanho * 10)
                                    {
                                        qtdPoucaBobina += 1;
                                        listaBobina = listaBobina + "\r\n - " + equip.Name;
                                    }

                                    Rep.Desconectar();
                                }
                            }
                        }
                    }
                    catch
                    {
                        // A failure on one clock skips only that clock so the rest are still
                        // checked; its connection is closed first.
                        if (Rep != null)
                            Rep.Desconectar();
                        continue;
                    }
                }

                if (qtdPoucaBobina > 0)
                {
                    // The timer is paused while the modal box is open, so further ticks do not
                    // stack more boxes, and it resumes after the box is closed.
                    msgTimer.Stop();
                    MessageBox.Show("Há " + qtdPoucaBobina.ToString() + " equipamento's com pouca bobina" + listaBobina, "Bobina de papel", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    msgTimer.Start();
                }
            }
            catch
            {
                // ignore all erros
            }
        }

        /// <summary>
        /// The finally block clears the field even if Stop throws; a second call does nothing
        /// because the field is then null.
        /// </summary>
        public void Destroy()
        {
            if (msgTimer != null)
            {
                try
                {
                    msgTimer.Stop();
                }
                finally
                {
                    msgTimer = null;
                }
            }
        }
    }
}
