/*
 * Adds amount planes, all with the single id that GetRandomFreeAd picked once before the loop.
 */
using UnityEngine;

namespace SydaTia.Game
{
	public class PlaneHandler : IBaseHandler
	{
		public void handler(int amount, params object[] param)
		{
			var planeID = TDCannonBoxTable.GetRandomFreeAd();
			for (int i = 0; i < amount; i++)
			{
				Qarth.TSingleton<MergeMgr>.S.AddNewPlane(planeID, -1, GridType.Spwan, true);
			}
        }
    }
}
