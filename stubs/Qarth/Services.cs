// Stand-ins for the services around Qarth: resources (sprites are blank placeholders, prefabs come
// from their layouts), audio (plays nothing; the sound switch is kept in PlayerPrefs), analytics
// (logs each event), rewarded ads (each ad counts as watched, so its reward runs; logged), modules
// and the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
	public static class Log
	{
		public static void i(object msg) { Console.WriteLine("[I] " + msg); }
		public static void w(object msg) { Console.WriteLine("[W] " + msg); }
		public static void e(object msg) { Console.Error.WriteLine("[E] " + msg); }
	}

	public class ResLoader
	{
		private readonly List<string> m_Names = new List<string>();

		public static ResLoader Allocate()
		{
			return new ResLoader();
		}

		public void Add2Load(string name)
		{
			m_Names.Add(name);
		}

		public void LoadSync()
		{
			foreach (var name in m_Names)
			{
				LoadSync(name);
			}
		}

		/// <summary>
		/// A prefab when a layout of that name exists, else a sprite placeholder.
		/// </summary>
		public UnityEngine.Object LoadSync(string name)
		{
			return Prefabs.Exists(name) ? Prefabs.Load(name) : new Sprite(name);
		}
	}

	public class ResHolder : TSingleton<ResHolder>
	{
		public ResLoader loader { get; } = ResLoader.Allocate();

		public void AddRes(string name)
		{
			loader.Add2Load(name);
		}
	}

	public class AudioMgr : TMonoSingleton<AudioMgr>
	{
		public bool isSoundEnable
		{
			get { return PlayerPrefs.GetInt("sound_enable", 1) == 1; }
			set { PlayerPrefs.SetInt("sound_enable", value ? 1 : 0); }
		}

		public void PlaySound(string name)
		{
		}
	}

	public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
	{
		public void CustomEvent(string eventId, string label = null)
		{
			Log.i("Event " + eventId + " " + label);
		}
	}

	/// <summary>
	/// Rewarded ads: every ad is reported as watched to the end.
	/// </summary>
	public class AdsMgr : TSingleton<AdsMgr>
	{
		public void PlayRewardAd(string placementID, string tag, Action onReward)
		{
			Log.i("Rewarded ad " + placementID + " (" + tag + ") watched");
			onReward?.Invoke();
		}
	}

	public class AbstractModule
	{
		/// <summary>
		/// Adds the module to the game: its OnComAwake runs.
		/// </summary>
		public void Awake()
		{
			OnComAwake();
		}

		protected virtual void OnComAwake()
		{
		}
	}

	public static class GameObjectExtensions
	{
		public static T AddMissingComponent<T>(this GameObject go) where T : Component
		{
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}
	}
}
