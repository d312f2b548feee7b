// Stand-in for the BioKey fingerprint-engine ActiveX control (biokey.ocx, AxZKFPEngXControl.AxZKFPEngX),
// which needs Windows COM and a sensor. A plain Control: the engine starts and reports no sensor
// (SensorCount = 0), so frmCaptureBiokey tries the next reader.
using System;
using System.Windows.Forms;

namespace AxZKFPEngXControl
{
    public class AxZKFPEngX : Control
    {
        private bool m_MotorIniciado = false;
        private int m_SensorIndex = 0;

        /// <summary>
        /// Raised by the engine for each image its sensor takes: never, with no sensor.
        /// </summary>
#pragma warning disable 0067
        public event IZKFPEngXEvents_OnImageReceivedEventHandler OnImageReceived;
#pragma warning restore 0067

        public AxZKFPEngX()
        {
        }

        public void InitEngine()
        {
            m_MotorIniciado = true;
        }

        public void EndEngine()
        {
            m_MotorIniciado = false;
        }

        /// <summary>
        /// Number of sensors attached to the engine: none here.
        /// </summary>
        public int SensorCount
        {
            get { return 0; }
        }

        public int SensorIndex
        {
            get { return m_SensorIndex; }
            set { m_SensorIndex = value; }
        }

        /// <summary>
        /// Size of the last image received; 0 while none was received (never, with no sensor).
        /// </summary>
        public int ImageWidth
        {
            get { return 0; }
        }

        public int ImageHeight
        {
            get { return 0; }
        }

        public void PrintImageAt(int hdc, int x, int y, int w, int h)
        {
            if (!m_MotorIniciado)
                throw new InvalidOperationException("Motor BioKey não iniciado.");
        }
    }
}
