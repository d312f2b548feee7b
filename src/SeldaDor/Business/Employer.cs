/*
 * Holds an employer's identification data as plain get/set properties over protected fields: a
 * document string, the type of that document, a CEI, RazaoSocial and Local. The string fields
 * start empty, so reads return an empty string rather than null until a caller assigns something.
 * Setters store values exactly as given, with no validation or formatting.
 */
using System;

namespace SeldaDor.Business
{
    public class Employer
    {
        protected string m_Document = "";
        /// <summary>
        /// Defaults to CNPJ, so an employer whose Type is never set reports CNPJ.
        /// </summary>
        protected EmployerDocType m_Type = EmployerDocType.CNPJ;
        protected string m_CEI = "";
        protected string m_RazaoSocial = "";
        protected string m_Local = "";

        public string Document
        {
            get
            {
                return m_Document;
            }

            set
            {
                m_Document = value;
            }
        }

        public EmployerDocType Type
        {
            get
            {
                return m_Type;
            }

            set
            {
                m_Type = value;
            }
        }

        public string CEI
        {
            get
            {
                return m_CEI;
            }

            set
            {
                m_CEI = value;
            }
        }

        public string RazaoSocial
        {
            get
            {
                return m_RazaoSocial;
            }

            set
            {
                m_RazaoSocial = value;
            }
        }

        public string Local
        {
            get
            {
                return m_Local;
            }

            set
            {
                m_Local = value;
            }
        }
    }
}
