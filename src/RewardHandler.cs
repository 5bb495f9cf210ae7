/*
 * Adds coins equal to the merge manager's current damage times the amount.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
	public class RewardHandler : IBaseHandler
	{
		public void handler(int amount, params object[] param)
		{
			PlayerInfoMgr.AddCoins(TSingleton<MergeMgr>.S.GetDmg() * amount);
		}
	}
}
