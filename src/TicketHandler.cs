/*
 * Opens the reward panel on top and passes the amount to it.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
	public class TicketHandler : IBaseHandler
	{
		public void handler(int amount, params object[] param)
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.RewardPanel, null, amount);
		}
	}
}
