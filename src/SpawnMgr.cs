/*
 * Spawns pooled enemies for the current grade, clears and respawns them when the grade changes,
 * and launches pooled bullets and flying coin effects. The screen half-size read at init bounds
 * enemy spawn positions just above the top edge. Coin rewards are credited to the game data at
 * once. The flying coin objects only animate toward a target set from outside and are recycled
 * when they arrive.
 */
using DG.Tweening;
using Qarth;
using System;
using UnityEngine;

namespace SydaTia.Game
{
    [TMonoSingleton("[Game]/SpawnMgr")]
    public class SpawnMgr : TMonoSingleton<SpawnMgr>
    {
        private float m_MaxPosX;
        private float m_MaxPosY;
        /// <summary>
        /// 开始生成
        /// </summary>
        private bool m_StartCreateEnermy = false;
        private Vector3 m_FlyCoinTarget;
        private Vector3 m_FlyPiggyTarget;

        public Vector3 FlyPiggyTarget
        {
            set { m_FlyPiggyTarget = value; }
        }

        public Vector3 FlyCoinTarget
        {
            set { m_FlyCoinTarget = value; }
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            TSingleton<EventSystem>.S.Register(EventID.UpdateGrade, UpdateGrade);
            // GetRandomSpawnPos uses these half-sizes, so spawning before this init places every
            // enemy at x 0, one unit above y 0.
            m_MaxPosX = TMonoSingleton<GameCamMgr>.S.ScreenWidth / 2;
            m_MaxPosY = TMonoSingleton<GameCamMgr>.S.ScreenHeight / 2;
        }

        private void UpdateGrade(int key,params object[] para)
        {
            // Existing enemies are destroyed through the event before the new grade's set is
            // spawned.
            TSingleton<EventSystem>.S.Send(EventID.DestoryAllEnermy);
            StartSpawn();
        }

        public void Init()
        {
            m_StartCreateEnermy = true;
            StartSpawn();
        }

        public void StartSpawn()
        {
            var gradeData = TDGradeTable.GetData(GameData.data.grade);
            // Enemy types are walked from the last index down, and each LstEnermyCount[i] gives
            // the number of type i to spawn. Example: [3, 1] spawns one of type 1, then three of
            // type 0, all with needReSpawn true.
            for (int i = gradeData.LstEnermyCount.Count -1; i >= 0; i--)
            {
                for(int j =0;j < gradeData.LstEnermyCount[i];j++)
                    SpawnEnemy(i,true);
            }
        }

        public EnermyBase SpawnEnemy(int enermyId, bool needReSpawn = false)
        {
            var obj = GameObjectPoolMgr.S.Allocate("Enermy");
            obj.transform.SetParent(GameplayMgr.S.trsRootEntity);
            obj.transform.position = GetRandomSpawnPos();
            var enermy = obj.GetComponent<EnermyBase>();
            var gradeData = TDGradeTable.GetData(GameData.data.grade);
            // HP is read from LstGradeHp at the same enemy index, so both grade lists must be
            // indexed by the same enemy type.
            enermy.InitValue(enermyId, new BigInteger(gradeData.LstGradeHp[enermyId]), needReSpawn);
            return enermy;
        }

        public Vector2 GetRandomSpawnPos()
        {
            // x stays within 70% of the half-width on either side, and y is one unit above the top
            // edge. Example: half-width 5 gives x between -3.5 and 3.5.
            float x = RandomHelper.Range(-m_MaxPosX * 0.7f, m_MaxPosX * 0.7f);
            float y = m_MaxPosY + 1f;

            return new Vector2(x, y);
        }

        public void CreateCoins(Vector3 pos,int count, BigInteger reward, CoinType type = CoinType.Coin)
        {
            if (type == CoinType.Coin)
            {
                // Gold and exp are added straight to the game data rather than through
                // PlayerInfoMgr.AddCoins, so the balance changes before any coin lands. Piggy
                // rewards go through AddPiggyCoins, which sends its own event.
                GameData.data.AddExp(reward);
                GameData.data.AddGoldCount(reward);
            }
            else
            {
                PlayerInfoMgr.AddPiggyCoins(reward);
            }
            for (int i = 0; i < count; i++)
            {
                var obj = GameObjectPoolMgr.S.Allocate("FlyCoins");
                obj.transform.parent = GameplayMgr.S.trsRootEntity;
                obj.transform.position = pos;
                // The x and y offsets are drawn independently from OFFSET_POS. Each coin scatters
                // over 0.8s with OutCubic, then flies to its target in 0.3s. The target is read
                // only when the scatter ends, so changing it mid-flight redirects coins already in
                // the air.
                var tmp_x = Define.OFFSET_POS[RandomHelper.Range(0, Define.OFFSET_POS.Length)];
                var tmp_y = Define.OFFSET_POS[RandomHelper.Range(0, Define.OFFSET_POS.Length)];
                obj.transform.DOMove(pos + new Vector3(tmp_x,tmp_y,0), 0.8f).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    obj.transform.DOMove(type == CoinType.Coin ? m_FlyCoinTarget : m_FlyPiggyTarget, 0.3f).OnComplete(() =>
                     {
                         if (type == CoinType.Coin)
                         {
                             // OnCoinsAdd is sent without arguments, once for each arriving coin;
                             // arriving piggy coins send nothing.
                             TSingleton<EventSystem>.S.Send(EventID.OnCoinsAdd);
                         }
                         GameObjectPoolMgr.S.Recycle(obj);
                     });
                });
                

            }
        }
        /// <summary>
        /// The pooled bullet is placed at fromPos and rotated about z by rotation degrees, then
        /// given its damage, target enemy and level through Shoot.
        /// </summary>
        public void CreateBullect(BigInteger damage, Vector3 fromPos, EnermyBase enermy,float rotation,int level)
        {
            var obj = GameObjectPoolMgr.S.Allocate("Bullect");
            obj.transform.SetParent(GameplayMgr.S.trsRootEntity);
            obj.transform.position = fromPos;
            obj.transform.eulerAngles = new Vector3(0, 0, rotation);
            var bull = obj.GetComponent<BullectBase>();
            bull.Shoot(damage , fromPos, enermy, level);
        }
    }
}
