// Stand-in for the event arguments of the BioKey fingerprint-engine ActiveX (biokey.ocx),
// AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEvent: the handler reads no member of it.
namespace AxZKFPEngXControl
{
    public class IZKFPEngXEvents_OnImageReceivedEvent
    {
        public IZKFPEngXEvents_OnImageReceivedEvent()
        {
        }
    }
}
