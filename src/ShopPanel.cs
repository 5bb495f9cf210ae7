/*
 * Two shop tabs built from grid list views. One lists planes, indexed by level; the other lists
 * special upgrades, indexed by ShopSpecialType. ShopPanel sizes each list from the game data, and
 * its cell renderers pass each row's index to the row view's SetData. The row view fetches its
 * UpgradeHandler and hands UpdateUI to an UpgradeButton, which decides when the row is redrawn.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PlaneShopPrefab : UListItemView
    {
        [SerializeField] private UpgradeButton m_Button;
        [SerializeField] private Toggle m_ToggleShowImg;
        [SerializeField] private Image m_ImgPlaneIcon;
        [SerializeField] private Text m_TxtPlaneName;
        [SerializeField] private Image m_ImgFillSpeed;
        [SerializeField] private Image m_ImfFillPower;

        private UpgradeHandler m_Handler;
        private TDUpgradeItem m_TdUpgrade;
        private AbstractPanel m_Panel;

        /// <summary>
        /// index is both the level used to look up the plane handler and the index given to the
        /// button.
        /// </summary>
        public void SetData(AbstractPanel panel, int index)
        {
            m_Panel = panel;
            m_Handler = DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(index);
            m_TdUpgrade = m_Handler.data;
            // UpdateUI is given to the button instead of being called here, so the button controls
            // when the row refreshes.
            m_Button.actionUpdateUI = UpdateUI;
            m_Button.SetHandler(m_Handler, index);
        }

        void UpdateUI()
        {
            // The toggle is on only for planes whose item id does not exceed the highest plane
            // level reached.
            m_ToggleShowImg.isOn = m_Handler.Info.m_ItemID <= DataClassHandler<GameData>.data.maxPlaneLevel;
            m_ImgPlaneIcon.sprite = m_Panel.FindSprite(m_TdUpgrade.icon);
            m_TxtPlaneName.text = m_TdUpgrade.des;
            // This localized cannon name replaces the des text set on the line before, so the name
            // is what appears.
            m_TxtPlaneName.text = TDLanguageTable.Get(m_Handler.data.cannonName);
            m_ImgPlaneIcon.SetNativeSize();
            // Planes not yet reached show empty speed and power bars instead of their table
            // percentages.
            if (m_Handler.Info.m_ItemID <= DataClassHandler<GameData>.data.maxPlaneLevel)
            {
                float speedPercent = TDPlaneTable.GetSpeedPercent(m_Handler.Info.m_ItemID);
                float powerPercent = TDPlaneTable.GetPowerPercent(m_Handler.Info.m_ItemID);
                
                m_ImgFillSpeed.fillAmount = speedPercent;
                m_ImfFillPower.fillAmount = powerPercent;
            }
            else
            {
                m_ImgFillSpeed.fillAmount = 0f;
                m_ImfFillPower.fillAmount = 0f;
            }
        }
    }

    
    
    public class ShopPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private UGridListView m_PlaneItemListView;
        [SerializeField] private UGridListView m_SpecialItemListView;
        [SerializeField] private Toggle m_TogglePlane;
        [SerializeField] private Toggle m_ToggleSpecial;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            
            m_PlaneItemListView.SetCellRenderer(OnCellRendererPlane);
            m_SpecialItemListView.SetCellRenderer(OnCellRendererSpecial);
            
            // Only the plane toggle has a listener: its value alone picks which list is visible,
            // and turning it off shows the special list.
            m_TogglePlane.onValueChanged.AddListener(PlaneToggle);
            // Forcing it on during init makes the plane list the starting tab.
            m_TogglePlane.isOn = true;
        }
        void PlaneToggle(bool isOn)
        {
            m_PlaneItemListView.gameObject.SetActive(isOn);
            m_SpecialItemListView.gameObject.SetActive(!isOn);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            
            // List lengths come from the data collections at every open, so rows track any change
            // in their counts.
            m_PlaneItemListView.SetDataCount(DataClassHandler<GameData>.data.lstTowerPriceInfo.Count);
            m_SpecialItemListView.SetDataCount(DataClassHandler<GameData>.data.lstShopInfo.Count);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        void OnCellRendererPlane(Transform root, int index)
        {
            root.GetComponent<PlaneShopPrefab>().SetData(this, index);
        }

        void OnCellRendererSpecial(Transform root, int index)
        {
            root.GetComponent<SpecialShopPrefab>().SetData(this, index);
        }
    }
}
