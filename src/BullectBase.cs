/*
 * Moves a pooled bullet each frame toward its EnermyBase target. On a trigger contact with an
 * enemy it applies the stored damage and recycles itself. It also recycles itself when it leaves
 * the screen or when DestoryAllEnermy is sent. Shoot must be called after the bullet is taken from
 * the pool, so that damage, origin, target and sprite are set before Update runs.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class BullectBase : MonoBehaviour
    {
        public SpriteRenderer sprite;
        public TrailRenderer trail;
        private EnermyBase m_EnermyBase;
        private Vector3 m_Direction;
        private Vector3 m_From = Vector3.zero;

        private BigInteger m_Damage = 0;
        private float m_SpeedScale = 1;

        /// <summary>
        /// The listener is added on enable and removed on disable, so only bullets active in the
        /// scene react to DestoryAllEnermy. Pooled, inactive ones do not.
        /// </summary>
        private void OnEnable()
        {
            TSingleton<EventSystem>.S.Register(EventID.DestoryAllEnermy, DestoryAllEnermy);
        }
        private void OnDisable()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.DestoryAllEnermy, DestoryAllEnermy);
        }
        private void DestoryAllEnermy(int key, params object[] para)
        {
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }

        public void SetSpeedScale(float scale)
        {
            m_SpeedScale = scale;
        }

        public void Shoot(BigInteger damage, Vector3 from, EnermyBase target, int level)
        {
            // The sprite name cycles through five variants. For example, level 7 gives 7 % 5 + 1 =
            // 3, so it loads "zidan03".
            sprite.sprite = GameplayMgr.S.ResLoader.LoadSync("zidan0" + (level % 5 + 1)) as Sprite;
            m_Damage = damage;
            m_From = from;
            m_EnermyBase = target;
            if (trail != null)
            {
                // Clearing the trail stops a reused bullet from drawing a streak from its previous
                // position.
                trail.Clear();
            }
        }

        void Update()
        {
            // While the level state is Die, the bullet stays still.
            if (TSingleton<LevelMgr>.S.LevelState == LevelState.Die)
            {
                return;
            }
            Vector3 dir = Vector3.up;
            if (m_EnermyBase != null)
            {
                // The heading is recomputed every frame, from the fixed launch point to the
                // target's current position, so the bullet tracks a moving target. With no target
                // it flies straight up.
                dir = (m_EnermyBase.transform.position - m_From).normalized;
            }
            transform.position += dir * 30f * Time.deltaTime;
            // The bounds assume the screen is centered on the world origin. Only the left, right
            // and top edges are tested, so a bullet that leaves through the bottom is not recycled
            // here.
            if (transform.position.x > TMonoSingleton<GameCamMgr>.S.ScreenWidth / 2 || transform.position.x < -TMonoSingleton<GameCamMgr>.S.ScreenWidth / 2 || transform.position.y > TMonoSingleton<GameCamMgr>.S.ScreenHeight / 2)
            {
                TMonoSingleton<GameObjectPoolMgr>.S.Recycle(this.gameObject);
            }
        }
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("EnemyTag"))
            {
                EnermyBase enemy = other.GetComponent<EnermyBase>();
                // A collider tagged EnemyTag that has no EnermyBase component is ignored, and the
                // bullet keeps flying.
                if (enemy)
                {
                    enemy.Hit(m_Damage);
                    TMonoSingleton<GameObjectPoolMgr>.S.Recycle(this.gameObject);
                }
            }
        }
    }
}
