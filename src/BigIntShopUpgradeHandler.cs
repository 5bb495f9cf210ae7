/*
 * Shop upgrade whose effect and cost come from VIP table rows. The row for the current level gives
 * the effect percentage and the row for the next level gives the cost. The column is picked by
 * whether the item key parses to the money or the strength special type.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class BigIntShopUpgradeHandler : UpgradeHandler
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
			TDVip data = TDVipTable.GetData(Info.GetItemLevel());
			if (data != null)
			{
				if (GameExtensions.GetStringEnum<ShopSpecialType>(this.data.key) == ShopSpecialType.money)
				{
					m_Value = data.money_Percent;
				}
				else if (GameExtensions.GetStringEnum<ShopSpecialType>(this.data.key) == ShopSpecialType.strengh)
				{
					m_Value = data.aTK_Percent;
				}
			}
		}

		protected override void CalculatePrice()
		{
			// The price is read from the next level's row. Past the last row the price string
			// becomes "-1", which the base Price getter parses into a BigInteger.
			TDVip data = TDVipTable.GetData(Info.GetItemLevel() + 1);
			if (data != null)
			{
				if (GameExtensions.GetStringEnum<ShopSpecialType>(this.data.key) == ShopSpecialType.money)
				{
					m_Price = data.money_Cost;
				}
				else if (GameExtensions.GetStringEnum<ShopSpecialType>(this.data.key) == ShopSpecialType.strengh)
				{
					m_Price = data.aTK_Cost;
				}
			}
			else
			{
				m_Price = "-1";
			}
		}

		public override bool CheckBtnAvailable()
		{
			// Upgrading stays enabled while the level is below the table row count; with 5 rows,
			// levels 0 through 4 can still upgrade.
			return m_Info.GetItemLevel() < TDVipTable.count;
		}
	}

}
