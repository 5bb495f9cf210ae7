/*
 * A purchase panel with a close button and a row of tab toggles that other code can switch between
 * through ChangeToggle.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class IAPPanel : AbstractAnimPanel
    {
        [Header("MyFields")]
        
        [SerializeField] private Button m_BtnCloseUI;
        [SerializeField] private Toggle[] m_Toggles;
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_GemTabText;
        [SerializeField] private Text m_MemberTabText;
        [SerializeField] private Text m_ProTabText;

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The listener is added on every open and cleared in OnClose; that pairing keeps a
            // second open from firing CloseSelfPanel twice.
            m_BtnCloseUI.onClick.AddListener(OnClickCloseBtn);
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_BtnCloseUI.onClick.RemoveAllListeners();
        }

        void OnClickCloseBtn()
        {
            CloseSelfPanel();
        }

        /// <summary>
        /// Turning a toggle on selects that tab. The index must fall within m_Toggles.
        /// </summary>
        public void ChangeToggle(int index)
        {
            m_Toggles[index].isOn = true;
        }
    }
}
