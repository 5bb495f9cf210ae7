/*
 * Loads the saved game data on construction, turns on automatic saving, and exposes static read
 * access to coins, diamonds and piggy coins. Each Add method rejects a spend that would take its
 * balance below zero. Otherwise it applies the change and sends an event whose argument says
 * whether the amount was positive.
 */
using Qarth;

namespace SydaTia.Game
{
    public class PlayerInfoMgr : DataClassHandler<GameData>
    {
        public PlayerInfoMgr()
	    {
            Load();
            EnableAutoSave();
        }

        public static EventSystem itemEventSystem   = new EventSystem();
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public static BigInteger playerCoins
        {
            get { return m_Data.GetCoins(); }
        }

        public static int playerDiamond
        {
            get { return m_Data.diamonds; }
        }

        public static BigInteger playerPiggyCoins
        {
            get { return m_Data.GetPiggyCoins(); }
        }

        /// <summary>
        /// A negative count larger than the balance returns false and changes nothing. Example:
        /// with 50 coins, -80 is rejected, while -50 succeeds and leaves 0.
        /// </summary>
        public static bool AddCoins(BigInteger count)
        {
            if(count < 0)
            {
                if(playerCoins+count < 0)
                {
                    //金币不足
                    return false;
                }
                m_Data.AddGoldCount(count);
            }
            else
            {
                m_Data.AddGoldCount(count);
            }

            // A zero count is accepted and sends false, just as a spend does.
            TSingleton<EventSystem>.S.Send(EventID.OnCoinsAdd, new object[] { count>0});

            return true;
        }

        /// <summary>
        /// Same rule for diamonds, but with an int amount and its balance.
        /// </summary>
        public static bool AddDiamond(int count)
        {
            if (count < 0)
            {
                if (playerDiamond + count < 0)
                {
                    //钻石不足
                    return false;
                }
                m_Data.AddDiamond(count);
            }
            else
            {
                m_Data.AddDiamond(count);
            }

            TSingleton<EventSystem>.S.Send(EventID.OnDiamondAdd, new object[] { count > 0 });

            return true;
        }

        public static bool AddPiggyCoins(BigInteger count)
        {
            if (count < 0)
            {
                if (playerPiggyCoins + count < 0)
                {
                    return false;
                }
                m_Data.AddPiggyCoins(count);
            }
            else
            {
                m_Data.AddPiggyCoins(count);
            }

            TSingleton<EventSystem>.S.Send(EventID.OnPiggyCoinsAdd, new object[] { count > 0 });

            return true;
        }
    }
}
