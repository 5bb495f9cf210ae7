/*
 * Holds the game's fixed tuning values and key strings: costs, durations, counts, ad placement
 * names, and the enemy layout arrays used elsewhere.
 */
using Qarth;
using System.Collections.Generic;
using UnityEngine;

namespace  SydaTia.Game
{
	public class Define
	{
        public const string START_GAME = "StartGaming";
        public const float CTRL_EXIT_RANG = 57;
        public const string BUZZ_STATE = "Buzz_State";
        public const string EVT_SHARE = "ShareGameLink";
        public const int GIFT_REWARD = 10000;
        public const string LOTTERY_GUIDE = "ps_lottery_guide";
        public const int ITEM_REFRESH_INTERVAL_TIME = 8;
        public const string SINGLE_TABLE = "SingleTable";


        public const string AD_PLACEMENT_REWARD = "MainReward";
        public const string AD_PLACEMENT_INTER = "MainInter";

        /// <summary>
        /// The entries alternate between whole numbers and fractions, and the array has seven
        /// entries, so any reader must index it by position rather than as pairs.
        /// </summary>
        public static float[] SIGN_REWARD = new float[] { 8000,0.2f, 12000, 16000,0.3f, 30000,0.5f };
        public const int GRID_SPAWN = 10;
        public const int GRID_SHOOT = 5;
        /// <summary>
        /// OFFSET_POS and ENERMY_SIZE both hold four entries, as does ENERMY_COUNT, so code that
        /// indexes them together relies on their lengths matching.
        /// </summary>
        public static float[] OFFSET_POS = new float[] { -1.0f, -0.6f, 0.6f, 1.0f };
        public static float[] ENERMY_SIZE = new float[] { 0.2f, 0.6f, 0.9f, 1.5f };
        public const int FLY_GIFT_COST = 30;
        /// <summary>
        /// Seconds after FlyGiftTrigger during which the reward rate is FLY_GIFT_RATE (5) instead
        /// of 1.
        /// </summary>
        public const int FLY_GIFT_RATE_TIME = 60;
        public const int FLY_GIFT_RATE = 5;
        public const int REWARD_DIAMOND = 5;
        public const int SPEED_UP_COST = 10;
        public const int AUTOMERGE_COST = 10;
        public const int WHEEL_COST = 5;
        public const int FREE_WHEEL_COUNT = 3;
        /// <summary>
        /// This is the number of seconds each AddSpeedUpTime call adds to the speed-up end
        /// timestamp in GameData.
        /// </summary>
        public const int SPEED_UP_TIME = 150;
        public const int SPEED_UP_MAX = 12;
        public const int FREE_BOX_TIME = 20;
        public const int FREE_BUY_LEVEL = 60;
        public const int FLY_GIFT_TIME = 90;
        /// <summary>
        /// This list has the same four-entry length as OFFSET_POS and ENERMY_SIZE.
        /// </summary>
        public static List<int> ENERMY_COUNT = new List<int> { 10, 8, 6, 3 };
        /// <summary>
        /// GameData resets dailyDiamond to this value whenever a new calendar day since first start
        /// is detected.
        /// </summary>
        public const int DAILY_DIAMOND_COUNT = 2;
        public const int OFF_COST_DIAMOND = 5;
    }

}
