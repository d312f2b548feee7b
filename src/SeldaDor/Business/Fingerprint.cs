/*
 * Holds one stored fingerprint record (id, user, finger and template string) and can remove
 * matching rows from the DIGITAIS table. The fields are public and also wrapped by properties, so
 * both routes read and write the same value.
 */
namespace SeldaDor.Business
{
    public class Fingerprint
    {
        public int m_FpID;
        public int m_Usr;
        public int m_Finger;
        public string m_Template;

        public int FpID
        {
            get
            {
                return m_FpID;
            }

            set
            {
                m_FpID = value;
            }
        }

        public int Usr
        {
            get
            {
                return m_Usr;
            }

            set
            {
                m_Usr = value;
            }
        }

        public int Finger
        {
            get
            {
                return m_Finger;
            }

            set
            {
                m_Finger = value;
            }
        }

        public string Template
        {
            get
            {
                return m_Template;
            }

            set
            {
                m_Template = value;
            }
        }

        /// <summary>
        /// Returns true when ExecuteNonQuery finishes without throwing and false on any exception,
        /// so true does not mean a row was actually removed.
        /// </summary>
        public bool Delete()
        {
            bool ret = true;

            try
            {
                // Matches on m_Usr and m_Finger, not FpID, so every row for that user and finger
                // pair is removed; for example, user 12 and finger 3 give "WHERE USUARIO=12 AND
                // FINGERID=3".
                BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS WHERE USUARIO=" + m_Usr + @" AND FINGERID=" + m_Finger);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }
    }
}
