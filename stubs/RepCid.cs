// Stand-in for Briledex.RepCid of the time-clock SDK (the REP clocks iDX / iDClass / 373, reached over TCP).
// No network is used: each simulated clock is a folder named by its IP address (any 127.x.y.z) under the
// devices folder, taken from the environment variable BRILEDEX_DEVICES, else the folder "devices" beside
// the exe. Files of one clock (all optional but equipamento.conf):
//   equipamento.conf  key=value lines: serial (17 chars), modelo (text), porta (1818), chave (comm key, 0),
//                     login/senha (iDClass, admin/admin), online (1), ocupado (0), descobrivel (1),
//                     falhas (next N connections fail), bobina (paper left as LerInfo reports it, in tenths of a metre,
//                     3000, less one per punch record), layout (1510 or 671; 671 when the serial's model code is 888/889 or the
//                     model text names 671 or Facial),
//                     relogio_offset_s (clock minus host clock), utc_offset (-3), hverao_inicio/hverao_fim
//                     (yyyy-MM-dd), tipo_doc, doc, cei, razao_social, fabricante_cnpj (the AFD header),
//                     firmware, firmware_data (what LerInfo reports).
//   usuarios.txt      one user a line, tab-separated: pis, nome, codigo, senha, barras, rfid, privilegio,
//                     matricula, foto timestamp, foto base64, templates (base64, comma-separated).
//   afd.txt           the AFD record lines (types 2-7) in the clock's layout; a header or trailer line is
//                     skipped, so a whole AFD file may be put there. The stand-in appends its own records.
// The stand-in rewrites these files after each change the program makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Briledex
{
    public class RepCid
    {
        public enum ErrosRep
        {
            Ok = 0, Sucesso = Ok, EOK = Ok, CMD_EXECUTADO = Ok,
            ErroConexao = 1,
            EquipamentoOcupado = 2, EEQUIPAMENTO_OCUPADO = 2, RESPERR_EQUIP_NOT_READY = 2, NaoOcioso = 2, PortaOcupada = 2,
            ComSenha = 3, EPROTOCOLO_INVALIDO = 3, RESPERR_INVALID_CREDENTIALS = 3, ErroAutenticacao = 3, FalhaDaAutenticacao = 3
        }

        private static readonly Encoding m_Cp1252 = Encoding.GetEncoding(1252);
        private static readonly object m_Lock = new object();

        private string m_Pasta;          // folder of the connected clock, null when not connected
        private string m_UltimoLog = "";
        private int m_iDClassPort = 443;
        private string m_iDClassLogin;
        private string m_iDClassPassword;

        public RepCid()
        {
        }

        public int iDClassPort { set { m_iDClassPort = value; } }
        public string iDClassLogin { set { m_iDClassLogin = value; } }
        public string iDClassPassword { set { m_iDClassPassword = value; } }

        /// <summary>Model text the connected clock reports ("" when not connected).</summary>
        public string Modelo
        {
            get { return m_Pasta == null ? "" : LerConf(m_Pasta).Get("modelo", ""); }
        }

        /// <summary>Folder that holds the simulated clocks.</summary>
        private static string PastaEquipamentos()
        {
            string pasta = Environment.GetEnvironmentVariable("BRILEDEX_DEVICES");
            if (String.IsNullOrEmpty(pasta))
                pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices");
            return pasta;
        }

        /// <summary>The clocks that answer on the network: every discoverable clock folder.</summary>
        public static List<IPEndPoint> ListarREPs()
        {
            List<IPEndPoint> lista = new List<IPEndPoint>();
            string raiz = PastaEquipamentos();
            if (!Directory.Exists(raiz))
                return lista;
            foreach (string dir in Directory.GetDirectories(raiz).OrderBy(d => d, StringComparer.Ordinal))
            {
                IPAddress ip;
                if (!IPAddress.TryParse(Path.GetFileName(dir), out ip) || !File.Exists(Path.Combine(dir, "equipamento.conf")))
                    continue;
                Conf conf = LerConf(dir);
                if (conf.GetInt("descobrivel", 1) != 0 && conf.GetInt("online", 1) != 0)
                    lista.Add(new IPEndPoint(ip, conf.GetInt("porta", 1818)));
            }
            return lista;
        }

        /// <summary>Template bytes as the iDClass clocks take them (Base64 text).</summary>
        public static string TemplateToiDClass(byte[] template)
        {
            return Convert.ToBase64String(template);
        }

        /// <summary>
        /// The port argument is not used in this stub. The clock is found only by the folder named
        /// after ip, unlike the SDK, which connects over TCP to that address and port.
        /// </summary>
        public ErrosRep Conectar(string ip, int port, uint chaveCom)
        {
            return Abrir(ip, delegate(Conf conf)
            {
                if ((uint)conf.GetLong("chave", 0) != chaveCom)
                    return false;
                if (m_iDClassLogin != null && EhIdClass(conf)
                    && (m_iDClassLogin != conf.Get("login", "admin") || (m_iDClassPassword ?? "") != conf.Get("senha", "admin")))
                    return false;
                return true;
            });
        }

        /// <summary>
        /// Here port is only stored in m_iDClassPort, and no connection is opened, unlike the SDK,
        /// which connects to the clock at that port.
        /// </summary>
        public ErrosRep iDClass_Conectar(string ip, string login, string senha, int port)
        {
            m_iDClassPort = port;
            m_iDClassLogin = login;
            m_iDClassPassword = senha;
            return Abrir(ip, conf => login == conf.Get("login", "admin") && senha == conf.Get("senha", "admin"));
        }

        public void Desconectar()
        {
            m_Pasta = null;
        }

        /// <summary>
        /// Serial number, then: p2 users, p3 paper left, p4 firmware version, p5 last NSR,
        /// p6 firmware date (yyyyMMdd), p7 0.
        /// </summary>
        public bool LerInfo(out string numSerie, out uint p2, out uint p3, out uint p4, out uint p5, out uint p6, out uint p7)
        {
            numSerie = "";
            p2 = p3 = p4 = p5 = p6 = p7 = 0;
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                Conf conf = LerConf(m_Pasta);
                List<Registro> regs = LerRegistros(m_Pasta);
                numSerie = conf.Get("serial", "");
                p2 = (uint)LerUsuariosArquivo(m_Pasta).Count;
                long bobina = conf.GetLong("bobina", 3000) - regs.Count(r => r.Tipo == '3');
                p3 = (uint)Math.Max(0, bobina);
                p4 = (uint)conf.GetLong("firmware", 1);
                p5 = (uint)(regs.Count == 0 ? 0 : regs.Max(r => r.Nsr));
                p6 = (uint)conf.GetLong("firmware_data", 20200101);
            }
            return true;
        }

        public bool GravarDataHora(int y, int M, int d, int H, int m, int s, out bool ok)
        {
            return GravarRelogio(new DateTime(y, M, d, H, m, s), null, out ok);
        }

        public bool GravarDataHora671(int y, int M, int d, int H, int m, int s, int utcOffsetHours, out bool ok)
        {
            return GravarRelogio(new DateTime(y, M, d, H, m, s), utcOffsetHours, out ok);
        }

        /// <summary>Daylight-saving start and end; a side given as 1/1/1 is unset.</summary>
        public bool GravarConfigHVerao(int iniY, int iniM, int iniD, int fimY, int fimM, int fimD, out bool ok)
        {
            ok = false;
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                Conf conf = LerConf(m_Pasta);
                conf.Set("hverao_inicio", iniY <= 1 ? "" : new DateTime(iniY, iniM, iniD).ToString("yyyy-MM-dd"));
                conf.Set("hverao_fim", fimY <= 1 ? "" : new DateTime(fimY, fimM, fimD).ToString("yyyy-MM-dd"));
                conf.Gravar();
            }
            ok = true;
            return true;
        }

        /// <summary>New paper roll of the given length in metres: LerInfo then reports it as paper left, in tenths of a metre.</summary>
        public bool iDClass_GravarTamanhoBobina(uint metros, out bool ok)
        {
            ok = false;
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                Conf conf = LerConf(m_Pasta);
                conf.Set("bobina", (metros * 10L + LerRegistros(m_Pasta).Count(r => r.Tipo == '3')).ToString());
                conf.Gravar();
            }
            ok = true;
            return true;
        }

        public bool GravarUsuario(long pis, string nome, int codigo, string senha, string barras, uint rfid, int privilegio, out bool ok)
        {
            return Gravar(pis, nome, u =>
            {
                u.Codigo = codigo; u.Senha = senha ?? ""; u.Barras = barras ?? ""; u.Rfid = rfid; u.Privilegio = privilegio;
                return true;
            }, out ok);
        }

        public bool iDClass_GravarUsuario(long pisOuCpf, string nome, long matricula, int codigo, string senha, string barras,
            uint rfid, int privilegio, string[] templates, out bool ok)
        {
            return Gravar(pisOuCpf, nome, u =>
            {
                u.Matricula = matricula; u.Codigo = codigo; u.Senha = senha ?? ""; u.Barras = barras ?? ""; u.Rfid = rfid;
                u.Privilegio = privilegio;
                u.Templates = templates == null ? new List<string>() : templates.ToList();
                return true;
            }, out ok);
        }

        public bool iDClassFacial_GravarUsuario(long cpf, string nome, int codigo, string senha, long matricula, uint rfid, int privilegio,
            string fotoBase64, uint fotoTimestamp, bool b, out string fotoFeedback, out bool ok, out bool fotoValida)
        {
            string feedback = "";
            bool valida = false;
            if (!String.IsNullOrEmpty(fotoBase64))
            {
                feedback = ValidarFoto(fotoBase64);
                valida = feedback == "";
            }
            bool ret = Gravar(cpf, nome, u =>
            {
                u.Codigo = codigo; u.Senha = senha ?? ""; u.Matricula = matricula; u.Rfid = rfid; u.Privilegio = privilegio;
                if (valida)
                {
                    u.Foto = fotoBase64;
                    u.FotoTimestamp = fotoTimestamp;
                }
                return true;
            }, out ok);
            fotoFeedback = feedback;
            fotoValida = ok && valida;
            return ret;
        }

        public bool RemoverUsuario(long pis, out bool removido)
        {
            removido = false;
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                List<UsuarioRep> usuarios = LerUsuariosArquivo(m_Pasta);
                UsuarioRep u = usuarios.FirstOrDefault(x => x.Pis == pis);
                if (u == null)
                {
                    m_UltimoLog = "Usuário não cadastrado";
                    return true;
                }
                usuarios.Remove(u);
                GravarUsuariosArquivo(m_Pasta, usuarios);
                AcrescentarRegistro5('E', u);
                removido = true;
            }
            return true;
        }

        public bool ApagarTemplatesUsuario(long pis, out bool ok)
        {
            return AlterarTemplates(pis, null, out ok);
        }

        public bool GravarTemplateUsuario(long pis, byte[] template, out bool ok)
        {
            return AlterarTemplates(pis, template, out ok);
        }

        /// <summary>Text of the last error of this connection.</summary>
        public bool GetLastLog(out string msg)
        {
            msg = m_UltimoLog;
            return !String.IsNullOrEmpty(msg);
        }

        /// <summary>The clock's whole AFD: header, records, trailer (Portaria 671 layout when isFacial).</summary>
        public string ObterCompletoAFD(bool isFacial)
        {
            if (!Conectado())
                return "";
            lock (m_Lock)
            {
                return RenderizarAfd(LerConf(m_Pasta), LerRegistros(m_Pasta), isFacial);
            }
        }

        /// <summary>The users kept by the clock, with their templates when comDigitais.</summary>
        public IList<CidUsuario> LerUsuarios(bool comDigitais)
        {
            List<CidUsuario> lista = new List<CidUsuario>();
            if (!Conectado())
                return lista;
            lock (m_Lock)
            {
                foreach (UsuarioRep u in LerUsuariosArquivo(m_Pasta))
                {
                    CidUsuario c = new CidUsuario();
                    c.PIS = u.Pis; c.Nome = u.Nome; c.Codigo = u.Codigo; c.Senha = u.Senha; c.Barras = u.Barras;
                    c.RFID = u.Rfid; c.Priv = u.Privilegio;
                    if (comDigitais)
                        c.Digitais = u.Templates.Select(t => Convert.FromBase64String(t)).ToList();
                    lista.Add(c);
                }
            }
            return lista;
        }

        /// <summary>The record lines (types 2-7) whose NSR is at least nsrInicial, in the clock's layout.</summary>
        public bool LerRegistrosNsr(int nsrInicial, out List<string> linhas)
        {
            linhas = new List<string>();
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                linhas.AddRange(LerRegistros(m_Pasta).Where(r => r.Nsr >= nsrInicial).Select(r => r.Linha));
            }
            return true;
        }

        // ---------------------------------------------------------------- connection

        private ErrosRep Abrir(string ip, Func<Conf, bool> autenticar)
        {
            m_Pasta = null;
            m_UltimoLog = "";
            if (String.IsNullOrEmpty(ip))
                return ErrosRep.ErroConexao;
            string pasta = Path.Combine(PastaEquipamentos(), ip.Trim());
            lock (m_Lock)
            {
                if (!File.Exists(Path.Combine(pasta, "equipamento.conf")))
                    return ErrosRep.ErroConexao;
                Conf conf = LerConf(pasta);
                int falhas = conf.GetInt("falhas", 0);
                if (falhas > 0)
                {
                    conf.Set("falhas", (falhas - 1).ToString());
                    conf.Gravar();
                    return ErrosRep.ErroConexao;
                }
                if (conf.GetInt("online", 1) == 0)
                    return ErrosRep.ErroConexao;
                if (conf.GetInt("ocupado", 0) != 0)
                    return ErrosRep.EquipamentoOcupado;
                if (!autenticar(conf))
                    return ErrosRep.ComSenha;
            }
            m_Pasta = pasta;
            return ErrosRep.Ok;
        }

        private bool Conectado()
        {
            if (m_Pasta == null)
            {
                m_UltimoLog = "Equipamento não conectado";
                return false;
            }
            return true;
        }

        private static bool EhIdClass(Conf conf)
        {
            return conf.Get("modelo", "").Contains("iDClass");
        }

        // ---------------------------------------------------------------- clock

        private bool GravarRelogio(DateTime novo, int? utcOffset, out bool ok)
        {
            ok = false;
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                Conf conf = LerConf(m_Pasta);
                DateTime antigo = DataHoraRelogio(conf);
                conf.Set("relogio_offset_s", ((long)Math.Round((novo - DateTime.Now).TotalSeconds)).ToString());
                if (utcOffset.HasValue)
                    conf.Set("utc_offset", utcOffset.Value.ToString());
                conf.Gravar();

                int nsr = ProximoNsr(m_Pasta);
                string linha;
                if (Layout671(conf))
                {
                    linha = Nsr(nsr) + "4" + DH24(antigo, conf) + DH24(novo, conf) + new string('0', 11);
                    linha += Crc(linha);
                }
                else
                    linha = Nsr(nsr) + "4" + antigo.ToString("ddMMyyyyHHmm") + novo.ToString("ddMMyyyyHHmm");
                AcrescentarLinha(m_Pasta, linha);
            }
            ok = true;
            return true;
        }

        private static DateTime DataHoraRelogio(Conf conf)
        {
            return DateTime.Now.AddSeconds(conf.GetLong("relogio_offset_s", 0));
        }

        // ---------------------------------------------------------------- users

        private class UsuarioRep
        {
            public long Pis;
            public string Nome = "", Senha = "", Barras = "", Foto = "";
            public int Codigo, Privilegio;
            public uint Rfid, FotoTimestamp;
            public long Matricula;
            public List<string> Templates = new List<string>();
        }

        private bool Gravar(long pis, string nome, Func<UsuarioRep, bool> preencher, out bool ok)
        {
            ok = false;
            if (!Conectado())
                return false;
            if (pis <= 0)
            {
                m_UltimoLog = "PIS/CPF inválido";
                return true;
            }
            lock (m_Lock)
            {
                List<UsuarioRep> usuarios = LerUsuariosArquivo(m_Pasta);
                UsuarioRep u = usuarios.FirstOrDefault(x => x.Pis == pis);
                char op = 'A';
                if (u == null)
                {
                    u = new UsuarioRep();
                    u.Pis = pis;
                    usuarios.Add(u);
                    op = 'I';
                }
                u.Nome = (nome ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
                preencher(u);
                GravarUsuariosArquivo(m_Pasta, usuarios);
                AcrescentarRegistro5(op, u);
            }
            ok = true;
            return true;
        }

        private bool AlterarTemplates(long pis, byte[] template, out bool ok)
        {
            ok = false;
            if (!Conectado())
                return false;
            lock (m_Lock)
            {
                List<UsuarioRep> usuarios = LerUsuariosArquivo(m_Pasta);
                UsuarioRep u = usuarios.FirstOrDefault(x => x.Pis == pis);
                if (u == null)
                {
                    m_UltimoLog = "Usuário não cadastrado";
                    return true;
                }
                if (template == null)
                    u.Templates.Clear();
                else if (template.Length == 0)
                {
                    m_UltimoLog = "Template inválido";
                    return true;
                }
                else
                    u.Templates.Add(Convert.ToBase64String(template));
                GravarUsuariosArquivo(m_Pasta, usuarios);
            }
            ok = true;
            return true;
        }

        private static string ValidarFoto(string fotoBase64)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(fotoBase64);
                using (MemoryStream ms = new MemoryStream(bytes))
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(ms))
                {
                    if (img.Width < 2 || img.Height < 2)
                        return "Foto muito pequena";
                }
                return "";
            }
            catch (Exception)
            {
                return "Formato de foto inválido";
            }
        }

        private static List<UsuarioRep> LerUsuariosArquivo(string pasta)
        {
            List<UsuarioRep> lista = new List<UsuarioRep>();
            string arq = Path.Combine(pasta, "usuarios.txt");
            if (!File.Exists(arq))
                return lista;
            foreach (string linha in File.ReadAllLines(arq, Encoding.UTF8))
            {
                if (linha.Trim().Length == 0)
                    continue;
                string[] c = linha.Split('\t');
                UsuarioRep u = new UsuarioRep();
                u.Pis = long.Parse(c[0]);
                u.Nome = Campo(c, 1);
                u.Codigo = (int)Numero(c, 2);
                u.Senha = Campo(c, 3);
                u.Barras = Campo(c, 4);
                u.Rfid = (uint)Numero(c, 5);
                u.Privilegio = (int)Numero(c, 6);
                u.Matricula = Numero(c, 7);
                u.FotoTimestamp = (uint)Numero(c, 8);
                u.Foto = Campo(c, 9);
                u.Templates = Campo(c, 10).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                lista.Add(u);
            }
            return lista;
        }

        private static void GravarUsuariosArquivo(string pasta, List<UsuarioRep> usuarios)
        {
            File.WriteAllLines(Path.Combine(pasta, "usuarios.txt"), usuarios.Select(u => String.Join("\t", new string[] {
                u.Pis.ToString(), u.Nome, u.Codigo.ToString(), u.Senha, u.Barras, u.Rfid.ToString(), u.Privilegio.ToString(),
                u.Matricula.ToString(), u.FotoTimestamp.ToString(), u.Foto, String.Join(",", u.Templates) })), Encoding.UTF8);
        }

        private static string Campo(string[] c, int i)
        {
            return i < c.Length ? c[i] : "";
        }

        private static long Numero(string[] c, int i)
        {
            long v;
            return i < c.Length && long.TryParse(c[i], out v) ? v : 0;
        }

        // ---------------------------------------------------------------- AFD records

        private class Registro
        {
            public int Nsr;
            public char Tipo;
            public string Linha;
        }

        private void AcrescentarRegistro5(char op, UsuarioRep u)
        {
            Conf conf = LerConf(m_Pasta);
            int nsr = ProximoNsr(m_Pasta);
            string nome = Ajustar(u.Nome, 52);
            string linha;
            if (Layout671(conf))
            {
                linha = Nsr(nsr) + "5" + DH24(DataHoraRelogio(conf), conf) + op + u.Pis.ToString("D12") + nome
                    + (u.Templates.Count > 0 ? "1" : "0") + "000" + new string('0', 11);
                linha += Crc(linha);
            }
            else
                linha = Nsr(nsr) + "5" + DataHoraRelogio(conf).ToString("ddMMyyyyHHmm") + op + u.Pis.ToString("D12") + nome;
            AcrescentarLinha(m_Pasta, linha);
        }

        private static List<Registro> LerRegistros(string pasta)
        {
            List<Registro> lista = new List<Registro>();
            string arq = Path.Combine(pasta, "afd.txt");
            if (!File.Exists(arq))
                return lista;
            foreach (string l in File.ReadAllLines(arq, m_Cp1252))
            {
                string linha = l.TrimEnd('\r', '\n');
                int nsr;
                if (linha.Length < 10 || linha.StartsWith("999999999") || linha[9] == '1' && linha.StartsWith("000000000"))
                    continue;
                if (!int.TryParse(linha.Substring(0, 9), out nsr))
                    continue;
                lista.Add(new Registro { Nsr = nsr, Tipo = linha[9], Linha = linha });
            }
            return lista;
        }

        private static int ProximoNsr(string pasta)
        {
            List<Registro> regs = LerRegistros(pasta);
            return regs.Count == 0 ? 1 : regs.Max(r => r.Nsr) + 1;
        }

        private static void AcrescentarLinha(string pasta, string linha)
        {
            File.AppendAllText(Path.Combine(pasta, "afd.txt"), linha + "\r\n", m_Cp1252);
        }

        private static bool Layout671(Conf conf)
        {
            string layout = conf.Get("layout", "");
            if (layout != "")
                return layout == "671";
            string serial = conf.Get("serial", "");
            if (serial.Length >= 10 && (serial.Substring(5, 5) == "00888" || serial.Substring(5, 5) == "00889"))
                return true;
            string modelo = conf.Get("modelo", "");
            return modelo.Contains("671") || modelo.Contains("Facial");
        }

        private static string RenderizarAfd(Conf conf, List<Registro> regs, bool isFacial)
        {
            regs = regs.OrderBy(r => r.Nsr).ToList();
            DateTime agora = DataHoraRelogio(conf);
            List<DateTime> datas = new List<DateTime>();
            foreach (Registro r in regs)
            {
                DateTime dt;
                if (DataRegistro(r.Linha, out dt))
                    datas.Add(dt);
            }
            DateTime inicio = datas.Count > 0 ? datas.Min() : agora;
            DateTime fim = datas.Count > 0 ? datas.Max() : agora;

            string tipoDoc = Ajustar(conf.Get("tipo_doc", "1"), 1);
            string doc = conf.Get("doc", "").PadLeft(14, '0');
            string razao = Ajustar(conf.Get("razao_social", ""), 150);
            string serial = Ajustar(conf.Get("serial", ""), 17);
            StringBuilder sb = new StringBuilder();
            string cab;
            if (isFacial)
            {
                cab = "000000000" + "1" + tipoDoc + doc + conf.Get("cei", "").PadLeft(14, '0') + razao + serial
                    + inicio.ToString("yyyy-MM-dd") + fim.ToString("yyyy-MM-dd") + DH24(agora, conf)
                    + "003" + "1" + conf.Get("fabricante_cnpj", "").PadLeft(14, '0') + Ajustar(conf.Get("modelo", ""), 30);
                cab += Crc(cab);
            }
            else
                cab = "000000000" + "1" + tipoDoc + doc + conf.Get("cei", "").PadLeft(12, '0') + razao + serial
                    + inicio.ToString("ddMMyyyy") + fim.ToString("ddMMyyyy") + agora.ToString("ddMMyyyyHHmm");
            sb.Append(cab).Append("\r\n");
            foreach (Registro r in regs)
                sb.Append(r.Linha).Append("\r\n");
            sb.Append("999999999");
            foreach (char tipo in isFacial ? "234567" : "2345")
                sb.Append(regs.Count(r => r.Tipo == tipo).ToString("D9"));
            sb.Append("9").Append("\r\n");
            return sb.ToString();
        }

        private static bool DataRegistro(string linha, out DateTime dt)
        {
            if (linha.Length >= 34 && linha[14] == '-' && linha[20] == 'T')
                return DateTime.TryParseExact(linha.Substring(10, 19), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            if (linha.Length >= 22)
                return DateTime.TryParseExact(linha.Substring(10, 12), "ddMMyyyyHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            dt = DateTime.MinValue;
            return false;
        }

        private static string Nsr(int nsr)
        {
            return nsr.ToString("D9");
        }

        /// <summary>yyyy-MM-ddTHH:mm:ss±hhmm with the clock's UTC offset.</summary>
        private static string DH24(DateTime dt, Conf conf)
        {
            int offset = conf.GetInt("utc_offset", -3);
            return dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("D2") + "00";
        }

        private static string Ajustar(string s, int tamanho)
        {
            s = s ?? "";
            return s.Length > tamanho ? s.Substring(0, tamanho) : s.PadRight(tamanho);
        }

        /// <summary>CRC-16/KERMIT of the line, 4 hex digits.</summary>
        private static string Crc(string linha)
        {
            ushort crc = 0;
            foreach (byte b in m_Cp1252.GetBytes(linha))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1);
            }
            return crc.ToString("X4");
        }

        // ---------------------------------------------------------------- equipamento.conf

        private static Conf LerConf(string pasta)
        {
            Conf conf = new Conf(Path.Combine(pasta, "equipamento.conf"));
            if (File.Exists(conf.Arquivo))
            {
                foreach (string linha in File.ReadAllLines(conf.Arquivo, Encoding.UTF8))
                {
                    int i = linha.IndexOf('=');
                    if (i > 0 && !linha.TrimStart().StartsWith("#"))
                        conf.Set(linha.Substring(0, i).Trim(), linha.Substring(i + 1).Trim());
                }
            }
            return conf;
        }

        private class Conf
        {
            public readonly string Arquivo;
            private readonly List<KeyValuePair<string, string>> m_Valores = new List<KeyValuePair<string, string>>();

            public Conf(string arquivo)
            {
                Arquivo = arquivo;
            }

            public string Get(string chave, string padrao)
            {
                foreach (KeyValuePair<string, string> kv in m_Valores)
                    if (kv.Key == chave)
                        return kv.Value;
                return padrao;
            }

            public long GetLong(string chave, long padrao)
            {
                long v;
                return long.TryParse(Get(chave, ""), out v) ? v : padrao;
            }

            public int GetInt(string chave, int padrao)
            {
                return (int)GetLong(chave, padrao);
            }

            public void Set(string chave, string valor)
            {
                int i = m_Valores.FindIndex(kv => kv.Key == chave);
                if (i >= 0)
                    m_Valores[i] = new KeyValuePair<string, string>(chave, valor);
                else
                    m_Valores.Add(new KeyValuePair<string, string>(chave, valor));
            }

            public void Gravar()
            {
                File.WriteAllLines(Arquivo, m_Valores.Select(kv => kv.Key + "=" + kv.Value), Encoding.UTF8);
            }
        }
    }
}
