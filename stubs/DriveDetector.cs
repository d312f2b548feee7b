// Stand-in for DriveDetector, the outside class that watches USB drives (WM_DEVICECHANGE on Windows).
// Under Mono no WM_DEVICECHANGE arrives, so it polls DriveInfo.GetDrives() every second and raises
// DeviceArrived/DeviceRemoved with the drive's DriveInfo.Name. A pen drive is a ready drive, not "A:\",
// that DriveInfo calls Removable or, on Linux/Mac (where Mono calls a mounted stick Fixed), one mounted
// under /media/, /run/media/, /mnt/ or /Volumes/. The first look announces the pen drives already
// there (the forms skip a drive they list already), so the forms' combos hold them on Linux as well.
// The delegate DriveDetectorEventHandler lives here (stubs/ is referenced by src/, not the reverse).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SeldaDor
{
    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);

    public class DriveDetector : IDisposable
    {
        private const int WM_DEVICECHANGE = 0x0219;

        private readonly Timer m_Timer;
        private List<string> m_Drives;

        public event DriveDetectorEventHandler DeviceArrived;
        public event DriveDetectorEventHandler DeviceRemoved;

        public DriveDetector(Control owner)
        {
            m_Drives = new List<string>();
            m_Timer = new Timer();
            m_Timer.Interval = 1000;
            m_Timer.Tick += delegate { Check(); };
            m_Timer.Start();
            if (owner != null)
                owner.Disposed += delegate { Dispose(); };
        }

        /// <summary>
        /// The pen drives present now.
        /// </summary>
        private static List<string> ListDrives()
        {
            List<string> drives = new List<string>();
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                try
                {
                    if (d.IsReady && d.Name != "A:\\" && (d.DriveType == DriveType.Removable || MontadoComoRemovivel(d.Name)))
                        drives.Add(d.Name);
                }
                catch (IOException) { }
            }
            return drives;
        }

        private static bool MontadoComoRemovivel(string nome)
        {
            if (Path.DirectorySeparatorChar != '/')
                return false;
            foreach (string raiz in new string[] { "/media/", "/run/media/", "/mnt/", "/Volumes/" })
                if (nome.StartsWith(raiz) && nome.Length > raiz.Length)
                    return true;
            return false;
        }

        /// <summary>
        /// Compares the drives with the last look and raises the events for the differences.
        /// </summary>
        private void Check()
        {
            List<string> now = ListDrives();
            List<string> before = m_Drives;
            m_Drives = now;
            foreach (string d in before)
                if (!now.Contains(d) && DeviceRemoved != null)
                    DeviceRemoved(this, new DriveDetectorEventArgs(d));
            foreach (string d in now)
                if (!before.Contains(d) && DeviceArrived != null)
                    DeviceArrived(this, new DriveDetectorEventArgs(d));
        }

        /// <summary>
        /// The owner offers its messages here; a device change is looked at at once.
        /// </summary>
        public void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE)
                Check();
        }

        public void Dispose()
        {
            m_Timer.Stop();
            m_Timer.Dispose();
        }
    }
}
