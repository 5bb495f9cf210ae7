/*
 * Keys for game events; WheelPanel, for one, registers for UpdateWheelCount to refresh its count.
 */
namespace SydaTia.Game
{
	public enum EventID
	{
		AutoMerge,
		DestoryAllEnermy,
		ForceUpdatePrice,
		FreeBuyPlane,
		GetSignReward,
		OnCoinsAdd,
		OnDiamondAdd,
		OnPiggyCoinsAdd,
		ShowFlyGift,
		UpdateExp,
		UpdateGrade,
		UpdatePlaneBuyLevel,
		UpdatePlaneRotation,
		UpdateSpeedUpTime,
		UpdateWheelCount,
	}
}
