using System.Linq;
using System.Text.Json.Nodes;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
	/// <summary>
	/// One short test for each feature of the game, run from the start.
	/// </summary>
	public class FeatureTests : GameTest
	{
		/// <summary>
		/// The clickable child of the buy button, so Click and Interactable act on the part that
		/// takes input.
		/// </summary>
		private const string BUY = "GamingPanel/m_BtnBuyPlane/btnAction";

		private static EnermyBase[] Blobs()
		{
			return GameplayMgr.S.trsRootEntity.GetComponentsInChildren<EnermyBase>();
		}

		private static int PlaneCount()
		{
			return Data.gridInfo.Count;
		}

		[Fact]
		public void StartShowsTheGameAndBlobsFallAndProgressReloads()
		{
			StartGame();
			Assert.True(IsOpen("GamingPanel"));
			Assert.Equal("1000", Label("GamingPanel/m_TxtCoin"));
			Assert.Equal("0", Label("GamingPanel/m_TxtDiamond"));
			Assert.Equal("1", Label("GamingPanel/m_TxtGradeCount"));
			Assert.Equal("100", Label("GamingPanel/m_BtnBuyPlane/m_TxtPrice"));
			// The first grade starts with 6 + 3 + 2 + 1 = 12 blobs. The tower-row test expects 12
			// again after they turn into piggy coins.
			Assert.Equal(6 + 3 + 2 + 1, Blobs().Length);
			var blob = Blobs().First();
			float y = blob.transform.position.y;
			Engine.Run(1);
			Assert.True(blob.transform.position.y < y);

			Click(BUY);
			Click(BUY);
			Restart();
			// The first buy is the free ad buy and the second costs 107, so 1000 - 107 = 893
			// survives the restart.
			Assert.Equal("893", Label("GamingPanel/m_TxtCoin"));
			Assert.Equal(0, Plane(1).level);

			// After a reset the coins are back at 1000, so one more gives 1001.
			Data.ResetData();
			PlayerInfoMgr.AddCoins(1);
			Assert.Equal("1001", PlayerInfoMgr.playerCoins.ToString());
		}

		[Fact]
		public void BuyingAPlaneSpendsCoinsRaisesThePriceAndStopsWhenTheGridIsFull()
		{
			StartGame();
			var button = Node("GamingPanel/m_BtnBuyPlane").GetComponent<UpgradeButton>();
			// The first buy is the free ad buy that is there from the start.
			Assert.Equal(ButtonState.Ad, button.ButtonState);
			Click(BUY);
			Assert.Equal("1000", Label("GamingPanel/m_TxtCoin"));
			Assert.Equal(0, Plane(0).level);
			Assert.True(GuideMgr.S.IsGuideFinish(1));
			Assert.Equal(ButtonState.CostCoin, button.ButtonState);
			Assert.True(button.togCostCoin.isOn);
			Assert.False(button.togAd.isOn);
			// The price rises from 100 to 107 after one coin-paid plane.
			Assert.Equal("107", Label("GamingPanel/m_BtnBuyPlane/m_TxtPrice"));
			Click(BUY);
			Assert.Equal("893", Label("GamingPanel/m_TxtCoin"));

			for (int i = 2; i < 8; i++)
			{
				Click(BUY);
			}
			// Six more buys cost 893 - 76 = 817 coins, which leaves too few for the next price.
			Assert.Equal("76", PlayerInfoMgr.playerCoins.ToString());
			Assert.False(Interactable(BUY));

			PlayerInfoMgr.AddCoins(100000);
			Assert.True(Interactable(BUY));
			for (int i = 8; i < Define.GRID_SPAWN; i++)
			{
				Click(BUY);
			}
			// With the grid full the button stays off, even with coins to spare.
			Assert.Equal(Define.GRID_SPAWN, PlaneCount());
			// The button state follows the coin events, as coins come in during play.
			PlayerInfoMgr.AddCoins(1);
			Assert.False(Interactable(BUY));

			// After a minute of play the free ad buy is offered again.
			Engine.Run(60);
			Assert.Equal(ButtonState.Ad, button.ButtonState);
		}

		[Fact]
		public void TwoPlanesOfOneLevelMergeAndANewTopLevelMovesTheBuyButtonOn()
		{
			StartGame();
			for (int i = 0; i < 4; i++)
			{
				Click(BUY);
			}
			var eventData = new PointerEventData();
			Cell(0).OnBeginDrag(eventData);
			// The screen centre lands on the world origin, as the next assert expects.
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
			Cell(0).OnDrag(eventData);
			Assert.Equal(Vector3.zero, Cell(0).PlanePrefab.transform.position);
			Cell(0).OnEndDrag(eventData);
			// A plane dropped on no cell goes back to its own cell within a second.
			Engine.Run(1);
			Assert.Equal(Cell(0).transform.position, Cell(0).PlanePrefab.transform.position);

			// Two level 0 planes make one level 1 plane in the target cell. The source cell is
			// left empty, and the first unlock of a level opens its panel.
			Drag(Cell(0), Cell(1).gameObject);
			Assert.Null(Plane(0));
			Assert.Equal(1, Plane(1).level);
			Assert.True(IsOpen("UnlockPlanePanel"));
			Assert.Equal(TDLanguageTable.Get("plane_name_1"), Label("UnlockPlanePanel/m_TxtName"));

			Drag(Cell(2), Cell(3).gameObject);
			Drag(Cell(1), Cell(3).gameObject);
			Assert.Equal(2, Plane(3).level);
			Assert.Equal(2, Data.maxPlaneLevel);
			// Reaching level 2 as the highest level resets the price to 250.
			Assert.Equal("250", Label("GamingPanel/m_BtnBuyPlane/m_TxtPrice"));

			// Cells from Define.GRID_SPAWN on lie past the buy grid. A plane moved there keeps its
			// level and frees its old cell.
			Drag(Cell(3), Cell(Define.GRID_SPAWN).gameObject);
			Assert.Null(Plane(3));
			Assert.Equal(2, Plane(Define.GRID_SPAWN).level);

			// Two planes of the top level swap.
			int top = TDPlaneTable.count - 1;
			// The second argument is the cell the plane is put in.
			MergeMgr.S.AddNewPlane(top, 0);
			MergeMgr.S.AddNewPlane(top, 1);
			Engine.Run(1);
			Drag(Cell(0), Cell(1).gameObject);
			Assert.Equal(top, Plane(0).level);
			Assert.Equal(top, Plane(1).level);
		}

		[Fact]
		public void APlaneDroppedOnTheDeleteAreaIsDeletedOnConfirmAndPutBackOnCancel()
		{
			StartGame();
			Click(BUY);
			Click(BUY);
			Drag(Cell(0), Node("GamingPanel/DeletePlane"));
			Assert.True(IsOpen("DeletePanel"));
			// Cancel keeps the plane and puts it back on its cell.
			Click("DeletePanel/m_BtnCancel");
			Assert.Equal(0, Plane(0).level);
			Assert.Equal(Cell(0).transform.position, Cell(0).PlanePrefab.transform.position);

			Drag(Cell(1), Node("GamingPanel/DeletePlane"));
			Click("DeletePanel/m_BtnConfirm");
			Assert.False(IsOpen("DeletePanel"));
			Assert.Null(Plane(1));
			// Only the plane in cell 1 was confirmed for deletion, so one of the two is left.
			Assert.Equal(1, PlaneCount());
		}

		[Fact]
		public void APlaneInTheShootRowKillsBlobsForCoinsAndExperience()
		{
			StartGame();
			Click(BUY);
			// Define.GRID_SPAWN + 2 is a cell in the shoot row, where planes fire at blobs.
			Drag(Cell(0), Cell(Define.GRID_SPAWN + 2).gameObject);
			var coins = PlayerInfoMgr.playerCoins;
			Engine.Run(10);
			Assert.True(PlayerInfoMgr.playerCoins > coins);
			Assert.NotEqual("0", Data.currentExp);
		}

		[Fact]
		public void ABlobReachingTheTowerRowTurnsAllBlobsIntoPiggyCoins()
		{
			StartGame();
			Engine.Run(25);
			Assert.True(PlayerInfoMgr.playerPiggyCoins > 0);
			Assert.Equal(12, Blobs().Length);
		}

		[Fact]
		public void TheGradeGoesUpWhenExperienceIsFullAndDownByAd()
		{
			StartGame();
			// Exactly the first grade's needExp is enough to allow the step up.
			Data.AddExp(new BigInteger(TDGradeTable.GetData(0).needExp));
			Click("GamingPanel/m_BtnGrade");
			Assert.True(Interactable("GradePanel/m_BtnUp"));
			Click("GradePanel/m_BtnUp");
			Assert.Equal(1, Data.grade);
			Assert.Equal("2", Label("GamingPanel/m_TxtGradeCount"));
			// The new grade's blob count is the sum of its table row.
			Assert.Equal(TDGradeTable.GetData(1).LstEnermyCount.Sum(), Blobs().Length);

			Click("GamingPanel/m_BtnGrade");
			// Experience restarts at the new grade, so going up again is blocked. The step down
			// goes by ad.
			Assert.False(Interactable("GradePanel/m_BtnUp"));
			Click("GradePanel/m_BtnLow");
			Assert.Equal(0, Data.grade);
		}

		[Fact]
		public void DiamondsByAdTwiceADay()
		{
			StartGame();
			Click("GamingPanel/m_BtnDiamond");
			Click("GetDiamondPanel/m_BtnAd");
			Click("GetDiamondPanel/m_BtnAd");
			// Two ads give 10 diamonds in all and use up both daily views, hence "0/2".
			Assert.Equal(10, PlayerInfoMgr.playerDiamond);
			Assert.Equal("0/2", Label("GetDiamondPanel/m_BtnDes"));
			Assert.False(Interactable("GetDiamondPanel/m_BtnAd"));
		}

		[Fact]
		public void SignInOnceADayMasksTheClaimedDay()
		{
			StartGame();
			Assert.True(IsOpen("SignPanel"));
			Click("SignPanel/m_BtnGetNormal");
			Assert.Equal(TDSignTable.GetData(0).amountReward, PlayerInfoMgr.playerDiamond);
			Assert.False(Interactable("SignPanel/m_BtnGetNormal"));
			Assert.False(Interactable("SignPanel/m_BtnAd"));
			Assert.True(Node("SignPanel/m_Grid/Day1/m_ImgMask").activeSelf);
			Assert.False(Node("SignPanel/m_Grid/Day2/m_ImgMask").activeSelf);

			Restart();
			// Today's day is claimed, so the sign panel stays shut after a restart.
			Assert.False(IsOpen("SignPanel"));
		}

		[Fact]
		public void TheShopListsPlanesAndSpecialItems()
		{
			StartGame();
			// An item that the table no longer holds is left out.
			EditSave(save => save["lstShopInfo"].AsArray().Add(JsonNode.Parse("{\"m_ItemID\": 999}")));
			PlayerInfoMgr.AddCoins(100000);
			Click("GamingPanel/m_BtnShop");
			var planes = Node("ShopPanel/m_PlaneItemListView").GetComponentsInChildren<PlaneShopPrefab>();
			Assert.Equal(TDUpgradeItemTable.dataList.Count(d => d.belong == "TowerPrice"), planes.Length);
			planes[0].GetComponentInChildren<UpgradeButton>().btnAction.OnPointerClick(new PointerEventData());
			// A plane bought in the shop goes into the first free cell at level 0.
			Assert.Equal(0, Plane(0).level);

			Click("ShopPanel/Tabs/m_ToggleSpecial");
			Assert.False(Node("ShopPanel/m_PlaneItemListView").activeSelf);
			var specials = Node("ShopPanel/m_SpecialItemListView").GetComponentsInChildren<SpecialShopPrefab>();
			Assert.Equal(3, specials.Length);
			var strength = specials[(int)ShopSpecialType.strengh].GetComponentInChildren<UpgradeButton>();
			strength.btnAction.OnPointerClick(new PointerEventData());
			// The strength item raises PowerRate to 1 plus the first VIP row's percent, checked to
			// three decimals.
			Assert.Equal(1 + TDVipTable.GetData(1).aTK_Percent, TowerMgr.S.PowerRate, 3);
			Assert.Equal("Lv.1", specials[(int)ShopSpecialType.strengh].transform.Find("m_TxtLevel").GetComponent<Text>().text);
			Click("ShopPanel/Tabs/m_TogglePlane");
			Assert.True(Node("ShopPanel/m_PlaneItemListView").activeSelf);
			Assert.False(Node("ShopPanel/m_SpecialItemListView").activeSelf);
		}

		[Fact]
		public void SpeedUpForDiamondsOrAnAdUntilNearTheCap()
		{
			StartGame();
			Click("GamingPanel/m_BtnSpeedUp");
			Click("SpeedUpPanel/m_BtnCost");
			// With no diamonds the cost button grants no time.
			Assert.Equal(0, Data.GetSpeedUpLeftTime());
			PlayerInfoMgr.AddDiamond(20);
			// The buy costs 10 of the 20 diamonds and gives 150 seconds. The range allows up to
			// two seconds to pass during the clicks.
			Click("SpeedUpPanel/m_BtnCost");
			Assert.Equal(10, PlayerInfoMgr.playerDiamond);
			Assert.InRange(Data.GetSpeedUpLeftTime(), 148, 150);
			for (int i = 1; i < Define.SPEED_UP_MAX; i++)
			{
				Click("SpeedUpPanel/m_BtnAd");
			}
			// One diamond buy plus SPEED_UP_MAX - 1 ads reach the 30-minute cap, after which
			// neither button works.
			Assert.InRange(Data.GetSpeedUpLeftTime(), 30 * 60 - 2, 30 * 60);
			Assert.False(Interactable("SpeedUpPanel/m_BtnAd"));
			Assert.False(Interactable("SpeedUpPanel/m_BtnCost"));
		}

		[Fact]
		public void ThePiggyBankIsCollectedForTheGradesDiamondCost()
		{
			StartGame();
			PlayerInfoMgr.AddPiggyCoins(1000);
			int cost = TDGradeTable.GetData(0).piggyCost;
			// Twice the cost, so the collect leaves exactly one cost's worth and a second collect
			// would still be affordable.
			PlayerInfoMgr.AddDiamond(2 * cost);
			Click("GamingPanel/m_BtnPiggy");
			Assert.Equal("1000", Label("PiggyPanel/m_TxtReward"));
			// 1000 piggy coins show as a half-full bank.
			Assert.Equal(0.5f, Node("PiggyPanel/m_ImgFill").GetComponent<Image>().fillAmount);
			Click("PiggyPanel/m_BtnCollect");
			// All 1000 piggy coins go to the coins, 1000 + 1000 = 2000, and the bank is emptied.
			Assert.Equal("2000", PlayerInfoMgr.playerCoins.ToString());
			Assert.Equal("0", PlayerInfoMgr.playerPiggyCoins.ToString());
			Assert.Equal(cost, PlayerInfoMgr.playerDiamond);
			// An empty piggy bank is not collected again.
			Click("PiggyPanel/m_BtnCollect");
			Assert.Equal(cost, PlayerInfoMgr.playerDiamond);
		}

		[Fact]
		public void TheOfflineRewardPaysDamageTimesSecondsAway()
		{
			StartGame();
			Click(BUY);
			Drag(Cell(0), Cell(Define.GRID_SPAWN).gameObject);
			// 100 seconds away at the plane's damage of about 10 a second gives 1000 to 1010. The
			// ad doubles it to 2000 to 2020.
			EditSave(save => save["lastPlayTimeString"] = Now(-100));
			Assert.True(IsOpen("OffPanel"));
			Assert.InRange(int.Parse(Label("OffPanel/m_TxtReward")), 1000, 1010);
			var coins = int.Parse(PlayerInfoMgr.playerCoins.ToString());
			Click("OffPanel/m_BtnAd");
			Assert.InRange(int.Parse(PlayerInfoMgr.playerCoins.ToString()) - coins, 2000, 2020);
			Assert.False(IsOpen("OffPanel"));
		}

		[Fact]
		public void SoundAndVibrationSettingsAreKept()
		{
			StartGame();
			Click("GamingPanel/m_BtnOpenMore");
			Click("GamingPanel/GamingPanel_More/m_BtnSetting");
			Assert.True(Node("SettingPanel/m_TogSound").GetComponent<Toggle>().isOn);
			Click("SettingPanel/m_TogSound");
			Click("SettingPanel/m_TogShake");
			Restart();
			Click("GamingPanel/m_BtnOpenMore");
			Click("GamingPanel/GamingPanel_More/m_BtnSetting");
			Assert.False(Node("SettingPanel/m_TogSound").GetComponent<Toggle>().isOn);
			Assert.False(Node("SettingPanel/m_TogShake").GetComponent<Toggle>().isOn);
			// The saved setting reaches the audio manager as well as the toggle.
			Assert.False(AudioMgr.S.isSoundEnable);
		}

		[Fact]
		public void AutoMergeForDiamondsMergesPairsAndFreesTheButtonAfterItsTime()
		{
			StartGame();
			Click(BUY);
			Click(BUY);
			Click("GamingPanel/m_BtnAutoMerge");
			// Without diamonds the auto merge does not start, and both planes stay.
			Click("AutoMergePanel/m_BtnCost");
			Assert.Equal(2, PlaneCount());

			PlayerInfoMgr.AddDiamond(Define.AUTOMERGE_COST);
			Click("GamingPanel/m_BtnAutoMerge");
			Click("AutoMergePanel/m_BtnCost");
			// Exactly Define.AUTOMERGE_COST diamonds start it and are all spent.
			Assert.Equal(0, PlayerInfoMgr.playerDiamond);
			Engine.Run(2);
			// Within two seconds the level 0 pair merges into cell 1.
			Assert.Equal(1, PlaneCount());
			Assert.Equal(1, Plane(1).level);
			// A pair of the top level is passed over.
			MergeMgr.S.AddNewPlane(TDPlaneTable.count - 1);
			MergeMgr.S.AddNewPlane(TDPlaneTable.count - 1);
			var low = MergeMgr.S.AddNewPlane(0);
			MergeMgr.S.AddNewPlane(0);
			Engine.Run(2);
			Assert.DoesNotContain(low, Data.gridInfo);
			Assert.False(Interactable("GamingPanel/m_BtnAutoMerge"));
			// After 180 seconds the auto merge ends and its fill is cleared.
			Engine.Run(180);
			Assert.True(Interactable("GamingPanel/m_BtnAutoMerge"));
			Assert.Equal(0, Node("GamingPanel/m_ImgAutoMergeFill").GetComponent<Image>().fillAmount);
		}

		[Fact]
		public void TheWheelSpinsFreeDailyThenForDiamonds()
		{
			StartGame();
			Click("GamingPanel/m_BtnWheel");
			Assert.Equal(Define.FREE_WHEEL_COUNT.ToString(), Label("WheelPanel/m_TxtCount"));
			Click("WheelPanel/m_BtnSpin");
			Assert.Equal((Define.FREE_WHEEL_COUNT - 1).ToString(), Label("WheelPanel/m_TxtCount"));

			Data.AddWheelCount(-Data.wheelDailyCount);
			// This leaves the diamonds one short of Define.WHEEL_COST with no free spins left, so
			// the spin must change nothing.
			PlayerInfoMgr.AddDiamond(Define.WHEEL_COST - 1 - PlayerInfoMgr.playerDiamond);
			string coins = PlayerInfoMgr.playerCoins.ToString();
			Click("WheelPanel/m_BtnSpin");
			Assert.Equal(Define.WHEEL_COST - 1, PlayerInfoMgr.playerDiamond);
			Assert.Equal(coins, PlayerInfoMgr.playerCoins.ToString());
			Assert.Equal("0", Label("WheelPanel/m_TxtCount"));
		}

		[Fact]
		public void TheFlyGiftComesAfterTheGuideAndItsAdGivesFourBoxes()
		{
			StartGame();
			Click(BUY);
			var gift = Node("GamingPanel/m_BtnFlyGift");
			var hidden = gift.transform.position;
			// The gift flies in once Define.FLY_GIFT_TIME has passed after the first plane.
			Engine.Run(Define.FLY_GIFT_TIME + 1);
			Assert.NotEqual(hidden, gift.transform.position);
			Click("GamingPanel/m_BtnFlyGift/m_BtnClick");
			Assert.True(IsOpen("MorePlanePanel"));
			int planes = PlaneCount();
			Click("MorePlanePanel/m_BtnAd");
			Assert.Equal(planes + 4, PlaneCount());
			// Taking the ad reward sends the gift back to its hidden place.
			Assert.Equal(hidden, gift.transform.position);
		}

		[Fact]
		public void FreeBoxesDropIntoFreeCellsAndOpen()
		{
			StartGame();
			Click(BUY);
			Engine.Run(Define.FREE_BOX_TIME);
			// Cell 0 holds the bought plane, so boxes fill cells 1 and 2 in turn. A box opens on a
			// click or by itself within 5 seconds.
			Assert.True(Cell(1).IsBox);
			Cell(1).OnPointerClick(new PointerEventData());
			Assert.False(Cell(1).IsBox);
			Engine.Run(Define.FREE_BOX_TIME);
			Assert.True(Cell(2).IsBox);
			Engine.Run(5);
			Assert.False(Cell(2).IsBox);
		}

		[Fact]
		public void AFreeLevelUpRaisesTheNewPlane()
		{
			StartGame();
			PlayerInfoMgr.AddCoins(1000000);
			// The free level-up is offered only sometimes. The flag is set before each buy, and
			// the plane is deleted when nothing is offered, for at most 300 tries.
			for (int i = 0; i < 300 && !IsOpen("FreeLevelUpPanel"); i++)
			{
				TimerControllMgr.S.FreeLevelUpAvailable = true;
				Click(BUY);
				if (!IsOpen("FreeLevelUpPanel"))
				{
					MergeMgr.S.DeletePlane(Cell(0));
				}
			}
			Click("FreeLevelUpPanel/m_BtnLevelUp");
			Assert.Equal(1, Plane(0).level);
			Assert.Equal(1, Data.maxPlaneLevel);
		}

		[Fact]
		public void TheTutorialPointsAtTheBuyButtonAndTheFirstPlaneEndsIt()
		{
			StartGame();
			Assert.True(IsOpen("GuideWordsPanel"));
			var text = Node("GuideWordsPanel/m_TxtGuide");
			Assert.Equal(TDLanguageTable.Get("guide_buy"), text.GetComponent<Text>().text);
			// The guide text sits 220 units above the buy button.
			Assert.Equal(Node("GamingPanel/m_BtnBuyPlane").transform.position + new Vector3(0, 220, 0), text.transform.position);
			Engine.Run(Define.FREE_BOX_TIME);
			// No free box drops while the guide runs.
			Assert.Equal(0, PlaneCount());

			Click(BUY);
			Assert.True(GuideMgr.S.IsGuideFinish(1));
			Assert.False(IsOpen("GuideWordsPanel"));
			Engine.Run(Define.FREE_BOX_TIME);
			// After the guide the bought plane and one dropped box make two entries.
			Assert.Equal(2, PlaneCount());
		}

		[Fact]
		public void TheStoreOpensSwitchesTabsAndCloses()
		{
			StartGame();
			var store = (IAPPanel)UIMgr.S.OpenPanel(UIID.IAPPanel);
			store.ChangeToggle(0);
			store.ChangeToggle(2);
			Assert.False(Node("IAPPanel/m_Toggles/Gem").GetComponent<Toggle>().isOn);
			Click("IAPPanel/m_Toggles/Pro");
			Assert.True(Node("IAPPanel/m_Toggles/Pro").GetComponent<Toggle>().isOn);
			Click("IAPPanel/m_BtnCloseUI");
			Assert.False(IsOpen("IAPPanel"));
		}

		[Fact]
		public void TheMoreMenuShowsAndHides()
		{
			StartGame();
			Assert.False(Node("GamingPanel/GamingPanel_More").activeSelf);
			Click("GamingPanel/m_BtnOpenMore");
			Assert.True(Node("GamingPanel/GamingPanel_More").activeSelf);
			Click("GamingPanel/GamingPanel_More/m_BtnCloseMore");
			Assert.False(Node("GamingPanel/GamingPanel_More").activeSelf);
		}
	}
}
