/*
 * Defines the numeric operation codes carried by supervisor log entries. The codes are grouped
 * under SuperLog, alongside a static helper that accepts any number of integer codes.
 */
namespace SeldaDor.Business
{
    public class SuperLog
    {
        /// <summary>
        /// Only the first four members have explicit values; the rest count on from 3, so EnterMenu
        /// is 4, SetTime is 21 and EnrollUser is 30.
        /// </summary>
        public enum SuperLogOp : int
        {
            DeviceOn = 0,
            DeviceOff = 1,
            AuthFailWarn = 2,
            AntiDismantleAlarm = 3,
            EnterMenu,
            ChangeOption,
            BackupToEnrollFP,
            AddPwd,
            RegisterHIDCard,
            DelUser,
            DelFP,
            DelPwd,
            DelRFCard,
            CleanData,
            CreateMFCard,
            EnrollMFCard,
            RegMFCard,
            DelMFCardReg,
            CleanMFCardContent,
            TransferRegIntoMFCard,
            CopyFromCardToDev,
            SetTime,
            RestoreFactory,
            ClearAttRec,
            ClearAdmins,
            ReviseAccessControlOpt,
            ReviseUserAccessControlOpt,
            ReviseTZofAccessControlOpt,
            ReviseUnlockComb,
            Unlock,
            EnrollUser
        }

        public static string CreateDecriptionString(params int[] a)
        {
            string rest = "";

            return rest;
        }
    }
}
