/*
 * Lists the program's operators and lets the user add, edit or delete them. Each action first
 * validates the text boxes with ConfereCampos and then calls Principal.Manager. A false return
 * from Manager shows a warning, and an exception shows an error. The list is then reloaded with
 * Carregar, reselecting the affected name. Selecting a row copies its name and privilege into the
 * editing fields through SelectedIndexChanged. The combo index and the Manager.Privileges value
 * are cast into each other in both directions.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Gerenciamento dos operadores do programa: lista, cria, altera (nome, senha, privilégio) e
    /// exclui, sempre através de Principal.Manager, que mantém ao menos um administrador e registra
    /// as alterações no log de atividades.
    /// </summary>
    public partial class frmGManagers : Form
    {
        public frmGManagers()
        {
            InitializeComponent();
            // Enum.GetValues returns members sorted by value, so the combo index equals the enum
            // value only while the values run 0, 1, 2… without gaps. Every cast between
            // SelectedIndex and Privileges relies on this.
            foreach (Manager.Privileges p in Enum.GetValues(typeof(Manager.Privileges)))
                cmbPrivilegio.Items.Add(Manager.PrivilegeToString(p));
            cmbPrivilegio.SelectedIndex = (int)Manager.Privileges.Operator;
        }

        private void frmGManagers_Load(object sender, EventArgs e)
        {
            Carregar(null);
        }

        /// <summary>
        /// Rebuilds the list from Manager.List(). Selecting the row whose name equals selecionar
        /// fires SelectedIndexChanged and refills the fields from it. On a read error the list
        /// stays empty.
        /// </summary>
        private void Carregar(string selecionar)
        {
            lvOperadores.Items.Clear();
            DataTable dt;
            try
            {
                dt = Principal.Manager.List();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível ler os operadores:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            foreach (DataRow row in dt.Rows)
            {
                string nome = row["USERNAME"].ToString();
                string privilegio = "";
                if (row["PRIVILEGE"] != DBNull.Value)
                    privilegio = Manager.PrivilegeToString((Manager.Privileges)Convert.ToInt32(row["PRIVILEGE"]));
                ListViewItem item = new ListViewItem(new string[] { nome, privilegio });
                // Tag keeps the privilege as an int for reselecting the combo. A null PRIVILEGE
                // shows a blank column but edits as Operator.
                item.Tag = row["PRIVILEGE"] == DBNull.Value ? (int)Manager.Privileges.Operator : Convert.ToInt32(row["PRIVILEGE"]);
                lvOperadores.Items.Add(item);
                // This is an exact, case-sensitive comparison with the trimmed name the callers
                // pass in.
                if (nome == selecionar)
                    item.Selected = true;
            }
        }

        private string Selecionado
        {
            // Returns the first column's text, which is the user name, or null when nothing is
            // selected. MultiSelect is off, so at most one row can be selected.
            get { return lvOperadores.SelectedItems.Count > 0 ? lvOperadores.SelectedItems[0].Text : null; }
        }

        private void lvOperadores_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list or deselecting also raises this event; returning early keeps the
            // fields as they were.
            if (lvOperadores.SelectedItems.Count == 0)
                return;
            txtUsername.Text = lvOperadores.SelectedItems[0].Text;
            // Passwords are never shown. A blank password box on Alterar sends null instead of a
            // new password.
            txtSenha.Text = txtConfirma.Text = "";
            cmbPrivilegio.SelectedIndex = (int)lvOperadores.SelectedItems[0].Tag;
        }

        /// <summary>
        /// The name must be non-blank after trimming, and a password is required only when
        /// senhaObrigatoria is set. The two password boxes must match, so a blank password with a
        /// blank confirmation passes for Alterar.
        /// </summary>
        private bool ConfereCampos(bool senhaObrigatoria)
        {
            if (txtUsername.Text.Trim() == "")
            {
                MessageBox.Show("Informe o nome do operador.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (senhaObrigatoria && txtSenha.Text == "")
            {
                MessageBox.Show("Informe a senha do operador.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (txtSenha.Text != txtConfirma.Text)
            {
                MessageBox.Show("A senha e a confirmação não conferem.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void btnAdicionar_Click(object sender, EventArgs e)
        {
            if (!ConfereCampos(true))
                return;

            string nome = txtUsername.Text.Trim();
            try
            {
                // A false return is reported as a name clash. The privilege is the combo index
                // cast to the enum.
                if (!Principal.Manager.Create(nome, txtSenha.Text, (Manager.Privileges)cmbPrivilegio.SelectedIndex))
                {
                    MessageBox.Show("Já existe um operador com esse nome.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível criar o operador:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            txtSenha.Text = txtConfirma.Text = "";
            Carregar(nome);
        }

        private void btnAlterar_Click(object sender, EventArgs e)
        {
            // The selected row names the operator to change, while the name box holds its new
            // name. A rename is done by typing over the selected name.
            string antigo = Selecionado;
            if (antigo == null)
            {
                MessageBox.Show("Selecione o operador a alterar.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!ConfereCampos(false))
                return;

            string nome = txtUsername.Text.Trim();
            try
            {
                if (!Principal.Manager.Edit(antigo, nome, txtSenha.Text == "" ? null : txtSenha.Text, (Manager.Privileges)cmbPrivilegio.SelectedIndex))
                {
                    MessageBox.Show("Não foi possível alterar o operador: já existe outro operador com esse nome, ou ele é o último administrador.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível alterar o operador:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            txtSenha.Text = txtConfirma.Text = "";
            Carregar(nome);
        }

        private void btnExcluir_Click(object sender, EventArgs e)
        {
            string nome = Selecionado;
            if (nome == null)
                return;
            if (MessageBox.Show("Deseja excluir o operador '" + nome + "'?", "Excluir operador", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            try
            {
                if (!Principal.Manager.Delete(nome))
                {
                    MessageBox.Show("O último administrador não pode ser excluído.", "Operadores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível excluir o operador:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The fields are cleared and the list reloads without a selection, since the deleted
            // name no longer has a row.
            txtUsername.Text = txtSenha.Text = txtConfirma.Text = "";
            Carregar(null);
        }
    }
}
