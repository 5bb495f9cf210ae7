/*
 * Fills an UpgradeButton from its UpgradeHandler. It sets the price text and the icon, then uses
 * the button's ButtonState to pick which toggle is shown, whether the button can be pressed, and
 * which image acts as its target graphic. UpgradeButton reaches this class through
 * ButtonUpdater.GetUpdater, using the handler data's buttonUpdater name.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class ButtonUpdate_Normal : ButtonUpdater
	{
        private UpgradeHandler m_Handler;
		public ButtonUpdate_Normal () 
		{
		}


		public override void UpdateButtonUI( UpgradeButton button,UpgradeHandler handler )
		{
			base.UpdateButtonUI( button, handler );
			m_Handler = handler;
            if (button.m_TxtPrice != null)
            {
                // A negative price marks the last level, so the "Max" entry from the language
                // table is shown instead of a number.
                button.m_TxtPrice.text = handler.Price < 0 ? TDLanguageTable.Get("Max") : handler.Price.BigToShortString("\n", BigIntToShortHelper.ShortType.ShortLine);
            }
            if (button.m_ImgIcon != null)
            {
                button.m_ImgIcon.sprite = GameplayMgr.S.ResLoader.LoadSync(handler.data.icon) as Sprite;
                button.m_ImgIcon.SetNativeSize();
            }
            switch (button.ButtonState)
            {
                case ButtonState.CostCoin:
                    // Two checks must both pass: the player has enough coins for the current
                    // price, and the handler's own availability check succeeds.
                    button.btnAction.interactable = PlayerInfoMgr.playerCoins >= handler.Price && handler.CheckBtnAvailable();
                    if (button.togCostCoin != null)
                    {
                        button.togCostCoin.isOn = true;
                        // The button's target graphic becomes the first child Image of the active
                        // toggle, so the press tint appears on the visible state graphic.
                        button.btnAction.targetGraphic = button.togCostCoin.transform.GetChild(0).GetComponent<Image>();
                    }
                    break;
                case ButtonState.CostDiamond:
                    // Only the CostCoin branch tests its toggle for null. The Diamond, Ad and Lock
                    // branches need their toggles, and the diamond text, assigned on the button.
                    button.togCostDiamond.isOn = true;
                    button.m_TxtDiamond.text = handler.data.starPrice.ToString();
                    button.btnAction.interactable = PlayerInfoMgr.playerDiamond >= handler.data.starPrice;
                    button.btnAction.targetGraphic = button.togCostDiamond.transform.GetChild(0).GetComponent<Image>();
                    break;
                case ButtonState.Ad:
                    button.togAd.isOn = true;
                    button.btnAction.interactable = true;
                    button.btnAction.targetGraphic = button.togAd.transform.GetChild(0).GetComponent<Image>();
                    break;
                case ButtonState.Lock:
                    button.togLock.isOn = true;
                    button.btnAction.interactable = false;
                    button.btnAction.targetGraphic = button.togLock.transform.GetChild(0).GetComponent<Image>();
                    break;
            }
		}
	}
}
