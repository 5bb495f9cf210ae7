/*
 * Pays out coins earned while the player was away. The amount is the current damage value times
 * the seconds offline, capped at five hours. Closing pays 1×, watching an ad pays 2×, and spending
 * OFF_COST_DIAMOND diamonds pays 3×. The reward is computed once in OnPanelOpen and stored for
 * whichever button is used.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class OffPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnCollect;
        [SerializeField] private Button m_BtnAd;
        [SerializeField] private Text m_TxtCostDiamond;

        /// <summary>
        /// Base reward fixed at open; each collect path multiplies it by its rate.
        /// </summary>
        private BigInteger m_Reward;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            // Closing the panel still pays the base reward once, rather than discarding it.
            m_BtnClose.onClick.AddListener(() => { GetReward(1); });
            m_BtnCollect.onClick.AddListener(CostDiamond);
            m_BtnAd.onClick.AddListener(ClickAd);
        }

        void GetReward(int rate)
        {
            PlayerInfoMgr.AddCoins(m_Reward * rate);
            HideSelfWithAnim();
        }

        void CostDiamond()
        {
            // The triple payout happens only when the diamond deduction succeeds.
            if (PlayerInfoMgr.AddDiamond(-Define.OFF_COST_DIAMOND))
            {
                GetReward(3);
            }
        }

        void ClickAd()
        {
            GameExtensions.PlayAd("OffPanel", () => { GetReward(2); });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // args[0] is the saved timestamp from which the offline seconds are measured.
            string saveTimestamps = args[0].ToString();
            m_TxtCostDiamond.text = Define.OFF_COST_DIAMOND.ToString();
            // The diamond button is enabled or disabled only here at open, from the balance at
            // that moment.
            m_BtnCollect.interactable = PlayerInfoMgr.playerDiamond >= Define.OFF_COST_DIAMOND;
            long offTime = saveTimestamps.GetSecFromTimestamps();
            // The cap is 5 h = 18000 s. For example, with damage 10 and 7 h away, offTime becomes
            // 18000 and the reward is 180000.
            if (offTime >= 60 * 60 * 5)
            {
                offTime = 60 * 60 * 5;
            }

            BigInteger dmg = TSingleton<MergeMgr>.S.GetDmg();
            m_Reward = dmg * offTime;
            m_TxtReward.text = m_Reward.BigToShortString("\n", BigIntToShortHelper.ShortType.ShortLine);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
