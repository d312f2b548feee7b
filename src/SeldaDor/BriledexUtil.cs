/*
 * Static helpers for the clock devices: looking up device codes, resolving host names, converting
 * RFID card numbers, downloading punches, writing punch text files and checking for updates.
 * BaixarApontamentos uses Equipamento.Connect and RepCid to read the lines after each device's
 * LAST_NSR. It parses both AFD layouts, using GetDataHoraFromDH24 for v4 dates, and stores them in
 * the columns ExportAfd reads back. GravarTxtDefault selects the unexported punches and groups
 * them by layout and destination, then GravarTXT writes each group and marks it. The two
 * CheckUpdates overloads share NewUpdatesRequest and ParseUpdatesReply: one queues the request on
 * Poster with a callback, the other waits for the reply.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SeldaDor
{
    public static class BriledexUtil
    {
        /// <summary>
        /// Receives progress text; every caller here checks it for null first.
        /// </summary>
        public delegate void StatusCallback(string text);
        public delegate void CheckUpdatesFinishedDelegate(bool result, string newVersion, DateTime? newReleaseDate, string link);
        public enum BriledexMode { Comercial = 0, Tablet = 1, Catraca = 2 }

        // ---- Equipamentos

        public static int CodEquipamento(string nomeEquip)
        {
            // Returns -1 when no device has that name; with duplicate names, the first row
            // returned wins.
            DataTable dt = BaseDados.ExecuteDataTable("SELECT CODIGO FROM EQUIPAMENTOS WHERE NOME=?",
                new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("@nome", nomeEquip) });
            return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0][0]) : -1;
        }

        public static bool GetIpFromName(string hostOrIp, out string ip)
        {
            // ip is emptied first, so every failure, including an exception from a null or
            // unresolvable name, returns false with ip empty.
            ip = "";
            try
            {
                System.Net.IPAddress addr;
                // A literal address, IPv4 or IPv6, is accepted without DNS.
                if (System.Net.IPAddress.TryParse(hostOrIp.Trim(), out addr))
                {
                    ip = addr.ToString();
                    return true;
                }
                // Only IPv4 results are taken; a name that resolves only to IPv6 returns false.
                foreach (System.Net.IPAddress a in System.Net.Dns.GetHostAddresses(hostOrIp.Trim()))
                {
                    if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        ip = a.ToString();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        // ---- Usuários

        public static uint ConvertRfidToRep(string text)
        {
            // "FFF,CCCCC" (or "FFF.CCCCC", the masked box of frmEditUser) -> (FFF << 16) | CCCCC.
            if (text == null)
                return 0;
            // The dot becomes a comma so both separators split alike; anything other than exactly
            // two parts returns 0.
            string[] parts = text.Replace('.', ',').Split(',');
            if (parts.Length != 2)
                return 0;
            // Spaces and underscores, the mask's blanks, are removed; an empty part counts as 0.
            string facility = parts[0].Replace(" ", "").Replace("_", "");
            string card = parts[1].Replace(" ", "").Replace("_", "");
            uint fac = 0, cod = 0;
            // Non-digit text in either part returns 0, as does a value too large for uint.
            if ((facility.Length > 0 && !uint.TryParse(facility, out fac)) || (card.Length > 0 && !uint.TryParse(card, out cod)))
                return 0;
            // The facility keeps 8 bits and the card 16, e.g. '12,345' gives (12 << 16) | 345 =
            // 786777; higher bits are dropped, so '300,70000' gives the same value as '44,4464'.
            return ((fac & 0xFF) << 16) | (cod & 0xFFFF);
        }

        public static string ConvertRfidToUser(ulong rfid)
        {
            // Inverse of ConvertRfidToRep: 786777 gives '012,00345'.
            return ((rfid >> 16) & 0xFF).ToString("000") + "," + (rfid & 0xFFFF).ToString("00000");
        }

        public static string privilegioStr(int priv)
        {
            // Any value other than 0 is shown as administrator.
            return priv == 0 ? "Usuário" : "Administrador";
        }

        // ---- Apontamentos

        public static bool BaixarApontamentos(StatusCallback cb, int[] codEquips, out int success, out int error, out string log, bool delAfter)
        {
            // Reads the clock's records after EQUIPAMENTOS.LAST_NSR, stores those not yet stored
            // (e.g. loaded from a pen drive) with the columns frmLoadAfd writes, then moves
            // LAST_NSR. false = some device failed; log holds one line per device either way.
            // delAfter is handed to the action log (delete after download); the clock keeps its records.
            success = 0;
            error = 0;
            System.Text.StringBuilder sbLog = new System.Text.StringBuilder();

            // Substring that gives "" past the end of a short line.
            string Campo(string linha, int ini, int tam)
            {
                if (ini >= linha.Length) return "";
                return linha.Substring(ini, Math.Min(tam, linha.Length - ini));
            }
            object Valor(string s)
            {
                // Empty fields are stored as NULL rather than as empty strings.
                return string.IsNullOrEmpty(s) ? (object)DBNull.Value : s;
            }
            bool Numerico(string s)
            {
                // Returns true for an empty string, so an empty PIS is left as it is.
                foreach (char c in s) if (c < '0' || c > '9') return false;
                return true;
            }

            foreach (int cod in codEquips)
            {
                // A device code missing from the database counts as an error, and the loop goes on
                // to the next code.
                GerenciadorOrientado.Business.Equipamento eqp = GerenciadorOrientado.Business.Equipamento.GetByCod(cod);
                if (eqp == null)
                {
                    error++;
                    sbLog.AppendLine(string.Format("Equipamento {0} não encontrado na base de dados.", cod));
                    continue;
                }
                try
                {
                    FirebirdSql.Data.FirebirdClient.FbParameter[] pcod = { new FirebirdSql.Data.FirebirdClient.FbParameter("cod", cod) };
                    // LAST_NSR is read for each device; records at or below it are never stored
                    // again.
                    int lastNsr = Convert.ToInt32(BaseDados.ExecuteDataTable("SELECT LAST_NSR FROM EQUIPAMENTOS WHERE CODIGO=?", pcod).Rows[0][0]);

                    if (cb != null) cb(eqp.Name + ": conectando...");
                    Briledex.RepCid.ErrosRep er;
                    // Connect failures come back as codes, not exceptions: the code picks the log
                    // text and the device is marked Error.
                    if (!eqp.Connect(true, out er))
                    {
                        error++;
                        StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.Error);
                        if (er == Briledex.RepCid.ErrosRep.EquipamentoOcupado)
                            sbLog.AppendLine(string.Format("{0}: o equipamento não está ocioso.", eqp.Name));
                        else if (er == Briledex.RepCid.ErrosRep.ComSenha)
                            sbLog.AppendLine(string.Format("{0}: falha de autenticação. Verifique a chave de comunicação.", eqp.Name));
                        else
                            sbLog.AppendLine(string.Format("{0}: não foi possível conectar ao equipamento.", eqp.Name));
                        continue;
                    }
                    System.Collections.Generic.List<string> linhas;
                    bool lidos;
                    try
                    {
                        if (cb != null) cb(eqp.Name + ": baixando registros...");
                        // Reading starts at the record after LAST_NSR; the finally closes the
                        // device session even if the read throws.
                        lidos = eqp.RepCid.LerRegistrosNsr(lastNsr + 1, out linhas);
                    }
                    finally
                    {
                        eqp.Disconnect();
                    }
                    if (!lidos)
                        throw new ApplicationException("não foi possível ler os registros do equipamento");

                    // NSRs already stored above LAST_NSR, e.g. loaded from a pen drive, are
                    // skipped instead of being inserted twice.
                    System.Collections.Generic.HashSet<int> gravados = new System.Collections.Generic.HashSet<int>();
                    foreach (DataRow row in BaseDados.ExecuteDataTable("SELECT NSR FROM APONTAMENTOS WHERE EQUIPAMENTO=? AND NSR>?",
                        new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("cod", cod), new FirebirdSql.Data.FirebirdClient.FbParameter("nsr", lastNsr) }).Rows)
                        gravados.Add(Convert.ToInt32(row[0]));

                    int novos = 0, maxNsr = lastNsr, invalidos = 0;
                    foreach (string l in linhas)
                    {
                        int nsr;
                        // A line needs a numeric NSR and at least 22 characters: NSR (9), type (1)
                        // and a ddMMyyyyHHmm date (12).
                        if (l.Length < 22 || !int.TryParse(l.Substring(0, 9), out nsr)) { invalidos++; continue; }
                        // Records already stored are skipped silently and are not counted as
                        // invalid.
                        if (nsr <= lastNsr || gravados.Contains(nsr)) continue;
                        // The layout shows in the line: a DH24 date (Portaria 671, v4) or
                        // ddMMyyyyHHmm; a 317-character type 2 is the v3 one.
                        bool v4 = l.Length >= 34 && l[14] == '-' && l[20] == 'T';
                        bool v3 = l.Length == 317;

                        // The type is the single character right after the NSR.
                        int tipo = l[9] - '0';
                        DateTime data;
                        object fuso = DBNull.Value;
                        // c[0] to c[6] go to CAMPO_0 to CAMPO_6; unused entries stay empty and are
                        // stored as NULL.
                        string[] c = { "", "", "", "", "", "", "" };
                        if (v4)
                        {
                            try
                            {
                                // A malformed DH24 throws FormatException, and the line is counted
                                // as invalid.
                                Tuple<DateTime, int> dh = GetDataHoraFromDH24(Campo(l, 10, 24));
                                data = dh.Item1;
                                // Only v4 lines fill TIMEZONE, which is what ExportAfd and
                                // GravarTxtDefault test to tell the layouts apart.
                                fuso = dh.Item2;
                            }
                            catch { invalidos++; continue; }
                            switch (tipo)
                            {
                                // v4 fields start after a 34-character prefix (NSR, type and
                                // DH24); only v4 type 2 uses CAMPO_0.
                                case 2: c[0] = Campo(l, 34, 14); c[1] = Campo(l, 48, 1); c[2] = Campo(l, 49, 14); c[3] = Campo(l, 63, 14); c[4] = Campo(l, 77, 150); c[5] = Campo(l, 227, 100); c[6] = Campo(l, 327, 4); break;
                                case 3: c[1] = Campo(l, 34, 12); c[2] = Campo(l, 46, 4); break;
                                case 4: c[1] = Campo(l, 34, 24); c[2] = Campo(l, 58, 15); break;
                                case 5: c[1] = Campo(l, 34, 1); c[2] = Campo(l, 35, 12); c[3] = Campo(l, 47, 52); c[4] = Campo(l, 99, 19); break;
                                case 6: c[1] = Campo(l, 34, 2); break;
                            }
                        }
                        else
                        {
                            if (!DateTime.TryParseExact(l.Substring(10, 12), "ddMMyyyyHHmm", System.Globalization.CultureInfo.InvariantCulture,
                                System.Globalization.DateTimeStyles.None, out data) || tipo < 0 || tipo > 9) { invalidos++; continue; }
                            switch (tipo)
                            {
                                case 2:
                                    // Every field of a v3 type 2 line sits 14 characters further
                                    // right, so it starts at 36 instead of 22.
                                    int o = v3 ? 36 : 22;
                                    c[1] = Campo(l, o, 1); c[2] = Campo(l, o + 1, 14); c[3] = Campo(l, o + 15, 12); c[4] = Campo(l, o + 27, 150); c[5] = Campo(l, o + 177, 100);
                                    break;
                                case 3: case 4: c[1] = Campo(l, 22, 12); break;
                                case 5: c[1] = Campo(l, 22, 1); c[2] = Campo(l, 23, 12); c[3] = Campo(l, 35, 52); break;
                                case 6: c[1] = Campo(l, 22, 2); break;
                                // Any other type keeps up to 150 characters after the date in
                                // CAMPO_4.
                                default: c[4] = Campo(l, 22, 150); break;
                            }
                        }
                        // As frmLoadAfd: a non-numeric PIS is trimmed and left-padded with zeros.
                        if (tipo == 3 && !Numerico(c[1])) c[1] = c[1].Trim().PadLeft(12, '0');
                        if (tipo == 5 && !Numerico(c[2])) c[2] = c[2].Trim().PadLeft(12, '0');

                        // DATA is stored as written, with no offset applied; the offset goes only
                        // to TIMEZONE.
                        BaseDados.ExecuteNonQuery("INSERT INTO APONTAMENTOS(NSR,TIPO_REG,DATA,TIMEZONE,CAMPO_0,CAMPO_1,CAMPO_2,CAMPO_3,CAMPO_4,CAMPO_5,CAMPO_6,EQUIPAMENTO) VALUES(?,?,?,?,?,?,?,?,?,?,?,?)",
                            new FirebirdSql.Data.FirebirdClient.FbParameter[] {
                                new FirebirdSql.Data.FirebirdClient.FbParameter("nsr", nsr),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("tipo", tipo),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("data", FirebirdSql.Data.FirebirdClient.FbDbType.TimeStamp) { Value = data },
                                new FirebirdSql.Data.FirebirdClient.FbParameter("tz", fuso),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c0", Valor(c[0])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c1", Valor(c[1])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c2", Valor(c[2])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c3", Valor(c[3])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c4", Valor(c[4])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c5", Valor(c[5])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("c6", Valor(c[6])),
                                new FirebirdSql.Data.FirebirdClient.FbParameter("cod", cod) });
                        novos++;
                        // maxNsr grows only with inserted records, so if every line was already
                        // stored, LAST_NSR stays where it was.
                        if (nsr > maxNsr) maxNsr = nsr;
                        if (cb != null && novos % 50 == 0) cb(string.Format("{0}: {1} registros novos...", eqp.Name, novos));
                    }
                    // LAST_NSR moves only after every line was handled; an exception mid-loop
                    // leaves it unchanged, and the rows inserted so far are skipped next time by
                    // the gravados check.
                    if (maxNsr > lastNsr)
                        BaseDados.ExecuteNonQuery("UPDATE EQUIPAMENTOS SET LAST_NSR=? WHERE CODIGO=?",
                            new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("nsr", maxNsr), new FirebirdSql.Data.FirebirdClient.FbParameter("cod", cod) });

                    ActionLog.LogApontamentosBaixados(Principal.Manager.Username, eqp.Name, delAfter);
                    StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.Ok);
                    success++;
                    // {2} adds the plural 's', e.g. 1 gives 'registro novo' and 3 gives 'registros
                    // novos'.
                    sbLog.AppendLine(string.Format("{0}: {1} registro{2} novo{2}.", eqp.Name, novos, novos == 1 ? "" : "s"));
                    if (invalidos > 0)
                        sbLog.AppendLine(string.Format("{0}: {1} linha{2} inválida{2} ignorada{2}.", eqp.Name, invalidos, invalidos == 1 ? "" : "s"));
                }
                catch (Exception ex)
                {
                    // Catches database errors and the read failure, then the loop continues with
                    // the next device.
                    error++;
                    StatusEquipamentos.SetStatus(cod, StatusEquipamentos.Status.Error);
                    sbLog.AppendLine(string.Format("{0}: falha ao baixar os apontamentos: {1}", eqp.Name, ex.Message));
                }
            }
            log = sbLog.ToString();
            if (cb != null) cb(string.Format("Apontamentos baixados de {0}/{1} equipamentos.", success, codEquips.Length));
            // Any failure, including a device code not found, makes the result false even when
            // other devices succeeded.
            return error == 0;
        }

        public static Tuple<DateTime, int> GetDataHoraFromDH24(string dh24)
        {
            // DH24 = yyyy-MM-ddTHH:mm:ss±hhmm, e.g. "2024-03-14T08:00:00-0300". Item1 is the local
            // time as written, Item2 the UTC offset in minutes (-0300 gives -180).
            DateTime data;
            int hh, mm;
            // The checks are: length 24, a sign at index 19, a valid date part, two-digit hour and
            // minute with no sign or spaces, hour at most 14 and minute at most 59.
            if (dh24 == null || dh24.Length != 24 || (dh24[19] != '-' && dh24[19] != '+') ||
                !DateTime.TryParseExact(dh24.Substring(0, 19), "yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out data) ||
                !int.TryParse(dh24.Substring(20, 2), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out hh) ||
                !int.TryParse(dh24.Substring(22, 2), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out mm) ||
                hh > 14 || mm > 59)
                throw new FormatException("Data/hora inválida: '" + dh24 + "'");
            int fuso = hh * 60 + mm;
            // The sign at index 19 applies to the whole offset, e.g. '+0530' gives 330.
            return Tuple.Create(data, dh24[19] == '-' ? -fuso : fuso);
        }

        // ---- TXT

        public static bool GravarTxtDefault(StatusCallback cb, int codEquip, string formato, string arquivo, bool append, bool marcarExportados)
        {
            // The punches not yet exported (of one device, or of all with -1), with the columns
            // of the advanced export, written in the layout by GravarTXT; marcarExportados marks them exported.
            // A device with TXT_SPECIAL has its punches written to its TXT_DESTINO in its TXT_LAYOUT.
            string sql = "SELECT a.CODIGO,a.EQUIPAMENTO,a.NSR,a.DATA,a.CAMPO_1 AS PIS,a.GERADO_ARQUIVO,u.ID AS USUARIO,u.DEPARTAMENTOID,d.NOME AS NOMEDEP,u.MATRICULA,u.NOME,e.NOME AS NOME_EQUIP,e.SERIALNUM AS SN_EQUIP, " +
                         "a.TIMEZONE,u.CPF AS CPF_USUARIO,u.PIS AS PIS_USUARIO,e.TXT_SPECIAL,e.TXT_LAYOUT,e.TXT_DESTINO " +
                         "FROM APONTAMENTOS a LEFT JOIN USUARIOS u ON " +
                         "(a.TIMEZONE IS NULL AND IIF(a.TIPO_REG=3,CAST(a.CAMPO_1 AS BIGINT),0)=CAST(u.PIS AS BIGINT) ) OR " +
                         "(a.TIMEZONE IS NOT NULL AND IIF(a.TIPO_REG=3,CAST(a.CAMPO_1 AS BIGINT),0)=CAST(u.CPF AS BIGINT) ) " +
                         "LEFT JOIN DEPARTAMENTOS d ON u.DEPARTAMENTOID=d.CODDEP " +
                         "LEFT JOIN EQUIPAMENTOS e ON a.EQUIPAMENTO=e.CODIGO " +
                         "WHERE a.TIPO_REG=3 AND a.GERADO_ARQUIVO=0";
            // The query above takes only type 3 rows not yet exported; rows with a TIMEZONE are
            // matched to users by CPF, the others by PIS, and a punch that matches no user still
            // comes out with empty user columns.
            FirebirdSql.Data.FirebirdClient.FbParameter[] pr = { };
            if (codEquip != -1)
            {
                sql += " AND a.EQUIPAMENTO=?";
                pr = new FirebirdSql.Data.FirebirdClient.FbParameter[] { new FirebirdSql.Data.FirebirdClient.FbParameter("cod", codEquip) };
            }
            sql += " ORDER BY a.DATA ASC, a.NSR ASC";

            if (cb != null) cb("Obtendo apontamentos...");
            DataTable data;
            try
            {
                data = BaseDados.ExecuteDataTable(sql, pr);
            }
            catch (Exception ex)
            {
                if (cb != null) cb("Não foi possível obter os apontamentos: " + ex.Message);
                return false;
            }
            // No rows counts as success; nothing is written and no file is created or truncated.
            if (data.Rows.Count == 0)
            {
                if (cb != null) cb("Nenhum apontamento novo para gravar no arquivo.");
                return true;
            }
            bool ok = true;
            // Rows of devices with TXT_SPECIAL '1' are grouped by that device's TXT_LAYOUT and
            // TXT_DESTINO, and all other rows share formato and arquivo, so devices with the same
            // special layout and destination write to one file.
            foreach (IGrouping<Tuple<string, string>, DataRow> parte in data.Rows.Cast<DataRow>().GroupBy(r => r["TXT_SPECIAL"].ToString() == "1"
                ? Tuple.Create(r["TXT_LAYOUT"].ToString(), r["TXT_DESTINO"].ToString()) : Tuple.Create(formato, arquivo)))
            {
                // Clone copies only the columns, so each group gets its own table with the same
                // schema.
                DataTable tabela = data.Clone();
                foreach (DataRow r in parte) tabela.ImportRow(r);
                // &= lets the remaining groups still be written after a failure; the action log
                // below is written only when every group succeeded.
                ok &= GravarTXT(cb, tabela, parte.Key.Item1, parte.Key.Item2, append, marcarExportados);
            }
            if (!ok) return false;
            ActionLog.LogApontamentosGravados(Principal.Manager.Username, data.Rows.Count);
            return true;
        }

        public static bool GravarTXT(StatusCallback cb, DataTable data, string formato, string arquivo, bool append, bool marcarExportados)
        {
            // One line per row: the layout (Formato) with each known <token> replaced by the row's
            // value; unknown tokens and the other text are copied as they are. Written in code
            // page 1252 with CRLF, appended or overwritten; marcarExportados marks the rows exported.
            if (data == null || string.IsNullOrEmpty(formato) || string.IsNullOrEmpty(arquivo)) return false;

            // A missing column gives empty text, so tables without some of the joined columns can
            // still be written.
            string Texto(DataRow row, string coluna)
            {
                if (!row.Table.Columns.Contains(coluna) || row[coluna] == DBNull.Value) return "";
                return row[coluna].ToString().Trim();
            }
            string Campo(DataRow row, string token)
            {
                switch (token)
                {
                    case "<dd>": return Convert.ToDateTime(row["DATA"]).ToString("dd");
                    case "<MM>": return Convert.ToDateTime(row["DATA"]).ToString("MM");
                    case "<yyyy>": return Convert.ToDateTime(row["DATA"]).ToString("yyyy");
                    case "<yy>": return Convert.ToDateTime(row["DATA"]).ToString("yy");
                    case "<HH>": return Convert.ToDateTime(row["DATA"]).ToString("HH");
                    case "<mm>": return Convert.ToDateTime(row["DATA"]).ToString("mm");
                    case "<ss>": return Convert.ToDateTime(row["DATA"]).ToString("ss");
                    case "<nsr>": return Convert.ToInt32(row["NSR"]).ToString("000000000");
                    case "<pis>": return Texto(row, "PIS");
                    case "<id>": return Texto(row, "USUARIO");
                    case "<matricula>": return Texto(row, "MATRICULA");
                    case "<nome>": return Texto(row, "NOME");
                    case "<e>": return Texto(row, "NOME_EQUIP");
                    case "<sn>": return Texto(row, "SN_EQUIP");
                    case "<coddep>": return Texto(row, "DEPARTAMENTOID");
                    case "<dep>": return Texto(row, "NOMEDEP");
                }
                // null means the text is not a known token, which makes the caller copy the '<' as
                // plain text.
                return null;
            }

            try
            {
                // append false truncates the file; rows are written in the table's order.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(arquivo, append, System.Text.Encoding.GetEncoding(1252)))
                {
                    sw.NewLine = "\r\n";
                    int n = 0;
                    foreach (DataRow row in data.Rows)
                    {
                        System.Text.StringBuilder linha = new System.Text.StringBuilder();
                        int i = 0;
                        while (i < formato.Length)
                        {
                            // fim is the next '>' after a '<'; when none is left, IndexOf gives -1
                            // and the '<' is copied as it is.
                            int fim = formato[i] == '<' ? formato.IndexOf('>', i) : -1;
                            // e.g. '<nsr>;<x>' for NSR 42 gives '000000042;<x>': '<x>' is no
                            // token, so its characters are copied one by one.
                            string valor = fim > i ? Campo(row, formato.Substring(i, fim - i + 1)) : null;
                            if (valor != null)
                            {
                                linha.Append(valor);
                                i = fim + 1;
                            }
                            else
                            {
                                linha.Append(formato[i]);
                                i++;
                            }
                        }
                        sw.WriteLine(linha.ToString());
                        if (cb != null && ++n % 500 == 0) cb(string.Format("Gravando arquivo... {0}/{1}", n, data.Rows.Count));
                    }
                }
            }
            catch (Exception ex)
            {
                BaseDados.gravaLog("GravarTXT " + arquivo + ": " + ex.Message, false);
                if (cb != null) cb("Não foi possível gravar o arquivo " + arquivo + ": " + ex.Message);
                return false;
            }

            // Marking runs only after the whole file was written; a write failure returns before
            // this point.
            if (marcarExportados && data.Columns.Contains("CODIGO"))
            {
                // Marked in groups of up to 100 codes.
                for (int i = 0; i < data.Rows.Count; i += 100)
                {
                    // e.g. 250 rows give three UPDATEs of 100, 100 and 50 codes, each with one
                    // placeholder per code.
                    int n = Math.Min(100, data.Rows.Count - i);
                    FirebirdSql.Data.FirebirdClient.FbParameter[] pr = new FirebirdSql.Data.FirebirdClient.FbParameter[n];
                    for (int j = 0; j < n; j++)
                        pr[j] = new FirebirdSql.Data.FirebirdClient.FbParameter("c" + j, Convert.ToInt32(data.Rows[i + j]["CODIGO"]));
                    BaseDados.ExecuteNonQuery("UPDATE APONTAMENTOS SET GERADO_ARQUIVO=1 WHERE CODIGO IN (" + string.Join(",", System.Linq.Enumerable.Repeat("?", n)) + ")", pr);
                }
            }

            ActionLog.LogApontamentosExportados(Principal.Manager.Username, formato, arquivo, append);
            if (cb != null) cb(string.Format("{0} apontamento{1} gravado{1} no arquivo.", data.Rows.Count, data.Rows.Count == 1 ? "" : "s"));
            return true;
        }

        // ---- Atualizações

        /// <summary>
        /// Consulta em segundo plano o serviço de atualizações (config "atualizacoes.endereco") e
        /// chama done numa thread de trabalho. Sem endereço configurado, done(false, ...) na hora.
        /// </summary>
        public static void CheckUpdates(CheckUpdatesFinishedDelegate done)
        {
            PostData data = NewUpdatesRequest();
            if (data == null)
            {
                done(false, null, null, null);
                return;
            }
            // The reply is parsed inside the callback, so done gets the same results as the
            // synchronous overload.
            data.Callback = delegate (PostData item, string result)
            {
                string newVersion, link;
                DateTime? newReleaseDate;
                bool ok = ParseUpdatesReply(result, out newVersion, out newReleaseDate, out link);
                done(ok, newVersion, newReleaseDate, link);
            };
            // Returns at once; the request waits in Poster's shared queue.
            Poster.Instance.AddItem(data);
        }

        /// <summary>
        /// Consulta o serviço de atualizações. A resposta tem três linhas: versão (com "!" na
        /// frente quando importante), data de lançamento (yyyy-MM-dd) e link do instalador.
        /// Retorna false sem endereço configurado, sem resposta ou com resposta inválida.
        /// </summary>
        public static bool CheckUpdates(out string newVersion, out DateTime? newReleaseDate, out string link)
        {
            PostData data = NewUpdatesRequest();
            string result = null;
            if (data != null)
                result = Poster.Instance.Post(data);
            return ParseUpdatesReply(result, out newVersion, out newReleaseDate, out link);
        }

        private static PostData NewUpdatesRequest()
        {
            string url = "";
            // A missing key and an empty value both mean no request is made.
            if (!CidConfig.Global.TryGetString("atualizacoes.endereco", ref url) || string.IsNullOrEmpty(url))
                return null;
            PostData data = new PostData();
            data.URL = url;
            data.Append("versao=");
            // The body is 'versao=' followed by the running version, URL-encoded as UTF-8.
            data.AppendUrlEncode(Program.Version, System.Text.Encoding.UTF8);
            return data;
        }

        private static bool ParseUpdatesReply(string reply, out string newVersion, out DateTime? newReleaseDate, out string link)
        {
            newVersion = null;
            newReleaseDate = null;
            link = null;
            if (reply == null)
                return false;

            // CR is dropped so CRLF and LF replies split alike; lines after the third are ignored.
            string[] lines = reply.Replace("\r", "").Split('\n');
            if (lines.Length < 3)
                return false;

            string version = lines[0].Trim();
            Version v;
            // The '!' is removed only for the check; newVersion keeps it, e.g. '!2.1.0' parses as
            // 2.1.0 and is returned as '!2.1.0'.
            if (!Version.TryParse(version.StartsWith("!") ? version.Substring(1) : version, out v))
                return false;

            DateTime date;
            // A bad date only leaves newReleaseDate null; the reply still counts as valid.
            if (DateTime.TryParseExact(lines[1].Trim(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out date))
                newReleaseDate = date;

            newVersion = version;
            link = lines[2].Trim();
            return true;
        }

        /// <summary>
        /// Baixa o instalador do link para a pasta temporária e o executa.
        /// </summary>
        public static void DownloadAndRun(IWin32Window owner, string url)
        {
            string file = null;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The name is the last segment of the URL path; a path ending in '/' gives an
                // empty name and the default is used.
                string name = System.IO.Path.GetFileName(new Uri(url).LocalPath);
                if (name == "")
                    name = "atualizacao.msi";
                file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    // With Proxy null, WebClient connects directly and does not use the system
                    // proxy.
                    wc.Proxy = null;
                    wc.DownloadFile(url, file);
                }
            }
            catch (Exception ex)
            {
                // The cursor is restored on both paths, before the message box here and after a
                // successful download below.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(owner, "Não foi possível baixar a atualização:\r\n" + ex.Message, "Atualização", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Cursor.Current = Cursors.Default;

            try
            {
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(file);
                // Shell execution opens the downloaded file with its associated program, so an
                // .msi runs through the Windows installer.
                psi.UseShellExecute = true;
                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, "A atualização foi baixada em\r\n" + file + "\r\nmas não pôde ser executada:\r\n" + ex.Message, "Atualização", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
