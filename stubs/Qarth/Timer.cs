// Stand-in for Qarth's Timer: callbacks every interval seconds of scaled (Post2Scale) or unscaled
// (Post2Really) time, called with the count 1..n; n = -1 repeats for ever. Ids start at 1.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Qarth
{
	public class Timer : TMonoSingleton<Timer>
	{
		private class Item
		{
			public int Id;
			public Action<int> Callback;
			public float Interval;
			public int Repeat;
			public int Count;
			public float Next;
			public bool Scaled;
		}

		private readonly List<Item> m_Items = new List<Item>();
		private int m_NextId = 1;
		private float m_ScaledTime;
		private float m_RealTime;

		public int Post2Scale(Action<int> callback, float interval, int repeat = 1)
		{
			return Post(callback, interval, repeat, true);
		}

		public int Post2Really(Action<int> callback, float interval, int repeat = 1)
		{
			return Post(callback, interval, repeat, false);
		}

		private int Post(Action<int> callback, float interval, int repeat, bool scaled)
		{
			var item = new Item { Id = m_NextId++, Callback = callback, Interval = interval, Repeat = repeat, Scaled = scaled };
			item.Next = (scaled ? m_ScaledTime : m_RealTime) + interval;
			m_Items.Add(item);
			return item.Id;
		}

		public void Cancel(int id)
		{
			m_Items.RemoveAll(item => item.Id == id);
		}

		private void Update()
		{
			m_ScaledTime += Time.deltaTime;
			m_RealTime += Time.unscaledDeltaTime;
			foreach (var item in m_Items.ToArray())
			{
				float now = item.Scaled ? m_ScaledTime : m_RealTime;
				while (m_Items.Contains(item) && now >= item.Next - 1e-4f)
				{
					item.Count++;
					item.Next += item.Interval;
					if (item.Repeat > 0 && item.Count >= item.Repeat)
					{
						m_Items.Remove(item);
					}
					item.Callback(item.Count);
				}
			}
		}
	}
}
