// Stand-in for the iDBio USB fingerprint reader SDK (BrileDex.CIDBio), a device that cannot be had here.
// The "sensor" is a folder of image files named by the environment variable BRILEDEX_IDBIO: each
// capture reads the next image of the folder (by file name, starting over after the last one) as
// 8-bit grey. With no such folder, or no image in it, Init finds no reader.
// ExtractTemplate computes the template that DIGITAIS.DIGITAL keeps from a captured image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace BrileDex
{
    public class CIDBio
    {
        public const string VariavelPasta = "BRILEDEX_IDBIO";

        private static readonly string[] s_Extensoes = { ".png", ".bmp", ".jpg", ".jpeg", ".gif", ".tif", ".tiff" };
        private static bool s_Iniciado = false;
        private static int s_Proxima = 0;

        // Template layout: version, grid columns, grid rows, quality (0..100), then per block the
        // ridge orientation (0..255 = 0..180 degrees), its coherence (0..255) and the mean grey.
        private const int Versao = 1;
        private const int Blocos = 16;
        private const int QualidadeMinima = 25;

        public CIDBio()
        {
        }

        public static RetCode Init()
        {
            if (Imagens().Length == 0)
                return RetCode.ERROR_NO_DEVICE;
            s_Iniciado = true;
            return RetCode.SUCCESS;
        }

        public static RetCode Terminate()
        {
            if (!s_Iniciado)
                return RetCode.ERROR_NOT_INITIALIZED;
            s_Iniciado = false;
            return RetCode.SUCCESS;
        }

        /// <summary>
        /// Takes the next image of the folder: one byte per pixel, row by row.
        /// </summary>
        public RetCode CaptureImage(out byte[] img, out uint width, out uint height)
        {
            img = null;
            width = 0;
            height = 0;

            if (!s_Iniciado)
                return RetCode.ERROR_NOT_INITIALIZED;

            string[] arquivos = Imagens();
            if (arquivos.Length == 0)
                return RetCode.ERROR_USB_DISCONNECTED;

            string arquivo = arquivos[s_Proxima % arquivos.Length];
            s_Proxima = (s_Proxima + 1) % arquivos.Length;

            try
            {
                using (Bitmap bmp = new Bitmap(arquivo))
                {
                    width = (uint)bmp.Width;
                    height = (uint)bmp.Height;
                    img = new byte[bmp.Width * bmp.Height];
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        for (int x = 0; x < bmp.Width; x++)
                        {
                            Color c = bmp.GetPixel(x, y);
                            img[x + bmp.Width * y] = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                        }
                    }
                }
            }
            catch (Exception)
            {
                img = null;
                width = 0;
                height = 0;
                return RetCode.ERROR_CAPTURE;
            }

            return RetCode.SUCCESS;
        }

        /// <summary>
        /// Computes a template from a grey image (one byte per pixel, row by row): the image is cut
        /// into a 16x16 grid and each block gives its ridge orientation (from the grey gradients),
        /// how clear that orientation is, and its mean grey. An image whose blocks hold too few
        /// ridges gives ERROR_LOW_QUALITY.
        /// </summary>
        public RetCode ExtractTemplate(byte[] img, uint width, uint height, out byte[] template)
        {
            template = null;

            if (img == null || width < Blocos * 3 || height < Blocos * 3 || img.Length < width * height)
                return RetCode.ERROR_INVALID_ARGUMENT;

            int w = (int)width;
            int h = (int)height;
            int n = Blocos * Blocos;
            byte[] t = new byte[4 + 3 * n];
            int comCristas = 0;

            for (int by = 0; by < Blocos; by++)
            {
                for (int bx = 0; bx < Blocos; bx++)
                {
                    int x0 = bx * w / Blocos, x1 = (bx + 1) * w / Blocos;
                    int y0 = by * h / Blocos, y1 = (by + 1) * h / Blocos;
                    double gxx = 0, gyy = 0, gxy = 0, soma = 0;
                    int pixels = 0;

                    for (int y = Math.Max(y0, 1); y < Math.Min(y1, h - 1); y++)
                    {
                        for (int x = Math.Max(x0, 1); x < Math.Min(x1, w - 1); x++)
                        {
                            double gx = img[x + 1 + w * y] - img[x - 1 + w * y];
                            double gy = img[x + w * (y + 1)] - img[x + w * (y - 1)];
                            gxx += gx * gx;
                            gyy += gy * gy;
                            gxy += gx * gy;
                            soma += img[x + w * y];
                            pixels++;
                        }
                    }

                    int i = by * Blocos + bx;
                    double energia = gxx + gyy;
                    double angulo = 0.5 * Math.Atan2(2 * gxy, gxx - gyy) + Math.PI / 2;
                    double coerencia = energia > 0 ? Math.Sqrt((gxx - gyy) * (gxx - gyy) + 4 * gxy * gxy) / energia : 0;

                    t[4 + i] = (byte)(Math.Round(angulo / Math.PI * 255) % 256);
                    t[4 + n + i] = (byte)Math.Round(coerencia * 255);
                    t[4 + 2 * n + i] = (byte)(pixels > 0 ? Math.Round(soma / pixels) : 0);

                    // A block holds ridges when its mean gradient is strong enough (about 10 grey
                    // levels per pixel).
                    if (pixels > 0 && energia / pixels >= 100)
                        comCristas++;
                }
            }

            int qualidade = comCristas * 100 / n;
            if (qualidade < QualidadeMinima)
                return RetCode.ERROR_LOW_QUALITY;

            t[0] = Versao;
            t[1] = Blocos;
            t[2] = Blocos;
            t[3] = (byte)qualidade;
            template = t;
            return RetCode.SUCCESS;
        }

        private static string[] Imagens()
        {
            string pasta = Environment.GetEnvironmentVariable(VariavelPasta);
            if (string.IsNullOrEmpty(pasta) || !Directory.Exists(pasta))
                return new string[0];

            List<string> arquivos = new List<string>();
            foreach (string arquivo in Directory.GetFiles(pasta))
            {
                if (Array.IndexOf(s_Extensoes, Path.GetExtension(arquivo).ToLowerInvariant()) >= 0)
                    arquivos.Add(arquivo);
            }
            arquivos.Sort(StringComparer.Ordinal);
            return arquivos.ToArray();
        }
    }
}
