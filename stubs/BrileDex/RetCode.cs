// Stand-in for the result codes of the iDBio USB fingerprint reader SDK (BrileDex.RetCode).
// SUCCESS is 0 and every failure is negative; -7 and -8 are the two codes that
// SeldaDor.Digitais.iDBio reads as "reader disconnected".
namespace BrileDex
{
    public enum RetCode : int
    {
        SUCCESS = 0,
        ERROR_UNKNOWN = -1,
        ERROR_NO_DEVICE = -2,
        ERROR_INVALID_ARGUMENT = -3,
        ERROR_CAPTURE = -4,
        ERROR_LOW_QUALITY = -5,
        ERROR_USB_DISCONNECTED = -7,
        ERROR_NOT_INITIALIZED = -8
    }
}
