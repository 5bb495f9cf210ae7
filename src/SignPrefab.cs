/*
 * One day cell of the sign-in grid. It shows that day's label, amount and icon from the sign
 * table, and an overlay mask marks days already claimed in the current cycle. It listens for
 * GetSignReward on the shared event system from Init until the object is destroyed.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SignPrefab : MonoBehaviour
    {
        [SerializeField] private Text m_TxtDay;
        [SerializeField] private Text m_Amound;
        [SerializeField] private Image m_ImgReward;
        [SerializeField] private Image m_ImgMask;

        private TDSign m_TdSign;
        private int m_Index;

        /// <summary>
        /// id is the day index set by SignPanel; it selects the table row and is kept for the mask
        /// check.
        /// </summary>
        public void Init(int id, AbstractPanel panel)
        {
            m_Index = id;
            m_TdSign = TDSignTable.GetData(id);
            m_TxtDay.text = m_TdSign.dayDes;
            m_Amound.text = m_TdSign.amountReward.ToString();
            m_ImgReward.sprite = panel.FindSprite(m_TdSign.icon);
            
            // Registration goes through the global event system rather than a panel, so OnDestroy
            // must unregister it.
            TSingleton<EventSystem>.S.Register<EventID>(EventID.GetSignReward, GetSignReward);
            GetSignReward(0);
        }

        void OnDestroy()
        {
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.GetSignReward, GetSignReward);
        }

        void GetSignReward(int key, params object[] para)
        {
            int signId = DataClassHandler<GameData>.data.signData.signId;
            // A negative sign index leaves every day unmasked.
            if (signId < 0)
            {
                m_ImgMask.gameObject.SetActive(false);
            }
            else
            {
                // Days up to the current index within the cycle are masked. With 7 days and signId
                // 9, the index is 2, so days 0 to 2 are masked.
                m_ImgMask.gameObject.SetActive(m_Index <= (signId % TDSignTable.count));
            }
        }
    }
}
