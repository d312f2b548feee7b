/*
 * Loads clock devices from EQUIPAMENTOS, holds the RepCid session for one device, and rebuilds an
 * AFD file from the punch rows stored in APONTAMENTOS. Every static query passes its DataTable
 * through FromTable, which fills defaults wherever a column is null. Connect must run before the
 * RepCid property is used, and Disconnect closes the session and clears IsConnected. ExportAfd
 * reads the stored rows and picks the v4 or the older layout from the rows themselves. It then
 * writes the header, the records and the trailer, and the overload that takes a bool also marks
 * the written rows as exported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using SeldaDor;

namespace GerenciadorOrientado.Business
{
  /// <summary>
  /// One row of EQUIPAMENTOS, with the RepCid connection to the device it names.
  /// </summary>
  public class Equipamento
  {
    /// <summary>
    /// Set from the COMUNICACAO text in FromTable; any text that matches no case becomes TcpIp.
    /// </summary>
    public enum CommType { TcpIp, Serial, RS485, PenDrive }

    /// <summary>MODELNO values the code tests for (MODELOS.CODIGO).</summary>
    public static class EquipModels
    {
      /// <summary>
      /// Only these two values are tested, in ExportAfd, to choose the v4 layout for an export that
      /// finds no stored rows.
      /// </summary>
      public const int IdClassFacialLite = 27;
      public const int IdClassFacial = 28;
    }

    /// <summary>
    /// Stays -1 until filled from a row; GetByCod, the export queries and the marking UPDATE use it
    /// as the EQUIPAMENTO key.
    /// </summary>
    protected int m_Codigo = -1;
    protected string m_Name = "";
    protected int m_Model = 0;
    protected string m_SerialNumber = "";
    protected string m_IP = "";
    /// <summary>
    /// Default port, also used by FromTable when PORTA_TCP is null.
    /// </summary>
    protected int m_Porta = 1818;
    /// <summary>
    /// Communication key handed to Conectar; 0 when CHAVECOM is null.
    /// </summary>
    protected uint m_ChaveCom = 0;
    protected string m_iDClassLogin = "";
    protected string m_iDClassSenha = "";
    protected CommType m_SelectedComm = CommType.TcpIp;
    /// <summary>
    /// Employer data from the device row; ExportAfd writes it in the AFD header unless its document
    /// is empty.
    /// </summary>
    protected SeldaDor.Business.Employer m_Employer = new SeldaDor.Business.Employer();
    /// <summary>
    /// Null until the first Connect, which always replaces it with a new instance; Disconnect does
    /// not clear it.
    /// </summary>
    protected Briledex.RepCid m_RepCid = null;
    /// <summary>
    /// Result of the last Connect; Disconnect sets it back to false.
    /// </summary>
    protected bool m_IsConnected = false;

    public int Codigo { get { return m_Codigo; } }
    public string Name { get { return m_Name; } }
    public int Model { get { return m_Model; } }
    public string SerialNumber { get { return m_SerialNumber; } }
    public string IP { get { return m_IP; } }
    public int Porta { get { return m_Porta; } }
    public string iDClassLogin { get { return m_iDClassLogin; } }
    public string iDClassSenha { get { return m_iDClassSenha; } }
    public CommType SelectedComm { get { return m_SelectedComm; } }
    public bool IsConnected { get { return m_IsConnected; } }
    public Briledex.RepCid RepCid { get { return m_RepCid; } }

    // Todos os equipamentos, por nome
    public static List<Equipamento> GetAll()
    {
      return FromTable(BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS ORDER BY NOME"));
    }

    // Equipamentos ligados em rede (TCP/IP)
    public static List<Equipamento> GetAllNetworked(bool b)
    {
      // Only rows whose COMUNICACAO is exactly 'TCP/IP' are returned.
      return FromTable(BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS WHERE COMUNICACAO=? ORDER BY NOME",
        new FbParameter[] { new FbParameter("@comm", "TCP/IP") }));
    }

    // Busca e retorna um equipamento pelo seu código; nulo quando não existe
    public static Equipamento GetByCod(int codigo)
    {
      List<Equipamento> l = FromTable(BaseDados.ExecuteDataTable("SELECT * FROM EQUIPAMENTOS WHERE CODIGO=?",
        new FbParameter[] { new FbParameter("@cod", codigo) }));
      // Only the first row is used, so a repeated CODIGO would return just one of the matching
      // devices.
      return l.Count > 0 ? l[0] : null;
    }

    /// <summary>
    /// Builds one object per row; null numeric columns fall back to the same defaults as the
    /// fields, and text columns read as empty through Texto.
    /// </summary>
    protected static List<Equipamento> FromTable(DataTable dt)
    {
      List<Equipamento> l = new List<Equipamento>();
      foreach (DataRow dr in dt.Rows)
      {
        Equipamento e = new Equipamento();
        e.m_Codigo = Convert.ToInt32(dr["CODIGO"]);
        e.m_Name = Texto(dr, "NOME");
        e.m_Model = dr["MODELNO"] == DBNull.Value ? 0 : Convert.ToInt32(dr["MODELNO"]);
        e.m_SerialNumber = Texto(dr, "SERIALNUM").Trim();
        e.m_IP = Texto(dr, "IP").Trim();
        e.m_Porta = dr["PORTA_TCP"] == DBNull.Value ? 1818 : Convert.ToInt32(dr["PORTA_TCP"]);
        e.m_ChaveCom = dr["CHAVECOM"] == DBNull.Value ? 0 : Convert.ToUInt32(dr["CHAVECOM"]);
        // Null and empty LOGIN and SENHA both become 'admin', so the iDClass models always get
        // credentials.
        e.m_iDClassLogin = Texto(dr, "LOGIN") == "" ? "admin" : Texto(dr, "LOGIN");
        e.m_iDClassSenha = Texto(dr, "SENHA") == "" ? "admin" : Texto(dr, "SENHA");
        // The match is exact and case-sensitive: 'serial' and 'TCP/IP' both end in the default
        // TcpIp.
        switch (Texto(dr, "COMUNICACAO"))
        {
          case "Serial": e.m_SelectedComm = CommType.Serial; break;
          case "RS485": e.m_SelectedComm = CommType.RS485; break;
          case "Pen Drive": e.m_SelectedComm = CommType.PenDrive; break;
          default: e.m_SelectedComm = CommType.TcpIp; break;
        }
        // Only TIPO_DOC '2' means CPF; anything else, null included, gives CNPJ.
        e.m_Employer.Type = Texto(dr, "TIPO_DOC").Trim() == "2" ? SeldaDor.Business.EmployerDocType.CPF : SeldaDor.Business.EmployerDocType.CNPJ;
        e.m_Employer.Document = Texto(dr, "DOC").Trim();
        e.m_Employer.CEI = Texto(dr, "CEI").Trim();
        e.m_Employer.RazaoSocial = Texto(dr, "RAZ_SOC");
        e.m_Employer.Local = Texto(dr, "LOCAL");
        l.Add(e);
      }
      return l;
    }

    /// <summary>
    /// The result is not trimmed; callers trim the columns that may hold padded values.
    /// </summary>
    protected static string Texto(DataRow dr, string coluna)
    {
      return dr[coluna] == DBNull.Value ? "" : dr[coluna].ToString();
    }

    // Conecta ao equipamento; os modelos iDClass (25 a 28) usam também login e senha
    public bool Connect(bool b, out Briledex.RepCid.ErrosRep erro)
    {
      // A new RepCid is created on every call, so settings from an earlier connection never carry
      // over.
      m_RepCid = new Briledex.RepCid();
      if (m_Model >= 25 && m_Model <= 28)
      {
        m_RepCid.iDClassPort = m_Porta;
        m_RepCid.iDClassLogin = m_iDClassLogin;
        m_RepCid.iDClassPassword = m_iDClassSenha;
      }
      string ip;
      // A literal address is passed on in canonical form and a host name is resolved to its first
      // IPv4 address; if both fail, ip stays empty.
      BriledexUtil.GetIpFromName(m_IP, out ip);
      erro = m_RepCid.Conectar(ip, m_Porta, m_ChaveCom);
      m_IsConnected = erro == Briledex.RepCid.ErrosRep.Ok;
      return m_IsConnected;
    }

    public void Disconnect()
    {
      // Without a prior Connect only the flag is reset.
      if (m_RepCid != null)
        m_RepCid.Desconectar();
      m_IsConnected = false;
    }

    public bool ExportAfd(string caminho, int nsrInicial, bool b)
    {
      // Todos os registros a partir de nsrInicial (-1 = todos), marcados como exportados depois
      if (!ExportAfd(caminho, nsrInicial, DateTime.MinValue, DateTime.MaxValue))
        return false;
      // The UPDATE runs only after the file was written, so a failed write returns false with
      // nothing marked; rows already marked are left as they are.
      BaseDados.ExecuteNonQuery("UPDATE APONTAMENTOS SET GERADO_ARQUIVO=1 WHERE EQUIPAMENTO=? AND NSR>=? AND GERADO_ARQUIVO=0",
        new FbParameter[] { new FbParameter("@cod", m_Codigo), new FbParameter("@nsr", nsrInicial) });
      return true;
    }

    // Grava o AFD do equipamento a partir de APONTAMENTOS (cabeçalho, registros, trailer) no
    // layout que frmLoadAfd lê: o da Portaria 671 quando os registros têm fuso (TIMEZONE), senão
    // o original da Portaria 1510. nsrInicial -1 = todos; dataFinal exclusiva; nada é marcado.
    public bool ExportAfd(string caminho, int nsrInicial, DateTime dataInicial, DateTime dataFinal)
    {
      // F left-aligns: text is padded with spaces or cut to n, e.g. F("abc", 5) gives "abc  ", and
      // null or DBNull give n spaces.
      string F(object v, int n)
      {
        string s = v == null || v == DBNull.Value ? "" : v.ToString();
        return s.Length > n ? s.Substring(0, n) : s.PadRight(n);
      }
      // N right-aligns digits: zero-padded on the left, or only the last n characters kept, e.g.
      // N("123", 5) gives "00123" and N("1234567", 5) gives "34567".
      string N(string s, int n)
      {
        s = (s ?? "").Trim();
        return s.Length > n ? s.Substring(s.Length - n) : s.PadLeft(n, '0');
      }
      // DH writes the time as given, followed by the offset in minutes as ±hhmm, e.g. -180 gives
      // -0300 and 330 gives +0530.
      string DH(DateTime d, int fuso)
      {
        return d.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + (fuso < 0 ? "-" : "+")
          + (Math.Abs(fuso) / 60).ToString("00") + (Math.Abs(fuso) % 60).ToString("00");
      }

      try
      {
        // The base filter is device and NSR; a date is added only when it differs from MinValue or
        // MaxValue, so the bool overload filters by NSR alone.
        string sql = "SELECT NSR,TIPO_REG,DATA,TIMEZONE,CAMPO_0,CAMPO_1,CAMPO_2,CAMPO_3,CAMPO_4,CAMPO_5,CAMPO_6 FROM APONTAMENTOS WHERE EQUIPAMENTO=? AND NSR>=?";
        List<FbParameter> prm = new List<FbParameter> { new FbParameter("@cod", m_Codigo), new FbParameter("@nsr", nsrInicial) };
        if (dataInicial > DateTime.MinValue)
        {
          sql += " AND DATA>=?";
          prm.Add(new FbParameter("@ini", FbDbType.TimeStamp) { Value = dataInicial });
        }
        if (dataFinal < DateTime.MaxValue)
        {
          sql += " AND DATA<?";
          prm.Add(new FbParameter("@fim", FbDbType.TimeStamp) { Value = dataFinal });
        }
        DataTable dt = BaseDados.ExecuteDataTable(sql + " ORDER BY NSR", prm.ToArray());

        // v4 starts true only when there are no rows and the device is one of the two Facial
        // models; otherwise any row with a TIMEZONE switches the whole file to the v4 layout.
        bool v4 = dt.Rows.Count == 0 && (m_Model == EquipModels.IdClassFacialLite || m_Model == EquipModels.IdClassFacial);
        // With no rows, both period dates in the header are the current date.
        DateTime inicio = DateTime.Now, fim = DateTime.Now;
        for (int i = 0; i < dt.Rows.Count; i++)
        {
          // Rows come in NSR order, not date order, so every row is compared against both ends of
          // the period.
          DateTime d = Convert.ToDateTime(dt.Rows[i]["DATA"]);
          if (i == 0 || d < inicio) inicio = d;
          if (i == 0 || d > fim) fim = d;
          if (dt.Rows[i]["TIMEZONE"] != DBNull.Value) v4 = true;
        }

        // Empregador: o do cadastro do equipamento, senão o do último registro tipo 2
        string tipoDoc = m_Employer.Type == SeldaDor.Business.EmployerDocType.CPF ? "2" : "1";
        string doc = m_Employer.Document, cei = m_Employer.CEI, razao = m_Employer.RazaoSocial;
        // Only an empty document triggers the fallback, and then the CEI and the company name from
        // the device row are replaced as well.
        if (doc.Length == 0)
        {
          DataTable emp = BaseDados.ExecuteDataTable("SELECT FIRST 1 CAMPO_1,CAMPO_2,CAMPO_3,CAMPO_4 FROM APONTAMENTOS WHERE EQUIPAMENTO=? AND TIPO_REG=2 ORDER BY NSR DESC",
            new FbParameter[] { new FbParameter("@cod", m_Codigo) });
          if (emp.Rows.Count > 0)
          {
            // Same mapping as the header: '2' stays '2' and anything else becomes '1'.
            tipoDoc = Texto(emp.Rows[0], "CAMPO_1").Trim() == "2" ? "2" : "1";
            doc = Texto(emp.Rows[0], "CAMPO_2");
            cei = Texto(emp.Rows[0], "CAMPO_3");
            razao = Texto(emp.Rows[0], "CAMPO_4");
          }
        }
        // The machine's current UTC offset in minutes, used for the header's generation stamp and
        // for rows stored without a TIMEZONE.
        int fusoLocal = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;

        // Overwrites the file; code page 1252 keeps one byte per character, so the padded fields
        // keep fixed byte widths.
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(caminho, false, System.Text.Encoding.GetEncoding(1252)))
        {
          sw.NewLine = "\r\n";
          // The v4 header has a 14-digit CEI, yyyy-MM-dd dates, a DH24 generation time and a fixed
          // text padded to 52; the older header has a 12-digit CEI and ddMMyyyy dates.
          if (v4)
            sw.WriteLine("000000000" + "1" + tipoDoc + N(doc, 14) + N(cei, 14) + F(razao, 150) + F(m_SerialNumber, 17)
              + inicio.ToString("yyyy-MM-dd") + fim.ToString("yyyy-MM-dd") + DH(DateTime.Now, fusoLocal) + F("003", 52));
          else
            sw.WriteLine("000000000" + "1" + tipoDoc + N(doc, 14) + N(cei, 12) + F(razao, 150) + F(m_SerialNumber, 17)
              + inicio.ToString("ddMMyyyy") + fim.ToString("ddMMyyyy") + DateTime.Now.ToString("ddMMyyyyHHmm"));

          // Indexed by record type; only types 2 to 6 are counted, for the trailer.
          int[] cnt = new int[8];
          foreach (DataRow r in dt.Rows)
          {
            int tipo = Convert.ToInt32(r["TIPO_REG"]);
            if (tipo < 2 || tipo > 6)
              continue;     // sem campos para refazer a linha
            DateTime d = Convert.ToDateTime(r["DATA"]);
            // Each line starts with the 9-digit NSR and the type digit, e.g. NSR 42 of type 3
            // gives '0000000423'.
            string linha = Convert.ToInt32(r["NSR"]).ToString("000000000") + tipo;
            if (v4)
            {
              // In a v4 file, a row without a TIMEZONE takes the local offset computed above.
              linha += DH(d, r["TIMEZONE"] == DBNull.Value ? fusoLocal : Convert.ToInt32(r["TIMEZONE"]));
              // The field widths per type match the offsets BaixarApontamentos reads, so a stored
              // row goes back into the same columns it came from.
              switch (tipo)
              {
                case 2: linha += F(r["CAMPO_0"], 14) + F(r["CAMPO_1"], 1) + F(r["CAMPO_2"], 14) + F(r["CAMPO_3"], 14) + F(r["CAMPO_4"], 150) + F(r["CAMPO_5"], 100) + F(r["CAMPO_6"], 4); break;
                case 3: linha += F(r["CAMPO_1"], 12) + F(r["CAMPO_2"], 4); break;
                case 4: linha += F(r["CAMPO_1"], 24) + F(r["CAMPO_2"], 15); break;
                case 5: linha += F(r["CAMPO_1"], 1) + F(r["CAMPO_2"], 12) + F(r["CAMPO_3"], 52) + F(r["CAMPO_4"], 19); break;
                case 6: linha += F(r["CAMPO_1"], 2); break;
              }
            }
            else
            {
              linha += d.ToString("ddMMyyyyHHmm");
              switch (tipo)
              {
                case 2: linha += F(r["CAMPO_1"], 1) + F(r["CAMPO_2"], 14) + F(r["CAMPO_3"], 12) + F(r["CAMPO_4"], 150) + F(r["CAMPO_5"], 100); break;
                case 3: case 4: linha += F(r["CAMPO_1"], 12); break;
                case 5: linha += F(r["CAMPO_1"], 1) + F(r["CAMPO_2"], 12) + F(r["CAMPO_3"], 52); break;
                case 6: linha += F(r["CAMPO_1"], 2); break;
              }
            }
            sw.WriteLine(linha);
            cnt[tipo]++;
          }

          // The trailer is 999999999 followed by 9-digit counts of types 2 to 5, then the counts
          // of 6 and 7 for v4, and a final '9'.
          string trailer = "999999999" + cnt[2].ToString("000000000") + cnt[3].ToString("000000000") + cnt[4].ToString("000000000") + cnt[5].ToString("000000000");
          if (v4)
            trailer += cnt[6].ToString("000000000") + cnt[7].ToString("000000000");
          sw.WriteLine(trailer + "9");
        }
        // Logged only after the writer has closed without an error.
        ActionLog.LogApontamentosExportados(Principal.Manager.Username, "AFD", caminho, false);
        return true;
      }
      catch (Exception ex)
      {
        // Any failure, from the query to the writing, is logged with the path and returned as
        // false.
        BaseDados.gravaLog("ExportAfd " + caminho + ": " + ex.Message, false);
        return false;
      }
    }
  }
}
