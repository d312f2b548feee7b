// Stand-in for the pen-drive data codec of the older terminals (UdiskDataBW.UDisk), called member
// only: GetUserInfoFromDat decodes one 28-byte record of a "*_user.dat" file, laid out as
// PIN (uint16), privilege (byte), password (5 ASCII digits), name (8 ASCII), card (uint32 + 1 spare
// byte), group (byte), time zones (2 bytes), PIN2 (uint32), little-endian.
using System;
using System.Text;

namespace UdiskDataBW
{
    public class UDisk
    {
        public UDisk()
        {
        }

        public void GetUserInfoFromDat(byte[] dataBuf, out int iPIN, out int iPIN2, out string sTZs, out string sName,
            out int iPassword, out int iCard, out int iPrivilege, out int iGroup)
        {
            if (dataBuf == null || dataBuf.Length < 28)
                throw new ArgumentException("Registro de usuário deve ter 28 bytes.", "dataBuf");

            iPIN = BitConverter.ToUInt16(dataBuf, 0);
            iPrivilege = dataBuf[2];
            string senha = Texto(dataBuf, 3, 5);
            iPassword = senha.Length == 0 ? 0 : int.Parse(senha);
            sName = Texto(dataBuf, 8, 8);
            iCard = BitConverter.ToInt32(dataBuf, 16);
            iGroup = dataBuf[21];
            sTZs = dataBuf[22] + ":" + dataBuf[23];
            iPIN2 = BitConverter.ToInt32(dataBuf, 24);
        }

        private static string Texto(byte[] buf, int inicio, int tamanho)
        {
            int n = 0;
            while (n < tamanho && buf[inicio + n] != 0)
                n++;
            return Encoding.ASCII.GetString(buf, inicio, n).Trim();
        }
    }
}
