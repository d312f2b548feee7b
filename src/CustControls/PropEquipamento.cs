/*
 * Models one equipment entry as a code, a name, a model number, a selection status and a tri-state
 * flag. Callers build it through one of three constructors, which differ only in how much of the
 * status and image they set. The Image getter picks one of the Resources icons from the current
 * status, so changing Status also changes the picture a caller reads back.
 */
using System.Drawing;
using SeldaDor.Properties;

namespace CustControls
{
    public class PropEquipamento 
    {
        /// <summary>
        /// Various is the starting status from the three-argument constructor and maps to icon_var.
        /// </summary>
        public enum SelectionStatus { Selected, Unselected, Various };

        protected int m_Codigo;
        protected string m_Nome;
        protected int m_ModelNo;
        protected SelectionStatus m_Status;
        protected Image m_Image;
        protected bool m_IsTriState;

        protected static Image s_ImgSelected = null;
        protected static Image s_ImgUnselected = null;
        protected static Image s_ImgVarious = null;

        public int Codigo
        {
            get
            {
                return m_Codigo;
            }
            set
            {
                m_Codigo = value;
            }
        }
        public string Nome
        {
            get
            {
                return m_Nome;
            }
            set
            {
                m_Nome = value;
            }
        }
        public int ModelNo
        {
            get
            {
                return m_ModelNo;
            }
            set
            {
                m_ModelNo = value;
            }
        }
        public SelectionStatus Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
            }
        }
        public Image Image
        {
            get
            {                
                // For any of the three named statuses the icon comes from Resources, so a value
                // given to the setter or the constructor is not returned. m_Image is reached only
                // when m_Status holds an undefined value, such as (SelectionStatus)3.
                switch (m_Status)
                {
                    // Gestão dos ICONES
                    case SelectionStatus.Selected:
                        return Resources.icon_sel;
                    case SelectionStatus.Unselected:
                        return Resources.icon_unsel;
                    case SelectionStatus.Various:
                        return Resources.icon_var;
                    default:
                        return m_Image;
                }
            }

            set
            {
                m_Image = value;
            }
        }
        /// <summary>
        /// Only stored here: no member shown reads it, and every constructor starts it at false.
        /// </summary>
        public bool IsTriState
        {
            get
            {
                return m_IsTriState;
            }
            set
            {
                m_IsTriState = value;
            }
        }

        /// <summary>
        /// Without a status argument the item starts as Various, so Image yields icon_var until
        /// Status changes.
        /// </summary>
        public PropEquipamento(int codigo, string nome, int modelNo)
        {
            m_Codigo = codigo;
            m_Nome = nome;
            m_ModelNo = modelNo;
            m_Status = SelectionStatus.Various;
            m_Image = null;
            m_IsTriState = false;
        }

        public PropEquipamento(int codigo, string nome, int modelNo, SelectionStatus status)
        {
            m_Codigo = codigo;
            m_Nome = nome;
            m_ModelNo = modelNo;
            m_Status = status;
            m_Image = null;
            m_IsTriState = false;
        }

        /// <summary>
        /// The image given here is returned by Image only through the switch's default case.
        /// </summary>
        public PropEquipamento(int codigo, string nome, int modelNo, SelectionStatus status, Image image)
        {
            m_Codigo = codigo;
            m_Nome = nome;
            m_ModelNo = modelNo;
            m_Status = status;
            m_Image = image;
            m_IsTriState = false;
        }
    }
}
