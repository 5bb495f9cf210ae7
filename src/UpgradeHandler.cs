/*
 * Base for upgrade items. It holds the table data and the saved UpgradeInfo and recomputes the
 * price and value on demand. It runs the purchase flow: pay with coins, diamonds or an ad, raise
 * the level, then recompute and notify listeners through its three actions. SetInfo must run
 * first, since it stores the data and does the first calculation.
 */
using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class UpgradeHandler
	{
		public Action On_ActionUpdateValue;
		public Action On_ActionUpdatePrice;
		public Action<int> On_ActionUpdateLevel;

		protected TDUpgradeItem m_Data;
		protected UpgradeInfo m_Info;
		protected float m_Value;
		protected string m_Price = "0";

		public void SetInfo(TDUpgradeItem data, UpgradeInfo info)
		{
			// Lets a global ForceUpdatePrice event recompute this price and notify the price
			// listener.
			TSingleton<EventSystem>.S.Register(EventID.ForceUpdatePrice, ForceUpdatePrice);
			m_Data = data;
			m_Info = info;
			CalculatePrice();
			CalculateValue();
		}

		private void ForceUpdatePrice(int key, params object[] para)
		{
			CalculatePrice();
			if (On_ActionUpdatePrice != null)
				On_ActionUpdatePrice();
		}

		public BigInteger Price
		{
			get
			{
				// The price is recomputed on every read and then parsed from its decimal string.
				CalculatePrice();
				return new BigInteger(m_Price);
			}
		}

		public float Value
		{
			get
			{
				CalculateValue();
				return m_Value;
			}
		}

		public virtual void FireValueUpdateEvent()
		{
			if (On_ActionUpdateValue != null)
				On_ActionUpdateValue();
		}

		public void FirePriceUpdateEvent()
		{
			if (On_ActionUpdatePrice != null)
			{
				CalculatePrice();
				On_ActionUpdatePrice();
			}
		}

		public TDUpgradeItem data
		{
			get { return m_Data; }
		}

		public UpgradeInfo Info
		{
			get { return m_Info; }
		}

		public void ProcessClickAction(ButtonState state)
		{
			switch (state)
			{
				case ButtonState.CostCoin:
					// Coins are spent by adding the negative price; the upgrade goes ahead only
					// when AddCoins returns true.
					if (PlayerInfoMgr.AddCoins(-Price))
					{
						ClickButton();
					}
					break;
				case ButtonState.CostDiamond:
					if (PlayerInfoMgr.AddDiamond(-data.starPrice))
					{
						ClickButton();
					}
					break;
				case ButtonState.Ad:
					// The ad path clears the free-buy flag and upgrades only inside the ad's
					// completion callback.
					GameExtensions.PlayAd("BuyPlane", () =>
					{
						TSingleton<TimerControllMgr>.S.FreeBuyPlane = false;
						ClickButton();
					});

					break;
				case ButtonState.Lock:
					break;
			}
		}


		/// <summary>
		/// The level listener fires only when the item already has a level above 0, and it runs
		/// before the level rises. After the level is added, the value is recalculated and then the
		/// price and value events fire, so overrides of FireValueUpdateEvent see the new level.
		/// </summary>
		public virtual void ClickButton(int levelCount = 1)
		{
			if (On_ActionUpdateLevel != null && Info.GetItemLevel() > 0)
				On_ActionUpdateLevel(levelCount);

			Info.AddItemLevel(levelCount);
			CalculateValue();
			FirePriceUpdateEvent();
			FireValueUpdateEvent();
		}

		protected virtual void CalculateValue()
		{
		}

		protected virtual void CalculatePrice()
		{
			m_Price = "0";
		}

		public virtual bool CheckBtnAvailable()
		{
			return true;
		}
	}

}
