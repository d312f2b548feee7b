using System;
using System.Data;
using System.Windows.Forms;

namespace SeldaDor
{
    public static class BriledexUtil
    {
        public delegate void StatusCallback(string text);
        public delegate void CheckUpdatesFinishedDelegate(bool result, string newVersion, DateTime? newReleaseDate, string link);
        public enum BriledexMode { Comercial = 0, Tablet = 1, Catraca = 2 }

        // ---- Equipamentos (§D10)

        public static int CodEquipamento(string nomeEquip)
        {
            throw new NotImplementedException();
        }

        public static bool GetIpFromName(string hostOrIp, out string ip)
        {
            throw new NotImplementedException();
        }

        // ---- Usuários (§E6)

        public static uint ConvertRfidToRep(string text)
        {
            throw new NotImplementedException();
        }

        public static string ConvertRfidToUser(ulong rfid)
        {
            throw new NotImplementedException();
        }

        public static string privilegioStr(int priv)
        {
            throw new NotImplementedException();
        }

        // ---- Apontamentos (§H4)

        public static bool BaixarApontamentos(StatusCallback cb, int[] codEquips, out int success, out int error, out string log, bool flag)
        {
            throw new NotImplementedException();
        }

        public static Tuple<DateTime, int> GetDataHoraFromDH24(string dh24)
        {
            throw new NotImplementedException();
        }

        // ---- TXT (§I5)

        public static bool GravarTxtDefault(StatusCallback cb, int codEquip, string formato, string arquivo, bool append, bool flag)
        {
            throw new NotImplementedException();
        }

        public static bool GravarTXT(StatusCallback cb, DataTable data, string formato, string arquivo, bool append, bool flag)
        {
            throw new NotImplementedException();
        }

        // ---- Atualizações (§M3)

        public static void CheckUpdates(CheckUpdatesFinishedDelegate done)
        {
            throw new NotImplementedException();
        }

        public static bool CheckUpdates(out string newVersion, out DateTime? newReleaseDate, out string link)
        {
            throw new NotImplementedException();
        }

        public static void DownloadAndRun(IWin32Window owner, string url)
        {
            throw new NotImplementedException();
        }
    }
}
