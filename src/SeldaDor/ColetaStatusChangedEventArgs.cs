/*
 * Carries one flag, read through the read-only Enabled property, from an event raiser to its
 * handlers.
 */
using System;

namespace SeldaDor
{
	public class ColetaStatusChangedEventArgs : EventArgs
	{
		protected bool m_Enabled;
		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
		}

		public ColetaStatusChangedEventArgs(bool enabled)
		{
			m_Enabled = enabled;
		}
	}
}
