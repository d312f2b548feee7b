using System.Collections.Generic;

namespace SeldaDor
{
    /// <summary>
    /// Estado da comunicação com cada equipamento (por código), mostrado no ícone do equipamento
    /// na janela principal.
    /// </summary>
    public static class StatusEquipamentos
    {
        public enum Status
        {
            Unknown,
            Ok,
            Warning,
            Error,
            USB
        }

        public delegate void StatusChangedEventHandler(object sender, int codEquip);

        /// <summary> Disparado quando o estado de um equipamento muda (pode ser em outra thread). </summary>
        public static event StatusChangedEventHandler StatusChanged;

        static Dictionary<int, Status> m_Status = new Dictionary<int, Status>();
        static object m_Lock = new object();

        public static void SetStatus(int codEquip, Status s)
        {
            lock (m_Lock)
            {
                Status old;
                if (m_Status.TryGetValue(codEquip, out old) && old == s)
                    return;
                m_Status[codEquip] = s;
            }

            StatusChangedEventHandler handler = StatusChanged;
            if (handler != null)
                handler(null, codEquip);
        }

        public static Status GetStatus(int codEquip)
        {
            lock (m_Lock)
            {
                Status s;
                if (m_Status.TryGetValue(codEquip, out s))
                    return s;
                return Status.Unknown;
            }
        }
    }
}
