// Stand-in for Qarth's singletons: TSingleton<T> (a plain object made on first use) and
// TMonoSingleton<T> (a behaviour on the GameObject that the attribute's path names, or the one
// already in the scene). Both are cleared when the engine resets the world.
using System;
using System.Linq;
using UnityEngine;

namespace Qarth
{
	public class TSingleton<T> where T : TSingleton<T>, new()
	{
		private static T s_Instance;

		static TSingleton()
		{
			Engine.OnReset(() => s_Instance = null);
		}

		public static T S
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new T();
					s_Instance.OnSingletonInit();
				}
				return s_Instance;
			}
		}

		public virtual void OnSingletonInit()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TMonoSingletonAttribute : Attribute
	{
		public string AbsolutePath { get; private set; }

		public TMonoSingletonAttribute(string absolutePath)
		{
			AbsolutePath = absolutePath;
		}
	}

	public class MonoSingleton : MonoBehaviour
	{
		public static bool isApplicationQuit;

		static MonoSingleton()
		{
			Engine.OnReset(() => isApplicationQuit = false);
		}

		protected virtual void OnApplicationQuit()
		{
			isApplicationQuit = true;
		}
	}

	public class TMonoSingleton<T> : MonoSingleton where T : TMonoSingleton<T>
	{
		private static T s_Instance;

		static TMonoSingleton()
		{
			Engine.OnReset(() => s_Instance = null);
		}

		public static T S
		{
			get
			{
				if (!s_Instance)
				{
					s_Instance = GameObject.s_All.SelectMany(go => go.GetComponents<T>()).FirstOrDefault();
					if (s_Instance == null)
					{
						var attribute = (TMonoSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TMonoSingletonAttribute));
						s_Instance = PathObject(attribute == null ? "[Singleton]/" + typeof(T).Name : attribute.AbsolutePath).AddComponent<T>();
					}
					s_Instance.OnSingletonInit();
				}
				return s_Instance;
			}
		}

		private static GameObject PathObject(string path)
		{
			Transform node = null;
			foreach (var name in path.Split('/'))
			{
				Transform next = node == null ? GameObject.Find(name)?.transform : node.Find(name);
				if (next == null)
				{
					next = new GameObject(name).transform;
					next.SetParent(node, false);
				}
				node = next;
			}
			return node.gameObject;
		}

		public virtual void OnSingletonInit()
		{
		}
	}
}
