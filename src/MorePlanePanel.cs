/*
 * Offers free planes in return for watching an ad. Only a completed ad adds the planes and closes
 * the panel; the close button just hides it.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class MorePlanePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnAd;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnAd.onClick.AddListener(ClickAd);
        }

        void ClickAd()
        {
            // The callback runs only after the ad plays, so the planes are granted and the panel
            // is hidden only then.
            GameExtensions.PlayAd("MorePlanePanel", () =>
            {
                CreateGiftPlane();
                HideSelfWithAnim();
            });
        }

        void CreateGiftPlane()
        {
            // One random plane id is drawn, and four planes of that same id are added to the spawn
            // grid.
            int planeId = TDCannonBoxTable.GetRandomFreeAd();
            for (int i = 0; i < 4; i++)
            {
                TSingleton<MergeMgr>.S.AddNewPlane(planeId, -1, GridType.Spwan, true);
            }
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
