/*
 * Runs one repeating timer that drives periodic game-data checks and brings back three free
 * offers, but only after guide 1 is finished. Each offer counts ticks only while it is
 * unavailable, and becomes available again after a set number of counted ticks. The availability
 * flags are cleared from outside through the properties. Free boxes appear as spawn-grid planes
 * every FREE_BOX_TIME ticks.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TimerControllMgr : TSingleton<TimerControllMgr>
	{
        /// <summary>
        /// 是否显示免费礼包
        /// </summary>
        private bool m_IsShowFlyGift;
        private int m_FlyGiftCount;

        private bool m_FreeBuyPlaneAvailable;
        private int m_FreeBuyCount;

        private bool m_FreeLevelUpAvailable;
        private int m_FreeLevelUpCount;

        public bool FreeLevelUpAvailable
        {
            get { return m_FreeLevelUpAvailable; }
            set { m_FreeLevelUpAvailable = value; }
        }

        public bool FreeBuyPlane
        {
            get { return m_FreeBuyPlaneAvailable; }
            set { m_FreeBuyPlaneAvailable = value; TSingleton<EventSystem>.S.Send(EventID.FreeBuyPlane); }
        }

        public bool IsShowFlyGift
        {
            set { m_IsShowFlyGift = value; }
        }

        public void StartTimeCheck()
        {
            // Free buy starts out available, so its counter runs only after something sets
            // FreeBuyPlane to false.
            m_FreeBuyPlaneAvailable = true;
            TMonoSingleton<Timer>.S.Post2Scale((count) =>
            {
                if (!TMonoSingleton<GuideMgr>.S.IsGuideFinish(1))
                {
                    return;
                }
                GameData.data.FlyGiftChecker();
                GameData.data.SpeedUpChecker();
                // Box timing uses the timer's own count, which keeps advancing while guide 1 is
                // unfinished, unlike the local counters below.
                if (count % Define.FREE_BOX_TIME == 0)
                {
                    CreateFreeBox();
                }
                //免费礼包出现检测
                if (!m_IsShowFlyGift)
                {
                    m_FlyGiftCount++;
                    if (m_FlyGiftCount % Define.FLY_GIFT_TIME == 0)
                    {
                        m_IsShowFlyGift = true;
                        // After a match, the counter drops back by FLY_GIFT_TIME, so the next gift
                        // needs another full period once the flag is cleared.
                        m_FlyGiftCount = m_FlyGiftCount - Define.FLY_GIFT_TIME;
                        TSingleton<EventSystem>.S.Send(EventID.ShowFlyGift);
                    }
                }

                //免费购买飞机出现检测
                if (!m_FreeBuyPlaneAvailable)
                {
                    m_FreeBuyCount++;
                    // Free buy comes back after 60 counted ticks, while the level-up check below
                    // uses > 60 and so needs 61.
                    if (m_FreeBuyCount >= 60)
                    {
                        m_FreeBuyCount -= 60;
                        m_FreeBuyPlaneAvailable = true;
                        TSingleton<EventSystem>.S.Send(EventID.FreeBuyPlane);
                    }
                }

                //免费升级检测
                if (!m_FreeLevelUpAvailable)
                {
                    m_FreeLevelUpCount++;
                    if (m_FreeLevelUpCount > 60)
                    {
                        m_FreeLevelUpCount -= 60;
                        m_FreeLevelUpAvailable = true;
                    }
                }

            },1, -1);
        }

        void CreateFreeBox()
        {
            // Places a box plane of a random free level in the first empty spawn cell; nothing
            // happens if no spawn cell is empty.
            TSingleton<MergeMgr>.S.AddNewPlane(TDCannonBoxTable.GetRandomFreeLevel(),-1,GridType.Spwan,true);
        }
	}
}
