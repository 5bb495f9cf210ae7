/*
 * A piggy bank that fills with piggy coins up to a maximum set by the player's grade. Paying the
 * grade's diamond cost converts the stored fraction of that maximum into coins and empties the
 * bank. OnPiggyCoinsAdd recalculates fill, reward, cost and button state. It runs once at open and
 * again each time that event fires while the panel is registered.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PiggyPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose = null;
        [SerializeField] private Text m_TxtCost = null;
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private Image m_ImgFill;
        [SerializeField] private Button m_BtnCollect;

        private float m_FillPercent;
        private BigInteger m_Reward;

        private int m_Cost;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
            m_BtnCollect.onClick.AddListener(CollectReward);
        }

        /// <summary>
        /// The coins are granted and the bank emptied only if the diamond payment goes through.
        /// </summary>
        void CollectReward()
        {
            if (PlayerInfoMgr.AddDiamond(-m_Cost))
            {
                PlayerInfoMgr.AddCoins(m_Reward);
                // Adding the negative of the current balance brings the piggy coins to zero.
                PlayerInfoMgr.AddPiggyCoins(-PlayerInfoMgr.playerPiggyCoins);
            }
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            this.RegisterEvent<EventID>(EventID.OnPiggyCoinsAdd, OnPiggyCoinsAdd);
            // A direct call with key 0 fills the display at open, before any event arrives.
            OnPiggyCoinsAdd(0);
        }

        void OnPiggyCoinsAdd(int key, params object[] para)
        {
            BigInteger fullMaxCoins = new BigInteger(TDGradeTable.GetData(DataClassHandler<GameData>.data.grade)
                .piggyMaxCoin);
            // The fill ratio is piggy coins over the grade maximum, computed in float by parsing
            // each big number's string form. For example, 250 of 1000 gives 0.25.
            m_FillPercent = float.Parse(PlayerInfoMgr.playerPiggyCoins.ToString()) /
                            float.Parse(fullMaxCoins.ToString());
            string[] fraction = m_FillPercent.decimalToFraction();
            // The reward is the grade maximum scaled by the ratio, expressed as a numerator and
            // denominator from decimalToFraction, multiplied before dividing.
            m_Reward = fullMaxCoins * int.Parse(fraction[0]) / int.Parse(fraction[1]);
            m_Cost = TDGradeTable.GetData(DataClassHandler<GameData>.data.grade).piggyCost;
            m_ImgFill.fillAmount = m_FillPercent;
            m_TxtReward.text = m_Reward.BigToShortString("\n", BigIntToShortHelper.ShortType.ShortLine);
            m_TxtCost.text = m_Cost.ToString();
            // Collect is enabled only while there is a reward and the player can afford the current
            // grade's cost.
            m_BtnCollect.interactable = m_Reward > 0 && PlayerInfoMgr.playerDiamond >= m_Cost;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
