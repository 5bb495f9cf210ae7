/*
 * Shows a tutorial hint: a localized caption that can be pinned to a UI node, and an optional hand
 * sprite that slides between two nodes in an endless loop. All behaviour comes from the positional
 * arguments passed to OnPanelOpen, read in order. Each argument is honoured only when the array is
 * long enough to include it, so callers can pass just the leading ones they need. The panel closes
 * itself once its hide animation finishes.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuideWordsPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtGuide;
        [SerializeField] private Image m_ImgGuideHand;

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Both elements start hidden, so a reopened panel never shows a caption or hand left
            // over from an earlier guide step.
            m_TxtGuide.gameObject.SetActive(false);
            m_ImgGuideHand.gameObject.SetActive(false);
            // args[0] is never read here; args[1] is a language-table key for the caption text.
            if (args.Length > 1)
            {
                m_TxtGuide.gameObject.SetActive(true);
                m_TxtGuide.text = TDLanguageTable.Get(args[1].ToString());
            }

            if (args.Length > 2)
            {
                // args[2] locates the node to place the caption on; the caption takes that node's
                // world position.
                RectTransform btnRect = (args[2] as UINodeFinder).FindNode(false) as RectTransform;
                m_TxtGuide.transform.position = btnRect.position;
            }

            if (args.Length > 3)
            {
                // args[3] is a '|'-separated vector string added to the caption's local position
                // after anchoring, nudging it off the target node.
                m_TxtGuide.transform.localPosition += Helper.String2Vector3(args[3].ToString(), '|');
            }

            if (args.Length > 4)
            {
                m_ImgGuideHand.gameObject.SetActive(true);
                RectTransform startBtnRect = (args[4] as UINodeFinder).FindNode(false) as RectTransform;
                RectTransform endBtnRect = (args[5] as UINodeFinder).FindNode(false) as RectTransform;
                m_ImgGuideHand.transform.position = startBtnRect.position;
                // The hand moves from args[4]'s node to args[5]'s node over 1 second at constant
                // speed, then jumps back and repeats indefinitely (-1 loops, Restart).
                m_ImgGuideHand.transform.DOMove(endBtnRect.position, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
