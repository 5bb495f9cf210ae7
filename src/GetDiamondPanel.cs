/*
 * Trades watched ads for diamonds up to a daily allowance. Each completed ad adds
 * Define.REWARD_DIAMOND, decrements dailyDiamond and saves the game data. The label then refreshes
 * as remaining/limit. The ad button is disabled once the remaining count is no longer positive.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class GetDiamondPanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnAd;
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private Text m_BtnDes;
		
		protected override void OnUIInit()
		{
			base.OnUIInit();
            
			m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnAd.onClick.AddListener(ClickAd);
        }

        private void ClickAd()
        {
            // The reward, counter change and save happen only inside the callback passed to
            // PlayAd, not when the button is pressed.
            GameExtensions.PlayAd("GetDiamondPanel", ()=>
            {
                PlayerInfoMgr.AddDiamond(Define.REWARD_DIAMOND);
                DataClassHandler<GameData>.data.dailyDiamond--;
                DataClassHandler<GameData>.Save(false);

                UpdateBtnDes();
			});
        }

        protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);

            m_TxtReward.text = string.Format("+{0}", Define.REWARD_DIAMOND);

            UpdateBtnDes();
		}

        private void UpdateBtnDes()
        {
			// Shows the remaining count against Define.DAILY_DIAMOND_COUNT, and refreshes after
			// each ad so the button greys out at 0.
			m_BtnDes.text = $"{DataClassHandler<GameData>.data.dailyDiamond}/{Define.DAILY_DIAMOND_COUNT}";
            m_BtnAd.interactable = DataClassHandler<GameData>.data.dailyDiamond > 0;
        }
		
		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			
			CloseSelfPanel();
		}
	}
}
