/*
 * Keeps the upgrade infos for one belong key plus a key-to-handler map. The constructor
 * initialises the saved infos and drops those whose table data is gone. InitAsTable then adds
 * infos for any table rows of this key that are not yet present.
 */
using System.Collections.Generic;

namespace SydaTia.Game
{
	public class UpgradeInfoHelper
	{
		private List<UpgradeInfo> m_UpgradeInfoList;
		private string m_BelongKey;

		private Dictionary<string, UpgradeHandler> m_UpgradeHandlerMap;

		public UpgradeInfoHelper(string belongKey, List<UpgradeInfo> infoList)
		{
			m_BelongKey = belongKey;
			m_UpgradeInfoList = infoList;

			m_UpgradeHandlerMap = new Dictionary<string, UpgradeHandler>();
			for (int i = 0; i < m_UpgradeInfoList.Count; i++)
			{
				m_UpgradeInfoList[i].Init(false);
				if (m_UpgradeInfoList[i].GetData() == null)
				{
					// The decrement means the element shifted into slot i is checked on the next
					// pass rather than skipped.
					m_UpgradeInfoList.RemoveAt(i--);
					continue;
				}
				// Dictionary.Add throws if two saved infos share a key.
				m_UpgradeHandlerMap.Add(m_UpgradeInfoList[i].GetData().key, m_UpgradeInfoList[i].GetHandler());
			}
		}
		public bool InitAsTable()
		{
			List<TDUpgradeItem> allDatas = TDUpgradeItemTable.dataList;

			bool add = false;
			for (int i = 0; i < allDatas.Count; i++)
			{
				var data = allDatas[i];
				if (data.belong == m_BelongKey && !m_UpgradeHandlerMap.ContainsKey(data.key))
				{
					AddItem(data);
					add = true;
				}
			}
			// Returns true when at least one new item was added, so the caller knows the list
			// changed.
			return add;
		}

		public UpgradeHandler GetHandlerByKey(string key)
		{
			UpgradeHandler handler;
			if (m_UpgradeHandlerMap.TryGetValue(key, out handler))
			{
				return handler;
			}
			else
				return null;
		}

		protected void AddItem(TDUpgradeItem data)
		{
			var newUpgradeInfo = new UpgradeInfo();
			newUpgradeInfo.SetItemID(data.id);
			newUpgradeInfo.Init(true);
			// This is the same list object passed to the constructor, so the caller's list grows
			// as well.
			m_UpgradeInfoList.Add(newUpgradeInfo);
			m_UpgradeHandlerMap.Add(data.key, newUpgradeInfo.GetHandler());
		}
	}

}
