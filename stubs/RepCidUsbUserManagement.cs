// Stand-in for Briledex.RepCidUsbUserManagement of the time-clock SDK: the pen-drive user files
// usuarios.dat and digitais.dat. The clocks' own layout is not known here; this stand-in writes and
// reads one layout of its own:
//   usuarios.dat: "CIDU", int32 count, then per user: int64 PIS, string Nome, int32 Codigo,
//                 string Senha, string Barras, uint32 RFID, int32 Priv
//   digitais.dat: "CIDD", int32 count, then per user with templates: int64 PIS, int32 templates,
//                 then per template int32 length + bytes
// (strings as BinaryWriter.Write(string) writes them, UTF-8 with a length prefix).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Briledex
{
    public static class RepCidUsbUserManagement
    {
        private const string MarcaUsuarios = "CIDU";
        private const string MarcaDigitais = "CIDD";

        /// <summary>
        /// Reads the users of usuarios.dat and, when given, their templates from digitais.dat
        /// (Digitais stays null for a user the templates file does not name).
        /// </summary>
        public static IList<CidUsuario> LerDados(BinaryReader usuarios, BinaryReader digitais)
        {
            LerMarca(usuarios, MarcaUsuarios);
            int count = usuarios.ReadInt32();
            List<CidUsuario> lista = new List<CidUsuario>(count);
            Dictionary<long, CidUsuario> porPis = new Dictionary<long, CidUsuario>();
            for (int i = 0; i < count; i++)
            {
                CidUsuario u = new CidUsuario();
                u.PIS = usuarios.ReadInt64();
                u.Nome = usuarios.ReadString();
                u.Codigo = usuarios.ReadInt32();
                u.Senha = usuarios.ReadString();
                u.Barras = usuarios.ReadString();
                u.RFID = usuarios.ReadUInt32();
                u.Priv = usuarios.ReadInt32();
                lista.Add(u);
                porPis[u.PIS] = u;
            }
            if (digitais != null)
            {
                LerMarca(digitais, MarcaDigitais);
                int n = digitais.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    long pis = digitais.ReadInt64();
                    int templates = digitais.ReadInt32();
                    List<byte[]> lst = new List<byte[]>(templates);
                    for (int j = 0; j < templates; j++)
                        lst.Add(digitais.ReadBytes(digitais.ReadInt32()));
                    CidUsuario u;
                    if (porPis.TryGetValue(pis, out u))
                        u.Digitais = lst;
                }
            }
            return lista;
        }

        /// <summary>
        /// Writes the users to usuarios.dat and their templates (when the writer is given) to
        /// digitais.dat, in the layout LerDados reads.
        /// </summary>
        public static void GravarDados(BinaryWriter usuarios, BinaryWriter digitais, IList<CidUsuario> users)
        {
            usuarios.Write(Encoding.ASCII.GetBytes(MarcaUsuarios));
            usuarios.Write(users.Count);
            foreach (CidUsuario u in users)
            {
                usuarios.Write(u.PIS);
                usuarios.Write(u.Nome ?? "");
                usuarios.Write(u.Codigo);
                usuarios.Write(u.Senha ?? "");
                usuarios.Write(u.Barras ?? "");
                usuarios.Write(u.RFID);
                usuarios.Write(u.Priv);
            }
            usuarios.Flush();
            if (digitais == null)
                return;
            List<CidUsuario> comDigitais = new List<CidUsuario>();
            foreach (CidUsuario u in users)
                if (u.Digitais != null && u.Digitais.Count > 0)
                    comDigitais.Add(u);
            digitais.Write(Encoding.ASCII.GetBytes(MarcaDigitais));
            digitais.Write(comDigitais.Count);
            foreach (CidUsuario u in comDigitais)
            {
                digitais.Write(u.PIS);
                digitais.Write(u.Digitais.Count);
                foreach (byte[] t in u.Digitais)
                {
                    digitais.Write(t.Length);
                    digitais.Write(t);
                }
            }
            digitais.Flush();
        }

        private static void LerMarca(BinaryReader reader, string marca)
        {
            byte[] b = reader.ReadBytes(marca.Length);
            if (Encoding.ASCII.GetString(b) != marca)
                throw new InvalidDataException("Arquivo não é um " + (marca == MarcaUsuarios ? "usuarios.dat" : "digitais.dat") + " válido.");
        }
    }
}
