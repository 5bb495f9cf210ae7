// Stand-in for Qarth's object pools: pools by name; Allocate hands out an active object, Recycle
// puts it back inactive into the pool it came from.
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
	public class GameObjectPool
	{
		private readonly GameObject m_Prefab;
		private readonly Transform m_Root;
		private readonly int m_MaxCount;
		private readonly Stack<GameObject> m_Free = new Stack<GameObject>();
		private readonly GameObjectPoolMgr m_Mgr;

		internal GameObjectPool(GameObjectPoolMgr mgr, string name, GameObject prefab, int maxCount, int initCount)
		{
			m_Mgr = mgr;
			m_Prefab = prefab;
			m_MaxCount = maxCount;
			m_Root = new GameObject(name).transform;
			m_Root.SetParent(mgr.transform, false);
			for (int i = 0; i < initCount; i++)
			{
				Recycle(NewObject());
			}
		}

		private GameObject NewObject()
		{
			var obj = Object.Instantiate(m_Prefab);
			m_Mgr.m_Owners[obj] = this;
			return obj;
		}

		public GameObject Allocate()
		{
			var obj = m_Free.Count > 0 ? m_Free.Pop() : NewObject();
			obj.SetActive(true);
			return obj;
		}

		public void Recycle(GameObject obj)
		{
			obj.SetActive(false);
			obj.transform.SetParent(m_Root, false);
			if (m_Free.Contains(obj))
			{
				return;
			}
			if (m_Free.Count >= m_MaxCount)
			{
				m_Mgr.m_Owners.Remove(obj);
				Object.Destroy(obj);
				return;
			}
			m_Free.Push(obj);
		}
	}

	public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
	{
		private readonly Dictionary<string, GameObjectPool> m_Pools = new Dictionary<string, GameObjectPool>();
		internal readonly Dictionary<GameObject, GameObjectPool> m_Owners = new Dictionary<GameObject, GameObjectPool>();

		public GameObjectPool CreatePool(string poolName, GameObject prefab, int maxCount, int initCount)
		{
			var pool = new GameObjectPool(this, poolName, prefab, maxCount, initCount);
			m_Pools[poolName] = pool;
			return pool;
		}

		public GameObject Allocate(string poolName)
		{
			return m_Pools[poolName].Allocate();
		}

		/// <summary>
		/// Back into the pool the object came from; one from no pool is destroyed.
		/// </summary>
		public void Recycle(GameObject obj)
		{
			if (m_Owners.TryGetValue(obj, out var pool))
			{
				pool.Recycle(obj);
			}
			else
			{
				Object.Destroy(obj);
			}
		}
	}
}
