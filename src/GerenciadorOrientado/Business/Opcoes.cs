/*
 * Stores named option strings in the OPCOES table. Set replaces every row for an option with one
 * new row. Get reads the newest row back and falls back to a default from the caller.
 */
using System;
using SeldaDor;

namespace GerenciadorOrientado.Business
{
   public static class Opcoes
    {
       public const string BLOQUEAR_VISITANTE = "BloquearVisitante";

       public static string Get(string opcao,string def)
       {
           string ret = def;
           try
           {
               // FIRST 1 with ORDER BY Id DESC picks the highest Id, so if several rows match, the
               // most recently inserted value wins.
               System.Data.DataTable tbl = BaseDados.ExecuteDataTable(
                   "SELECT FIRST 1 Valor FROM OPCOES WHERE Opcao LIKE '" + BaseDados.FormatStringForSql(opcao) + "' ORDER BY Id DESC");
               if (tbl.Rows.Count > 0)
               {
                   var row = tbl.Rows[0];
                   if (row[0] != null && row[0] != DBNull.Value)
                       ret = Convert.ToString(row[0]);
               }
           }
           catch { }
           // No matching row, a NULL Valor or any exception keeps the default, e.g.
           // Get(BLOQUEAR_VISITANTE, "N") returns "N" when no such option is stored.
           return ret;
       }

       public static bool Set(string opcao, string valor)
       {
           bool ret = true;
           try
           {
               BaseDados.ExecuteNonQuery("DELETE FROM OPCOES WHERE Opcao LIKE '" + BaseDados.FormatStringForSql(opcao) + "'");

               BaseDados.ExecuteNonQuery("INSERT INTO OPCOES(Opcao,Valor) VALUES('" +
                   BaseDados.FormatStringForSql(opcao) + "','" +
                   BaseDados.FormatStringForSql(valor) + "')");
       
           }
           catch {
               // Any database error is reported only as false, and the exception itself is
               // discarded.
               ret = false;
           }

           return ret;
       }
    }
}
