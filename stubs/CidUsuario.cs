// Stand-in for Briledex.CidUsuario of the time-clock SDK: one user record as the clocks and their
// pen-drive files hold it (read by RepCidUsbUserManagement.LerDados and RepCid.LerUsuarios).
using System.Collections.Generic;

namespace Briledex
{
    public class CidUsuario
    {
        public long PIS;
        public string Nome = "";
        public int Codigo;
        public string Senha = "";
        public string Barras = "";
        public uint RFID;
        public int Priv;
        public List<byte[]> Digitais;

        public CidUsuario()
        {
        }
    }
}
