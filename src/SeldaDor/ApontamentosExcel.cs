/*
 * Writes records from APONTAMENTOS to an .xls workbook through FlexCel. GravarEspecificos takes a
 * DataTable the caller has already loaded and checks that it has the columns it needs. It then
 * writes a header row and one sheet row per record, splitting the DATA timestamp into a date cell
 * and a time cell. Gravar runs its own query, with equipment and day-range filters, and fills the
 * sheet the same way. Because it is marked obsolete with the error flag set, any call to it fails
 * to compile. Errors are shown in a message box and are not thrown to the caller.
 */
using System;
using System.Windows.Forms;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FirebirdSql.Data.FirebirdClient;
using System.Data;

namespace SeldaDor
{
	static class ApontamentosExcel
    {
		/// <summary>
		/// With the second argument true, the compiler rejects every call to this method.
		/// </summary>
		[Obsolete("Ainda usa campo NOMECURTO, vai gerar exceção! Precisa corrigir.", true)]
		public static void Gravar(DateTime dt_inicio, DateTime dt_fim, int[] codEquips, string filename, bool foraHorario, bool depColumn)
        {
            try
            {
                // Monta a condição WHERE para buscar nos equipamentos corretos
                string whereEquip;
                // A null array means no equipment filter at all, so rows from every device are
                // included.
                if(codEquips == null)
                    whereEquip = "1=1";
                else
                {
                    // The leading -1 keeps the IN list valid when the array is empty. For example,
                    // {3, 5} gives "EQUIPAMENTO IN (-1,3,5)", and an empty array gives
                    // "EQUIPAMENTO IN (-1)".
                    whereEquip = "EQUIPAMENTO IN (-1";
                    for(int i = 0; i<codEquips.Length; i++)
                        whereEquip += "," + codEquips[i].ToString();
                    whereEquip += ")";
                }

                // Cria um novo arquivo Excel vazio
                XlsFile book = new XlsFile(true);
                book.NewFile();

                // Determina as primeiras linha e coluna vazias na planilha
                int r = 1;
                int c = 1;

                // Same object as book, used through its ExcelFile base type for the cell writes
                // below.
                FlexCel.Core.ExcelFile book2 = book;

                // Faz a consulta no banco de dados
                string sql = "SELECT APONTAMENTOS.EQUIPAMENTO,EQUIPAMENTOS.NOME,"+
                    "APONTAMENTOS.USUARIO,USUARIOS.MATRICULA,USUARIOS.NOMECURTO,USUARIOS.NOMECOMP,APONTAMENTOS.DATA";
                if (depColumn)
                    sql += ",USUARIOS.DEPARTAMENTOID AS DEPARTAMENTO,DEPARTAMENTOS.NOME AS NOMEDEP";

                sql += " FROM " +
                    "APONTAMENTOS LEFT JOIN EQUIPAMENTOS ON APONTAMENTOS.EQUIPAMENTO=EQUIPAMENTOS.CODIGO " +
                    "LEFT JOIN USUARIOS ON APONTAMENTOS.USUARIO=USUARIOS.ID";
                if (depColumn)
                    sql += " LEFT JOIN DEPARTAMENTOS ON USUARIOS.DEPARTAMENTOID=DEPARTAMENTOS.CODDEP";

                sql += " WHERE 1=1";

                FbParameter[] parameters = null;
                // Rows with TIPO 7 are left out unless foraHorario is true.
                if (!foraHorario)
                    sql += " AND APONTAMENTOS.TIPO <> 7 ";

                // The two ? placeholders are filled by position from the parameters array, start
                // first and end second.
                sql += " AND APONTAMENTOS.DATA >= ? AND APONTAMENTOS.DATA < ? AND " + whereEquip;
                
                parameters = new FbParameter[2];
                parameters[0] = new FbParameter("dt_ini", FbDbType.TimeStamp);
                // Times of day are dropped, so the range starts at midnight of the first day.
                parameters[0].Value = new DateTime(dt_inicio.Year, dt_inicio.Month, dt_inicio.Day);
                parameters[1] = new FbParameter("dt_fim", FbDbType.TimeStamp);
                // The end is midnight of the day after dt_fim, used with a strict <, so the whole
                // last day is included. For example, day 2 to day 5 selects from day 2 00:00 up to
                // but not including day 6 00:00.
                parameters[1].Value = new DateTime(dt_fim.AddDays(1).Year, dt_fim.AddDays(1).Month, dt_fim.AddDays(1).Day);
                sql += " ORDER BY APONTAMENTOS.DATA ASC;";

				DataTable dt = BaseDados.ExecuteDataTable(sql, parameters);

                string[] names;
                // This list drives both the header and the data cells. Every name other than DIA
                // and HORARIO must be a column of the query result, or the read below throws.
                if (depColumn)
                    names = new string[]{ "EQUIPAMENTO", "NOME", "USUARIO", "MATRICULA", "NOMECURTO", "NOMECOMP", "DEPARTAMENTO", "NOMEDEP", "DIA", "HORARIO" };
                else
                    names = new string[] { "EQUIPAMENTO", "NOME", "USUARIO", "MATRICULA", "NOMECURTO", "NOMECOMP", "DIA", "HORARIO" };

                // Preenche o cabeçalho da planilha Excel, e aumenta o contador das colunas
                foreach (string s in names)
                {
                    book2.SetCellValue(r, c, s);

                    c++;
                }

                // Avança para proxima linha e imprime os registros
                r++;
                foreach (DataRow dr in dt.Rows)
                {
                    c = 1;
                    foreach (string s in names)
                    {
                        // DIA and HORARIO do not exist as columns. Both come from DATA, formatted
                        // as dd/MM/yyyy and HH:mm:ss.
                        if (s == "DIA")
                            book2.SetCellValue(r, c, Convert.ToDateTime(dr["DATA"]).ToString("dd/MM/yyyy"));
                        else if (s == "HORARIO")
                            book2.SetCellValue(r, c, Convert.ToDateTime(dr["DATA"]).ToString("HH:mm:ss"));
                        else
                            book2.SetCellValue(r, c, dr[s]);

                        c++;
                    }
                    r++;
                }

                // Grava no disco o arquivo Excel
                book.Save(filename, TFileFormats.Xls);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns false, after showing a message, if the input fails validation or writing fails.
        /// It returns true only after the file has been saved.
        /// </summary>
        public static bool GravarEspecificos(string filename, DataTable data, bool depColumn)
        {
            // Every column read below must be present. When depColumn is true, DEPARTAMENTOID and
            // NOMEDEP are required too.
            if(data == null ||
                !data.Columns.Contains("CODIGO")||
                !data.Columns.Contains("USUARIO") ||
                !data.Columns.Contains("PIS") ||
                !data.Columns.Contains("DATA") ||
                !data.Columns.Contains("EQUIPAMENTO") ||
                !data.Columns.Contains("NOME_EQUIP") ||
                !data.Columns.Contains("MATRICULA") ||
                !data.Columns.Contains("NOME") ||
                (depColumn && (!data.Columns.Contains("DEPARTAMENTOID") ||
                !data.Columns.Contains("NOMEDEP"))))
            {
                MessageBox.Show("Erro nos dados de entrada. Por favor, entre em contato com seu fornecedor.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                // Cria um novo arquivo Excel vazio
                XlsFile book = new XlsFile(true);
                book.NewFile();

                // Determina as primeiras linha e coluna vazias na planilha
                int r = 1;
                int c = 1;

                // Monta cabeçalhos
                string[] names;
                if (depColumn)
                    names = new string[] { "EQUIPAMENTO", "NOME_EQUIP", "PIS", "USUARIO", "MATRICULA", "NOME", "DEPARTAMENTOID", "NOMEDEP", "DIA", "HORARIO" };
                else
                    names = new string[] { "EQUIPAMENTO", "NOME_EQUIP", "PIS", "USUARIO", "MATRICULA", "NOME", "DIA", "HORARIO" };
                foreach (string s in names)
                {
                    string titulo = s;
                    // Only the header text changes here. The data cells are still read from the
                    // PIS column.
                    if (titulo == "PIS")
                        titulo = "PIS/CPF";
                    book.SetCellValue(r, c, titulo);
                    c++;
                }

                // Avança para proxima linha e imprime os registros
                r++;
                // Row 1 holds the header, so the data starts at row 2 and follows the table's row
                // order.
                for (int i = 0; i < data.Rows.Count; i++ )
                {
                    c = 1;
                    foreach (string s in names)
                    {
                        // As in Gravar, DATA is split into a date cell and a time cell. A null
                        // DATA makes Convert.ToDateTime throw, and the catch below reports it.
                        if (s == "DIA")
                            book.SetCellValue(r, c, Convert.ToDateTime(data.Rows[i]["DATA"]).ToString("dd/MM/yyyy"));
                        else if (s == "HORARIO")
                            book.SetCellValue(r, c, Convert.ToDateTime(data.Rows[i]["DATA"]).ToString("HH:mm:ss"));
                        else
                            book.SetCellValue(r, c, data.Rows[i][s]);

                        c++;
                    }
                    r++;
                }

                // Grava no disco o arquivo Excel
                book.Save(filename, TFileFormats.Xls);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        #region Private Methods

        private static bool Search(int[] array, int val)
        {
            foreach (int i in array)
                if(i == val)
                    return true;
            return false;
        }
        #endregion
    }
}
