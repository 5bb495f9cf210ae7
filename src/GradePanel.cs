/*
 * Lets the player move their grade up or down. Up applies AddGrade(1) directly and is enabled only
 * when the exp ratio is at least 1. Down applies AddGrade(-1) after an ad and is enabled only
 * above grade 0. The panel shows the current fight value and the damage value from the current
 * grade row.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class GradePanel : AbstractAnimPanel
	{
		[SerializeField] private Text m_TxtCurrentValue;
		[SerializeField] private Text m_TxtNextValue;
		[SerializeField] private Button m_BtnUp;
		[SerializeField] private Button m_BtnLow;
		[SerializeField] private Button m_BtnClose;
		
		protected override void OnUIInit()
		{
			base.OnUIInit();
            
			m_BtnClose.onClick.AddListener(HideSelfWithAnim);
			m_BtnUp.onClick.AddListener(() =>
            {
				DataClassHandler<GameData>.data.AddGrade(1);
				HideSelfWithAnim();
            });
			
			m_BtnLow.onClick.AddListener(ClickAd);
        }

        private void ClickAd()
        {
            GameExtensions.PlayAd("GradePanel", () =>
            {
				DataClassHandler<GameData>.data.AddGrade(-1);
                HideSelfWithAnim();
            });
        }

        protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			// Subscribing keeps the next-value label in step if the grade changes while the panel
			// is open.
			this.RegisterEvent<EventID>(EventID.UpdateGrade, UpdateGrade);
			
			UpdateGrade(0);
			m_TxtCurrentValue.text = BigIntToShortHelper.BigToShortString(MergeMgr.S.GetFightValue(), "\n", BigIntToShortHelper.ShortType.ShortLine);
			var progress = float.Parse(DataClassHandler<GameData>.data.currentExp) /
                float.Parse(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).needExp);
			
			m_BtnLow.interactable = DataClassHandler<GameData>.data.grade > 0;
			// Exp "200" against needExp "200" gives 1, so upgrading is allowed. "150" gives 0.75,
			// which keeps the button disabled.
			m_BtnUp.interactable = progress >= 1;
		}

		private void UpdateGrade(int key, params object[] para)
		{
			m_TxtNextValue.text = BigIntToShortHelper.BigToShortString(new BigInteger(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).damge_Value), "\n", BigIntToShortHelper.ShortType.ShortLine);
		}
		
		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			
			CloseSelfPanel();
		}
	}
}
