/*
 * Adds one speed-up period; the amount and parameters are ignored.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class SpeedUpHandler : IBaseHandler
	{
		public void handler(int amount, params object[] param)
		{
			DataClassHandler<GameData>.data.AddSpeedUpTime();
		}
	}
}
