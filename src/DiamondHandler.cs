/*
 * Reward handler that adds the given amount of diamonds; extra parameters are ignored.
 */
using UnityEngine;

namespace SydaTia.Game
{
	public class DiamondHandler : IBaseHandler
	{
		public void handler(int amount, params object[] param)
		{
			PlayerInfoMgr.AddDiamond(amount);
		}
	}
}
