// Stand-in for the COM SDK of the older fingerprint/card terminals (zkemkeeper.CZKEM), used by the
// hidden and superseded screens through Principal.cid. The terminals are devices that cannot be had
// here: each one is a record kept in memory for the life of the process, created on its first
// connection (network: by IP address; serial/RS485: by COM port and machine number) with the comm
// password set before it; a later connection with another password fails. Every write changes that
// record, and the administrative ones append a system-log (SLOG) record with the op codes of
// SeldaDor.ZKOps, which ReadSuperLogData/GetSuperLogData read back and ClearSLog erases.
using System;
using System.Collections.Generic;

namespace zkemkeeper
{
    public class CZKEM
    {
        /// <summary>
        /// One simulated terminal.
        /// </summary>
        public class Terminal
        {
            public string Endereco;
            public int Porta;
            public int Maquina;
            public int SenhaComunicacao;
            public bool Habilitado = true;
            public string TextoLcd = "";
            public string GruposDesbloqueio = "";
            /// <summary>Time-zone index → 56-char "HHMM"×14 string (SetTZInfo).</summary>
            public Dictionary<int, string> Horarios = new Dictionary<int, string>();
            /// <summary>Enroll number → time zones of the user, e.g. "1:3" (SetUserTZStr).</summary>
            public Dictionary<string, string> HorariosUsuario = new Dictionary<string, string>();
            public Dictionary<string, UsuarioTerminal> Usuarios = new Dictionary<string, UsuarioTerminal>();
            /// <summary>"enroll:finger" → template text.</summary>
            public Dictionary<string, string> Digitais = new Dictionary<string, string>();
            public List<RegistroSLog> SLog = new List<RegistroSLog>();
        }

        public class UsuarioTerminal
        {
            public string Nome;
            public string Senha;
            public int Privilegio;
            public bool Habilitado;
            public string Cartao = "";
        }

        /// <summary>
        /// One system-log record: terminal, operator (enroll and machine), affected user (enroll
        /// and machine), op code, backup number (finger) and date.
        /// </summary>
        public class RegistroSLog
        {
            public int TMachine, SEnroll, SMachine, GEnroll, GMachine, Op, BackNum;
            public DateTime Data;
        }

        // Op codes written to the system log (values of SeldaDor.ZKOps).
        private const int OpDelUser = 0x09, OpDelFP = 0x0a, OpRegFP = 0x06, OpChangeAccessGroups = 0x19,
            OpChangeUserAccOpt = 0x1a, OpChangeTimeSlot = 0x1b, OpEnrollUsr = 0x1e;

        /// <summary>
        /// Every terminal ever connected in this process, by "net:ip" or "com:port:machine".
        /// </summary>
        public static readonly Dictionary<string, Terminal> Terminais = new Dictionary<string, Terminal>();

        private int m_SenhaComunicacao = 0;
        private Terminal m_Atual = null;
        private string m_CartaoPendente = null;
        private Queue<RegistroSLog> m_SLogLido = new Queue<RegistroSLog>();

        public CZKEM()
        {
        }

        public bool SetCommPassword(int commKey)
        {
            m_SenhaComunicacao = commKey;
            return true;
        }

        /// <summary>
        /// Unlike the SDK, which opens a TCP connection and returns false when no device answers,
        /// this stub never touches the network. Any non-empty address with a positive port succeeds
        /// on first use by creating an in-memory terminal. After that, a connection fails only when
        /// the comm password differs from the one stored when the terminal was created.
        /// </summary>
        public bool Connect_Net(string ipAddress, int port)
        {
            if (string.IsNullOrEmpty(ipAddress) || port <= 0)
                return false;
            return Conectar("net:" + ipAddress, ipAddress, port, 1);
        }

        public bool Connect_Com(int comPort, int machineNumber, int baudRate)
        {
            if (comPort <= 0 || baudRate <= 0)
                return false;
            return Conectar("com:" + comPort + ":" + machineNumber, "COM" + comPort, baudRate, machineNumber);
        }

        public void Disconnect()
        {
            m_Atual = null;
            m_CartaoPendente = null;
            m_SLogLido.Clear();
        }

        public bool SetTZInfo(int dwMachineNumber, int tzIndex, string tz)
        {
            if (m_Atual == null || tzIndex < 1 || !SoDigitos(tz, 56))
                return false;
            m_Atual.Horarios[tzIndex] = tz;
            Registrar(OpChangeTimeSlot, 0, tzIndex);
            return true;
        }

        public bool SetUserTZStr(int dwMachineNumber, int dwEnrollNumber, string tzs)
        {
            if (m_Atual == null || tzs == null)
                return false;
            foreach (string tz in tzs.Split(':'))
            {
                int n;
                if (!int.TryParse(tz, out n) || n < 0)
                    return false;
            }
            m_Atual.HorariosUsuario[dwEnrollNumber.ToString()] = tzs;
            Registrar(OpChangeUserAccOpt, dwEnrollNumber, 0);
            return true;
        }

        /// <summary>
        /// The SDK call locks or unlocks the device's keypad and sensor. Here it only stores the
        /// flag, and no stub method reads Habilitado, so writes still succeed on a disabled
        /// terminal.
        /// </summary>
        public bool EnableDevice(int dwMachineNumber, bool bFlag)
        {
            if (m_Atual == null)
                return false;
            m_Atual.Habilitado = bFlag;
            return true;
        }

        /// <summary>
        /// The SDK places the text at the given LCD row and column. This stub ignores both and
        /// keeps only the last text, replacing any earlier one.
        /// </summary>
        public bool WriteLCD(int row, int column, string text)
        {
            if (m_Atual == null)
                return false;
            m_Atual.TextoLcd = text ?? "";
            return true;
        }

        /// <summary>
        /// The SDK makes the device reload its data after writes. Here it only reports whether a
        /// terminal is connected.
        /// </summary>
        public bool RefreshData(int dwMachineNumber)
        {
            return m_Atual != null;
        }

        public bool SetUnlockGroups(int dwMachineNumber, string groups)
        {
            if (m_Atual == null || groups == null)
                return false;
            m_Atual.GruposDesbloqueio = groups;
            Registrar(OpChangeAccessGroups, 0, 0);
            return true;
        }

        /// <summary>
        /// The card number given here goes to the next SetUserInfo/SSR_SetUserInfo.
        /// </summary>
        public bool SetStrCardNumber(string cardNumber)
        {
            if (m_Atual == null)
                return false;
            m_CartaoPendente = cardNumber ?? "";
            return true;
        }

        public bool SetUserInfo(int dwMachineNumber, int dwEnrollNumber, string name, string password, int privilege, bool enabled)
        {
            return GravarUsuario(dwEnrollNumber.ToString(), name, password, privilege, enabled);
        }

        public bool SSR_SetUserInfo(int dwMachineNumber, string dwEnrollNumber, string name, string password, int privilege, bool enabled)
        {
            return GravarUsuario(dwEnrollNumber, name, password, privilege, enabled);
        }

        /// <summary>
        /// Backup numbers 0..9 erase that finger's template; 12 erases the user with all of them.
        /// </summary>
        public bool DeleteEnrollData(int dwMachineNumber, int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            string enroll = dwEnrollNumber.ToString();
            if (m_Atual == null)
                return false;
            if (dwBackupNumber == 12)
            {
                if (!m_Atual.Usuarios.Remove(enroll))
                    return false;
                for (int f = 0; f < 10; f++)
                    m_Atual.Digitais.Remove(enroll + ":" + f);
                m_Atual.HorariosUsuario.Remove(enroll);
                Registrar(OpDelUser, dwEnrollNumber, 0);
                return true;
            }
            if (dwBackupNumber >= 0 && dwBackupNumber < 10)
                return ApagarDigital(enroll, dwBackupNumber);
            return false;
        }

        public bool DelUserTmp(int dwMachineNumber, int dwEnrollNumber, int dwFingerIndex)
        {
            return ApagarDigital(dwEnrollNumber.ToString(), dwFingerIndex);
        }

        /// <summary>
        /// Finger 13 erases every finger of the user.
        /// </summary>
        public bool SSR_DelUserTmp(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex)
        {
            if (dwFingerIndex != 13)
                return ApagarDigital(dwEnrollNumber, dwFingerIndex);
            if (m_Atual == null)
                return false;
            bool apagou = false;
            for (int f = 0; f < 10; f++)
                apagou |= m_Atual.Digitais.Remove(dwEnrollNumber + ":" + f);
            if (apagou)
                Registrar(OpDelFP, Numero(dwEnrollNumber), 13);
            return true;
        }

        public bool SetUserTmpStr(int dwMachineNumber, int dwEnrollNumber, int dwFingerIndex, string tmpData)
        {
            return GravarDigital(dwEnrollNumber.ToString(), dwFingerIndex, tmpData);
        }

        public bool SSR_SetUserTmpStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, string tmpData)
        {
            return GravarDigital(dwEnrollNumber, dwFingerIndex, tmpData);
        }

        /// <summary>
        /// The SDK stores the flag argument with the template. This stub ignores it, so the call
        /// behaves exactly like SSR_SetUserTmpStr.
        /// </summary>
        public bool SetUserTmpExStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, int flag, string tmpData)
        {
            return GravarDigital(dwEnrollNumber, dwFingerIndex, tmpData);
        }

        /// <summary>
        /// Loads the terminal's system log for GetSuperLogData.
        /// </summary>
        public bool ReadSuperLogData(int dwMachineNumber)
        {
            if (m_Atual == null)
                return false;
            m_SLogLido = new Queue<RegistroSLog>(m_Atual.SLog);
            return true;
        }

        /// <summary>
        /// Next record loaded by ReadSuperLogData; false after the last one.
        /// </summary>
        public bool GetSuperLogData(int dwMachineNumber, out int tMachine, out int sEnroll, out int sMachine,
            out int gEnroll, out int gMachine, out int op, out int backNum, out DateTime data)
        {
            tMachine = sEnroll = sMachine = gEnroll = gMachine = op = backNum = 0;
            data = DateTime.MinValue;
            if (m_Atual == null || m_SLogLido.Count == 0)
                return false;
            RegistroSLog r = m_SLogLido.Dequeue();
            tMachine = r.TMachine;
            sEnroll = r.SEnroll;
            sMachine = r.SMachine;
            gEnroll = r.GEnroll;
            gMachine = r.GMachine;
            op = r.Op;
            backNum = r.BackNum;
            data = r.Data;
            return true;
        }

        public bool ClearSLog(int dwMachineNumber)
        {
            if (m_Atual == null)
                return false;
            m_Atual.SLog.Clear();
            return true;
        }

        private bool Conectar(string chave, string endereco, int porta, int maquina)
        {
            m_Atual = null;
            Terminal t;
            lock (Terminais)
            {
                if (!Terminais.TryGetValue(chave, out t))
                {
                    t = new Terminal { Endereco = endereco, Porta = porta, Maquina = maquina, SenhaComunicacao = m_SenhaComunicacao };
                    Terminais.Add(chave, t);
                }
            }
            if (t.SenhaComunicacao != m_SenhaComunicacao)
                return false;
            m_Atual = t;
            return true;
        }

        private bool GravarUsuario(string enroll, string nome, string senha, int privilegio, bool habilitado)
        {
            if (m_Atual == null || Numero(enroll) <= 0)
                return false;
            UsuarioTerminal u = new UsuarioTerminal { Nome = nome ?? "", Senha = senha ?? "", Privilegio = privilegio, Habilitado = habilitado };
            if (m_CartaoPendente != null)
                u.Cartao = m_CartaoPendente;
            m_CartaoPendente = null;
            m_Atual.Usuarios[enroll] = u;
            Registrar(OpEnrollUsr, Numero(enroll), 0);
            return true;
        }

        private bool GravarDigital(string enroll, int dedo, string template)
        {
            if (m_Atual == null || dedo < 0 || dedo > 9 || string.IsNullOrEmpty(template) || !m_Atual.Usuarios.ContainsKey(enroll))
                return false;
            m_Atual.Digitais[enroll + ":" + dedo] = template;
            Registrar(OpRegFP, Numero(enroll), dedo);
            return true;
        }

        private bool ApagarDigital(string enroll, int dedo)
        {
            if (m_Atual == null || !m_Atual.Digitais.Remove(enroll + ":" + dedo))
                return false;
            Registrar(OpDelFP, Numero(enroll), dedo);
            return true;
        }

        private void Registrar(int op, int usuario, int backNum)
        {
            m_Atual.SLog.Add(new RegistroSLog
            {
                TMachine = m_Atual.Maquina,
                SEnroll = 0,
                SMachine = m_Atual.Maquina,
                GEnroll = usuario,
                GMachine = m_Atual.Maquina,
                Op = op,
                BackNum = backNum,
                Data = DateTime.Now
            });
        }

        private static int Numero(string enroll)
        {
            int n;
            return int.TryParse(enroll, out n) ? n : 0;
        }

        private static bool SoDigitos(string s, int tamanho)
        {
            if (s == null || s.Length != tamanho)
                return false;
            foreach (char c in s)
                if (c < '0' || c > '9')
                    return false;
            return true;
        }
    }
}
