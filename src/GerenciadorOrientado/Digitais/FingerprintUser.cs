/*
 * Holds an image and its template bytes for one fingerprint, plus a quality flag that starts true,
 * an abort flag that starts false, and an untyped Tag for caller data; the constructors only set
 * the image and the template.
 */
using System;
using System.Drawing;

namespace GerenciadorOrientado.Digitais
{
  public class FingerprintUser
  {
    private Image m_Image = null;
    public Image Image { get { return m_Image; } set { m_Image = value; } }

    private Byte[] m_Template = null;
    public Byte[] Template { get { return m_Template; } set { m_Template = value; } }

    private bool m_IsGood = true;
    public bool IsGood { get { return m_IsGood; } set { m_IsGood = value; } }

    private bool m_AbortCapture = false;
    public bool AbortCapture { get { return m_AbortCapture; } set { m_AbortCapture = value; } }

    private Object m_Tag;
    public Object Tag { get { return m_Tag; } set { m_Tag = value; } }

    public FingerprintUser()
    {
    }

    public FingerprintUser(Image img)
    {
      m_Image = img;
    }

    public FingerprintUser(Image img, Byte[] template)
    {
      m_Image = img;
      m_Template = template;
    }
  }
}
