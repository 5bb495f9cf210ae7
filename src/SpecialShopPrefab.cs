/*
 * One row of the special-upgrade shop list. The row index is cast to ShopSpecialType, and that
 * enum's name is the key used to look up the UpgradeHandler. UpdateUI is handed to the
 * UpgradeButton, which calls it to redraw icon, percentage, level and titles.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SpecialShopPrefab : UListItemView
    {
        [SerializeField] private UpgradeButton m_Button;
        [SerializeField] private Image m_ImgIcon;
        [SerializeField] private Text m_TxtDes;
        [SerializeField] private Text m_TxtLevel;
        [SerializeField] private Text m_TxtDesRed;
        [SerializeField] private Text m_TxtTitle1;
        [SerializeField] private Text m_TxtTitle2;

        private UpgradeHandler m_Handler;
        private TDUpgradeItem m_TdUpgrade;
        private AbstractPanel m_Panel;

        public void SetData(AbstractPanel panel, int index)
        {
            m_Panel = panel;
            // This mapping requires the list's row order to match the ShopSpecialType values.
            m_Handler = DataClassHandler<GameData>.data.GetShopHandlerByKey(((ShopSpecialType) (index)).GetEnumName());
            m_TdUpgrade = m_Handler.data;
            m_Button.actionUpdateUI = UpdateUI;
            m_Button.SetHandler(m_Handler, index);
        }

        void UpdateUI()
        {
            m_ImgIcon.sprite = m_Panel.FindSprite(m_TdUpgrade.icon);
            // Standard "P" formatting multiplies by 100 and adds a percent sign, so a Value of
            // 0.15 shows as about 15 %, with culture-dependent spacing and decimals.
            m_TxtDes.text = m_Handler.Value.ToString("P");
            // Shown as "Lv." followed by the level number, for example Lv.3.
            m_TxtLevel.text = string.Format("Lv.{0}", m_Handler.Info.GetItemLevel());
            m_TxtDesRed.text = m_Handler.Value.ToString("P");
            m_ImgIcon.SetNativeSize();
            m_TxtTitle1.text = TDLanguageTable.Get(m_Handler.data.des);
            m_TxtTitle2.text = TDLanguageTable.Get(m_Handler.data.subDes);
        }
    }
}
