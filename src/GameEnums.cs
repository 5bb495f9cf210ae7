namespace SydaTia.Game
{
	public enum GridType
	{
		Spwan = 0,
		Shoot = 1,
	}

	public enum CoinType
	{
		Coin,
		Piggy,
	}

	/// <summary>
	/// The special shop lists its items in this order.
	/// </summary>
	public enum ShopSpecialType
	{
		discount,
		strengh,
		money,
	}

	public enum ButtonState
	{
		CostCoin,
		CostDiamond,
		Ad,
		Lock,
	}

	public enum LevelState
	{
		Playing,
		Die,
	}
}
