// Stand-in for the image event delegate of the BioKey fingerprint-engine ActiveX (biokey.ocx).
namespace AxZKFPEngXControl
{
    public delegate void IZKFPEngXEvents_OnImageReceivedEventHandler(object sender, IZKFPEngXEvents_OnImageReceivedEvent e);
}
