/*
 * Builds ten rows, one per finger index 0..9 kept in the item's Tag, and refreshes their state
 * from UserFingerprints after every change. Enrolling opens frmCaptureBiokey for three captures.
 * Each capture is turned into a template by the CIDBio handler, and all three are then saved in
 * one row. Every successful save or delete is written to the action log.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using FirebirdSql.Data.FirebirdClient;
using GerenciadorOrientado.Business;
using GerenciadorOrientado.Digitais;
using SeldaDor.Business;

namespace SeldaDor
{
    /// <summary>
    /// "Cadastro de digitais" of one saved user: lists the ten fingers (FINGERID 0..9) with the
    /// ones stored in DIGITAIS, enrols the chosen finger with three captures of frmCaptureBiokey
    /// (IMAGEM1-3 and the template in DIGITAL) and deletes one finger or all of them.
    /// </summary>
    public class frmDigitalUsuario : Form
    {
        /// <summary>
        /// The array position is the FINGERID: index 0 is the right thumb and index 5 the left
        /// thumb.
        /// </summary>
        private static readonly string[] s_NomesDedos = {
            "Polegar direito", "Indicador direito", "Médio direito", "Anelar direito", "Mínimo direito",
            "Polegar esquerdo", "Indicador esquerdo", "Médio esquerdo", "Anelar esquerdo", "Mínimo esquerdo" };

        private Usuario m_Usuario;
        private UserFingerprints m_Digitais = new UserFingerprints();
        /// <summary>
        /// Count of registered fingers, recomputed by CarregarDigitais; it enables "Excluir todas".
        /// </summary>
        private int m_Total = 0;

        public frmDigitalUsuario(Usuario usuario)
        {
            m_Usuario = usuario;
            InitializeComponent();

            lblUsuario.Text = string.Format("{0} - {1}", m_Usuario.PIN, m_Usuario.Nome);
            for (int i = 0; i < s_NomesDedos.Length; i++)
            {
                ListViewItem item = new ListViewItem(s_NomesDedos[i]);
                item.SubItems.Add("");
                item.Tag = i;
                lvDedos.Items.Add(item);
            }
            CarregarDigitais();
        }

        private void CarregarDigitais()
        {
            // Reloads from the database each time, so the list matches DIGITAIS after any enrol or
            // delete.
            m_Digitais.LoadUser(m_Usuario.PIN);

            m_Total = 0;
            foreach (ListViewItem item in lvDedos.Items)
            {
                bool cadastrada = m_Digitais.GetByFinger((int)item.Tag) != null;
                item.SubItems[1].Text = cadastrada ? "Cadastrada" : "";
                if (cadastrada)
                    m_Total++;
            }
            // Portuguese plural: 1 gives "1 digital cadastrada.", while 0 or 3 give "0 digitais
            // cadastradas." and "3 digitais cadastradas.".
            lblTotal.Text = String.Format("{0} digita{1} cadastrada{2}.", m_Total, (m_Total != 1) ? "is" : "l", (m_Total != 1) ? "s" : "");
            AtualizaBotoes();
        }

        private void AtualizaBotoes()
        {
            bool selecionado = lvDedos.SelectedItems.Count == 1;
            btnCadastrar.Enabled = selecionado;
            // The && stops SelectedItems[0] from being read when nothing is selected.
            btnExcluir.Enabled = selecionado && m_Digitais.GetByFinger((int)lvDedos.SelectedItems[0].Tag) != null;
            btnExcluirTodas.Enabled = m_Total > 0;
        }

        private void lvDedos_SelectedIndexChanged(object sender, EventArgs e)
        {
            AtualizaBotoes();
        }

        private void btnCadastrar_Click(object sender, EventArgs e)
        {
            if (lvDedos.SelectedItems.Count != 1)
                return;

            int dedo = (int)lvDedos.SelectedItems[0].Tag;
            // Replacing an existing finger needs a Yes; any other answer leaves the finger as it
            // is.
            if (m_Digitais.GetByFinger(dedo) != null &&
                MessageBox.Show("Este dedo já possui uma digital cadastrada. Deseja substituí-la?", "Substituir digital?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            frmCaptureBiokey captura = new frmCaptureBiokey(3);
            // The handler runs during ShowDialog, for each capture, before the dialog counts it.
            captura.CapturedFingerprint += new frmCaptureBiokey.CapturedFingerprintEventHandler(captura_CapturedFingerprint);
            try
            {
                // Saves only when the dialog ends with OK and all three captures were taken;
                // otherwise nothing is written.
                if (captura.ShowDialog(this) == DialogResult.OK && captura.NumCaptured == captura.NumCaptures)
                {
                    if (!GravarDigital(dedo, captura.Fingerprints))
                        MessageBox.Show("Não foi possível gravar a digital.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                captura.Destroy();
                captura.Dispose();
            }

            // Runs whether or not the save happened, so the list always reflects the database.
            CarregarDigitais();
        }

        /// <summary>
        /// Each capture keeps a copy of its image (the dialog tints the one it shows) and the
        /// template extracted from it; an image with no usable template is rejected, so the dialog
        /// asks for the finger again.
        /// </summary>
        private void captura_CapturedFingerprint(FingerprintUser fp)
        {
            // Works on a copy, so the dialog's own image is not used for extraction or stored.
            Bitmap bmp = new Bitmap(fp.Image);
            byte[] cinza = new byte[bmp.Width * bmp.Height];
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    // Weighted grey level, with weights summing to 1000 so the result stays within
                    // 0..255. For example, (255,0,0) gives 76245/1000 = 76, and white gives 255.
                    // The buffer is row-major, so pixel (x,y) is at x + Width*y.
                    cinza[x + bmp.Width * y] = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                }
            }

            byte[] template;
            if (new BrileDex.CIDBio().ExtractTemplate(cinza, (uint)bmp.Width, (uint)bmp.Height, out template) == BrileDex.RetCode.SUCCESS)
            {
                fp.Image = bmp;
                fp.Template = template;
            }
            else
            {
                // Marking the capture bad sends the dialog back for another attempt at this
                // finger.
                fp.IsGood = false;
            }
        }

        /// <summary>
        /// Replaces the finger's DIGITAIS row: the first capture's template in DIGITAL and the
        /// three images (PNG) in IMAGEM1-3.
        /// </summary>
        private bool GravarDigital(int dedo, FingerprintUser[] capturas)
        {
            try
            {
                FbParameter[] parms = new FbParameter[6];
                parms[0] = new FbParameter("@USUARIO", m_Usuario.PIN);
                parms[1] = new FbParameter("@FINGERID", dedo);
                // Only the first capture's template is stored; the other two captures give only
                // images.
                parms[2] = new FbParameter("@DIGITAL", Convert.ToBase64String(capturas[0].Template));
                // Reads capturas[0..2], relying on the caller having asked frmCaptureBiokey for 3
                // captures.
                for (int i = 0; i < 3; i++)
                {
                    MemoryStream ms = new MemoryStream();
                    capturas[i].Image.Save(ms, ImageFormat.Png);
                    parms[3 + i] = new FbParameter("@IMAGEM" + (i + 1), FbDbType.Binary);
                    parms[3 + i].Value = ms.ToArray();
                }

                // The DELETE before the INSERT leaves one row per user and finger, both for a
                // first enrolment and for a replacement.
                BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS WHERE USUARIO=? AND FINGERID=?", new FbParameter[] { parms[0], parms[1] });
                BaseDados.ExecuteNonQuery("INSERT INTO DIGITAIS (USUARIO,FINGERID,DIGITAL,IMAGEM1,IMAGEM2,IMAGEM3) VALUES (?,?,?,?,?,?)", parms);
            }
            catch (Exception ex)
            {
                BaseDados.gravaLog("Erro gravando digital: " + ex.Message);
                return false;
            }

            // Reached only when both statements succeeded; any exception is written to the log and
            // returns false before this point.
            ActionLog.LogUsuarioAlterado(Principal.Manager.Username, m_Usuario.PIN, m_Usuario.Nome);
            return true;
        }

        private void btnExcluir_Click(object sender, EventArgs e)
        {
            if (lvDedos.SelectedItems.Count != 1)
                return;

            // Acts only on a finger that is stored; the button is disabled otherwise, and this
            // check covers a stale selection.
            Fingerprint fp = m_Digitais.GetByFinger((int)lvDedos.SelectedItems[0].Tag);
            if (fp == null)
                return;

            if (MessageBox.Show("Deseja excluir a digital do dedo " + lvDedos.SelectedItems[0].Text.ToLower() + "?", "Excluir digital",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // The action log is written only when the delete succeeded.
            if (fp.Delete())
                ActionLog.LogUsuarioAlterado(Principal.Manager.Username, m_Usuario.PIN, m_Usuario.Nome);
            else
                MessageBox.Show("Não foi possível excluir a digital.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

            CarregarDigitais();
        }

        private void btnExcluirTodas_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deseja excluir todas as digitais do usuário?", "Excluir digitais",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            if (m_Digitais.DeleteAll())
                ActionLog.LogUsuarioAlterado(Principal.Manager.Username, m_Usuario.PIN, m_Usuario.Nome);
            else
                MessageBox.Show("Não foi possível excluir as digitais.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

            CarregarDigitais();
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
            this.lblUsuario = new System.Windows.Forms.Label();
            this.lvDedos = new System.Windows.Forms.ListView();
            this.colDedo = new System.Windows.Forms.ColumnHeader();
            this.colDigital = new System.Windows.Forms.ColumnHeader();
            this.lblTotal = new System.Windows.Forms.Label();
            this.btnCadastrar = new System.Windows.Forms.Button();
            this.btnExcluir = new System.Windows.Forms.Button();
            this.btnExcluirTodas = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUsuario
            // 
            this.lblUsuario.AutoEllipsis = true;
            this.lblUsuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUsuario.Location = new System.Drawing.Point(12, 9);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new System.Drawing.Size(348, 16);
            this.lblUsuario.TabIndex = 0;
            // 
            // lvDedos
            // 
            this.lvDedos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDedo,
            this.colDigital});
            this.lvDedos.FullRowSelect = true;
            this.lvDedos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvDedos.HideSelection = false;
            this.lvDedos.Location = new System.Drawing.Point(12, 31);
            this.lvDedos.MultiSelect = false;
            this.lvDedos.Name = "lvDedos";
            this.lvDedos.Size = new System.Drawing.Size(240, 200);
            this.lvDedos.TabIndex = 1;
            this.lvDedos.UseCompatibleStateImageBehavior = false;
            this.lvDedos.View = System.Windows.Forms.View.Details;
            this.lvDedos.SelectedIndexChanged += new System.EventHandler(this.lvDedos_SelectedIndexChanged);
            // 
            // colDedo
            // 
            this.colDedo.Text = "Dedo";
            this.colDedo.Width = 130;
            // 
            // colDigital
            // 
            this.colDigital.Text = "Digital";
            this.colDigital.Width = 85;
            // 
            // lblTotal
            // 
            this.lblTotal.Location = new System.Drawing.Point(12, 238);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(240, 16);
            this.lblTotal.TabIndex = 2;
            // 
            // btnCadastrar
            // 
            this.btnCadastrar.Location = new System.Drawing.Point(260, 31);
            this.btnCadastrar.Name = "btnCadastrar";
            this.btnCadastrar.Size = new System.Drawing.Size(100, 23);
            this.btnCadastrar.TabIndex = 3;
            this.btnCadastrar.Text = "Cadastrar...";
            this.btnCadastrar.UseVisualStyleBackColor = true;
            this.btnCadastrar.Click += new System.EventHandler(this.btnCadastrar_Click);
            // 
            // btnExcluir
            // 
            this.btnExcluir.Location = new System.Drawing.Point(260, 60);
            this.btnExcluir.Name = "btnExcluir";
            this.btnExcluir.Size = new System.Drawing.Size(100, 23);
            this.btnExcluir.TabIndex = 4;
            this.btnExcluir.Text = "Excluir";
            this.btnExcluir.UseVisualStyleBackColor = true;
            this.btnExcluir.Click += new System.EventHandler(this.btnExcluir_Click);
            // 
            // btnExcluirTodas
            // 
            this.btnExcluirTodas.Location = new System.Drawing.Point(260, 89);
            this.btnExcluirTodas.Name = "btnExcluirTodas";
            this.btnExcluirTodas.Size = new System.Drawing.Size(100, 23);
            this.btnExcluirTodas.TabIndex = 5;
            this.btnExcluirTodas.Text = "Excluir todas";
            this.btnExcluirTodas.UseVisualStyleBackColor = true;
            this.btnExcluirTodas.Click += new System.EventHandler(this.btnExcluirTodas_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFechar.Location = new System.Drawing.Point(260, 233);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(100, 23);
            this.btnFechar.TabIndex = 6;
            this.btnFechar.Text = "Fechar";
            this.btnFechar.UseVisualStyleBackColor = true;
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // frmDigitalUsuario
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(372, 266);
            this.Controls.Add(this.lblUsuario);
            this.Controls.Add(this.lvDedos);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.btnCadastrar);
            this.Controls.Add(this.btnExcluir);
            this.Controls.Add(this.btnExcluirTodas);
            this.Controls.Add(this.btnFechar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDigitalUsuario";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cadastro de digitais";
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private Label lblUsuario;
        private ListView lvDedos;
        private ColumnHeader colDedo;
        private ColumnHeader colDigital;
        private Label lblTotal;
        private Button btnCadastrar;
        private Button btnExcluir;
        private Button btnExcluirTodas;
        private Button btnFechar;
    }
}
