// Stand-in for the Futronic USB fingerprint scanner and the project's wrapper of its SDK
// (SeldaDor.Digitais.Futronic): the scanner is a device that cannot be had here, so no scanner
// is ever found. Init reports false and frmCaptureBiokey falls through to its
// "Nenhum sensor detectado!" path.
using System;
using System.Drawing;

namespace SeldaDor.Digitais
{
    public class Futronic : IDisposable
    {
        private bool m_Aberto = false;

        public Futronic()
        {
        }

        /// <summary>
        /// Opens the scanner; false when none is attached (always, here).
        /// </summary>
        public bool Init()
        {
            m_Aberto = false;
            return m_Aberto;
        }

        /// <summary>
        /// True while a finger lies on the scanner; never, with no scanner.
        /// </summary>
        public bool IsFinger
        {
            get { return false; }
        }

        public Bitmap ExportBitMap()
        {
            if (!m_Aberto)
                throw new InvalidOperationException("Leitor Futronic não inicializado.");
            return null;
        }

        public void Dispose()
        {
            m_Aberto = false;
        }
    }
}
