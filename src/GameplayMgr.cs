using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// The start object of the scene: it loads the save and the resources, registers the panels
	/// and pools, and sets the game going; the last play time is saved on pause and on quit.
	/// </summary>
	[TMonoSingleton("[Game]/GameplayMgr")]
	public class GameplayMgr : TMonoSingleton<GameplayMgr>
	{
		private ResLoader m_ResLoader;
		private Transform m_TrsRootEntity;

		public ResLoader ResLoader
		{
			get { return m_ResLoader; }
		}

		public Transform trsRootEntity
		{
			get { return m_TrsRootEntity; }
		}

		private void Start()
		{
			m_ResLoader = ResLoader.Allocate();
			m_TrsRootEntity = new GameObject("RootEntity").transform;

			new PlayerInfoMgr();
			new CommonResModule().Awake();

			foreach (UIID id in Enum.GetValues(typeof(UIID)))
			{
				UIMgr.S.RegisterPanel(id, id.ToString());
			}

			CreatePool("Enermy", 100, 20);
			CreatePool("Bullect", 100, 20);
			CreatePool("FlyCoins", 100, 20);
			for (int i = 0; i < Define.ENERMY_SIZE.Length; i++)
			{
				CreatePool("bomb" + i, 20, 2);
			}

			TowerMgr.S.Init();
			TimerControllMgr.S.StartTimeCheck();
			UIMgr.S.OpenPanel(UIID.GamingPanel);
			SpawnMgr.S.Init();

			if (!GuideMgr.S.IsGuideFinish(1))
			{
				GuideMgr.S.StartGuide(1);
			}

			// "0" marks a save that has never been closed, so there is no time away to pay for.
			if (long.Parse(GameData.data.lastPlayTimeString) > 0)
			{
				UIMgr.S.OpenPanel(UIID.OffPanel, GameData.data.lastPlayTimeString);
			}

			GameData.data.signData.CheckPassDay();
		}

		private void CreatePool(string poolName, int maxCount, int initCount)
		{
			GameObjectPoolMgr.S.CreatePool(poolName, m_ResLoader.LoadSync(poolName) as GameObject, maxCount, initCount);
		}

		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				SaveLastPlayTime();
			}
		}

		protected override void OnApplicationQuit()
		{
			base.OnApplicationQuit();
			SaveLastPlayTime();
		}

		private void SaveLastPlayTime()
		{
			GameData.data.SetLastPlayTime(GameExtensions.GetTimeStamp());
			DataClassHandler<GameData>.Save();
		}
	}
}
