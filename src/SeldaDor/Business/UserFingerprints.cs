/*
 * Loads one user's stored fingerprints from the DIGITAIS table into a dictionary keyed by finger
 * number. The user is found either by ID or by PIS. After a load, callers can fetch a fingerprint
 * per finger, enumerate them all, or get every template converted through RepCid. DeleteAll
 * removes rows for the user ID remembered by the last load.
 */
using Briledex;
using System;
using System.Collections.Generic;

namespace SeldaDor.Business
{
    public class UserFingerprints : System.Collections.IEnumerable
    {
        /// <summary>
        /// User ID saved by the last LoadUser call; DeleteAll deletes rows for this ID.
        /// </summary>
        protected int m_UserID;

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_Fingerprints.Values.GetEnumerator();
        }

        /// <summary>
        /// Keyed by finger number, so each finger maps to at most one fingerprint.
        /// </summary>
        private Dictionary<int, Fingerprint> m_Fingerprints = new Dictionary<int, Fingerprint>();

        public UserFingerprints()
        {

        }
        public void LoadUserPis(long pis)
        {
            System.Data.DataTable usrtable = BaseDados.ExecuteDataTable("SELECT ID FROM USUARIOS WHERE PIS = " + pis.ToString());
            // Uses the first matching row; if no user has this PIS, Rows[0] throws.
            LoadUser(Convert.ToInt32(usrtable.Rows[0][0]));
        }
        public void LoadUser(int userId)
        {
            m_UserID = userId;

            System.Data.DataTable fptable = BaseDados.ExecuteDataTable("SELECT CODIGO,FINGERID,DIGITAL FROM DIGITAIS WHERE USUARIO=" + userId.ToString());

            // Clearing first makes a reload replace the earlier fingerprints instead of merging
            // with them.
            m_Fingerprints.Clear();

            foreach (System.Data.DataRow row in fptable.Rows)
            {
                Fingerprint fp = new Fingerprint();

                fp.Usr = userId;
                fp.FpID = Convert.ToInt32(row["CODIGO"]);
                fp.Finger = Convert.ToInt32(row["FINGERID"]);
                fp.Template = row["DIGITAL"].ToString();

                // Add throws if the same user has two rows with one finger number.
                m_Fingerprints.Add(fp.Finger, fp);
            }
        }

        public Fingerprint GetByFinger(int finger)
        {
            // Returns null when no fingerprint is stored for that finger.
            if (m_Fingerprints.ContainsKey(finger))
                return m_Fingerprints[finger];

            return null;
        }

        public bool DeleteAll()
        {
            bool result = true;

            try
            {
                BaseDados.ExecuteNonQuery("DELETE FROM DIGITAIS WHERE USUARIO=" + m_UserID.ToString());
            }
            catch (Exception)
            {
                // Any database exception is swallowed and reported as false; the loaded
                // fingerprints stay in memory.
                result = false;
            }

            return result;
        }

        public string[] Templates()
        {
            List<string> templates = new List<string>();

            foreach (Fingerprint fp in m_Fingerprints.Values)
            {
                // Stored templates are Base64 text, decoded to bytes before conversion.
                templates.Add(RepCid.TemplateToiDClass(Convert.FromBase64String(fp.Template)));
            }

            return templates.ToArray();
        }

    }
}
