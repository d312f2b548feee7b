/*
 * Dialog that reports whether a newer build exists. A caller may set the result before showing it;
 * otherwise Shown queries BriledexUtil.CheckUpdates and passes the answer to UpdateStatusAuto.
 * Each status swaps the icon and heading and shows at most one of two overlapping panels, the
 * up-to-date notice or the download link.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SeldaDor
{
    public partial class frmCheckUpdate : Form
    {
        /// <summary>
        /// Set by the three setters that carry a result; if already true when the form appears,
        /// Shown skips the automatic check.
        /// </summary>
        private bool m_HasStatus;

        #region CONSTRUTORES
        public frmCheckUpdate()
        {
            InitializeComponent();
            lblVersion.Text = string.Format("Versão instalada: " + Program.Version);
        }
        #endregion

        #region PUBLICOS
        public void SetStatusNoUpdates()
        {
            m_HasStatus = true;
            pctStatus.Image = SeldaDor.Properties.Resources.ok_icon;
            lblStatus.Text = "Nenhuma atualização disponível";
            pnlUpdate.Visible = false;
            pnlUpToDate.Visible = true;
        }
        public void SetStatusNewVersion(string version, DateTime? releaseDate, string link)
        {
            m_HasStatus = true;
            pctStatus.Image = SeldaDor.Properties.Resources.Information_icon;
            lblStatus.Text = "Nova versão disponível";
            // The date part is added only when releaseDate has a value; without it the parentheses
            // are omitted.
            lblUpdate.Text = String.Format("A versão {0}{1} está disponível. Utilize o link abaixo para baixá-la.", version, (releaseDate != null) ? " (" + ((DateTime)releaseDate).ToShortDateString() + ")" : "");
            lnkUpdate.Text = link;
            pnlUpdate.Visible = true;
            pnlUpToDate.Visible = false;
        }
        public void SetStatusNewImportantVersion(string version, DateTime? releaseDate, string link)
        {
            m_HasStatus = true;
            pctStatus.Image = SeldaDor.Properties.Resources.warn_icon;
            lblStatus.Text = "Nova atualização importante disponível";
            lblUpdate.Text = String.Format("A versão {0}{1} está disponível. Utilize o link abaixo para baixá-la.", version, (releaseDate != null) ? " (" + ((DateTime)releaseDate).ToShortDateString() + ")" : "");
            lnkUpdate.Text = link;
            pnlUpdate.Visible = true;
            pnlUpToDate.Visible = false;
        }
        /// <summary>
        /// Unlike the other setters this leaves m_HasStatus false, so calling it before showing
        /// does not stop the automatic check.
        /// </summary>
        public void SetStatusUnknown()
        {
            pctStatus.Image = SeldaDor.Properties.Resources.unkn_icon;
            lblStatus.Text = "Não foi possível conectar";
            pnlUpdate.Visible = pnlUpToDate.Visible = false;
        }
        #endregion

        #region EVENTOS
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void lnkUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only a left click opens the link; the right button brings up the copy/install menu
            // attached to the label.
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            if (!IsWebLink(this.lnkUpdate.Text))
                return;
            System.Diagnostics.Process.Start(this.lnkUpdate.Text);
        }
        /// <summary>
        /// True only for an absolute http or https URI, so Process.Start is never handed a file
        /// path or program: "C:\setup.msi" has scheme file and returns false.
        /// </summary>
        private static bool IsWebLink(string link)
        {
            Uri uri;
            return Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
        #endregion

        private void frmCheckUpdate_Load(object sender, EventArgs e)
        {
            CenterToParent();
        }
        private void frmCheckUpdate_Shown(object sender, EventArgs e)
        {
            CenterToParent();
            if (!m_HasStatus)
            {
                string newVersion, link;
                DateTime? newReleaseDate;
                // A failed query shows the could-not-connect status; UpdateStatusAuto's return
                // value is unused here.
                if (BriledexUtil.CheckUpdates(out newVersion, out newReleaseDate, out link))
                {
                    UpdateStatusAuto(newVersion, newReleaseDate, link);
                }
                else
                    SetStatusUnknown();
            }
        }
        #region PUBLICOS
        /// <summary>
        /// Returns true only when the given version is newer than this assembly. A leading "!"
        /// marks an important update: "!2.3.0" becomes "2.3.0" and, if newer, shows the warning
        /// status. System.Version counts missing parts as lower, so "2.3" is older than assembly
        /// 2.3.0.0.
        /// </summary>
        public bool UpdateStatusAuto(string newVersion, DateTime? newReleaseDate, string link)
        {
            if ((newVersion.StartsWith("!")) && (newVersion.Length > 1))
            {
                newVersion = newVersion.Substring(1);
                if (new Version(newVersion) > System.Reflection.Assembly.GetExecutingAssembly().GetName().Version)
                {
                    SetStatusNewImportantVersion(newVersion, newReleaseDate, link);
                    return true;
                }
                else SetStatusNoUpdates();
            }
            else
            {
                if (new Version(newVersion) > System.Reflection.Assembly.GetExecutingAssembly().GetName().Version)
                {
                    SetStatusNewVersion(newVersion, newReleaseDate, link);
                    return true;
                }
                else SetStatusNoUpdates();
            }
            return false;
        }
        #endregion

        private void mnuInstall_Click(object sender, EventArgs e)
        {
            InstallUpdates();
        }
        private void InstallUpdates()
        {
            if (!IsWebLink(this.lnkUpdate.Text))
                return;
            BriledexUtil.DownloadAndRun(this, this.lnkUpdate.Text);
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // Failures here, such as empty text or a busy clipboard, are swallowed, so the
                // item then does nothing.
                Clipboard.SetText(lnkUpdate.Text);
            }
            catch { }
        }
    }
}
