/*
 * Picks a wheel reward id at random, with each table row's chance set by its weight.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class WheelMgr : TSingleton<WheelMgr>
    {
        private Dictionary<int, List<int>> m_DicRandomWheel;

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            m_DicRandomWheel = new Dictionary<int, List<int>>();  
        }
        public int GetRandomRewardId()
        {
            int random_sum = 0;
            m_DicRandomWheel.Clear();
            for (int i = 0; i < TDWheelTable.count; i++)
            {
                List<int> range = new List<int>();
                if (i == 0)
                {
                    range.Add(0);
                    // Each id gets the half-open range from the running sum up to the running sum
                    // plus its weight. Example: weights 10, 30 and 60 give [0,10), [10,40) and
                    // [40,100). The first branch matches the second because the running sum starts
                    // at 0.
                    range.Add(random_sum + TDWheelTable.dataList[i].weight);
                }
                else
                {
                    range.Add(random_sum);
                    range.Add(random_sum + TDWheelTable.dataList[i].weight);
                }
                random_sum += TDWheelTable.dataList[i].weight;
                m_DicRandomWheel.Add(TDWheelTable.dataList[i].id, range);
            }

            // If all weights are zero, every range is empty and 0 is returned. A duplicate id in
            // the table throws on Add above.
            int random = RandomHelper.Range(0, random_sum);
            foreach (var item in m_DicRandomWheel.Keys)
            {
                if (random >= m_DicRandomWheel[item][0] && random < m_DicRandomWheel[item][1])
                {
                    return item;
                }
            }
            return 0;

        }
    }
}
