/*
 * Tracks the merge grid's cells by id, keeps a list of empty cells sorted by id, and pools the
 * plane objects shown in those cells. New planes go into the first empty cell of the requested
 * type and add an entry to the saved game data. Dropping one cell onto another either merges two
 * same-level planes into one plane of the next level after a short tween, or falls back to a swap.
 * An auto-merge timer repeatedly pairs eligible planes and reports its progress through events.
 * Fight value and damage totals are summed from the saved grid entries.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class MergeMgr : TSingleton<MergeMgr>
    {
        private GameObjectPool m_PoolPlaneObj;

        private List<GridItem> m_EmptyLstGrid = new List<GridItem>();

        private Dictionary<int, GridItem> m_DicAllGridItem = new Dictionary<int, GridItem>();

        /// <summary>
        /// Handle of the auto-merge timer, -1 until AutoMerge first posts one; it is cancelled
        /// before each new post so a restart replaces the earlier run.
        /// </summary>
        private int m_TimerAutoMerge = -1;

        /// <summary>
        /// Returns the cell's lock flag unchanged; an id that was never registered throws
        /// KeyNotFoundException.
        /// </summary>
        public bool CanShoot(int id)
        {
            return m_DicAllGridItem[id].IsLock;
        }

        public void AddDicGridItem(GridItem grid)
        {
            // Dictionary.Add throws on a duplicate id, so each cell can be registered only once.
            m_DicAllGridItem.Add(grid.Id, grid);
        }

        public void SetGridBoxState(int id, bool isBox)
        {
            m_DicAllGridItem[id].IsBox = isBox;
        }

        public void InitPlanePool(GameObject obj)
        {
            // GetNewPrefab and RecyclePrefab both use this pool, so this must run before either of
            // them is called.
            m_PoolPlaneObj = TMonoSingleton<GameObjectPoolMgr>.S.CreatePool("planePool", obj, 20, 10);
        }

        public PlanePrefab GetNewPrefab()
        {
            return m_PoolPlaneObj.Allocate().GetComponent<PlanePrefab>();
        }

        public void RecyclePrefab(PlanePrefab obj)
        {
            m_PoolPlaneObj.Recycle(obj.gameObject);
        }

        public void AddEmptyGrid(GridItem item)
        {
            if (!m_EmptyLstGrid.Contains(item))
            {
                m_EmptyLstGrid.Add(item);
                // Re-sorting by id after every add keeps the list in ascending id order, so
                // AddNewPlane fills the lowest-id matching cell first.
                m_EmptyLstGrid.Sort((a, b) => { return a.Id - b.Id; });
            }
        }

        public void RemoveEmptyGrid(GridItem item)
        {
            if (m_EmptyLstGrid.Contains(item))
            {
                m_EmptyLstGrid.Remove(item);
            }
        }

        public bool CheckGridEnough()
        {
            int count = 0;
            // The loop stops at the first empty spawn cell, so count is only ever 0 or 1 and the
            // result means at least one spawn cell is free.
            for (int i = 0; i < m_EmptyLstGrid.Count; i++)
            {
                if (m_EmptyLstGrid[i].GridType == GridType.Spwan)
                {
                    count++;
                    break;
                }
            }
            return count > 0;
        }

        /// <summary>
        /// With gridId -1, the first empty cell of the given type is used; otherwise only that id
        /// is used, and only if it is empty and of that type. Returns null when nothing matches.
        /// Example: empty cells 2 (Shoot), 5 (Spwan) and 7 (Spwan) with the default arguments give
        /// cell 5.
        /// </summary>
        public GridInfo AddNewPlane(int level,int gridId = -1, GridType type = GridType.Spwan, bool isBox = false)
        {
            GridInfo info = null;
            if (m_EmptyLstGrid.Count <= 0)
            {
                return info;
            }
            
            for(int i = 0; i < m_EmptyLstGrid.Count; i++)
            {
                if (m_EmptyLstGrid[i].GridType == type)
                {
                    if (gridId < 0 || m_EmptyLstGrid[i].Id == gridId)
                    {
                        info = GameData.data.AddNewGridInfo(m_EmptyLstGrid[i].Id, level, type);
                        m_EmptyLstGrid[i].SetInfo(info, isBox);
                        return info;
                    }
                }
            }
            return info;
        }

        public bool CheckGridIsEmpty(GridItem item)
        {
            return m_EmptyLstGrid.Contains(item);
        }

        //合并
        public bool Merge(GridItem move, GridItem target)
        {
            // An empty side, different levels, the top level or dropping on the same cell all fall
            // back to a swap.
            if (move.Info == null || target.Info == null || move.Info.level != target.Info.level || move == target
                || GameData.data.GetPlaneHandlerByLevel(move.Info.level + 1) == null)
            {
                SwitchPlane(move, target);
                return false;
            }

            // Both cells are locked for the length of the tween, so GetSameGridItem skips them and
            // cannot pair them again.
            move.IsLock = true;
            target.IsLock = true;

            // The dragged plane first slides onto the target in 0.1s. The sequence then pushes the
            // two planes 60 local units apart and back in yoyo loops of 2 × 0.15s before the data
            // changes.
            move.PlanePrefab.transform.DOMove(target.PlanePrefab.transform.position, 0.1f).OnComplete(() =>
            {
                var seq = DOTween.Sequence();
                seq.Append(move.PlanePrefab.transform.DOMove(target.PlanePrefab.transform.position, 0.1f));
                seq.Join(target.PlanePrefab.transform.DOLocalMove(target.PlanePrefab.transform.localPosition + new Vector3(60, 0, 0), 0.15f).SetLoops(2, LoopType.Yoyo));
                seq.Join(move.PlanePrefab.transform.DOLocalMove(move.PlanePrefab.transform.localPosition + new Vector3(-60, 0, 0), 0.15f).SetLoops(2, LoopType.Yoyo));
                seq.OnComplete(() =>
                {
                    // The new level and the target's type are read before the entries are removed.
                    // Both cells are then freed and returned to the empty list, so AddNewPlane can
                    // place the higher-level plane in the target cell with the target's type.
                    int level = move.Info.level + 1;
                    GridType tmp_type = target.GridType;
                    GameData.data.RemoveGridInfo(move.Info);
                    GameData.data.RemoveGridInfo(target.Info);
                    RecyclePrefab(move.PlanePrefab);
                    RecyclePrefab(target.PlanePrefab);
                    move.SetPrefab(null);
                    target.SetPrefab(null);
                    AddEmptyGrid(move);
                    AddEmptyGrid(target);
                    AddNewPlane(level, target.Id, tmp_type);
                });
            });

            // Returns true as soon as the merge is scheduled; the grid and saved data change only
            // when the tweens complete.
            return true;
        }

        //删除
        public void DeletePlane(GridItem move)
        {
            // Frees the cell completely: the plane object goes back to the pool, its saved entry
            // is removed, and the cell rejoins the empty list.
            RecyclePrefab(move.PlanePrefab);
            GameData.data.RemoveGridInfo(move.Info);
            move.SetPrefab(null);
            AddEmptyGrid(move);
        }

        //切换
        private void SwitchPlane(GridItem move, GridItem target)
        {
            // A box target refuses the swap: the moved cell is given its own prefab again and
            // nothing is exchanged.
            if (target.IsBox)
            {
                move.SetPrefab(move.PlanePrefab);
                return;
            }
            // The prefabs are exchanged, so the target now holds a plane and leaves the empty
            // list. The moved cell becomes empty only if the target had none. Example: dropping
            // onto an empty cell moves the plane there and adds the old cell to the empty list.
            var tmpPrefab = target.PlanePrefab;
            target.SetPrefab(move.PlanePrefab);
            move.SetPrefab(tmpPrefab);
            RemoveEmptyGrid(target);
            if (move.PlanePrefab == null)
            {
                AddEmptyGrid(move);
            }
        }

        public void AutoMerge()
        {
            // Any earlier run is cancelled first, then AutoMerge is sent with 1 as the starting
            // progress.
            TMonoSingleton<Timer>.S.Cancel(m_TimerAutoMerge);
            TSingleton<EventSystem>.S.Send(EventID.AutoMerge,new object[] { 1 });
            m_TimerAutoMerge = TMonoSingleton<Timer>.S.Post2Really((count) =>
            {
                var resultGridItems = GetSameGridItem();
                if (resultGridItems != null && resultGridItems.Count > 1)
                {
                    // If the first cell is a Shoot cell, it is passed as the target so the merged
                    // plane lands there; otherwise the first cell's plane merges into the second
                    // cell.
                    if (resultGridItems[0].GridType == GridType.Shoot)
                    {
                        Merge(resultGridItems[1], resultGridItems[0]);
                    }
                    else
                    {
                        Merge(resultGridItems[0], resultGridItems[1]);
                    }
                }

                // The progress sent is (180 - count) / 180; for example, a count of 90 gives 0.5.
                TSingleton<EventSystem>.S.Send(EventID.AutoMerge, new object[] { (180-count)/180f });
            },1,180);
        }

        /// <summary>
        /// Returns two same-level planes below the top level from unboxed, unlocked, non-Shoot
        /// cells, or null. The level picked follows dictionary enumeration order, not the lowest
        /// level.
        /// </summary>
        List<GridItem> GetSameGridItem()
        {
            Dictionary<int, List<GridInfo>> dicSameItems = new Dictionary<int, List<GridInfo>>();
            List<GridInfo> lstInfo =  GameData.data.gridInfo;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                if (lstInfo[i].type == (int)GridType.Shoot)
                {
                    continue;
                }

                // Top-level planes are excluded, so any pair returned here never reaches Merge's
                // swap fallback. A saved entry whose id has no registered cell throws here.
                if (m_DicAllGridItem[lstInfo[i].id].IsBox || m_DicAllGridItem[lstInfo[i].id].IsLock
                    || GameData.data.GetPlaneHandlerByLevel(lstInfo[i].level + 1) == null)
                {
                    continue;
                }

                if (dicSameItems.ContainsKey(lstInfo[i].level))
                {
                    dicSameItems[lstInfo[i].level].Add(lstInfo[i]);
                }
                else
                {
                    var lst = new List<GridInfo>();
                    lst.Add(lstInfo[i]);
                    dicSameItems.Add(lstInfo[i].level, lst);
                }
            }

            foreach (var item in dicSameItems.Keys)
            {
                if (dicSameItems[item].Count > 1)
                {
                    var result = new List<GridItem>();
                    // The pair is the first two entries at that level, in the order of the saved
                    // list.
                    result.Add(m_DicAllGridItem[dicSameItems[item][0].id]);
                    result.Add(m_DicAllGridItem[dicSameItems[item][1].id]);
                    return result;
                }
            }

            return null;
        }

        public BigInteger GetFightValue()
        {
            List<GridInfo> lstInfo = GameData.data.gridInfo;
            BigInteger sum = 0;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                // Each level's fightValue text is parsed as a float with the invariant culture and
                // then truncated to long, so "12.7" adds 12. Text that cannot be parsed throws
                // FormatException. Planes in every cell type count toward the total.
                sum += new BigInteger((long)float.Parse(GameData.data.GetPlaneHandlerByLevel(lstInfo[i].level).data.fightValue, System.Globalization.CultureInfo.InvariantCulture));
            }

            return sum;
        }

        public BigInteger GetDmg()
        {
            List<GridInfo> lstInfo = GameData.data.gridInfo;
            BigInteger dmg = 0;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                // Planes in the spawn grid add no damage.
                if (lstInfo[i].type == (int)GridType.Spwan)
                {
                    continue;
                }
                // The damage for each counted plane comes from the plane table row for its level.
                dmg += new BigInteger(TDPlaneTable.GetData(lstInfo[i].level).dmg);
            }
            return dmg;
        }
    }
}
