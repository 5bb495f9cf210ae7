/*
 * Binds a UI upgrade button to an UpgradeHandler. It works out whether the item costs coins or
 * diamonds, is locked, or is offered through an ad. The actual drawing is left to the
 * ButtonUpdater named in the handler's data. Coin, plane-level and free-buy events trigger a
 * refresh, and the handler's price callback does too. SetHandler must run before any of these,
 * because they all use m_Handler and m_BtnUpdater.
 */
using UnityEngine;
using Qarth;
using UnityEngine.UI;
using System;

namespace SydaTia.Game
{
    public class UpgradeButton : MonoBehaviour
    {
        public Action actionUpdateUI;
        public Button btnAction;
        public Toggle togCostCoin;
        public Toggle togAd;
        public Toggle togCostDiamond;
        public Toggle togLock;
        public Text m_TxtPrice;
        public Image m_ImgIcon;
        public Text m_TxtDiamond;

        private ButtonState buttonState;
        private UpgradeHandler m_Handler;
        private ButtonUpdater m_BtnUpdater;
        private int m_Id;
        public ButtonState ButtonState
        {
            get { return buttonState; }
            set { buttonState = value; }
        }

        public void SetHandler(UpgradeHandler handler, int id)
        {
            // Unregistering before registering keeps repeated SetHandler calls on a reused button
            // from adding duplicate event or click listeners.
            TSingleton<EventSystem>.S.UnRegister(EventID.FreeBuyPlane, FreeBuyPlane);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnCoinsAdd, OnCoinsAdd);
            TSingleton<EventSystem>.S.UnRegister(EventID.UpdatePlaneBuyLevel, UpdatePlaneBuyLevel);
            btnAction.onClick.RemoveAllListeners();
            TSingleton<EventSystem>.S.Register(EventID.OnCoinsAdd, OnCoinsAdd);
            TSingleton<EventSystem>.S.Register(EventID.UpdatePlaneBuyLevel, UpdatePlaneBuyLevel);
            TSingleton<EventSystem>.S.Register(EventID.FreeBuyPlane, FreeBuyPlane);

            btnAction.onClick.AddListener(ClickBtnUpgrade);
            if (m_Handler != null)
            {
                // The handler's price callback is taken off the previous handler, so that handler
                // no longer refreshes this button.
                m_Handler.On_ActionUpdatePrice -= OnUpdatePrice;
            }
            m_Id = id;
            m_Handler = handler;
            m_Handler.On_ActionUpdatePrice += OnUpdatePrice;
            m_BtnUpdater = ButtonUpdater.GetUpdater(handler.data.buttonUpdater);
            buttonState = GetButtonState();
            // The free-buy check runs immediately with placeholder event arguments, so the initial
            // state already reflects an active free buy.
            FreeBuyPlane(0,new object[0]);
            UpdateUI();
        }

        private void ClickBtnUpgrade()
        {
            m_Handler.ProcessClickAction(buttonState);
        }

        private void OnUpdatePrice()
        {
            UpdateUI();
        }

        public void UpdateUI()
        {
            m_BtnUpdater.UpdateButtonUI(this, m_Handler);
            if (actionUpdateUI != null)
            {
                actionUpdateUI();
            }
        }

        private void OnCoinsAdd(int key, params object[] para)
        {
            UpdateUI();
        }

        private void UpdatePlaneBuyLevel(int key, params object[] para)
        {
            buttonState = GetButtonState();
            UpdateUI();
        }

        private void FreeBuyPlane(int key, params object[] para) 
        {
            // Buttons without an ad toggle never switch to the Ad state.
            if (togAd == null)
            {
                return;
            }
            if (!TSingleton<TimerControllMgr>.S.FreeBuyPlane)
            {
                buttonState = GetButtonState();
                UpdateUI();
                return;
            }
            // Only the item whose id is exactly one below the next plane level's level_Buy_Cash is
            // switched to Ad while free buy is active.
            if (m_Handler.Info.m_ItemID == TDCannonUnlockTable.GetData(DataClassHandler<GameData>.data.maxPlaneLevel + 1).level_Buy_Cash -1)
            {
                buttonState = ButtonState.Ad;
                UpdateUI();
            }
        }

        private ButtonState GetButtonState()
        {
            if(togLock == null)
            {
                return ButtonState.CostCoin;
            }
            // Thresholds come from the unlock row for maxPlaneLevel + 1. For example, with
            // level_Buy_Cash 5 and level_Buy_Star 7, ids up to 4 cost coins, 5 and 6 cost
            // diamonds, and higher ids are locked. A button without a lock toggle always uses
            // coins.
            if (m_Handler.Info.m_ItemID <= TDCannonUnlockTable.GetData(DataClassHandler<GameData>.data.maxPlaneLevel + 1).level_Buy_Cash -1)
            {
                return ButtonState.CostCoin;
            }
            if (m_Handler.Info.m_ItemID <= TDCannonUnlockTable.GetData(DataClassHandler<GameData>.data.maxPlaneLevel + 1).level_Buy_Star -1)
            {
                return ButtonState.CostDiamond;
            }
            return ButtonState.Lock;
        }
    }
}
