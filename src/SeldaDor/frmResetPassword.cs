using System;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Desbloqueio da senha dos operadores (linha de comando -passwd): mostra o número de desafio
    /// e recebe o código de desbloqueio de 8 caracteres, conferido por Program.Main.
    /// </summary>
    public partial class frmResetPassword : Form
    {
        public frmResetPassword()
        {
            InitializeComponent();
        }

        /// <summary>Número de desafio a informar ao fornecedor (ex.: "A123456").</summary>
        public string Number
        {
            set { txtNumber.Text = value; }
        }

        /// <summary>Código de desbloqueio digitado.</summary>
        public string UnlockCode
        {
            get { return txtCode.Text; }
        }
    }
}
