/*
 * Persisted record of one grid cell: its type, its id and the level of what it holds. It can
 * notify registered callbacks when its level changes.
 */
using System;
using Qarth;

namespace SydaTia.Game
{
	public class GridInfo : DataDirtyHandler
	{
		public int type = 0;
		public int id = 0;
		public int level = 0;
		private Action m_UpdateInfo = null;

		public void SetGrid(int gridId, int gridType)
		{
			this.id = gridId;
			this.type = gridType;
			SetDataDirty();
		}

		public void RegistAction(Action customUpdateInfo)
		{
			// Callbacks are combined, not replaced, so each registration, repeats included, runs
			// on every UpdateInfo.
			m_UpdateInfo = m_UpdateInfo + customUpdateInfo;
		}

		public void UpdateInfo(int targetLevel)
		{
			level = targetLevel;
			SetDataDirty();
			if (m_UpdateInfo != null)
			{
				m_UpdateInfo();
			}
		}
	}
}
