/*
 * Modal dialog of per-device options. The caller fills the public properties, shows the form, and
 * after DialogResult.OK reads the same properties back; each one reads and writes its control
 * directly. The iDClass flag chooses which security group is shown. The erase button deletes
 * nothing itself and only raises EraseDataClicked for the owner.
 */
using System;
using System.Windows.Forms;

namespace SeldaDor
{
    public partial class frmAdditionalDevOpts : Form
    {
        #region PROPRIEDADES
        public bool UseCommKey
        {
            get { return chkCommKey.Checked; }
            // A changed value fires chkCommKey_CheckedChanged, which enables or disables the key
            // box to match; assigning the current value fires nothing.
            set { chkCommKey.Checked = value; }
        }
        public string CommKey
        {
            get { return txtCommKey.Text; }
            set { txtCommKey.Text = value; }
        }

        public bool UseSpecialTxtConfig
        {
            get { return chkSpecialTxt.Checked; }
            set { chkSpecialTxt.Checked = value; }
        }
        public string TxtLayout
        {
            get { return txtLayout.Text; }
            set { txtLayout.Text = value; }
        }
        public string TxtFileName
        {
            get { return txtFilename.Text; }
            set { txtFilename.Text = value; }
        }
        public string iDClassLogin
        {
            get { return txtiDClassLogin.Text; }
            set { txtiDClassLogin.Text = value; }
        }
        public string iDClassBobina
        {
            get { return txtBobina.Text; }
            set { txtBobina.Text = value; }
        }
        public string iDClassSenha
        {
            get { return txtiDClassSenha.Text; }
            set { txtiDClassSenha.Text = value; }
        }
        bool _idClass;
        public bool iDClass
        {
            get { return _idClass; }
            set
            {
                // grpSegiDClass and grpSegiDX sit at the same spot in the designer, so this shows
                // exactly one of them. The Bobina group appears only with the login/password
                // group.
                grpSegiDClass.Visible = (_idClass = value);
                grpBobinaiDClass.Visible = _idClass;
                grpSegiDX.Visible = !_idClass;
            }
        }
        #endregion
        #region EVENTOS
        /// <summary>
        /// Raised by the erase button; with no subscriber the click has no effect.
        /// </summary>
        public event EventHandler EraseDataClicked;
        #endregion
        #region CONSTRUTORES
        public frmAdditionalDevOpts()
        {
            InitializeComponent();
        }
        private void chkSpecialTxt_CheckedChanged(object sender, EventArgs e)
        {
            btnChangeLayout.Enabled = btnChangeFileName.Enabled = chkSpecialTxt.Checked;
        }
        private void chkCommKey_CheckedChanged(object sender, EventArgs e)
        {
            txtCommKey.Enabled = chkCommKey.Checked;
        }
        private void btnChangeLayout_Click(object sender, EventArgs e)
        {
            Formato f = new Formato();
            f.DepForm = true;
            f.FormatoStr = txtLayout.Text;
            // The layout is replaced only when Formato returns OK; cancelling keeps the old text.
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                txtLayout.Text = f.FormatoStr;
            f.Dispose();
        }
        private void btnChangeFileName_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "txt";
            dlg.Filter = "Arquivos de texto (*.txt)|*.txt";
            dlg.FileName = txtFilename.Text;
            // An existing file can be picked without a prompt; the dialog only chooses the path.
            dlg.OverwritePrompt = false;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                txtFilename.Text = dlg.FileName;
            dlg.Dispose();

        }
        private void btnEraseData_Click(object sender, EventArgs e)
        {
            if (EraseDataClicked != null) 
                EraseDataClicked(this, EventArgs.Empty);
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            uint dummy;
            //valida as opções
            if ((chkCommKey.Checked) && (!uint.TryParse(txtCommKey.Text, out dummy)))
            {
                MessageBox.Show("A chave de comunicação deve ser um número inteiro positivo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Leaving DialogResult unset keeps the dialog open; with no control box, OK is its
                // only button out.
                return;
            }
            
            //fechar
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        #endregion

        private void frmAdditionalDevOpts_Load(object sender, EventArgs e)
        {
            
        }

    }
}
