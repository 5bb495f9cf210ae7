/*
 * Lets the player switch sound and vibration on or off. Sound state lives in AudioMgr; vibration
 * state is kept in PlayerPrefs under "Buzz_State", which defaults to on (1) when unset. Both
 * toggles are loaded from those stores at each open, and each change is written back and then read
 * again into the toggle.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Toggle m_TogSound;
        [SerializeField] private Toggle m_TogShake;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_TogSound.onValueChanged.AddListener(SoundValueChange);
            m_TogShake.onValueChanged.AddListener(ShakeValueChange);

        }

        void SoundValueChange(bool isOn)
        {
            TMonoSingleton<AudioMgr>.S.isSoundEnable = isOn;
            // Reading the flag back leaves the toggle showing what AudioMgr actually holds after
            // the assignment.
            m_TogSound.isOn = TMonoSingleton<AudioMgr>.S.isSoundEnable;
        }

        void ShakeValueChange(bool isOn)
        {
            PlayerPrefs.SetInt("Buzz_State", isOn ? 1 : 0);
            // Writes 1 or 0, then reads the key back with the same default of 1 used at open.
            m_TogShake.isOn = PlayerPrefs.GetInt("Buzz_State", 1) == 1;
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            
            m_TogSound.isOn = TMonoSingleton<AudioMgr>.S.isSoundEnable;
            m_TogShake.isOn = PlayerPrefs.GetInt("Buzz_State", 1) == 1;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

    }
}
