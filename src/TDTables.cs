using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
	/// <summary>
	/// One plane level; levels start at 0.
	/// </summary>
	public class TDPlane
	{
		public int id;
		public string dmg;
		public float hitInterval;
	}

	public class TDPlaneTable : TDTable<TDPlane>
	{
		/// <summary>
		/// Fire rate against the best level's, 0..1.
		/// </summary>
		public static float GetSpeedPercent(int id)
		{
			return dataList[count - 1].hitInterval / GetData(id).hitInterval;
		}

		/// <summary>
		/// Damage against the best level's, 0..1.
		/// </summary>
		public static float GetPowerPercent(int id)
		{
			return float.Parse(GetData(id).dmg) / float.Parse(dataList[count - 1].dmg);
		}
	}

	/// <summary>
	/// A purchasable item: "TowerPrice" items are the planes (id = key = level), "Shop" items are
	/// keyed by ShopSpecialType.
	/// </summary>
	public class TDUpgradeItem
	{
		public int id;
		public string key;
		public string belong;
		public string handler;
		public string buttonUpdater;
		public string icon;
		public string initPrice;
		public string priceRate;
		public int starPrice;
		public string fightValue;
		public string cannonName;
		public string des;
		public string subDes;
	}

	public class TDUpgradeItemTable : TDTable<TDUpgradeItem>
	{
	}

	/// <summary>
	/// Row maxPlaneLevel + 1: which plane the buy button offers (level_main - 1) and up to which
	/// level planes are bought with coins or with diamonds.
	/// </summary>
	public class TDCannonUnlock
	{
		public int id;
		public int level_main;
		public int level_Buy_Cash;
		public int level_Buy_Star;
	}

	public class TDCannonUnlockTable : TDTable<TDCannonUnlock>
	{
	}

	/// <summary>
	/// One grade from 0; the lists hold one entry for each blob size.
	/// </summary>
	public class TDGrade
	{
		public int id;
		public string needExp;
		public string piggyMaxCoin;
		public int piggyCost;
		public string iconName;
		public string gradeName;
		public string damge_Value;
		public List<int> LstEnermyCount;
		public List<string> LstGradeHp;
	}

	public class TDGradeTable : TDTable<TDGrade>
	{
	}

	public class TDEnermy
	{
		public int id;
		public float size;
		public float moveTime;
	}

	public class TDEnermyTable : TDTable<TDEnermy>
	{
	}

	/// <summary>
	/// One VIP level from 1; level 0 has no row.
	/// </summary>
	public class TDVip
	{
		public int id;
		public float money_Percent;
		public float aTK_Percent;
		public string money_Cost;
		public string aTK_Cost;
	}

	public class TDVipTable : TDTable<TDVip>
	{
	}

	/// <summary>
	/// The chance in percent of a free level-up, by how far a new plane is below the best level.
	/// </summary>
	public class TDFreeLevelUp
	{
		public int id;
		public int rate;
	}

	public class TDFreeLevelUpTable : TDTable<TDFreeLevelUp>
	{
	}

	public class TDSign
	{
		public int id;
		public string dayDes;
		public int amountReward;
		public string icon;
	}

	public class TDSignTable : TDTable<TDSign>
	{
	}

	public class TDWheel
	{
		public int id;
		public int weight;
		public string handler;
		public int amount;
	}

	public class TDWheelTable : TDTable<TDWheel>
	{
	}

	/// <summary>
	/// The plane levels that free boxes and ad gifts hold, by the best plane level.
	/// </summary>
	public class TDCannonBox
	{
		public int id;
		public List<int> freeLevels;
		public List<int> adLevels;
	}

	public class TDCannonBoxTable : TDTable<TDCannonBox>
	{
		public static int GetRandomFreeLevel()
		{
			return Pick(GetData(GameData.data.maxPlaneLevel).freeLevels);
		}

		public static int GetRandomFreeAd()
		{
			return Pick(GetData(GameData.data.maxPlaneLevel).adLevels);
		}

		private static int Pick(List<int> levels)
		{
			return levels[RandomHelper.Range(0, levels.Count)];
		}
	}
}
