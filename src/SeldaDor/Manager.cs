/*
 * Keeps the operator who is logged in and the MANAGERS rows that define operators. Login runs
 * Check, which reads the row through Find, recomputes the salted password hash and the
 * PRIV_CONFIRM hash, and only then accepts the stored privilege. The result becomes m_Username and
 * m_Privilege, which every Allow property reads. Create and Edit write PASSWD and PRIV_CONFIRM
 * together through NewRnd, Hash and PrivConfirm, so the pair always matches the row's RND,
 * username and privilege. Edit and Delete refuse to remove the last administrator, counted by
 * CountAdmins, and Edit keeps the in-memory operator in step when it renames or re-privileges the
 * current one.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    /// <summary>
    /// Operadores do programa (tabela MANAGERS): login, privilégios e cadastro.
    /// PASSWD = SHA-256(RND + senha); PRIV_CONFIRM = SHA-256(RND + USERNAME + PRIVILEGE + PASSWD),
    /// de modo que um PRIVILEGE alterado fora do programa é recusado no login.
    /// O construtor não acessa a base de dados (Principal cria a instância num inicializador estático).
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// The numeric values are stored in PRIVILEGE and also hashed into PRIV_CONFIRM, so
        /// renumbering them would make every existing row fail the login check.
        /// </summary>
        public enum Privileges
        {
            Admin = 0,
            Supervisor = 1,
            Operator = 2
        }

        /// <summary>
        /// Both null means nobody is logged in; Login and Edit always set the two together.
        /// </summary>
        private string m_Username = null;
        private Privileges? m_Privilege = null;

        /// <summary>
        /// Raised only when the current operator's name actually changes: a login or logout that
        /// changes it, or Edit renaming the logged-in operator. Logging in again under the same
        /// name does not raise it, even if the privilege changed.
        /// </summary>
        public event EventHandler UsernameChanged;

        public Manager()
        {
        }

        public string Username
        {
            get { return m_Username; }
        }

        /// <summary>
        /// Display text for a privilege; a value outside the enum falls to ToString, which yields
        /// its number, so 7 gives "7".
        /// </summary>
        public static string PrivilegeToString(Privileges p)
        {
            switch (p)
            {
                case Privileges.Admin: return "Administrador";
                case Privileges.Supervisor: return "Supervisor";
                case Privileges.Operator: return "Operador";
                default: return p.ToString();
            }
        }

        #region Login

        /// <summary>
        /// Confere usuário e senha em MANAGERS. Com sucesso o operador passa a ser o atual;
        /// com falha ninguém fica logado.
        /// </summary>
        public bool Login(string username, string password, bool logAction)
        {
            Privileges p;
            bool ok = Check(username, password, out p);

            // The previous name is captured before the fields change so the event below fires only
            // on a real change; a failed attempt logs out whoever was logged in.
            string oldUsername = m_Username;
            if (ok)
            {
                m_Username = username;
                m_Privilege = p;
            }
            else
            {
                m_Username = null;
                m_Privilege = null;
            }

            if (oldUsername != m_Username && UsernameChanged != null)
                UsernameChanged(this, EventArgs.Empty);

            // Only successful logins go to the action log, and only when the caller asks for it.
            if (ok && logAction)
                ActionLog.LogOperadorLogin(username, PrivilegeToString(p));

            return ok;
        }

        /// <summary>
        /// Informa se o operador existe.
        /// </summary>
        public bool PreLogin(string username)
        {
            // Any error from the query, such as an unreachable database, is reported as an unknown
            // operator rather than thrown.
            try
            {
                return Find(username) != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the row exists, PASSWD equals SHA-256 of RND plus the given
        /// password, PRIV_CONFIRM matches the hash recomputed from the stored fields, and PRIVILEGE
        /// is a defined enum value.
        /// </summary>
        private bool Check(string username, string password, out Privileges p)
        {
            // The out parameter must be assigned on every path; Operator is only a placeholder
            // that callers ignore when the result is false.
            p = Privileges.Operator;
            // An empty password passes this test and is hashed like any other; only null is
            // refused.
            if (string.IsNullOrEmpty(username) || password == null)
                return false;

            DataRow row;
            // Query errors count as a failed login instead of reaching the caller.
            try
            {
                row = Find(username);
            }
            catch
            {
                return false;
            }
            if (row == null)
                return false;

            // Trim drops any padding around the stored text, so it compares and hashes the same
            // way it was written.
            string rnd = row["RND"].ToString().Trim();
            string passwd = row["PASSWD"].ToString().Trim();
            // A row with a null PRIVILEGE never logs in.
            if (row["PRIVILEGE"] == DBNull.Value)
                return false;
            int privilege = Convert.ToInt32(row["PRIVILEGE"]);

            // Hash yields lowercase hex and the comparison ignores case, so stored hex in either
            // case matches.
            if (!string.Equals(passwd, Hash(rnd + password), StringComparison.OrdinalIgnoreCase))
                return false;
            // Recomputes PRIV_CONFIRM from the given username and the stored RND, PRIVILEGE and
            // PASSWD; a PRIVILEGE changed without recomputing this hash fails here.
            if (!string.Equals(row["PRIV_CONFIRM"].ToString().Trim(), PrivConfirm(rnd, username, privilege, passwd), StringComparison.OrdinalIgnoreCase))
                return false;
            // Checked last, so a value such as 5 that carries a matching hash is still refused
            // before the cast below.
            if (!Enum.IsDefined(typeof(Privileges), privilege))
                return false;

            p = (Privileges)privilege;
            return true;
        }

        /// <summary>
        /// Returns the first matching row, or null when there is none. Exceptions from BaseDados
        /// propagate, which is why Check and PreLogin wrap the call. The ? placeholder is filled
        /// from the parameter array in order.
        /// </summary>
        private static DataRow Find(string username)
        {
            DataTable dt = BaseDados.ExecuteDataTable(
                "SELECT PASSWD,PRIVILEGE,PRIV_CONFIRM,RND FROM MANAGERS WHERE USERNAME=?",
                new FbParameter[] { new FbParameter("@USERNAME", username) });
            if (dt.Rows.Count == 0)
                return null;
            return dt.Rows[0];
        }

        #endregion

        #region Cadastro

        /// <summary>
        /// Lista os operadores: colunas USERNAME e PRIVILEGE.
        /// </summary>
        public DataTable List()
        {
            // The trimmed names are written back into the returned table; PRIVILEGE stays the raw
            // stored integer.
            DataTable dt = BaseDados.ExecuteDataTable("SELECT USERNAME,PRIVILEGE FROM MANAGERS ORDER BY USERNAME");
            foreach (DataRow row in dt.Rows)
                row["USERNAME"] = row["USERNAME"].ToString().Trim();
            return dt;
        }

        /// <summary>
        /// Returns false and writes nothing for an empty name, a name over 64 characters, a null
        /// password or a name already present. Each new operator gets its own RND, so equal
        /// passwords still give different PASSWD values.
        /// </summary>
        public bool Create(string username, string password, Privileges p)
        {
            if (string.IsNullOrEmpty(username) || username.Length > 64 || password == null)
                return false;
            if (Find(username) != null)
                return false;

            string rnd = NewRnd();
            string passwd = Hash(rnd + password);
            BaseDados.ExecuteNonQuery(
                "INSERT INTO MANAGERS (USERNAME,PASSWD,PRIVILEGE,PRIV_CONFIRM,RND) VALUES (?,?,?,?,?)",
                new FbParameter[] {
                    new FbParameter("@USERNAME", username),
                    new FbParameter("@PASSWD", passwd),
                    new FbParameter("@PRIVILEGE", (int)p),
                    new FbParameter("@PRIV_CONFIRM", PrivConfirm(rnd, username, (int)p, passwd)),
                    new FbParameter("@RND", rnd) });

            // The acting operator is whoever is logged in now, which is null when nobody is.
            ActionLog.LogOperadorCriado(m_Username, username, PrivilegeToString(p));
            return true;
        }

        /// <summary>
        /// Keeps the name and changes only password and privilege; a null password keeps the
        /// current one.
        /// </summary>
        public bool Edit(string username, string password, Privileges p)
        {
            return Edit(username, username, password, p);
        }

        /// <summary>
        /// Altera nome, senha e privilégio de um operador. Senha null mantém a senha atual.
        /// O último administrador não pode deixar de sê-lo.
        /// </summary>
        public bool Edit(string oldUsername, string newUsername, string password, Privileges p)
        {
            // The new name gets the same 1 to 64 character limit as Create.
            if (string.IsNullOrEmpty(newUsername) || newUsername.Length > 64)
                return false;

            DataRow row = Find(oldUsername);
            if (row == null)
                return false;
            // Renaming onto another existing name is refused; keeping the same name skips this
            // lookup.
            if (newUsername != oldUsername && Find(newUsername) != null)
                return false;

            Privileges oldPrivilege = (Privileges)Convert.ToInt32(row["PRIVILEGE"]);
            // Demoting an administrator is refused when the count is 1 or less. With two
            // administrators the count is 2, so one of them may be demoted.
            if (oldPrivilege == Privileges.Admin && p != Privileges.Admin && CountAdmins() <= 1)
                return false;

            string rnd, passwd;
            // With no new password, the stored RND and PASSWD are reused; PRIV_CONFIRM is still
            // recomputed below because the name or privilege may change.
            if (password == null)
            {
                rnd = row["RND"].ToString().Trim();
                passwd = row["PASSWD"].ToString().Trim();
            }
            else
            {
                rnd = NewRnd();
                passwd = Hash(rnd + password);
            }

            // The parameters fill the ? marks in order, so the old name must stay last for the
            // WHERE clause.
            BaseDados.ExecuteNonQuery(
                "UPDATE MANAGERS SET USERNAME=?,PASSWD=?,PRIVILEGE=?,PRIV_CONFIRM=?,RND=? WHERE USERNAME=?",
                new FbParameter[] {
                    new FbParameter("@USERNAME", newUsername),
                    new FbParameter("@PASSWD", passwd),
                    new FbParameter("@PRIVILEGE", (int)p),
                    new FbParameter("@PRIV_CONFIRM", PrivConfirm(rnd, newUsername, (int)p, passwd)),
                    new FbParameter("@RND", rnd),
                    new FbParameter("@OLDUSERNAME", oldUsername) });

            ActionLog.LogOperadorAlterado(newUsername, oldUsername, PrivilegeToString(oldPrivilege), PrivilegeToString(p));

            // When the edited operator is the one logged in, the in-memory name and privilege take
            // the new values, so the Allow properties reflect a promotion or demotion at once.
            if (m_Username != null && m_Username == oldUsername)
            {
                m_Username = newUsername;
                m_Privilege = p;
                if (newUsername != oldUsername && UsernameChanged != null)
                    UsernameChanged(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Exclui um operador. O último administrador não pode ser excluído.
        /// </summary>
        public bool Delete(string username)
        {
            // As in Edit, an administrator row is removed only while another administrator
            // remains.
            DataRow row = Find(username);
            if (row == null)
                return false;
            if (Convert.ToInt32(row["PRIVILEGE"]) == (int)Privileges.Admin && CountAdmins() <= 1)
                return false;

            BaseDados.ExecuteNonQuery("DELETE FROM MANAGERS WHERE USERNAME=?",
                new FbParameter[] { new FbParameter("@USERNAME", username) });

            ActionLog.LogOperadorApagado(username);
            return true;
        }

        /// <summary>
        /// COUNT always returns one row, so Rows[0] exists even when there are no administrators.
        /// </summary>
        private static int CountAdmins()
        {
            DataTable dt = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM MANAGERS WHERE PRIVILEGE=?",
                new FbParameter[] { new FbParameter("@PRIVILEGE", (object)(int)Privileges.Admin) });
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Eight random characters from a 62-symbol alphabet, each chosen by a random byte modulo
        /// 62; a byte of 200 gives 200 % 62 = 14, the letter O.
        /// </summary>
        private static string NewRnd()
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            byte[] b = new byte[8];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(b);
            char[] c = new char[8];
            for (int i = 0; i < 8; i++)
                c[i] = alphabet[b[i] % alphabet.Length];
            return new string(c);
        }

        /// <summary>
        /// Binds the hash to the row by hashing RND, the username, a bar, the privilege number, a
        /// bar and PASSWD. For RND "Ab12Cd34", user "op1" and privilege 1, the text is
        /// "Ab12Cd34op1|1|" followed by the PASSWD hex.
        /// </summary>
        private static string PrivConfirm(string rnd, string username, int privilege, string passwd)
        {
            return Hash(rnd + username + "|" + privilege.ToString() + "|" + passwd);
        }

        /// <summary>
        /// Runs the UTF-8 bytes of the text through SHA-256 and returns 64 lowercase hex
        /// characters, two per byte.
        /// </summary>
        private static string Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder(64);
                foreach (byte b in h)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        #endregion

        #region Privilégios

        /// <summary>
        /// IsSupervisor also accepts Admin and IsOperator accepts any privilege, so each level
        /// includes the ones above it; with nobody logged in, every Allow member returns false.
        /// </summary>
        private bool IsAdmin { get { return m_Privilege == Privileges.Admin; } }
        private bool IsSupervisor { get { return m_Privilege == Privileges.Admin || m_Privilege == Privileges.Supervisor; } }
        private bool IsOperator { get { return m_Privilege != null; } }

        /// <summary>
        /// The device code is not consulted; any logged-in operator may connect.
        /// </summary>
        public bool AllowConnectToDev(int codEquipamento) { return IsOperator; }

        public bool AllowUnlockMutex { get { return IsAdmin; } }
        public bool AllowRestore { get { return IsAdmin; } }
        public bool AllowBackup { get { return IsAdmin; } }
        public bool AllowManageOperatorsView { get { return IsAdmin; } }
        public bool AllowAdvancedOptions { get { return IsAdmin; } }

        public bool AllowManageDepartments { get { return IsSupervisor; } }
        public bool AllowManageDevice { get { return IsSupervisor; } }
        public bool AllowActivityLogView { get { return IsSupervisor; } }
        public bool AllowTransferUsers { get { return IsSupervisor; } }
        public bool AllowManageUsers { get { return IsSupervisor; } }
        public bool AllowConfigureAutoCollect { get { return IsSupervisor; } }
        public bool AllowEraseAdmins { get { return IsSupervisor; } }
        public bool AllowManageTimeTables { get { return IsSupervisor; } }

        public bool AllowViewUsers { get { return IsOperator; } }
        public bool AllowAppointmentsDownload { get { return IsOperator; } }
        public bool AllowTransferAppointments { get { return IsOperator; } }
        public bool AllowAppointmentsUSB { get { return IsOperator; } }
        public bool AllowAppointmentsReport { get { return IsOperator; } }
        public bool AllowSyncDateTime { get { return IsOperator; } }

        #endregion
    }
}
