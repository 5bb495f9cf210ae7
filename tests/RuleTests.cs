/*
 * Each test drives the game through the GameTest helpers: it starts a game, acts by clicks, drags
 * or direct manager calls, and asserts on PlayerInfoMgr, GameData and live UI nodes. Time away is
 * simulated by editing the save between a quit and a fresh start. The expected numbers come from
 * the same data tables the game reads, so a change to a table should not break a test. Several
 * assertions depend on the starting wallet of 1000 coins.
 */
using System;
using System.Linq;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
	/// <summary>
	/// The rules, branches and error paths that the features rest on.
	/// </summary>
	public class RuleTests : GameTest
	{
		/// <summary>
		/// Each click places one bought plane in the spawn row, in the lowest free cell first.
		/// </summary>
		private const string BUY = "GamingPanel/m_BtnBuyPlane/btnAction";

		[Fact]
		public void SpendsPastZeroAreRefusedAndChangeNothing()
		{
			StartGame();
			// Counting OnCoinsAdd shows that refused spends raise no event. With 1000 coins, -1001
			// is refused, and -1000 is accepted and leaves exactly zero.
			int events = 0;
			EventSystem.S.Register(EventID.OnCoinsAdd, (key, param) => events++);
			Assert.False(PlayerInfoMgr.AddCoins(-1001));
			Assert.False(PlayerInfoMgr.AddDiamond(-1));
			Assert.False(PlayerInfoMgr.AddPiggyCoins(-1));
			Assert.Equal("1000", PlayerInfoMgr.playerCoins.ToString());
			Assert.Equal(0, events);
			Assert.True(PlayerInfoMgr.AddCoins(-1000));
			Assert.Equal("0", PlayerInfoMgr.playerCoins.ToString());
		}

		[Fact]
		public void PiggyExperienceAndWheelCountsKeepTheirBounds()
		{
			StartGame();
			// Adding 50 past the grade-0 piggy cap must clamp the piggy coins to that cap.
			PlayerInfoMgr.AddPiggyCoins(new BigInteger(TDGradeTable.GetData(0).piggyMaxCoin) + 50);
			Assert.Equal(TDGradeTable.GetData(0).piggyMaxCoin, PlayerInfoMgr.playerPiggyCoins.ToString());

			bool? full = null;
			EventSystem.S.Register(EventID.UpdateExp, (key, param) => full = (bool)param[0]);
			// Twice the needed experience is clamped to needExp, and UpdateExp carries true as its
			// first parameter when the bar is full.
			Data.AddExp(new BigInteger(TDGradeTable.GetData(0).needExp) * 2);
			Assert.Equal(TDGradeTable.GetData(0).needExp, Data.currentExp);
			Assert.True(full);
			Assert.True(Node("GamingPanel/m_ToggleLevel").GetComponent<Toggle>().isOn);
			Data.AddGrade(1);
			// Raising the grade resets the experience to zero.
			Assert.Equal("0", Data.currentExp);

			// Taking away one more spin than is left is expected to end at FREE_WHEEL_COUNT rather
			// than below zero.
			Data.AddWheelCount(-Data.wheelDailyCount - 1);
			Assert.Equal(Define.FREE_WHEEL_COUNT, Data.wheelDailyCount);
		}

		[Fact]
		public void SpeedUpExtendsFromTheCurrentEndAndHalvesTheTowersInterval()
		{
			StartGame();
			Click(BUY);
			// Spawn cells are ids below GRID_SPAWN and shoot cells are ids from GRID_SPAWN up, so
			// this drop targets the third shoot cell.
			Drag(Cell(0), Cell(Define.GRID_SPAWN + 2).gameObject);
			int shots = 0;
			EventSystem.S.Register(EventID.UpdatePlaneRotation, (key, param) => shots++);
			// Each UpdatePlaneRotation is counted as one shot. The first six seconds are a warm-up
			// and are not counted; the three seconds after them give the normal rate.
			Engine.Run(6);
			shots = 0;
			Engine.Run(3);
			int normal = shots;

			Data.AddSpeedUpTime();
			Data.AddSpeedUpTime();
			// Two calls stack on the current end, and two seconds of slack cover the time that
			// passes before the check.
			Assert.InRange(Data.GetSpeedUpLeftTime(), 2 * Define.SPEED_UP_TIME - 2, 2 * Define.SPEED_UP_TIME);
			shots = 0;
			Engine.Run(3);
			Assert.InRange(normal, 2, 3);
			// Speed-up should double the shot count, allowing one shot either way for rounding at
			// the edges of the window.
			Assert.InRange(shots, 2 * normal - 1, 2 * normal + 1);
		}

		[Fact]
		public void ANewDayRefillsDailyDiamondsAndWheelSpinsAndOpensTheSignIn()
		{
			StartGame();
			Click("SignPanel/m_BtnAd");
			// The ad claim pays twice the day-0 reward, starting from zero diamonds.
			Assert.Equal(2 * TDSignTable.GetData(0).amountReward, PlayerInfoMgr.playerDiamond);
			Data.dailyDiamond = 0;
			Data.AddWheelCount(-Data.wheelDailyCount);
			// Setting the first-start date to yesterday makes the next start count as a new day.
			// The key is spelled as the save stores it.
			EditSave(save => save["fistStartTimeString"] = DateTime.Now.AddDays(-1).ToLongDateString());
			Assert.Equal(Define.DAILY_DIAMOND_COUNT, Data.dailyDiamond);
			Assert.Equal(Define.FREE_WHEEL_COUNT, Data.wheelDailyCount);
			Assert.True(IsOpen("SignPanel"));
			Click("SignPanel/m_BtnGetNormal");
			Assert.Equal(1, Data.signData.signId);
			Assert.True(Node("SignPanel/m_Grid/Day2/m_ImgMask").activeSelf);
		}

		[Fact]
		public void TheOfflineRewardIsCappedAtFiveHoursAndTripledForDiamonds()
		{
			StartGame();
			Click(BUY);
			Drag(Cell(0), Cell(Define.GRID_SPAWN).gameObject);
			// Exactly the triple-collect price, so the check at the end expects zero diamonds.
			PlayerInfoMgr.AddDiamond(Define.OFF_COST_DIAMOND);
			EditSave(save => save["lastPlayTimeString"] = Now(-6 * 3600));
			// Six hours away is capped at five: for example, a damage of 10 gives 10 × 5 × 3600 =
			// 180000 coins, and Collect pays three times that.
			var reward = new BigInteger(TDPlaneTable.GetData(0).dmg) * 5 * 3600;
			Assert.Equal(reward.BigToShortString("\n", BigIntToShortHelper.ShortType.ShortLine), Label("OffPanel/m_TxtReward"));
			var coins = PlayerInfoMgr.playerCoins;
			Click("OffPanel/m_BtnCollect");
			Assert.Equal((coins + reward * 3).ToString(), PlayerInfoMgr.playerCoins.ToString());
			Assert.Equal(0, PlayerInfoMgr.playerDiamond);
		}

		[Fact]
		public void PlanesGoToTheLowestFreeCellAndSwapOrMoveButNotOntoABox()
		{
			StartGame();
			for (int i = 0; i < 3; i++)
			{
				Click(BUY);
			}
			MergeMgr.S.DeletePlane(Cell(1));
			Click(BUY);
			// After the delete, the new plane fills the gap in cell 1 rather than cell 3.
			Assert.NotNull(Plane(1));

			Plane(2).UpdateInfo(1);
			// Planes of different levels swap places instead of merging.
			Drag(Cell(0), Cell(2).gameObject);
			Assert.Equal(1, Plane(0).level);
			Assert.Equal(0, Plane(2).level);

			// The final true adds a box, which lands in the next free cell, 3.
			MergeMgr.S.AddNewPlane(0, -1, GridType.Spwan, true);
			Assert.True(Cell(3).IsBox);
			Drag(Cell(0), Cell(3).gameObject);
			Assert.Equal(1, Plane(0).level);
			Assert.True(Cell(3).IsBox);
			// A box dragged to an empty cell stays where it is.
			Drag(Cell(3), Cell(5).gameObject);
			Assert.Null(Plane(5));
		}

		[Fact]
		public void AutoMergeLeavesBoxesAndTheShootRowAlone()
		{
			StartGame();
			Click(BUY);
			Drag(Cell(0), Cell(Define.GRID_SPAWN).gameObject);
			Click(BUY);
			// This leaves the grid with one shoot plane, one spawn plane and a box in cell 1, so
			// AutoMerge has nothing to pair.
			MergeMgr.S.AddNewPlane(0, -1, GridType.Spwan, true);
			MergeMgr.S.AutoMerge();
			Engine.Run(2);
			Assert.Equal(3, Data.gridInfo.Count);
			Click(BUY);
			Engine.Run(1);
			// The third buy adds a fourth entry, and the automatic merge folds it together with
			// cell 0 into a level-1 plane in cell 2. The count is back to three, and the shoot
			// plane and the box are untouched.
			Assert.Equal(3, Data.gridInfo.Count);
			Assert.Equal(1, Plane(2).level);
			Assert.True(Cell(1).IsBox);
		}

		[Fact]
		public void ButtonStatesFollowTheUnlockTableAndTheFreeAdBuy()
		{
			StartGame();
			PlayerInfoMgr.AddDiamond(100);
			Click("GamingPanel/m_BtnShop");
			// Shop buttons are indexed by plane level, and row 1 of the unlock table sets where
			// coin, diamond and lock states begin.
			var buttons = Node("ShopPanel/m_PlaneItemListView").GetComponentsInChildren<UpgradeButton>();
			var unlock = TDCannonUnlockTable.GetData(1);
			// The free ad buy is there from the start, on the last plane bought with coins.
			var free = buttons[unlock.level_Buy_Cash - 1];
			Assert.Equal(ButtonState.Ad, free.ButtonState);
			Assert.Equal(ButtonState.CostDiamond, buttons[unlock.level_Buy_Star - 1].ButtonState);
			Assert.Equal(ButtonState.Lock, buttons[unlock.level_Buy_Star].ButtonState);
			Assert.False(buttons[unlock.level_Buy_Star].btnAction.interactable);

			free.btnAction.OnPointerClick(new PointerEventData());
			// The free ad buy costs no coins, uses up FreeBuyPlane and turns the button back to a
			// coin price.
			Assert.Equal("1000", PlayerInfoMgr.playerCoins.ToString());
			Assert.Equal(unlock.level_Buy_Cash - 1, Plane(0).level);
			Assert.False(TimerControllMgr.S.FreeBuyPlane);
			Assert.Equal(ButtonState.CostCoin, free.ButtonState);

			buttons[unlock.level_Buy_Star - 1].btnAction.OnPointerClick(new PointerEventData());
			// The diamond buy takes the star price of that level from the 100 diamonds given
			// above.
			Assert.Equal(100 - TDUpgradeItemTable.GetData(unlock.level_Buy_Star - 1).starPrice, PlayerInfoMgr.playerDiamond);
			Assert.Equal(unlock.level_Buy_Star - 1, Plane(1).level);
		}

		[Fact]
		public void SpecialItemsCostCoinsUntilTheTopVipLevelShowsMax()
		{
			StartGame();
			// The wallet gets exactly the sum of all VIP costs, so buying every level brings it
			// back to 1000.
			PlayerInfoMgr.AddCoins(new BigInteger(TDVipTable.dataList.Sum(v => long.Parse(v.aTK_Cost))));
			Click("GamingPanel/m_BtnShop");
			Click("ShopPanel/Tabs/m_ToggleSpecial");
			var strength = Node("ShopPanel/m_SpecialItemListView").GetComponentsInChildren<SpecialShopPrefab>()[(int)ShopSpecialType.strengh];
			var button = strength.GetComponentInChildren<UpgradeButton>();
			Assert.Null(button.togAd);
			for (int i = 0; i < TDVipTable.count; i++)
			{
				Assert.Equal(ButtonState.CostCoin, button.ButtonState);
				button.btnAction.OnPointerClick(new PointerEventData());
			}
			Assert.Equal("1000", PlayerInfoMgr.playerCoins.ToString());
			Assert.Equal(TDLanguageTable.Get("Max"), button.m_TxtPrice.text);
			Assert.False(button.btnAction.interactable);
			// After the last level the button shows Max and is disabled, and the tower power rate
			// is 1 plus the top row's percent, checked to three decimals.
			Assert.Equal(1 + TDVipTable.GetData(TDVipTable.count).aTK_Percent, TowerMgr.S.PowerRate, 3);
		}

		[Fact]
		public void PlanePricesGrowWithThePriceRate()
		{
			StartGame();
			var handler = Data.GetPlaneHandlerByLevel(0);
			handler.ClickButton(2);
			var data = TDUpgradeItemTable.GetData(0);
			// The price is initPrice times priceRate squared, rounded to four places, then cut to
			// a whole number: an initPrice of 100 and a priceRate of 1.15 give 100 × 1.3225 = 132.
			long expected = (long)(long.Parse(data.initPrice) * Math.Round(Math.Pow(double.Parse(data.priceRate), 2), 4));
			Assert.Equal(expected.ToString(), handler.Price.ToString());
		}

		[Fact]
		public void BlobsShowTheirHitPointsSplitWhenKilledAndPay()
		{
			StartGame();
			// The blob is found by its scale matching the size of enemy row 3, and its hit points
			// come from index 3 of the grade-0 list.
			var blob = GameplayMgr.S.trsRootEntity.GetComponentsInChildren<EnermyBase>().First(b => b.transform.localScale.x == TDEnermyTable.GetData(3).size);
			var hp = new BigInteger(TDGradeTable.GetData(0).LstGradeHp[3]);
			blob.Hit(new BigInteger(10));
			Assert.Equal((hp - 10).ToString(), blob.m_Txt.text);
			int blobs = GameplayMgr.S.trsRootEntity.GetComponentsInChildren<EnermyBase>().Length;
			var coins = PlayerInfoMgr.playerCoins;
			blob.Hit(hp);
			var now = GameplayMgr.S.trsRootEntity.GetComponentsInChildren<EnermyBase>();
			Assert.False(blob.gameObject.activeSelf);
			Assert.Equal(blobs + 2, now.Length);
			// Killing it is expected to leave four blobs of the row-2 size, and it pays coins
			// equal to the hit points it had.
			Assert.Equal(2, now.Count(b => b.transform.localScale.x == TDEnermyTable.GetData(2).size) - 2);
			Assert.Equal((coins + hp).ToString(), PlayerInfoMgr.playerCoins.ToString());
		}

		[Fact]
		public void EachWheelRewardGivesItsAmount()
		{
			StartGame();
			// A shoot-row plane is added first, because RewardHandler pays GetDmg times the
			// amount.
			MergeMgr.S.AddNewPlane(0, -1, GridType.Shoot);
			foreach (var row in TDWheelTable.dataList)
			{
				var coins = PlayerInfoMgr.playerCoins;
				int diamonds = PlayerInfoMgr.playerDiamond;
				int planes = Data.gridInfo.Count;
				long speedUp = Data.GetSpeedUpLeftTime();
				int spins = Data.wheelDailyCount;
				// The handler is built from the name in the row. Any type not listed below is
				// expected to open the reward panel, which pays wheel spins on Collect.
				var handler = GameExtensions.CreateHandler<IBaseHandler>(row.handler);
				handler.handler(row.amount);
				switch (handler)
				{
					case RewardHandler _:
						Assert.Equal((coins + MergeMgr.S.GetDmg() * row.amount).ToString(), PlayerInfoMgr.playerCoins.ToString());
						break;
					case DiamondHandler _:
						Assert.Equal(diamonds + row.amount, PlayerInfoMgr.playerDiamond);
						break;
					case PlaneHandler _:
						Assert.Equal(planes + row.amount, Data.gridInfo.Count);
						break;
					case SpeedUpHandler _:
						Assert.InRange(Data.GetSpeedUpLeftTime() - speedUp, Define.SPEED_UP_TIME - 2, Define.SPEED_UP_TIME);
						break;
					default:
						Assert.Equal("x" + row.amount, Label("RewardPanel/m_TxtAmount"));
						Click("RewardPanel/m_BtnCollect");
						Assert.Equal(spins + row.amount, Data.wheelDailyCount);
						break;
				}
			}
		}

		[Fact]
		public void WheelRowsArePickedByWeight()
		{
			StartGame();
			var counts = TDWheelTable.dataList.ToDictionary(r => r.id, r => 0);
			for (int i = 0; i < 4000; i++)
			{
				counts[WheelMgr.S.GetRandomRewardId()]++;
			}
			int total = TDWheelTable.dataList.Sum(r => r.weight);
			foreach (var row in TDWheelTable.dataList)
			{
				// Each count must lie within 150 of its weighted share of 4000: a weight of 1 out
				// of a total of 10 expects between 250 and 550.
				Assert.InRange(counts[row.id], 4000 * row.weight / total - 150, 4000 * row.weight / total + 150);
			}
		}

		[Fact]
		public void AnUnknownButtonUpdaterIsNull()
		{
			// An unknown type name yields null rather than an exception.
			Assert.Null(ButtonUpdater.GetUpdater("SydaTia.Game.NoSuchUpdater"));
			Assert.NotNull(ButtonUpdater.GetUpdater("SydaTia.Game.ButtonUpdate_Normal"));
		}

		[Fact]
		public void UpgradeLevelsSignInAndTimestampsAreSavedAndReloaded()
		{
			StartGame();
			Click("SignPanel/m_BtnGetNormal");
			PlayerInfoMgr.AddCoins(100000);
			Click("GamingPanel/m_BtnShop");
			Click("ShopPanel/Tabs/m_ToggleSpecial");
			Node("ShopPanel/m_SpecialItemListView").GetComponentsInChildren<UpgradeButton>()[(int)ShopSpecialType.strengh].btnAction.OnPointerClick(new PointerEventData());
			Data.AddSpeedUpTime();
			string speedUp = Data.speedUpTimeStamp;
			// After a quit and a reload, the strength level, the sign-in progress and the speed-up
			// stamp must come back as they were, and the last-play time must be set.
			Restart();
			Assert.Equal(1, Data.GetShopHandlerByKey("strengh").Info.GetItemLevel());
			Assert.Equal(0, Data.signData.signId);
			Assert.Equal(speedUp, Data.speedUpTimeStamp);
			Assert.True(long.Parse(Data.lastPlayTimeString) > 0);
		}
	}
}
