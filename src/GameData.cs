/*
 * Holds the saved player state: coins, piggy coins, diamonds, grade and experience, grids, upgrade
 * lists, sign-in data and timestamps. Large amounts are persisted as strings and mirrored in
 * private BigInteger fields. OnDataLoadFinish builds those mirrors and the upgrade helpers. Every
 * mutator updates the BigInteger, writes the string back, and marks the data dirty, so the string
 * and the BigInteger stay in step. Other code reads the single instance through the static data
 * property.
 */
using Qarth;
using System;
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;

namespace  SydaTia.Game
{
    public class GameData : Qarth.IDataClass
    {
        public string strCoins = "1000";
        private BigInteger m_GoldCount;
        public string strPiggyCoins = "0";//存钱罐，也就是待领取金币
        private BigInteger m_PiggyCoins;
        public int diamonds;
        public string lastPlayTimeString;
        public string fistStartTimeString;
        public string currentExp = "0";
        public int grade;
        public int maxPlaneLevel;
        public int currentPlaneBuyLevel;
        private int m_RateReward = 1;
        public string flyGiftTime;
        public string speedUpTimeStamp;
        public int dailyDiamond;
        public int passDay = -1;
        public int wheelDailyCount = Define.FREE_WHEEL_COUNT;
        public SignData signData;
        public List<GridInfo> gridInfo;
        public List<UpgradeInfo> lstTowerPriceInfo;
        private UpgradeInfoHelper m_TowerPriceHelper;
        public List<UpgradeInfo> lstShopInfo;
        private UpgradeInfoHelper m_ShopHelper;
        private long m_SpeedUpLeftTime;
        private BigInteger m_CurrentExpBigInteger;

        public static GameData data
        {
            get { return DataClassHandler<GameData>.data; }
        }

        public GameData()
        {
            // Registering with the shared dirty recorder lets SetDataDirty flag this object for
            // saving.
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            lastPlayTimeString = "0";
            strCoins = "1000";
            strPiggyCoins = "0";
            signData = new SignData();
            gridInfo = new List<GridInfo>();
            lstTowerPriceInfo = new List<UpgradeInfo>();
            lstShopInfo = new List<UpgradeInfo>();
        }

        public BigInteger GetCoins()
        {
            // The null check builds the mirror on first access if OnDataLoadFinish has not run
            // yet.
            if (m_GoldCount == null)
            {
                m_GoldCount = new BigInteger(strCoins);
            }
            return m_GoldCount;
        }

        public BigInteger GetPiggyCoins()
        {
            if (m_PiggyCoins == null)
            {
                m_PiggyCoins = new BigInteger(strPiggyCoins);
            }
            return m_PiggyCoins;
        }

        public GridInfo GetGridInfo(int id, GridType type)
        {
            for (int i = 0; i < gridInfo.Count; i++)
            {
                // The match needs both the id and the type, so grids of different types can share
                // an id.
                if (gridInfo[i].id == id && gridInfo[i].type == (int)type)
                {
                    return gridInfo[i];
                }
            }
            return null;
        }

        public GridInfo AddNewGridInfo(int gridId, int level, GridType type)
        {
            // This runs before the grid is added, so reaching a new highest level opens the unlock
            // panel and sends the plane-buy event before the new grid exists in the list.
            CheckMaxPlaneLevel(level);
            GridInfo info = new GridInfo();
            info.id = gridId;
            info.level = level;
            info.type = (int)type;
            gridInfo.Add(info);
            SetDataDirty();
            return info;
        }

        public void CheckMaxPlaneLevel(int level)
        {
            if (level > maxPlaneLevel)
            {
                maxPlaneLevel = level;
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.UnlockPlanePanel);
                TSingleton<EventSystem>.S.Send(EventID.UpdatePlaneBuyLevel);
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UnLockMaxPlane", this.maxPlaneLevel.ToString());
                SetDataDirty();
            }
        }

        public void RemoveGridInfo(GridInfo info)
        {
            if (gridInfo.Contains(info))
            {
                gridInfo.Remove(info);
                SetDataDirty();
            }
        }

        public override void OnDataLoadFinish()
        {
            // Empty values are filled with the current time, so a fresh save starts with no
            // speed-up time left and its day count begins today.
            if (string.IsNullOrEmpty(speedUpTimeStamp))
            {
                speedUpTimeStamp = GameExtensions.GetTimeStamp();
            }
            if (string.IsNullOrEmpty(fistStartTimeString))
            {
                fistStartTimeString = DateTime.Now.ToLongDateString();
            }
            if (signData == null)
            {
                signData = new SignData();
            }
            // Deserialized SignData and GridInfo objects have no recorder attached, so one is
            // attached here before any of them can mark itself dirty.
            signData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            for (int i = 0; i < gridInfo.Count; i++)
            {
                gridInfo[i].SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            }
            m_TowerPriceHelper = new UpgradeInfoHelper("TowerPrice", lstTowerPriceInfo);
            // InitAsTable returning true is treated as a change to the stored list, so the save is
            // marked dirty.
            if (m_TowerPriceHelper.InitAsTable())
            {
                SetDataDirty();
            }
            m_ShopHelper = new UpgradeInfoHelper("Shop", lstShopInfo);
            if (m_ShopHelper.InitAsTable())
            {
                SetDataDirty();
            }
            // The BigInteger mirrors are rebuilt from the loaded strings here. The mutators rely
            // on them being set, and AddGoldCount, for example, adds to m_GoldCount directly.
            m_GoldCount = new BigInteger(strCoins);
            m_PiggyCoins = new BigInteger(strPiggyCoins);
            m_CurrentExpBigInteger = new BigInteger(currentExp);
            // The daily check and the speed-up check run last, because they need the day count and
            // the timestamps prepared above.
            CheckDailyPara();
            SpeedUpChecker();
        }


        public UpgradeHandler GetPlaneHandlerByLevel(int level)
        {
            return m_TowerPriceHelper.GetHandlerByKey(level.ToString());
        }

        public UpgradeHandler GetShopHandlerByKey(string key)
        {
            return m_ShopHelper.GetHandlerByKey(key);
        }

        public void ResetData()
        {
            // The sign data is cleared before InitWithEmptyData replaces it with a new SignData.
            // OnDataLoadFinish then rebuilds the helpers and mirrors for the empty state.
            signData.ResetDataDirty();
            InitWithEmptyData();
            OnDataLoadFinish();
        }

        public void AddGoldCount(BigInteger count)
        {
            m_GoldCount = m_GoldCount + count;
            // A spend larger than the balance leaves coins at 0 rather than negative.
            if (m_GoldCount < 0)
            {
                m_GoldCount = 0;
            }
            strCoins = m_GoldCount.ToString();
            SetDataDirty();
        }

        public void AddDiamond(int count)
        {
            diamonds += count;
            if (diamonds <= 0)
            {
                diamonds = 0;
            }
            SetDataDirty();
        }

        public void AddPiggyCoins(BigInteger count)
        {
            m_PiggyCoins = m_PiggyCoins + count;
            if (m_PiggyCoins < 0)
            {
                m_PiggyCoins = 0;
            }
            // The piggy bank is clamped to the range 0 to the current grade's piggyMaxCoin. For
            // example, with a maximum of 500, a balance of 480 plus 50 stays at 500.
            BigInteger maxCount = new BigInteger(TDGradeTable.GetData(grade).piggyMaxCoin);
            if (m_PiggyCoins >= maxCount)
            {
                m_PiggyCoins = maxCount;
            }
            strPiggyCoins = m_PiggyCoins.ToString();
            SetDataDirty();
        }

        public void SetLastPlayTime(string time)
        {
            // The time is only ever moved forward. Both strings must parse as long, so
            // lastPlayTimeString must hold a number such as the "0" set for empty data.
            if (long.Parse(time) > long.Parse(lastPlayTimeString))
            {
                lastPlayTimeString = time;
                SetDataDirty();
            }
        }

        public int GetPassDay()
        {
            DateTime lastTime = DateTime.Parse(fistStartTimeString);
            DateTime nowTime = DateTime.Now;
            // Days are counted as calendar dates, not elapsed time. A first start at 23:59
            // followed by a check at 00:01 the next day gives 1.
            int day = (nowTime.Date - lastTime.Date).Days;
            return day;
        }

        public void AddGrade(int count)
        {
            grade += count;
            // Adding the negative of the current experience resets it to 0. AddExp then sends
            // UpdateExp and reads the cap from the grade that was just set.
            AddExp(-m_CurrentExpBigInteger);
            TSingleton<EventSystem>.S.Send(EventID.UpdateGrade);
            if (count > 0)
            {
                // The PlayerPrefs flag limits the AddGrade analytics event to once per grade value
                // on this device.
                if (PlayerPrefs.GetInt("AddGrade" + grade, 0) == 0)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("AddGrade", grade.ToString());
                    PlayerPrefs.SetInt("AddGrade" + grade, 1);
                }
            }
            else
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ReduceGrade", grade.ToString());
            }
            SetDataDirty();
        }

        public void AddExp(BigInteger expCount)
        {
            m_CurrentExpBigInteger += expCount;
            BigInteger maxExp = new BigInteger(TDGradeTable.GetData(grade).needExp);
            if (m_CurrentExpBigInteger >= maxExp)
            {
                // Experience is capped at the grade's needExp. The UpdateExp event carries true
                // once the cap is reached.
                m_CurrentExpBigInteger = maxExp;
            }
            currentExp = m_CurrentExpBigInteger.ToString();
            TSingleton<EventSystem>.S.Send(EventID.UpdateExp, m_CurrentExpBigInteger >= maxExp);
            SetDataDirty();
        }

        public void FlyGiftTrigger()
        {
            flyGiftTime = GameExtensions.GetTimeStamp();
            SetDataDirty();
        }

        public void FlyGiftChecker()
        {
            if (string.IsNullOrEmpty(flyGiftTime))
            {
                m_RateReward = 1;
                return;
            }
            // For the first FLY_GIFT_RATE_TIME seconds after FlyGiftTrigger the rate is
            // FLY_GIFT_RATE. After that, or if no trigger has happened, it is 1.
            if (GameExtensions.GetSecFromTimestamps(flyGiftTime) > Define.FLY_GIFT_RATE_TIME)
            {
                m_RateReward = 1;
            }
            else
            {
                m_RateReward = Define.FLY_GIFT_RATE;
            }
        }

        private void CheckDailyPara()
        {
            // Daily counters refill once per new day since first start. The day number is stored
            // in passDay, so repeated calls on the same day change nothing.
            if (GetPassDay() > passDay)
            {
                dailyDiamond = Define.DAILY_DIAMOND_COUNT;
                wheelDailyCount = Define.FREE_WHEEL_COUNT;
                passDay = GetPassDay();
                SetDataDirty();
            }
        }

        public void AddWheelCount(int count)
        {
            // A change that would make the count negative is skipped. The data is still marked
            // dirty and the event still fires.
            if (wheelDailyCount + count >= 0)
            {
                wheelDailyCount += count;
            }
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.UpdateWheelCount);
        }

        public void SpeedUpChecker()
        {
            m_SpeedUpLeftTime = GameExtensions.GetLeftFromTimestamp(speedUpTimeStamp);
            if (m_SpeedUpLeftTime < 0)
            {
                // An end timestamp in the past gives a negative remainder, which is clamped to 0.
                m_SpeedUpLeftTime = 0;
            }
            TSingleton<EventSystem>.S.Send(EventID.UpdateSpeedUpTime);
        }

        public void AddSpeedUpTime()
        {
            if (m_SpeedUpLeftTime <= 0)
            {
                // With no time left, the new end is now plus SPEED_UP_TIME. Otherwise
                // SPEED_UP_TIME is added to the existing end, so purchases stack. For example, 40
                // seconds left plus one purchase gives 190 seconds.
                speedUpTimeStamp = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), Define.SPEED_UP_TIME);
            }
            else
            {
                speedUpTimeStamp = GameExtensions.GetTimeStampAfterSec(speedUpTimeStamp, Define.SPEED_UP_TIME);
            }
            SetDataDirty();
            SpeedUpChecker();
        }

        public long GetSpeedUpLeftTime()
        {
            return m_SpeedUpLeftTime;
        }
    }
}
