/*
 * Wraps a CIDBio fingerprint reader. Init and Dispose call the library's static start and stop
 * functions, and the Connected flag pairs them. CaptureImage uses the instance made in the
 * constructor to pull one raw grayscale frame and copy it into a Bitmap.
 */
using System;
using BrileDex;
using System.Drawing;

namespace SeldaDor.Digitais
{
    public class iDBio: IDisposable
    {
        CIDBio _bio;

        public bool Connected { get; private set; }

        public iDBio()
        {
            _bio = new CIDBio();
        }

        /// <summary>
        /// Return codes -7 and -8 throw a disconnection exception; any other nonzero code gives a
        /// blank 260x300 bitmap and false.
        /// </summary>
        public bool CaptureImage(out Bitmap bmp)
        {
            RetCode rc;
            byte[] img;
            uint w, h;

            rc = _bio.CaptureImage(out img, out w, out h);
            if (rc != 0)
            {
                if (((int)rc == -7) || ((int)rc == -8))
                    throw new ApplicationException("iDBio USB desconectado!");
                else
                {
                    bmp = new Bitmap(260, 300);
                    return false;
                }
            }

            bmp = new Bitmap((int)w, (int)h);
            for (int i = 0; i < w; i++)
            {
                for (int j = 0; j < h; j++)
                {
                    // The buffer holds one byte per pixel, row after row, so pixel (i, j) sits at
                    // i + w*j; with w=260, pixel (5, 2) reads index 525.
                    byte color = img[i + w * j];
                    // Uses the same byte for red, green and blue to give a grey pixel.
                    Color pxcolor = Color.FromArgb(color, color, color);

                    bmp.SetPixel(i, j, pxcolor);
                }
            }

            return true;
        }

        public void Init()
        {
            // After a successful Init, repeat calls do nothing; a negative result leaves Connected
            // false, so a later call tries again.
            if (!Connected)
            {
                if (CIDBio.Init() >= 0)
                    Connected = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Terminates only if Init succeeded, keeping each start paired with one stop.
            if (Connected)
                CIDBio.Terminate();
        }

        #endregion
    }
}
