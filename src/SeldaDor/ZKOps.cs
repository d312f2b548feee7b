/*
 * Numeric operation codes from 0x00 to 0x22, each naming one device event or action such as power,
 * enrollment, door opening or alarms.
 */
namespace SeldaDor
{
    /// <summary>
    /// Declared without an access modifier, so the enum is internal and visible only inside its
    /// assembly.
    /// </summary>
    enum ZKOps
    {
        PowerOn = 0x00,
        PowerOff = 0x01,
        /// <summary>
        /// There is no member for 0x02, so casting that value gives a ZKOps with no name.
        /// </summary>
        Alarm = 0x03,
        EnterMenu = 0x04,
        ChangeSetting = 0x05,
        RegFP = 0x06,
        RegPasswd = 0x07,
        RegIDCard = 0x08,
        DelUser = 0x09,
        DelFP = 0x0a,
        DelPasswd = 0x0b,
        DelIDCard = 0x0c,
        ClearData = 0x0d,
        CreateMFCard = 0x0e,
        RegMFCardWithTmpl = 0x0f,
        RegMFCard = 0x10,
        UnregMFCard = 0x11,
        ClearMFCard = 0x12,
        SaveDataToMFCard = 0x13,
        LoadDataFromMFCard = 0x14,
        SetTime = 0x15,
        RestoreFactorySettings = 0x16,
        ClearAttlog = 0x17,
        ClearAdmin = 0x18,
        ChangeAccessGroups = 0x19,
        ChangeUserAccOpt = 0x1a,
        ChangeTimeSlot = 0x1b,
        ChangeOpenDoorComb = 0x1c,
        OpenDoor = 0x1d,
        EnrollUsr = 0x1e,
        ChangeFingerprintAttr = 0x1f,
        PanicAlarm = 0x20,
        VerificationFailed = 0x21,
        AntiPassBack = 0x22
    };
}
