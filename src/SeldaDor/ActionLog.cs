/*
 * Records operator actions as rows in the LOG table of the database. Each public LogXxx helper
 * builds a Portuguese description from its arguments, stamps it with DateTime.Now and passes the
 * matching Action code to the private Log. That method doubles quotes, inserts one row (adding
 * host name and IP when the database is not local) and then trims the table to at most 50000 rows.
 * ActionToString maps a stored code back to a short label for display. The ErrorReporting switch
 * is shared static state, read on every insert.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Net;
using FirebirdSql.Data.FirebirdClient;

namespace SeldaDor
{
    static class ActionLog
    {
        /// <summary>
        /// Codes are grouped by their high byte: 0x1xx operators, 0x2xx equipment, 0x3xx
        /// apontamentos, 0x4xx users, 0x5xx horários, 0x6xx departments, then one group each from
        /// 0x7xx to 0xBxx. The integer value is what goes into the OP column, so changing an
        /// existing value breaks the meaning of rows already stored.
        /// </summary>
        public enum Action
        {
            OperadorLogin               = 0x100,
            OperadorLogout              = 0x101,
            OperadorCriado              = 0x102,
            OperadorApagado             = 0x103,
            OperadorAlterado            = 0x104,
            
            EquipamentoCriado           = 0x200,
            EquipamentoApagado          = 0x201,
            EquipamentoAlterado         = 0x202,
            
            ApontamentosBaixados        = 0x300,
            ApontamentosBaixadosUSB     = 0x301,
            ApontamentosGravados        = 0x310,
            ApontamentosExportados      = 0x311,
            ApontamentosDefaultConfig   = 0x320,

            UsuarioCriado               = 0x400,
            UsuarioApagado              = 0x401,
            UsuarioAlterado             = 0x402,
            UsuarioAdminsApagados       = 0x410,
            UsuariosEquipPCLidos        = 0x430,
            UsuariosEquipPCLidosUSB     = 0x431,
            UsuariosEquipPCBaixados     = 0x440,
            UsuariosEquipPCApagadosEquip = 0x450,
            UsuariosImpSecullum         = 0x460,
            UsuariosPCEquip             = 0x480,

            HorarioCriado               = 0x500,
            HorarioApagado              = 0x501,
            HorarioAlterado             = 0x502,

            DepartamentoCriado          = 0x600,
            DepartamentoApagado         = 0x601,
            DepartamentoAlterado        = 0x602,
            
            TimeSync                    = 0x700,
            
            ColetaAutoConfigurada       = 0x800,
            
            MonitoramentoIniciado       = 0x900,
            MonitoramentoTerminado      = 0x901,

            SLogBaixado                 = 0xA00,
            
            BaseDadosAlterada           = 0xB00
        }

        /// <summary>
        /// Wraps the public field s_ErrorReporting, so the field and this property are two ways to
        /// reach the same flag. It is passed on to the insert statement in Log but not to the
        /// trimming queries.
        /// </summary>
        public static bool ErrorReporting
        {
            get { return s_ErrorReporting; }
            set { s_ErrorReporting = value; }
        }

        public static void LogOperadorLogin(string username, string privilege)
        {
            string description = "Operador '" + username + "' fez login como " + privilege;
            Log(DateTime.Now, ActionLog.Action.OperadorLogin, username, description);
        }
        public static void LogOperadorLogout(string username)
        {
            string description = "Operador '" + username + "' fez logoff";
            Log(DateTime.Now, ActionLog.Action.OperadorLogout, username, description);
        }
        public static void LogOperadorCriado(string username, string newUserName, string privilege)
        {
            string description = "Operador '" + newUserName + "' foi criado como: " + privilege;
            Log(DateTime.Now, ActionLog.Action.OperadorCriado, username, description);
        }
        /// <summary>
        /// The same username is both recorded as the acting user and named in the text as the
        /// operator that was deleted.
        /// </summary>
        public static void LogOperadorApagado(string username)
        {
            string description = "Operador '" + username + "' foi excluído";
            Log(DateTime.Now, ActionLog.Action.OperadorApagado, username, description);
        }
        public static void LogOperadorAlterado(string username, string oldUsername, string oldPrivilege, string privilege)
        {
            // Only the new name and the new privilege appear in the text. For example, oldUsername
            // "ana", username "ana2" and privilege "Admin" give "Operador 'ana' agora é 'ana2' :
            // Admin".
            string description = "Operador '" + oldUsername + "' agora é '" + username + "' : " + privilege;
            Log(DateTime.Now, ActionLog.Action.OperadorAlterado, username, description);
        }

        public static void LogEquipamentoCriado(string username, string nome)
        {
            string description = "Equipamento '" + nome + "' foi criado";
            Log(DateTime.Now, ActionLog.Action.EquipamentoCriado, username, description);
        }
        public static void LogEquipamentoApagado(string username, string nome)
        {
            string description = "Equipamento '" + nome + "' foi excluído";
            Log(DateTime.Now, ActionLog.Action.EquipamentoApagado, username, description);
        }
        public static void LogEquipamentoAlterado(string username, string nomeAntigo, string nomeNovo)
        {
            string description;
            // Plain string comparison, so a change in case only, such as "Rel1" to "REL1", counts
            // as a rename.
            if (nomeAntigo != nomeNovo)
                description = "Antigo equipamento '" + nomeAntigo + "' foi renomeado para '" + nomeNovo + "'";
            else
                description = "Configurações do equipamento '" + nomeAntigo + "' foram modificadas";
            Log(DateTime.Now, ActionLog.Action.EquipamentoAlterado, username, description);
        }

        public static void LogApontamentosBaixados(string username, string equip, bool delAfter)
        {
            // Placeholder {1} comes before {0} in the text. For example, equip "E1" with delAfter
            // true gives "Apontamentos foram baixados e excluídos do equipamento 'E1'", and with
            // delAfter false the extra words are left out.
            string description = String.Format("Apontamentos foram baixados {1}do equipamento '{0}'", equip, delAfter ? "e excluídos " : "");
            Log(DateTime.Now, ActionLog.Action.ApontamentosBaixados, username, description);
        }
        public static void LogApontamentosBaixadosUSB(string username, string equip)
        {
            string description = String.Format("Apontamentos foram baixados de Pen Drive, equipamento '{0}'", equip);
            Log(DateTime.Now, ActionLog.Action.ApontamentosBaixadosUSB, username, description);
        }
        public static void LogApontamentosGravados(string username, int n)
        {
            string description = String.Format("Apontamentos foram gravados no arquivo padrao ({0} registros)", n);
            Log(DateTime.Now, ActionLog.Action.ApontamentosGravados, username, description);
        }
        public static void LogApontamentosExportados(string username, string layout, string filename, bool append)
        {
            // Doubled braces in the format string come out as literal braces. The flag is inverted
            // for the text: append true is written as sobrescrever:não. For example:
            // {layout:'L1',caminho:'c:\a.txt',sobrescrever:não}.
            string description = string.Format("Apontamentos foram exportados para arquivo com " +
                                                "{{layout:'{0}',caminho:'{1}',sobrescrever:{2}}}", 
                                                layout, filename, append ? "não" : "sim");
            Log(DateTime.Now, ActionLog.Action.ApontamentosExportados, username, description);
        }
        public static void LogApontamentosDefaultConfig(string username, string layout, string filename, bool append)
        {
            string description = string.Format("Configurações do TXT padrao alteradas: " +
                                                "{{layout:'{0}',caminho:'{1}',sobrescrever:{2}}}",
                                                layout, filename, append ? "não" : "sim");
            Log(DateTime.Now, ActionLog.Action.ApontamentosDefaultConfig, username, description);
        }

        /// <summary>
        /// The numeric id comes first, then the short name in quotes. For example, id 12 and "JOAO"
        /// give "Usuário 12:'JOAO' foi criado.".
        /// </summary>
        public static void LogUsuarioCriado(string username, int id, string nomeCurto)
        {
            string description = "Usuário " + id.ToString() + ":'" + nomeCurto + "' foi criado.";
            Log(DateTime.Now, ActionLog.Action.UsuarioCriado, username, description);
        }
        public static void LogUsuarioApagado(string username, int id, string nomeCurto)
        {
            string description = "Usuário " + id.ToString() + ":'" + nomeCurto + "' foi excluído.";
            Log(DateTime.Now, ActionLog.Action.UsuarioApagado, username, description);
        }
        public static void LogUsuarioAlterado(string username, int id, string nomeCurto)
        {
            string description = "Usuário " + id.ToString() + ":'" + nomeCurto + "' foi modificado.";
            Log(DateTime.Now, ActionLog.Action.UsuarioAlterado, username, description);
        }

        public static void LogUsuarioAdminsApagados(string username)
        {
            string description = "Administradores foram apagados no equipamento ";
            Log(DateTime.Now, ActionLog.Action.UsuarioAdminsApagados, username, description);
        }

        public static void LogUsuariosEquipPCLidos(string username)
        {
            string description = "Usuários foram lidos de equipamentos";
            Log(DateTime.Now, ActionLog.Action.UsuariosEquipPCLidos, username, description);
        }
        public static void LogUsuariosEquipPCLidosUSB(string username)
        {
            string description = "Usuários foram lidos de Pen Drive";
            Log(DateTime.Now, ActionLog.Action.UsuariosEquipPCLidosUSB, username, description);
        }
        public static void LogUsuariosEquipPCBaixados(string username)
        {
            string description = "Usuários foram baixados para o banco de dados";
            Log(DateTime.Now, ActionLog.Action.UsuariosEquipPCBaixados, username, description);
        }
        public static void LogUsuariosEquipPCApagadosEquip(string username, string nomeEquip)
        {
            string description = "Alguns usuários foram apagados do equipamento '" + nomeEquip + "'";
            Log(DateTime.Now, ActionLog.Action.UsuariosEquipPCApagadosEquip, username, description);
        }
        public static void LogUsuariosPCEquip(string username)
        {
            string description = "Usuários transferidos do PC para equipamentos";
            Log(DateTime.Now, ActionLog.Action.UsuariosPCEquip, username, description);
        }
        /// <summary>
        /// The file name is placed in parentheses at the end of the text. The code written is
        /// UsuariosImpSecullum, whose name differs from this method's name.
        /// </summary>
        public static void LogUsuariosImpSecullum4(string username, string fileName)
        {
            string description = "Usuários importados do Ponto Secullum 4 (" + fileName + ").";
            Log(DateTime.Now, ActionLog.Action.UsuariosImpSecullum, username, description);
        }

        public static void LogHorarioCriado(string username, string nome)
        {
            string description = "Horário '" + nome + "' foi criado";
            Log(DateTime.Now, ActionLog.Action.HorarioCriado, username, description);
        }
        public static void LogHorarioApagado(string username, string nome)
        {
            string description = "Horário '" + nome + "' foi apagado";
            Log(DateTime.Now, ActionLog.Action.HorarioApagado, username, description);
        }
        public static void LogHorarioAlterado(string username, string nomeAntigo, string nomeNovo)
        {
            string description;
            // If the name did not change, only one name is written. Otherwise both are written,
            // old name first.
            if (nomeAntigo == nomeNovo)
                description = "Horário '" + nomeAntigo + "' foi modificado";
            else
                description = "Horário '" + nomeAntigo + "' foi modificado para '" + nomeNovo + "'";
            Log(DateTime.Now, ActionLog.Action.HorarioAlterado, username, description);
        }

        public static void LogDepartamentoCriado(string username, string nome)
        {
            string description = "Departamento '" + nome + "' foi criado";
            Log(DateTime.Now, ActionLog.Action.DepartamentoCriado, username, description);
        }
        public static void LogDepartamentoApagado(string username, string nome)
        {
            string description = "Departamento '" + nome + "' foi excluído";
            Log(DateTime.Now, ActionLog.Action.DepartamentoApagado, username, description);
        }
        public static void LogDepartamentoAlterado(string username, string nome)
        {
            string description = "Configurações do departamento '" + nome + "' foram modificadas";
            Log(DateTime.Now, ActionLog.Action.DepartamentoAlterado, username, description);
        }

        public static void LogTimeSync(string username)
        {
            string description = "Hora / Data dos equipamentos foram sincronizadas";
            Log(DateTime.Now, ActionLog.Action.TimeSync, username, description);
        }

        public static void LogColetaAutoConfig(string username, UInt32 time)
        {
            // The value is written as a number of seconds. For example, 300 gives "... configurado
            // para 300 seg".
            string description = string.Format("Tempo da coleta automática foi configurado para {0} seg", time);
            Log(DateTime.Now, ActionLog.Action.ColetaAutoConfigurada, username, description);
        }

        public static void LogMonitoramentoIniciado(string username)
        {
            string description = "Monitoramento dos equipamentos foi iniciado";
            Log(DateTime.Now, ActionLog.Action.MonitoramentoIniciado, username, description);
        }
        public static void LogMonitoramentoTerminado(string username)
        {
            string description = "Monitoramento dos equipamentos foi terminado";
            Log(DateTime.Now, ActionLog.Action.MonitoramentoTerminado, username, description);
        }

        public static void LogSLogBaixado(string username, string equip, bool delAfter)
        {
            // Same layout as LogApontamentosBaixados: the words "e excluído " appear only when
            // delAfter is true.
            string description = string.Format("SLog baixado {1}do equipamento '{0}'", equip, delAfter ? "e excluído " : "");
            Log(DateTime.Now, ActionLog.Action.SLogBaixado, username, description);
        }

        public static void LogBaseDadosAlterada(string username, bool padrao, bool baseLocal, string servidor, string caminho)
        {
            // Both flags are written as sim or não, and servidor and caminho are written as given,
            // inside literal braces.
            string description = string.Format("Configurações da base de dados: " +
                                                "{{padrao:{0},local:{1},servidor:{2},camiho:{3}}}",
                                                padrao ? "sim" : "não",
                                                baseLocal ? "sim" : "não",
                                                servidor, caminho);
            Log(DateTime.Now, ActionLog.Action.BaseDadosAlterada, username, description);
        }

        /// <summary>
        /// Public entry point for callers with their own text. The parameter order (description,
        /// username, action) differs from the private overload, which also takes the timestamp. The
        /// success result is dropped.
        /// </summary>
        public static void Log(string description, string username, ActionLog.Action action)
        {
            Log(DateTime.Now, action, username, description);
        }

        /// <summary>
        /// Builds and runs the INSERT, then trims the table. It returns false if any step inside
        /// the try throws and true otherwise. Callers never see the exception.
        /// </summary>
        static private bool Log(DateTime dt, ActionLog.Action action, string username, string description)
        {
            // Null is turned into an empty string so that the Replace and Length calls below
            // cannot fail.
            if (username == null)
                username = "";
            if (description == null)
                description = "";

            // The cut to 511 characters happens before quotes are doubled. A description with
            // quotes can therefore still be longer than 511 characters in the SQL text. For
            // example, 511 quote characters become 1022.
            if (description.Length > 511)
                description = description.Substring(0, 511);

            // Each single quote is doubled so that it stays inside the SQL string literal built
            // below.
            username = username.Replace("'", "''");
            description = description.Replace("'", "''");
            try
            {
                string sql;

                // The local form of the INSERT writes four columns. The other form also writes
                // HOSTNAME and IP, so both table layouts must have the columns that their form
                // uses.
                if (BaseDados.IsDBLocal)
                    sql = "INSERT INTO LOG (DATA,USERNAME,OP,DESCRI) VALUES ('" +
                        dt.ToString("yyyy-MM-dd HH:mm:ss") + "','" +
                        username + "'," + ((int)action).ToString() + ",'" + description + "')";
                else
                {
                    // The machine name is quote-doubled the same way as the user text before it is
                    // put into the SQL.
                    string hostname = Dns.GetHostName().Replace("'", "''");
                    // Only the first address that the resolver returns for this host is stored. If
                    // no address comes back, the index throws, the catch returns false and no row
                    // is written.
                    string ip = Dns.GetHostByName(hostname).AddressList[0].ToString().Replace("'", "''");
                    sql = "INSERT INTO LOG (DATA,HOSTNAME,IP,USERNAME,OP,DESCRI) VALUES ('" +
                        dt.ToString("yyyy-MM-dd HH:mm:ss") + "','" + hostname + "','" + ip + "','" +
                        username + "'," + ((int)action).ToString() + ",'" + description + "')";
                }
                // The insert must succeed before trimming starts. A failure here jumps to the
                // catch, so no row is deleted on that call.
                BaseDados.ExecuteNonQuery(sql, s_ErrorReporting);
                // Delete old entries beyond limit of 50000.
                DataTable tLog;
                // Each pass counts the rows again and deletes the single row with the lowest COD.
                // For example, 50003 rows take three deleting passes, and the fourth count of
                // 50000 is not above the limit, so the loop ends.
                while (true)
                {
                    tLog = BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM LOG");
                    if (Convert.ToInt32(tLog.Rows[0][0]) > 50000)
                    {
                        tLog = BaseDados.ExecuteDataTable("SELECT MIN(COD) FROM LOG");
                        // Deletes by the exact COD value read just before. If several rows share
                        // that value, all of them are removed in the same pass.
                        BaseDados.ExecuteNonQuery("DELETE FROM LOG WHERE COD=" + tLog.Rows[0][0].ToString());
                    }
                    else
                    {
                        break;
                    }
                }
                
                
            }
            catch
            {
                // Every exception is swallowed here, so logging never stops the calling operation.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives a short label for each code used by the helpers above, for display next to the OP
        /// value read from LOG.
        /// </summary>
        public static string ActionToString(ActionLog.Action action)
        {
            switch(action)
            {
                case Action.OperadorLogin:          return "Login";
                case Action.OperadorLogout:         return "Logout";
                case Action.OperadorCriado:         return "Operador criado";
                case Action.OperadorApagado:        return "Operador excluído";
                case Action.OperadorAlterado:       return "Operador modificado";

                case Action.EquipamentoCriado:      return "Equipamento criado";
                case Action.EquipamentoApagado:     return "Equipamento excluído";
                case Action.EquipamentoAlterado:    return "Equipamento modificado";
                
                case Action.ApontamentosBaixados:   return "Apontamentos baixados";
                case Action.ApontamentosBaixadosUSB:return "Apontamentos baixados USB";
                case Action.ApontamentosGravados:   return "Apontamentos gravados";
                case Action.ApontamentosExportados: return "Apontamentos exportados";
                case Action.ApontamentosDefaultConfig: return "Apontamentos: configuracao padrao alterada";

                case Action.UsuarioCriado:          return "Usuário criado";
                case Action.UsuarioApagado:         return "Usuário excluído";
                case Action.UsuarioAlterado:        return "Usuário modificado";
                case Action.UsuarioAdminsApagados:  return "Admins excluídos de equip.";
                case Action.UsuariosEquipPCLidos:   return "Usuários lidos de equip.";
                case Action.UsuariosEquipPCLidosUSB: return "Usuários lidos de USB";
                case Action.UsuariosEquipPCBaixados:return "Usuários baixados para PC";
                case Action.UsuariosEquipPCApagadosEquip:   return "Usuários excluidos de equip.";
                case Action.UsuariosImpSecullum:    return "Usuários importados do Ponto Secullum 4";
                case Action.UsuariosPCEquip:        return "Usuários enviados para equip.";

                case Action.HorarioCriado:          return "Horário criado";
                case Action.HorarioApagado:         return "Horário excluído";
                case Action.HorarioAlterado:        return "Horário modificado";

                case Action.DepartamentoCriado:     return "Departamento criado";
                case Action.DepartamentoApagado:    return "Departamento excluído";
                case Action.DepartamentoAlterado:   return "Departamento modificado";

                case Action.TimeSync:               return "Hora equip. sincronizada";

                case Action.ColetaAutoConfigurada:  return "Tempo da coleta automática configurado";

                case Action.MonitoramentoIniciado:  return "Monitoramento iniciado";
                case Action.MonitoramentoTerminado: return "Monitoramento terminado";

                case Action.SLogBaixado:            return "SLog baixado";

                case Action.BaseDadosAlterada:     return "Base de dados alterada";
                // Codes without a case fall back to the enum name. An integer that is not a
                // defined member comes out as its number in text.
                default: return action.ToString();
            }
        }

        /// <summary>
        /// Starts true, so inserts run with error reporting until a caller turns it off.
        /// </summary>
        public static bool s_ErrorReporting = true; //Reports errors while executing SQL
    }
}
