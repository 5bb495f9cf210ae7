/*
 * Gets the number of tickets as the first open argument and shows it as "x" followed by the
 * number, for example "x3". Collect adds that number to the wheel count through GameData and hides
 * the panel, which closes once the hide animation ends.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows won wheel tickets; collecting adds them as wheel spins.
    /// </summary>
    public class RewardPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnCollect;
        [SerializeField] private Text m_TxtAmount;

        private int m_Amount;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnCollect.onClick.AddListener(() =>
            {
                DataClassHandler<GameData>.data.AddWheelCount(m_Amount);
                HideSelfWithAnim();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // args[0] must be a boxed int, since this cast throws on null or on any other type.
            m_Amount = (int)args[0];
            m_TxtAmount.text = string.Format("x{0}", m_Amount);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
