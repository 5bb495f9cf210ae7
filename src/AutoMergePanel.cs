/*
 * Sells one auto-merge for diamonds or for a rewarded ad. Both routes end in StartAutoMerge, which
 * asks MergeMgr to merge automatically and then starts the hide animation. Each open writes the
 * current cost into the cost text, and the panel closes itself only after its hide animation has
 * finished.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Starts auto-merge for diamonds or an ad.
    /// </summary>
    public class AutoMergePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnCost;
        [SerializeField] private Button m_BtnAd;
        [SerializeField] private Text m_TxtCost;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnCost.onClick.AddListener(ClickCost);
            m_BtnAd.onClick.AddListener(ClickAd);
        }

        void ClickCost()
        {
            // The cost is passed as a negative amount, and the merge starts only when AddDiamond
            // returns true; on false the panel stays open and nothing else happens.
            if (PlayerInfoMgr.AddDiamond(-Define.AUTOMERGE_COST))
            {
                StartAutoMerge();
            }
        }

        void ClickAd()
        {
            // The tag names this panel, and StartAutoMerge is the reward callback, so the merge
            // runs only when PlayAd invokes that callback.
            GameExtensions.PlayAd("AutoMergePanel", StartAutoMerge);
        }

        void StartAutoMerge()
        {
            MergeMgr.S.AutoMerge();
            HideSelfWithAnim();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_TxtCost.text = Define.AUTOMERGE_COST.ToString();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
