/*
 * Daily sign-in panel. The reward due is the day after the stored sign index, wrapping around the
 * sign table. It is paid in diamonds at 1×, or 2× after an ad, and then recorded through
 * signData.GetGift. The claim buttons are enabled only while today's reward has not been taken,
 * and they are refreshed at open and on each GetSignReward event.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SignPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnGetNormal;
        [SerializeField] private Button m_BtnAd;
        [SerializeField] private Transform m_Grid;

        private SignPrefab[] m_LstPrefab = null;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnGetNormal.onClick.AddListener(() => { ClickGet(1); });
            m_BtnAd.onClick.AddListener(ClickAd);

            // Each SignPrefab under the grid gets its child order as its day index. Their count
            // should therefore match the sign table's rows.
            m_LstPrefab = m_Grid.GetComponentsInChildren<SignPrefab>();    
            for (var i = 0; i < m_LstPrefab.Length; i++)
            {
                m_LstPrefab[i].Init(i, this);
            }
        }

        void ClickGet(int rate = 1)
        {
            PlayerInfoMgr.AddDiamond(
                TDSignTable.GetData((DataClassHandler<GameData>.data.signData.signId+1) % TDSignTable.count)
                    .amountReward * rate);
            // The gift is recorded after paying, so the day just paid is the one marked as taken.
            DataClassHandler<GameData>.data.signData.GetGift();
        }
        
        void ClickAd()
        {
            GameExtensions.PlayAd("SignPanel", () =>
            {
                ClickGet(2);
            });
        }


        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            this.RegisterEvent<EventID>(EventID.GetSignReward, GetSignReward);
            GetSignReward(0);
        }

        void GetSignReward(int key, params object[] para)
        {
            // Both buttons share one state: after the daily claim, neither the normal nor the ad
            // claim is available.
            m_BtnGetNormal.interactable = !DataClassHandler<GameData>.data.signData.isGetDaily();
            m_BtnAd.interactable = !DataClassHandler<GameData>.data.signData.isGetDaily();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
        
    }
}
