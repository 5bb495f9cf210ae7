/*
 * Takes no open arguments. Each open looks up the upgrade item for GameData's current
 * maxPlaneLevel and shows that item's icon and its cannonName, translated by TDLanguageTable. The
 * close button hides the panel, and the panel closes itself once the hide animation ends.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows the plane of the new top level.
    /// </summary>
    public class UnlockPlanePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Image m_ImgPlane;
        [SerializeField] private Text m_TxtName;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // maxPlaneLevel is read when the panel opens, so the new plane appears only if that
            // level was raised before the panel was opened.
            TDUpgradeItem data = DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(DataClassHandler<GameData>.data.maxPlaneLevel).data;
            m_ImgPlane.sprite = FindSprite(data.icon);
            m_TxtName.text = TDLanguageTable.Get(data.cannonName);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
