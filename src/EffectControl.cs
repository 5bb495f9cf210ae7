using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// Plays a pooled effect; the effect recycles itself through AutoRecycleGameObject.
	/// </summary>
	[TMonoSingleton("[Game]/EffectControl")]
	public class EffectControl : TMonoSingleton<EffectControl>
	{
		public void PlayEff(Vector3 pos, string effectName)
		{
			var obj = GameObjectPoolMgr.S.Allocate(effectName);
			obj.transform.SetParent(GameplayMgr.S.trsRootEntity);
			obj.transform.position = pos;
		}
	}
}
