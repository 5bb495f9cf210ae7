/*
 * Creates tower objects keyed by grid id and passes them the grid info of Shoot cells. It also
 * turns two shop upgrade values into price and power multipliers, which are recomputed whenever a
 * handler reports a change. Init must run before the rates are read, since both start at 0.
 */
using Qarth;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class TowerMgr : TSingleton<TowerMgr>
    {
        private float m_DiePositionY;

        UpgradeHandler m_TowerPriceHandler;
        UpgradeHandler m_TowerPowerHandler;

        Dictionary<int, TowerBase> m_DicTower = new Dictionary<int, TowerBase>();

        float m_PriceRate = 0;
        float m_PowerRate = 0;

        public float PriceRate
        {
            get
            {
                return m_PriceRate;
            }
        }

        public float PowerRate
        {
            get
            {
                return m_PowerRate;
            }
        }

        public float DiePositionY
        {
            get { return m_DiePositionY; }
            set { m_DiePositionY = value; }
        }

        public void Init()
        {
            m_TowerPriceHandler = GameData.data.GetShopHandlerByKey(ShopSpecialType.discount.GetEnumName());
            m_TowerPowerHandler = GameData.data.GetShopHandlerByKey(ShopSpecialType.strengh.GetEnumName());

            m_TowerPriceHandler.On_ActionUpdateValue += UpdatePrice;
            m_TowerPowerHandler.On_ActionUpdateValue += UpdatePower;

            UpdatePrice();
            UpdatePower();
        }

        void UpdatePrice()
        {
            // A discount value of 0.2 gives a price rate of 0.8, and a strength value of 0.5 gives
            // a power rate of 1.5. Only a price change sends ForceUpdatePrice.
            m_PriceRate = 1 - m_TowerPriceHandler.Value;
            TSingleton<EventSystem>.S.Send(EventID.ForceUpdatePrice);
        }

        void UpdatePower()
        {
            m_PowerRate = 1 + m_TowerPowerHandler.Value;
        }

        public void InitTower(int id, Vector3 pos)
        {
            var obj = new GameObject("tower");
            var tower = obj.AddMissingComponent<TowerBase>();
            obj.transform.parent = GameplayMgr.S.trsRootEntity;
            obj.transform.position = pos;
            // Each new tower overwrites DiePositionY with its own y. A duplicate id throws on Add
            // after the GameObject has already been created.
            m_DiePositionY = pos.y;
            m_DicTower.Add(id, tower);
        }

        public void RegistGridInfo(int gridId,GridType type,GridInfo info)
        {
            // Info is ignored unless the id has a tower and the cell type is Shoot.
            if (m_DicTower.ContainsKey(gridId) && type == GridType.Shoot)
            {
                m_DicTower[gridId].SetInfo(info);
            }
        }
        
    }
}
