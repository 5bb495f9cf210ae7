/*
 * Upgrade that buys a new plane. Its price grows geometrically with the item level and is scaled
 * by the tower manager's global price rate. Each purchase adds a plane to a spawn grid and may
 * offer a free level-up panel.
 */
using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class BigIntUpgradeHandler : UpgradeHandler
	{
		protected float m_EffectValue;
		protected BigInteger m_UpdatePrice;
		public float effectValue
		{
			get { return m_EffectValue; }
		}
		public BigInteger updatePrice
		{
			get { return m_UpdatePrice; }
		}

		protected override void CalculateValue()
		{
		}

		protected override void CalculatePrice()
		{
			// The price is initPrice × priceRate^level × PriceRate; for example, priceRate 1.5 at
			// level 2 gives a factor of 2.25. Both float factors are split into numerator and
			// denominator strings so the maths stays in BigInteger. Each multiply comes before its
			// divide so integer division drops as little as possible.
			var fraction = GameExtensions.decimalToFraction(Mathf.Pow(float.Parse(m_Info.GetData().priceRate, System.Globalization.CultureInfo.InvariantCulture), m_Info.GetItemLevel()));
			var globalFraction = GameExtensions.decimalToFraction(TSingleton<TowerMgr>.S.PriceRate);
			m_Price = new BigInteger(m_Info.GetData().initPrice) * int.Parse(fraction[0]) / int.Parse(fraction[1]) * int.Parse(globalFraction[0]) / int.Parse(globalFraction[1]) + "";
		}

		public override void FireValueUpdateEvent()
		{
			base.FireValueUpdateEvent();

			// The base value event runs first, then the new plane's grid info drives the free
			// level-up roll.
			CalFreeLevelUp(TSingleton<MergeMgr>.S.AddNewPlane(Info.m_ItemID, -1, GridType.Spwan, false));
		}

		void CalFreeLevelUp(GridInfo info)
		{
			// The flag is one-shot: it is cleared before the roll, so a roll that fails still uses
			// it up.
			if (!TSingleton<TimerControllMgr>.S.FreeLevelUpAvailable)
			{
				return;
			}

			TSingleton<TimerControllMgr>.S.FreeLevelUpAvailable = false;

			// The table row is keyed by how many levels the new plane is below the max plane
			// level; a gap with no row falls back to the row at count - 1.
			int levelGap = DataClassHandler<GameData>.data.maxPlaneLevel - info.level;
			TDFreeLevelUp dataRate = TDFreeLevelUpTable.GetData(levelGap);
			if (dataRate == null)
			{
				dataRate = TDFreeLevelUpTable.GetData(TDFreeLevelUpTable.count - 1);
			}
			// A random value from Range(0, 100) below the row's rate opens the panel, so rate
			// works as a chance out of 100.
			int val = RandomHelper.Range(0, 100);
			if (val < dataRate.rate)
			{
				TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.FreeLevelUpPanel, info, dataRate);
			}
		}

		public override bool CheckBtnAvailable()
		{
			return TSingleton<MergeMgr>.S.CheckGridEnough();
		}
	}

}
