/*
 * Runs the main gameplay HUD. OnUIInit wires each button to open another panel or toggle the
 * "GamingPanel_More" sub-elements. It also hands the plane prefab to MergeMgr, builds and
 * registers every grid cell, and converts the coin and piggy icon positions into scene-space fly
 * targets. OnPanelOpen subscribes to the grade, exp, currency, auto-merge and buy-level events. It
 * then calls each handler once with key 0, so the widgets show current saved values before any
 * event fires.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class GamingPanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_BtnOpenMore;
		[SerializeField] private Button m_BtnCloseMore;
		[SerializeField] private Button m_BtnAutoMerge;
        [SerializeField] private Image m_ImgAutoMergeFill;
        [SerializeField] private Image m_ImgGrade;
        [SerializeField] private Text m_TxtGrade;
        [SerializeField] private Text m_TxtGradeCount;
        [SerializeField] private Slider m_SliderExp;
        [SerializeField] private Toggle m_ToggleLevel;
        [SerializeField] private Text m_TxtCoin;
        [SerializeField] private Text m_TxtDiamond;
        [SerializeField] private UpgradeButton m_BtnBuyPlane;
        [SerializeField] private Button m_BtnDiamond;
        [SerializeField] private Button m_BtnGrade;
        [SerializeField] private Button m_BtnUpGrade;
        [SerializeField] private Button m_BtnSetting;
        [SerializeField] private Button m_BtnSign;
        [SerializeField] private Button m_BtnWheel;
        [SerializeField] private Button m_BtnSpeedUp;
        [SerializeField] private Button m_BtnShop;
        [SerializeField] private Button m_BtnPiggy;
        [SerializeField] private Image m_ImgCoin;

		[SerializeField] private FlyGiftItem m_BtnFlyGift;
        
		[SerializeField] private Transform m_TransGridParentSpawn;
		[SerializeField] private Transform m_TransGridParentShoot;
        
		[SerializeField] private PlanePrefab m_PlanePrefab;

		private UpgradeHandler m_HandlerPlaneBuyLevel;

		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnOpenMore.onClick.AddListener(() =>
			{
				ShowSubElements("GamingPanel_More");
			});

			m_BtnCloseMore.onClick.AddListener(() =>
			{
				HideSubElements("GamingPanel_More");
			});

			m_BtnAutoMerge.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.AutoMergePanel);
            });

			m_BtnDiamond.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.GetDiamondPanel);
            });
			
			m_BtnGrade.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.GradePanel);
            });

			m_BtnUpGrade.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.GradePanel);
            });

			m_BtnSetting.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.SettingPanel);
            });

			m_BtnSign.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.SignPanel);
            });

			m_BtnWheel.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.WheelPanel);
            });

			m_BtnSpeedUp.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.SpeedUpPanel);
            });
			
			m_BtnShop.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.ShopPanel);
            });
			
			m_BtnPiggy.onClick.AddListener(() =>
            {
				UIMgr.S.OpenPanel(UIID.PiggyPanel);
            });

			// The prefab is given to MergeMgr before the grids are built, because building them
			// goes through GridItem.SetInfo, which calls MergeMgr.S.GetNewPrefab for occupied
			// cells.
			MergeMgr.S.InitPlanePool(m_PlanePrefab.gameObject);
			
			InitGridItems();
			
			// Coins and piggy rewards fly toward these points in gameplay-camera space, so each UI
			// icon position is mapped from the UI camera into the scene.
			SpawnMgr.S.FlyCoinTarget = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera,
				UIMgr.S.uiRoot.uiCamera, m_ImgCoin.transform.position);
			
			SpawnMgr.S.FlyPiggyTarget = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera,
				UIMgr.S.uiRoot.uiCamera, m_BtnPiggy.transform.position);

			// Captures the gift button's show and hide positions once at init, before any
			// ShowFlyGift event can call Show.
			m_BtnFlyGift.InitPos();
        }

        /// <summary>
        /// Gives spawn cells ids 0..n-1 and continues numbering with the shoot cells. With 12 spawn
        /// cells and 4 shoot cells, the shoot cells get ids 12 to 15. Each shoot cell's scene
        /// position is sent to TowerMgr before the cell loads its saved plane.
        /// </summary>
        private void InitGridItems()
        {
	        GridItem[] grids = null;
	        int spawnCount = 0;

	        grids = m_TransGridParentSpawn.GetComponentsInChildren<GridItem>();
	        spawnCount = grids.Length;
	        for (int i = 0; i < grids.Length; i++)
	        {
		        grids[i].Init(i, GridType.Spwan);
		        MergeMgr.S.AddDicGridItem(grids[i]);
	        }

	        grids = m_TransGridParentShoot.GetComponentsInChildren<GridItem>();
	        for (int i = 0; i < grids.Length; i++)
	        {
		        // The offset keeps shoot ids from colliding with spawn ids in MergeMgr's grid
		        // dictionary.
		        var index = i + spawnCount;
		        TowerMgr.S.InitTower(index,
			        GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera, UIMgr.S.uiRoot.uiCamera,
				        grids[i].transform.position));
		        grids[i].Init(index, GridType.Shoot);
		        MergeMgr.S.AddDicGridItem(grids[i]);
	        }
        }

        protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			this.RegisterEvent<EventID>(EventID.UpdateGrade, UpdateGrade);
			this.RegisterEvent<EventID>(EventID.UpdateExp, UpdateExp);
			this.RegisterEvent<EventID>(EventID.OnCoinsAdd, OnCoinsAdd);
			this.RegisterEvent<EventID>(EventID.OnDiamondAdd, OnDiamondAdd);
			this.RegisterEvent<EventID>(EventID.UpdatePlaneBuyLevel, UpdatePlaneBuyLevel);

			this.RegisterEvent<EventID>(EventID.ShowFlyGift, (key, paras) =>
			{
				m_BtnFlyGift.Show();
			});
			
			this.RegisterEvent<EventID>(EventID.AutoMerge, AutoMerge);

			UpdateGrade(0);
            // currentExp and needExp are numeric strings, compared as BigInteger. The level toggle
            // is switched on when the stored exp has reached the current grade's requirement.
            UpdateExp(0, new BigInteger(DataClassHandler<GameData>.data.currentExp) >= new BigInteger(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).needExp));
			OnCoinsAdd(0);
			OnDiamondAdd(0);
			// With no payload, AutoMerge leaves the button and fill untouched.
			AutoMerge(0);
			UpdatePlaneBuyLevel(0);
		}

		/// <summary>
		/// The payload's first element is parsed as fill progress. Any value above 0, such as 0.4,
		/// disables the button and tweens the fill to 0.4 over 0.1s. A value of 0 makes it
		/// clickable again. DOKill stops the previous fill tween so rapid updates don't overlap.
		/// </summary>
		private void AutoMerge(int key, params object[] para)
		{
			if (para != null && para.Length > 0)
			{
				var progress = float.Parse(para[0].ToString());
				
				m_BtnAutoMerge.interactable = (progress <= 0);
				m_ImgAutoMergeFill.DOKill();
				m_ImgAutoMergeFill.DOFillAmount(progress, 0.1f);
			}
        }

		private void UpdateGrade(int key, params object[] para)
		{
			m_ImgGrade.sprite = FindSprite(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).iconName, true);
			m_TxtGrade.text = TDLanguageTable.Get(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).gradeName);
			// Grade is zero-based in data, so grade 0 is displayed as "1".
			m_TxtGradeCount.text = (DataClassHandler<GameData>.data.grade + 1).ToString();
		}

		/// <summary>
		/// The toggle changes only when a bool payload is passed. The slider always tweens to
		/// currentExp / needExp, so "50" of "200" gives 0.25.
		/// </summary>
		private void UpdateExp(int key, params object[] para)
		{
            if (para != null && para.Length > 0)
            {
				var isOn = (bool)para[0];
				
				m_ToggleLevel.isOn = isOn;
            }

			var progress = float.Parse(DataClassHandler<GameData>.data.currentExp) /
			               float.Parse(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).needExp);
			
			m_SliderExp.DOKill();
			m_SliderExp.DOValue(progress, 0.2f);
		}

		private void OnCoinsAdd(int key, params object[] para)
        {
			// Coins are shortened with a newline as separator so large BigInteger values fit the
			// label.
			m_TxtCoin.text = BigIntToShortHelper.BigToShortString(PlayerInfoMgr.playerCoins, "\n", BigIntToShortHelper.ShortType.ShortLine);
        }
        
		private void OnDiamondAdd(int key, params object[] para)
        {
			m_TxtDiamond.text = PlayerInfoMgr.playerDiamond.ToString();
        }

		private void UpdatePlaneBuyLevel(int key, params object[] para)
		{
			// Looks up the unlock row for one above the highest plane owned and takes its
			// level_main minus 1. With maxPlaneLevel 5 and row 6 having level_main 4, the buy
			// button shows the handler for level 3.
			var level = TDCannonUnlockTable.GetData(DataClassHandler<GameData>.data.maxPlaneLevel+1).level_main-1;
			m_BtnBuyPlane.SetHandler(DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(level), level);
		}
        
		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			
			// The panel closes itself only after its hide animation finishes.
			CloseSelfPanel();
		}
	}
}
