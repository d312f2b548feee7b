/*
 * Holds, for one device, the user IDs to add to it, delete from it and update on it. The lists
 * start empty and are filled through the getters, since no setters exist.
 */
namespace SeldaDor
{
	using System.Collections.Generic;

	public class DeviceUserChanges
	{
		private CustControls.PropEquipamento m_Equip;

		public CustControls.PropEquipamento Equip
		{
			get
			{
				return this.m_Equip;
			}
		}

		public List<int> UsersToAdd
		{
			get
			{
				return this.m_UsersToAdd;
			}
		}

		public List<int> UsersToDelete
		{
			get
			{
				return this.m_UsersToDelete;
			}
		}

		public List<int> UsersToUpdate
		{
			get
			{
				return this.m_UsersToUpdate;
			}
		}

		private List<int> m_UsersToAdd = new List<int>();

		private List<int> m_UsersToDelete = new List<int>();

		private List<int> m_UsersToUpdate = new List<int>();

		public DeviceUserChanges(CustControls.PropEquipamento equip)
		{
			this.m_Equip = equip;
		}
	}
}
