/*
 * Persisted state of one upgrade item: its id and level. Init looks up the item's table row,
 * creates the matching UpgradeHandler by name, and caches the handler's current price as a string.
 * Init must run before GetHandler, GetData or GetPrice return anything useful.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class UpgradeInfo : Qarth.IDataClass
    {
        public int m_ItemID;
        public int m_ItemLevel = -1;

        private string m_Price;
        private TDUpgradeItem m_Data;
        private UpgradeHandler m_Handler;

        public UpgradeInfo()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void Init(bool newPlayer)
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_Data = TDUpgradeItemTable.GetData(m_ItemID);
            // When no table row is found, the method returns early, leaving the handler and the
            // price unset.
            if (m_Data == null)
            {
                Log.e("Invalid UpgradeItem:" + m_ItemID);
                return;
            }
            // A stored level below 0, including the default -1, becomes 0 before the handler reads
            // it.
            if (m_ItemLevel < 0)
            {
                m_ItemLevel = 0;
            }
            m_Handler = GameExtensions.CreateHandler<UpgradeHandler>(m_Data.handler);
            m_Handler.SetInfo(m_Data, this);
            CalculatePrice();
        }

        public UpgradeHandler GetHandler()
        {
            return m_Handler;
        }

        public TDUpgradeItem GetData()
        {
            return m_Data;
        }

        public int GetItemID()
        {
            return m_ItemID;
        }

        public void SetItemID(int id)
        {
            m_ItemID = id;
            SetDataDirty();
        }

        public void AddItemLevel(int level)
        {
            // Zero or negative amounts are ignored. No sound plays and no change is saved.
            if (level <= 0)
            {
                return;
            }
            // The price is cached before the level is raised, so it comes from the handler's state
            // at the old level.
            CalculatePrice();
            TMonoSingleton<AudioMgr>.S.PlaySound("upgrade");
            m_ItemLevel += level;
            SetDataDirty();
        }

        public int GetItemLevel()
        {
            return m_ItemLevel;
        }

        public BigInteger GetPrice()
        {
            // A new BigInteger is parsed from the cached string on each call.
            return new BigInteger(m_Price);
        }

        private void CalculatePrice()
        {
            m_Price = m_Handler.Price.ToString();
        }
    }
}
