/*
 * A spin first uses up one daily spin and pays diamonds only when none are left. WheelMgr then
 * picks a wheel row id, and the row's handler class name is turned into an IBaseHandler by
 * reflection and called with the row's amount. While the panel is open it listens for
 * UpdateWheelCount and rewrites the count text.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// A spin is free while daily spins are left, else it costs diamonds; the picked row's handler
    /// gives its amount.
    /// </summary>
    public class WheelPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnSpin;
        [SerializeField] private Text m_TxtCount;
        [SerializeField] private Text m_TxtCost;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnSpin.onClick.AddListener(ClickSpin);
        }

        void ClickSpin()
        {
            // Daily spins are used before diamonds; for example, a count of 2 becomes 1, and
            // diamonds are charged only once the count is 0 or less.
            if (DataClassHandler<GameData>.data.wheelDailyCount > 0)
            {
                DataClassHandler<GameData>.data.AddWheelCount(-1);
            }
            else if (!PlayerInfoMgr.AddDiamond(-Define.WHEEL_COST))
            {
                // AddDiamond returned false for the negative cost, so the spin ends here with no
                // reward.
                return;
            }
            TDWheel data = TDWheelTable.GetData(WheelMgr.S.GetRandomRewardId());
            // data.handler must be a type name that Type.GetType can resolve; otherwise
            // CreateHandler logs an error and returns null.
            GameExtensions.CreateHandler<IBaseHandler>(data.handler).handler(data.amount);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            this.RegisterEvent<EventID>(EventID.UpdateWheelCount, UpdateWheelCount);
            // This direct call fills the count text at once, before any event arrives; the key
            // argument is not read.
            UpdateWheelCount(0);
            m_TxtCost.text = Define.WHEEL_COST.ToString();
        }

        void UpdateWheelCount(int key, params object[] para)
        {
            m_TxtCount.text = DataClassHandler<GameData>.data.wheelDailyCount.ToString();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
