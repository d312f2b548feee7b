/*
 * Holds one department's id, name and description as a plain mutable record.
 */
namespace GerenciadorOrientado.Business
{
	/// <summary>
	/// Summary description for Departamento.
	/// </summary>
	internal class Departamento
	{
		/// <summary>
		/// An id of -1 makes Salvar insert a new row rather than update one.
		/// </summary>
		int iID =  -1; 
		string sNome = string.Empty; 
		string sDesc = string.Empty; 
		public int ID
		{
			get
			{
				return iID;
			}
			set
			{
				iID = value;
			}
		}

		public string Nome
		{
			get
			{
				return sNome;
			}
			set
			{
				sNome = value;
			}
		}

		public string Descricao
		{
			get
			{
				return sDesc;
			}
			set
			{
				sDesc = value;
			}
		}


		public Departamento()
		{
		}
	}
}
