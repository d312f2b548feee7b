/*
 * Maps one row of the USUARIOS table to an object and back, with BaseDados running every query.
 * The static lookups run a SELECT over a fixed column list and pass each row to FillUsr, which
 * leaves the photo unset; RetrieveImage then loads FOTO, FOTOTIMESTAMP and FOTOFEEDBACK separately
 * and decodes the Base64 text. Save asks whether a row with ID equal to PIN exists to choose
 * between UPDATE and INSERT, shrinks and encodes the photo, and logs the change through ActionLog.
 * The CheckIs… methods look for conflicting rows and show a message box when they find one, so
 * they are meant for interactive callers.
 */
using System;
using System.Data;
using System.Data.OleDb;
using SeldaDor;

namespace GerenciadorOrientado.Business
{
  public class Usuario
  {
    protected int m_Codigo = 0;
    /// <summary>
    /// -1 marks a user with no PIN yet; PIN is written to the ID column, and Save will not insert a
    /// row while it is negative.
    /// </summary>
    protected int m_PIN = -1;
    protected long m_PIS = 0;
    /// <summary>
    /// Stays -1 until it is set or loaded; FillUsr replaces an unreadable MATRICULA with the PIS
    /// value.
    /// </summary>
    protected long m_Mat = -1;
    protected string m_Nome = "";
    protected string m_Barras = "";
    protected string m_Senha = "";
    protected int m_Privilegio = 0;
    protected int m_Departamento = 0;
    protected string m_RG = "";
    protected string m_CPF = "";
    
    /// <summary>
    /// 0 means no tag: Save writes it as NULL, and FillUsr maps any unparsable RFID back to 0.
    /// </summary>
    protected UInt64 m_Rfid = 0;
    protected DateTime? m_Birth = null;
    
    protected string m_Telefone = "";
    protected string m_Email = "";
    protected string m_IdSecullum = "";

    /// <summary>
    /// The static lookups never fill this; only RetrieveImage decodes it. Save re-encodes whatever
    /// is here and writes an empty FOTO when it is null.
    /// </summary>
    protected System.Drawing.Image m_Foto = null;
    /// <summary>
    /// Set only by RetrieveImage, which leaves it null rather than empty when there is no usable
    /// photo.
    /// </summary>
    protected string m_FotoBase64 = "";
    protected int? m_FotoTimestamp = null;
    protected string m_FotoFeedback = "";

    public UInt64 Rfid { get { return m_Rfid; } set { m_Rfid = value; } }
    public int PIN { get { return m_PIN; } set { m_PIN = value; } }
    public long Matricula { get { return m_Mat; } set { m_Mat = value; } }
    public int Codigo { get { return m_Codigo; } set { m_Codigo = value; } }
    public string Nome { get { return m_Nome; } set { m_Nome = value; } }
    public long PIS { get { return m_PIS; } set { m_PIS = value; } }
    public string Barras { get { return m_Barras; } set { m_Barras = value; } }
    public string Senha { get { return m_Senha; } set { m_Senha = value; } }
    public int Privilegio { get { return m_Privilegio; } set { m_Privilegio = value; } }
    public int Departamento { get { return m_Departamento; } set { m_Departamento = value; } }
    public string RG { get { return m_RG; } set { m_RG = value; } }
    public string CPF { get { return m_CPF; } set { m_CPF = value; } }
    
    public DateTime? Birth { get { return m_Birth; } set { m_Birth = value; } }
    
    public string Telefone { get { return m_Telefone; } set { m_Telefone = value; } }
    public string Email { get { return m_Email; } set { m_Email = value; } }
    public System.Drawing.Image Foto { get { return m_Foto; } set { m_Foto = value; } }
    public string IdSecullum { get { return m_IdSecullum; } set { m_IdSecullum = value; } }

    public string FotoBase64 { get { return m_FotoBase64; } }
    public int? FotoTimestamp { get { return m_FotoTimestamp; } set { m_FotoTimestamp = value; } }
    public string FotoFeedback { get { return m_FotoFeedback; } set { m_FotoFeedback = value; } }

    public Usuario()
    {
    }

    /// <summary>
    /// Returns false on any exception, or when the PIN is negative and no row with that ID exists.
    /// A photo that cannot be shrunk under the limit does not fail the save; it shows a message
    /// afterwards instead. FOTO is always written, so call RetrieveImage first if an existing photo
    /// must be kept.
    /// </summary>
    public bool Save()
    {
      bool ret = true;
      bool fotoSalva = true;

      try
      {
        string senha = null;
        int aux = 0;
        // Only a numeric password is stored, trimmed and quoted: "1234" becomes '1234', while
        // "abcd" or an empty string becomes NULL.
        if (m_Senha != null && m_Senha.Length > 0 && int.TryParse(m_Senha, out aux))
        {
          senha = "'" + BaseDados.FormatStringForSql(m_Senha.Trim()) + "'";
        }
        else
          senha = "NULL";

        string barras = null;
        // An empty card number is stored as NULL, not as an empty string.
        if (m_Barras.Length > 0)
          barras = "'" + BaseDados.FormatStringForSql(m_Barras) + "'";
        else
          barras = "NULL";

        string rfid = null;
        // RFID is stored as its decimal text, the same form that the CheckIsRFIDInUseByPin queries
        // compare against.
        if (m_Rfid != 0)
          rfid = "'" + m_Rfid.ToString() + "'";
        else
          rfid = "NULL";

        string birth = "";
        // The date goes in as month-day-year text, so 5 March 1990 becomes '03-05-1990'.
        if(m_Birth.HasValue)
          birth = "'" + m_Birth.Value.ToString("MM-dd-yyyy") + "'";
        else
          birth = "NULL";

        string foto = "";
        if (m_Foto != null)
        {
          //---
          // Codificar a imagem em Base-64 para ser salva no banco.
          // O repositório impõe um limite máximo de 24 KiB de dados para o atributo foto,
          // logo a qualidade da imagem e a resolução deve ser variada para que o tamanho
          // total da imagem seja menor que este limite.
          // O método 'GetThumbnailImage' é utilizado para criar uma imagem de um tamanho novo
          // baseado em uma imagem existente (para reduzir o número de bytes utilizados e
          // obter uma taxa de compressão aceitável para a imagem).
          //---
          System.IO.MemoryStream ms = new System.IO.MemoryStream();
          // Redimensiona para reduzir tamanho do arquivo
          System.Drawing.Image img = m_Foto.GetThumbnailImage(320, 240, null, IntPtr.Zero);
          // Each attempt renders a new thumbnail from m_Foto itself, not from the previous smaller
          // thumbnail.
          img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
          // Verifica se as dimensões (em bytes) da imagem ultrapassaram o máximo permitido.
          // Caso positivo, os passos a seguir tentam reduzir as dimensões para reduzir o tamanho em bytes.
          if (ms.Length >= 24570)
          {
            // Truncating the stream discards the previous JPEG, so the length check measures only
            // the next attempt's bytes.
            ms.SetLength(0);
            // Redimensiona novamente para reduzir tamanho do arquivo
            img = m_Foto.GetThumbnailImage(240, 180, null, IntPtr.Zero);
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            if (ms.Length >= 24570)
            {
              ms.SetLength(0);
              // Redimensiona novamente para reduzir tamanho do arquivo
              img = m_Foto.GetThumbnailImage(160, 120, null, IntPtr.Zero);
              img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
          }

          // Se foi possível reduzir as dimensões da imagem de forma que caiba no banco,
          // converte-a para Base64 e armazena na variável de string.
          if (ms.Length < 24570)
          {
            foto = System.Convert.ToBase64String(ms.ToArray());
          }
          // Se não foi possível reduzir as dimensões para que a imagem caiba no banco,
          // deixa o campo da foto zerado e informa o erro.
          else
          {
            // On this path foto stays empty and the photo's timestamp and feedback are cleared on
            // the object, so the row gets an empty FOTO, FOTOTIMESTAMP NULL and FOTOFEEDBACK ''.
            fotoSalva = false;
            m_FotoFeedback = null;
            m_FotoTimestamp = null;
          }
        }

        // Placeholder {7} is unquoted in both statements, so it must hold either a number or the
        // literal NULL.
        string sFotoTimestamp = "NULL";
        if (m_FotoTimestamp.HasValue)
            sFotoTimestamp = m_FotoTimestamp.Value.ToString();
        
        // Utiliza UPDATE caso o PIN já exista na listagem de usuários em memória,
        // caso contrário utiliza INSERT INTO.
        if (GetByCod(m_PIN) != null)
        {
          // Update
          BaseDados.ExecuteNonQuery("UPDATE USUARIOS SET " +
              "NOME='{0}'," +
              "PIS='{1}'," + 
              "CARTAO=" + barras + ", " +
              "RFID=" + rfid + ", " +
              "SENHA=" + senha + "," +
              "PRIVILEGIO=" + m_Privilegio.ToString() + "," +
              "DEPARTAMENTOID=" + this.Departamento.ToString() + "," +
              "RG='{2}'," +
              "CPF='{3}'," +
              "BIRTH=" + birth + "," +
              "TELEFONE='{4}'," +
              "EMAIL='{5}'," +
              "MATRICULA=" + m_Mat.ToString() + "," +
              "FOTO='{6}', " +
              "CODIGO=" + m_Codigo.ToString() + ", " +
              "IDSECULLUM='" + BaseDados.FormatStringForSql(m_IdSecullum) + "'," +
              "FOTOTIMESTAMP={7}," +
              "FOTOFEEDBACK='{8}'" +
              " WHERE ID=" + m_PIN.ToString(),
              new string[] { m_Nome, m_PIS.ToString(), m_RG, m_CPF, m_Telefone, m_Email, foto, sFotoTimestamp, m_FotoFeedback ?? "" });
          // Salva log.
          ActionLog.LogUsuarioAlterado(SeldaDor.Principal.Manager.Username, m_PIN, m_Nome);
        }
        else if (m_PIN >= 0)
        {
          // Insert
          BaseDados.ExecuteNonQuery("INSERT INTO USUARIOS(" +
              "ID,NOME,PIS,CARTAO,RFID,SENHA,PRIVILEGIO,DEPARTAMENTOID,RG,CPF,BIRTH,TELEFONE,EMAIL,FOTO,MATRICULA,CODIGO,IDSECULLUM,FOTOTIMESTAMP,FOTOFEEDBACK" +
              ") VALUES(" +
              m_PIN.ToString() + ", " +
              "'{0}'," +
              "'{1}'," +
              barras + ", " +
              rfid + ", " +
              senha + ", " +
              m_Privilegio.ToString() + "," +
              this.Departamento.ToString() + "," +
              "'{2}'," +
              "'{3}'," +
              birth + "," +
              "'{4}'," +
              "'{5}'," +
              "'{6}'," + 
              m_Mat.ToString() + "," +
              m_Codigo.ToString() + "," +
              "'" + BaseDados.FormatStringForSql(m_IdSecullum) + "'," +
              "{7}," +
              "'{8}'" + 
              ")", new string[] { m_Nome, m_PIS.ToString(), m_RG, m_CPF, m_Telefone, m_Email, foto, sFotoTimestamp, m_FotoFeedback ?? "" });
          // Salva log.
          ActionLog.LogUsuarioCriado(SeldaDor.Principal.Manager.Username, m_PIN, m_Nome);
        }
        else
          ret = false;
      }
      catch (Exception)
      {
        // Any exception from the queries or from image encoding makes Save return false and also
        // suppresses the photo message below.
        ret = false;
      }

      if (ret && !fotoSalva)
      {
        // Shown only when everything else was written, so the user learns that the photo alone was
        // dropped.
        System.Windows.Forms.MessageBox.Show("Não foi possível salvar a foto do usuário. Todos os outros dados foram salvos corretamente.", "Erro", 
            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
      }

      return ret;
    }

    /// <summary>
    /// Deletes by ID = PIN and logs the deletion only after the statement runs without throwing. It
    /// does not check whether a row existed, so deleting an unknown PIN still returns true.
    /// </summary>
    public bool Delete()
    {
      bool ret = true;

      string sql = "DELETE FROM USUARIOS WHERE ID=" + m_PIN.ToString();
      try
      {
        BaseDados.ExecuteNonQuery(sql);
        // escreve log
        ActionLog.LogUsuarioApagado(SeldaDor.Principal.Manager.Username, m_PIN, m_Nome);
      }
      catch
      {
        ret = false;
      }

      return ret;
    }

    /// <summary>
    /// Loads only the photo columns for this PIN. A missing row, an empty FOTO, or text that fails
    /// Base64 or image decoding all end the same way: the four photo fields are cleared.
    /// </summary>
    public void RetrieveImage()
    {
      DataTable dt = GetPhotoFromDAL(m_PIN);

      if (dt == null || dt.Rows.Count < 1)
      {
        m_Foto = null;
        m_FotoBase64 = null;
        m_FotoTimestamp = null;
        m_FotoFeedback = null;
        return;
      }

      DataRow dr = dt.Rows[0];

      try
      {
        m_FotoBase64 = dr["FOTO"].ToString();
        if (m_FotoBase64.Length > 0)
        {
          // Decodes the text written by Save back into JPEG bytes. The stream is left open, which
          // Image.FromStream needs for the lifetime of the image.
          byte[] data = System.Convert.FromBase64String(m_FotoBase64);
          System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
          m_Foto = System.Drawing.Image.FromStream(ms);
          m_FotoTimestamp = dr["FOTOTIMESTAMP"] != DBNull.Value ? (int?)Convert.ToInt32(dr["FOTOTIMESTAMP"]) : null;
          m_FotoFeedback = dr["FOTOFEEDBACK"].ToString();
        }
        else
        {
          m_Foto = null;
          m_FotoBase64 = null;
          m_FotoTimestamp = null;
          m_FotoFeedback = null;
        }
      }
      catch
      {
        m_Foto = null;
        m_FotoBase64 = null;
        m_FotoTimestamp = null;
        m_FotoFeedback = null;
      }
    }

    public void UpdatePhotoFeedback(string feedback)
    {
      // Writes only the FOTOFEEDBACK column; the FotoFeedback property on this object is not
      // updated, and exceptions from the query reach the caller.
      BaseDados.ExecuteNonQuery("UPDATE USUARIOS SET FOTOFEEDBACK='{0}' WHERE ID=" + m_PIN.ToString(), new string[] { feedback });
    }

    /// <summary>
    /// COUNT over the LEFT JOIN counts only matched DIGITAIS rows, so a user with no fingerprints
    /// yields 0. A PIN with no user returns no rows, which also becomes 0.
    /// </summary>
    public int GetNumberOfDigitais()
    {
      DataTable dt = BaseDados.ExecuteDataTable(
          "SELECT COUNT(d.USUARIO) AS NDIG FROM USUARIOS u LEFT JOIN DIGITAIS d ON u.ID=d.USUARIO WHERE u.ID=" + m_PIN.ToString() + "GROUP BY d.USUARIO");
      if (dt.Rows.Count < 1)
        return 0;
      return Convert.ToInt32(dt.Rows[0][0]);
    }

    // Busca e retorna um usuário pelo seu código
    public static Usuario GetByCod(int codUsr)
    {
      // Looks the row up by ID using the given value, and only the first row is mapped.
      DataTable dt = GetFromDAL(codUsr);
      if (dt != null && dt.Rows.Count > 0)
      {
        // Instancia um novo usuário
        Usuario usr = new Usuario();
        DataRow dr = dt.Rows[0];
        FillUsr(usr, dr);
        return usr;
      }
      // Se o usuário não foi encontrado, retorna nulo
      return null;
    }

    // Busca e retorna um usuário pelo seu PIS
    public static Usuario GetByPis(long PIS)
    {
      // PIS is compared as quoted text, so it must match the stored column exactly as Save wrote
      // it.
      DataTable dt = GetFromPIS(PIS);
      if (dt != null && dt.Rows.Count > 0)
      {
        // Instancia um novo usuário
        Usuario usr = new Usuario();
        DataRow dr = dt.Rows[0];
        FillUsr(usr, dr);
        return usr;
      }
      // Se o usuário não foi encontrado, retorna nulo
      return null;
    }

    // Busca e retorna um usuário pelo seu id Secullum
    public static Usuario GetByIdSecullum(string id)
    {
      DataTable dt = GetFromIdSecullum(id);
      if (dt != null && dt.Rows.Count > 0)
      {
        // Instancia um novo usuário
        Usuario usr = new Usuario();
        DataRow dr = dt.Rows[0];
        FillUsr(usr, dr);
        return usr;
      }
      // Se o usuário não foi encontrado, retorna nulo
      return null;
    }

    // Busca e retorna todos os usuários do banco de dados
    public static System.Collections.Generic.List<Usuario> GetAll()
    {
      // Each row is mapped by FillUsr, so no user in the list has a photo loaded; call
      // RetrieveImage on the ones that need it.
      DataTable dt = GetFromDAL();
      System.Collections.Generic.List<Usuario> usuarios = new System.Collections.Generic.List<Usuario>();

      foreach (DataRow dr in dt.Rows)
      {
        Usuario usr = new Usuario();
        FillUsr(usr, dr);
        usuarios.Add(usr);
      }
      return usuarios;
    }

    // verifica se pin ja existe. exibe mensagem
    public static bool CheckIsPinInUse(int pin)
    {
      // The row and DBNull checks leave count at 0 if the result is empty.
      DataTable dt =
          BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM USUARIOS WHERE ID = " + pin.ToString());
      int count = 0;
      if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
      {
        count = Convert.ToInt32(dt.Rows[0][0]);
      }
      if (count > 0)
      {
        // The message is shown before returning true, so callers only need the result to stop the
        // save.
        System.Windows.Forms.MessageBox.Show("Já existe um usuário cadastrado com o mesmo PIN!", "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        return true;
      }
      return false;
    }

    public static bool CheckIsMatInUse(long mat)
    {
      DataTable dt =
          BaseDados.ExecuteDataTable("SELECT COUNT(1) FROM USUARIOS WHERE MATRICULA = " + mat.ToString());
      int count = 0;
      if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
      {
        count = Convert.ToInt32(dt.Rows[0][0]);
      }
      if (count > 0)
      {
        System.Windows.Forms.MessageBox.Show("Já existe um usuário cadastrado com o mesmo número de matrícula!", "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        return true;
      }
      return false;
    }

    public static bool CheckIsCardInUseByMat(long matExcept, UInt32 card, bool verbose)
    {
      // Excludes the user being edited by matricula and reports the first other holder of the
      // card.
      DataTable dt =
          BaseDados.ExecuteDataTable("select MATRICULA,NOME from usuarios where MATRICULA <> " + matExcept.ToString() + " AND CARTAO = '" + card.ToString() + "'");
      if (dt.Rows.Count > 0)
      {
        System.Windows.Forms.MessageBox.Show("Cartão está em uso pelo usuário " + dt.Rows[0][0].ToString() + " - " + dt.Rows[0][1].ToString(), "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        return true;
      }
      return false;
    }

    // Método sobrecarregado para o número de cartão no formato decimal (10 dígitos).
    public static bool CheckIsCardInUseByPin(int pinExcept, string card, bool verbose)
    {
        // A null, empty or whitespace card never counts as in use, so blank cards are never
        // reported.
        if (!String.IsNullOrWhiteSpace(card))
        {
            DataTable dt =
                BaseDados.ExecuteDataTable("select PIS,NOME from usuarios where ID <> " + pinExcept.ToString() + " AND CARTAO = '" + BaseDados.FormatStringForSql(card) + "'");
            if (dt.Rows.Count > 0)
            {
                System.Windows.Forms.MessageBox.Show("Cartão está em uso pelo usuário " + dt.Rows[0][1].ToString() + " (PIS: " + dt.Rows[0][0].ToString() + ")", 
                    "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return true;
            }
        }
        return false;
    }

    // Método sobrecarregado para o número de cartão no formato hexa (8 dígitos).
    public static bool CheckIsRFIDInUseByPin(int pinExcept, string rfid, bool verbose)
    {
        // The text is converted to the number stored in RFID; a result of 0 counts as no tag and
        // returns false without querying.
        UInt32 uiTag = BriledexUtil.ConvertRfidToRep(rfid);

        if (uiTag > 0)
        {
            DataTable dt =
                BaseDados.ExecuteDataTable("select PIS,NOME from usuarios where ID <> " + pinExcept.ToString() + " AND RFID = '" + uiTag.ToString() + "'");
            if (dt.Rows.Count > 0)
            {
                System.Windows.Forms.MessageBox.Show("RFID está em uso pelo usuário " + dt.Rows[0][1].ToString() + " (PIS: " + dt.Rows[0][0].ToString() + ")", 
                    "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return true;
            }
        }
        return false;
    }

    // Método sobrecarregado para o número de cartão no formato UInt64.
    public static bool CheckIsRFIDInUseByPin(int pinExcept, UInt64 rfid, bool verbose)
    {
        // Compares against the decimal text that Save writes for m_Rfid; 0 means no tag and is
        // never reported.
        if (rfid > 0)
        {
            DataTable dt =
                BaseDados.ExecuteDataTable("select PIS,NOME from usuarios where ID <> " + pinExcept.ToString() + " AND RFID = '" + rfid.ToString() + "'");
            if (dt.Rows.Count > 0)
            {
                System.Windows.Forms.MessageBox.Show("RFID está em uso pelo usuário " + dt.Rows[0][1].ToString() + " (PIS: " + dt.Rows[0][0].ToString() + ")", 
                    "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return true;
            }
        }
        return false;
    }

    // Verifica se o código já está em uso por outro usuário.
    public static bool CheckIsCodigoInUseByPin(int pinExcept, int codigo, bool verbose)
    {
        // Codigo is compared as a number with no special case for 0, so 0 matches every other user
        // still holding the default 0.
        DataTable dt =
            BaseDados.ExecuteDataTable("select PIS,NOME from usuarios where ID <> " + pinExcept.ToString() + " AND CODIGO = " + codigo.ToString());
        if (dt.Rows.Count > 0)
        {
            System.Windows.Forms.MessageBox.Show("Código está sendo em uso pelo usuário " + dt.Rows[0][1].ToString() + " (PIS: " + dt.Rows[0][0].ToString() + ")", 
                "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            return true;
        }
        return false;
    }

    private static DataTable GetFromDAL()
    {
        // FOTO is left out of all four list queries, and FillUsr reads exactly these columns by
        // name, so a column added to FillUsr must be added to each SELECT.
        return BaseDados.ExecuteDataTable("SELECT ID,MATRICULA,NOME,PIS,CARTAO,SENHA,PRIVILEGIO,DEPARTAMENTOID,RG,CPF,BIRTH,TELEFONE,EMAIL,RFID,CODIGO,IDSECULLUM,FOTOTIMESTAMP,FOTOFEEDBACK FROM USUARIOS");
    }

    private static DataTable GetFromDAL(int codUsr)
    {
      return BaseDados.ExecuteDataTable("SELECT ID,MATRICULA,NOME,PIS,CARTAO,SENHA,PRIVILEGIO,DEPARTAMENTOID,RG,CPF,BIRTH,TELEFONE,EMAIL,RFID,CODIGO,IDSECULLUM,FOTOTIMESTAMP,FOTOFEEDBACK FROM USUARIOS WHERE ID=" + codUsr.ToString());
    }

    private static DataTable GetFromPIS(long PIS)
    {
      return BaseDados.ExecuteDataTable("SELECT ID,MATRICULA,NOME,PIS,CARTAO,SENHA,PRIVILEGIO,DEPARTAMENTOID,RG,CPF,BIRTH,TELEFONE,EMAIL,RFID,CODIGO,IDSECULLUM,FOTOTIMESTAMP,FOTOFEEDBACK FROM USUARIOS WHERE PIS='" + PIS.ToString() + "'");
    }

    private static DataTable GetFromIdSecullum(string id)
    {
        return BaseDados.ExecuteDataTable("SELECT ID,MATRICULA,NOME,PIS,CARTAO,SENHA,PRIVILEGIO,DEPARTAMENTOID,RG,CPF,BIRTH,TELEFONE,EMAIL,RFID,CODIGO,IDSECULLUM,FOTOTIMESTAMP,FOTOFEEDBACK FROM USUARIOS WHERE IDSECULLUM='" + BaseDados.FormatStringForSql(id) + "'");
    }

    /// <summary>
    /// Used only by RetrieveImage, which reads these three columns by name.
    /// </summary>
    private static DataTable GetPhotoFromDAL(int codUsr)
    {
      return BaseDados.ExecuteDataTable("SELECT FOTO,FOTOTIMESTAMP,FOTOFEEDBACK FROM USUARIOS WHERE ID=" + codUsr.ToString());
    }

    private static void FillUsr(Usuario usr, DataRow dr)
    {
      // Convert.ToInt64 throws on a NULL or non-numeric PIS, and the exception propagates out of
      // the lookup that called FillUsr.
      usr.m_PIS = Convert.ToInt64(dr["PIS"]);
      // TryParse writes 0 into the field on failure, so each failed parse is followed by an
      // explicit default.
      if (!Int32.TryParse(dr["ID"].ToString(), out usr.m_PIN))
        usr.m_PIN = -1;
      // An unreadable matricula falls back to PIS: an empty MATRICULA with PIS 12345678901 gives
      // Matricula 12345678901.
      if (!Int64.TryParse(dr["MATRICULA"].ToString(), out usr.m_Mat))
        usr.m_Mat = usr.m_PIS;
      usr.m_Nome = dr["NOME"].ToString();
      usr.m_Barras = dr["CARTAO"].ToString(); // card
      if (!UInt64.TryParse(dr["RFID"].ToString(), out usr.m_Rfid) || usr.m_Rfid == 0)
        usr.m_Rfid = 0;
      int aux = 0;
      // Mirrors Save: only a numeric password survives, trimmed, while NULL, empty or non-numeric
      // text becomes an empty string.
      if (dr["SENHA"] == System.DBNull.Value || dr["SENHA"].ToString().Length == 0 ||
          !Int32.TryParse(dr["SENHA"].ToString(), out aux))
      {
        usr.m_Senha = "";
      }
      else
        usr.m_Senha = dr["SENHA"].ToString().Trim();

      if (!Int32.TryParse(dr["PRIVILEGIO"].ToString(), out usr.m_Privilegio))
        usr.m_Privilegio = 0;
      if (!Int32.TryParse(dr["DEPARTAMENTOID"].ToString(), out usr.m_Departamento))
        usr.m_Departamento = 0;

      usr.m_RG = dr["RG"].ToString();
      usr.m_CPF = dr["CPF"].ToString();
      
      DateTime birth;
      // Birth stays null when BIRTH is NULL or cannot be parsed.
      if (DateTime.TryParse(Convert.ToString(dr["BIRTH"]), out birth))
        usr.m_Birth = birth;
      
      usr.m_Telefone = dr["TELEFONE"].ToString();
      usr.m_Email = dr["EMAIL"].ToString();

      if (!Int32.TryParse(dr["CODIGO"].ToString(), out usr.m_Codigo))
          usr.m_Codigo = 0;

      // Photo data is fetched separately by RetrieveImage.
      usr.m_Foto = null;
      usr.m_IdSecullum = dr["IDSECULLUM"].ToString();

      // A NULL FOTOTIMESTAMP stays null, while a NULL FOTOFEEDBACK becomes an empty string.
      usr.FotoTimestamp = dr["FOTOTIMESTAMP"] != DBNull.Value ? (int?)Convert.ToInt32(dr["FOTOTIMESTAMP"]) : null;
      usr.FotoFeedback = dr["FOTOFEEDBACK"] == DBNull.Value ? "" : dr["FOTOFEEDBACK"].ToString();
    }
  }
}
