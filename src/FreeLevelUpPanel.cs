/*
 * Gets the plane's GridInfo as the first open argument and shows the icon of the level just above
 * it. Level-up raises that info by one level, lets GameData check it against the highest plane
 * level, and hides the panel. The panel closes once the hide animation ends.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Offers to raise a newly bought plane one level for free.
    /// </summary>
    public class FreeLevelUpPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnLevelUp;
        [SerializeField] private Image m_ImgPlane;

        private GridInfo m_Info;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnLevelUp.onClick.AddListener(() =>
            {
                m_Info.UpdateInfo(m_Info.level + 1);
                // UpdateInfo runs first, so the check already sees the raised level; for example,
                // level 3 becomes 4, and CheckMaxPlaneLevel receives 4.
                DataClassHandler<GameData>.data.CheckMaxPlaneLevel(m_Info.level);
                HideSelfWithAnim();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_Info = args[0] as GridInfo;
            // The icon is taken for level + 1, the level this button would give, not for the
            // plane's current level.
            m_ImgPlane.sprite = FindSprite(DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(m_Info.level + 1).data.icon);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
