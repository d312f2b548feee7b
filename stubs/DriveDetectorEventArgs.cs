// Stand-in for DriveDetectorEventArgs of the outside DriveDetector class: the root of the drive
// that arrived or went, as DriveInfo.Name gives it.
using System;

namespace SeldaDor
{
    public class DriveDetectorEventArgs : EventArgs
    {
        private readonly string m_Drive;

        public DriveDetectorEventArgs(string drive)
        {
            m_Drive = drive;
        }

        public string Drive
        {
            get { return m_Drive; }
        }
    }
}
