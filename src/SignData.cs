/*
 * Tracks daily sign-in progress against the number of calendar days since first start, as returned
 * by GameData.GetPassDay. The passDay field records the day of the last claim, and signId counts
 * claims.
 */
using Qarth;
using System;
using UnityEngine;

namespace SydaTia.Game
{
	public class SignData : DataDirtyHandler
	{
		/// <summary>
		/// 第一次开始的时间，用于标记开始签到
		/// </summary>
		public string firstStartTime = string.Empty;

		/// <summary>
		/// 上一次签到的天数
		/// </summary>
		public int passDay = -1;

		/// <summary>
		/// 签到第几次
		/// </summary>
		public int signId = -1;

		public SignData()
		{
			firstStartTime = DateTime.Now.ToLongDateString();
		}

		public void CheckPassDay()
		{
			int passDay = DataClassHandler<GameData>.data.GetPassDay();
			// The panel opens whenever the current day number is past the last claimed day. On
			// first run passDay is -1, so day 0 already qualifies.
			if (passDay > this.passDay)
			{
				TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SignPanel);
			}
		}


		public bool isGetDaily()
		{
			int passDay = DataClassHandler<GameData>.data.GetPassDay();
			return passDay == this.passDay;
		}

		public void GetGift()
		{
			int passDay = DataClassHandler<GameData>.data.GetPassDay();
			// signId starts at -1, so the first claim makes it 0. The field then works as a
			// zero-based claim index.
			signId++;
			this.passDay = passDay;
			SetDataDirty();
			TSingleton<EventSystem>.S.Send(EventID.GetSignReward);
		}
	}
}
