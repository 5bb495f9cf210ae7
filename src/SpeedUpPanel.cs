/*
 * Sells speed-up time, bought with SPEED_UP_COST diamonds or by watching an ad. The remaining time
 * is capped at a 30-minute window: buying is allowed only while one more SPEED_UP_TIME still fits
 * under 1800 seconds. UpdateSpeedUpTime redraws the timer text, fill bar and button state at open
 * and on each UpdateSpeedUpTime event.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SpeedUpPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtTime;
        [SerializeField] private Text m_TxtCost;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnCost;
        [SerializeField] private Button m_BtnAd;
        [SerializeField] private Image m_ImgFill;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnCost.onClick.AddListener(()=>{ClickGetSpeed();});
            m_BtnAd.onClick.AddListener(ClickAd);
        }


        void ClickGetSpeed(bool isFree = false)
        {
            // On the ad path isFree is true, so the || skips AddDiamond and no diamonds are
            // charged.
            if (isFree || PlayerInfoMgr.AddDiamond(-Define.SPEED_UP_COST))
            {
                DataClassHandler<GameData>.data.AddSpeedUpTime();
            }
        }

        void ClickAd()
        {
            GameExtensions.PlayAd("SpeedUpPanel", () =>
            {
                ClickGetSpeed(true);
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            this.RegisterEvent<EventID>(EventID.UpdateSpeedUpTime, UpdateSpeedUpTime);
            UpdateSpeedUpTime(0);
            m_TxtCost.text = Define.SPEED_UP_COST.ToString();
        }

        public void UpdateSpeedUpTime(int key, params object[] para)
        {
            m_TxtTime.text = DateFormatHelper.FormatMaxUnitTimeOutTwo(DataClassHandler<GameData>.data.GetSpeedUpLeftTime());
            // The fill is remaining time over the full window, 30 × 60 = 1800; 900 left gives a
            // half-full bar.
            m_ImgFill.fillAmount = DataClassHandler<GameData>.data.GetSpeedUpLeftTime() / (30 * 60f);
            CheckBtnState();
        }

        void CheckBtnState()
        {
            // Buying is allowed only when the remaining time is at most 1800 − SPEED_UP_TIME, so
            // one more purchase cannot push the total past 30 minutes.
            bool isCan = DataClassHandler<GameData>.data.GetSpeedUpLeftTime() <= 30 * 60 - Define.SPEED_UP_TIME;
            m_BtnAd.interactable = isCan;
            m_BtnCost.interactable = isCan;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
