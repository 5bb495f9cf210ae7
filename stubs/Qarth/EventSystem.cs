// Stand-in for Qarth's EventSystem: handlers by enum key; a handler may unregister itself or
// others while a Send runs, and those are not called afterwards.
using System;
using System.Collections.Generic;

namespace Qarth
{
	public delegate void OnEvent(int key, params object[] param);

	public class EventSystem : TSingleton<EventSystem>
	{
		private readonly Dictionary<int, List<OnEvent>> m_Handlers = new Dictionary<int, List<OnEvent>>();

		public bool Register<T>(T key, OnEvent fun) where T : IConvertible
		{
			int id = key.ToInt32(null);
			if (!m_Handlers.TryGetValue(id, out var list))
			{
				m_Handlers[id] = list = new List<OnEvent>();
			}
			if (list.Contains(fun))
			{
				return false;
			}
			list.Add(fun);
			return true;
		}

		public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
		{
			if (m_Handlers.TryGetValue(key.ToInt32(null), out var list))
			{
				list.Remove(fun);
			}
		}

		public bool Send<T>(T key, params object[] param) where T : IConvertible
		{
			int id = key.ToInt32(null);
			if (!m_Handlers.TryGetValue(id, out var list))
			{
				return false;
			}
			foreach (var fun in list.ToArray())
			{
				if (list.Contains(fun))
				{
					fun(id, param);
				}
			}
			return true;
		}
	}
}
