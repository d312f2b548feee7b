using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using GerenciadorOrientado.Business;
using SeldaDor;

namespace GerenciadorOrientado.Business
{
	/// <summary>
	/// Summary description for ListarDepartamentos.
	/// </summary>
	internal abstract class ListarDepartamentos
	{
		
		private static DataSet GetFromDAL()
		{
			return BaseDados.ExecuteDataSet("select * from Departamentos");
		}

		private static DataSet GetFromDAL(int CodDep)
		{
			return BaseDados.ExecuteDataSet("select * from Departamentos where CODDEP=" + CodDep.ToString());
		}

		private static string SqlText(string value)
		{
			// Single quotes are doubled so names can be placed inside SQL string literals; null
			// becomes an empty string.
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		public static Departamento Listar(int CodDep)
		{
			
			// With no matching row the result is a fresh Departamento with ID -1 and empty texts.
			DataSet ds = GetFromDAL(CodDep);

			// returns the first row of the dataset as an entity
			
			Departamento dep = new Departamento(); 
			if (ds!=null)
			{
				if (ds.Tables[0].Rows.Count>0)
				{
					dep = FillDep(ds.Tables[0].Rows[0]);
				}
			}

			return dep;
		}

		private static Departamento FillDep(DataRow dr_dep)
		{
			// my entity
			Departamento dep = new Departamento();
							
			dep.ID = Convert.ToInt32(dr_dep["CODDEP"]);
			dep.Nome = dr_dep["NOME"].ToString();
			dep.Descricao = dr_dep["DESCRICAO"].ToString();
			return dep;
		}

		public static System.Collections.ArrayList Listar()
		{
			DataSet ds = GetFromDAL();

			// loops through the dataset and returns an array
			
			System.Collections.ArrayList arrDep = new System.Collections.ArrayList();

			// Unlike Listar(int), this assumes the data set is not null.
			foreach (DataRow dr in ds.Tables[0].Rows) 
			{
				// my entity
				Departamento dep = new Departamento();

				dep = FillDep(dr);
				
				arrDep.Add(dep);
			}

			return arrDep;
		}

		public static int Salvar(Departamento dep)
		{
			// Any ID other than -1 is treated as an existing row, even if no row with that CODDEP
			// exists, in which case the update changes nothing but is still logged.
			if (dep.ID != -1)
			{
				BaseDados.ExecuteNonQuery("update departamentos set nome = '" + SqlText(dep.Nome) +  "',descricao='" + SqlText(dep.Descricao) + "' where coddep = (" + dep.ID.ToString() + ")");
				ActionLog.LogDepartamentoAlterado(Principal.Manager.Username, dep.Nome);
			}
			else
			{
				BaseDados.ExecuteNonQuery("insert into Departamentos(nome,descricao) values('" + SqlText(dep.Nome) + "','" + SqlText(dep.Descricao) + "')" );
				ActionLog.LogDepartamentoCriado(Principal.Manager.Username, dep.Nome);
			}
			return 0;
		}


		public static int SalvarNovo(Departamento dep)
		{
			// Inserts the department as new, then moves the freshly generated row to the
			// caller's previous CODDEP; the highest id with the same name is taken as the new
			// row. A failure reaches the caller.
			int olddep = dep.ID;
			dep.ID=-1;
			ListarDepartamentos.Salvar(dep);
			int id = (int)BaseDados.ExecuteDataTable("select max(coddep) from departamentos where nome='" + SqlText(dep.Nome) + "'").Rows[0][0];
			BaseDados.ExecuteNonQuery("update departamentos set coddep=" + olddep.ToString() + " where coddep=" + id.ToString());
			// The generator moves up to the previous CODDEP, so that a later insert does not get it.
			if (olddep > id)
				BaseDados.ExecuteDataTable("select gen_id(GEN_DEPARTAMENTOS_ID, cast(? as bigint)) from rdb$database", new FbParameter[] { new FbParameter("INCREMENTO", olddep - id) });
			return 0;
		}

		public static int Excluir(Departamento dep)
		{
			// The action log is written after the delete regardless of whether a row was removed.
			BaseDados.ExecuteNonQuery("delete from departamentos where coddep = (" + dep.ID.ToString()  + ")");
			ActionLog.LogDepartamentoApagado(Principal.Manager.Username, dep.Nome);
			return 0;
		}

	}
}
