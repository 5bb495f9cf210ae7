namespace SydaTia.Game
{
	/// <summary>
	/// Each panel id opens the prefab of the same name.
	/// </summary>
	public enum UIID
	{
		GamingPanel,
		OffPanel,
		GuideWordsPanel,
		IAPPanel,
		AutoMergePanel,
		DeletePanel,
		FreeLevelUpPanel,
		GetDiamondPanel,
		GradePanel,
		MorePlanePanel,
		PiggyPanel,
		RewardPanel,
		SettingPanel,
		ShopPanel,
		SignPanel,
		SpeedUpPanel,
		UnlockPlanePanel,
		WheelPanel,
	}
}
