/*
 * Falling enemy that moves down the screen and steers away from overlapping enemies above it. It
 * takes BigInteger damage and, on death, drops coins, may respawn, may split into two smaller
 * enemies and returns to the object pool. Trigger callbacks fill a per-enemy neighbour list, and
 * Update prunes that list and averages it into a direction to move away. Pooled instances are
 * reset by InitValue. An enemy that falls below the tower's death line broadcasts
 * DestoryAllEnermy, so every active enemy drops piggy coins and is recycled before spawning
 * restarts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using DG.Tweening;
using TMPro;

namespace SydaTia.Game
{
	public class EnermyBase : MonoBehaviour
	{

		[SerializeField]
		private ParticleSystem m_OnHitPar;
		[SerializeField]
		private ParticleSystem[] m_TrailPar;

		public TextMeshPro m_Txt;
		public SpriteRenderer renderer;

		protected Vector3 m_TargetMovement;

		protected Vector3 currentMovement;

		private float m_ScreenWidth;

		/// <summary>
		/// Enemies this one is moving away from; filled on trigger entry and pruned each Update.
		/// </summary>
		public List<EnermyBase> m_ColliderEnermy = new List<EnermyBase>();
		protected int m_EnermyId;

		protected float m_SpeedMultiplier = 1f;

		protected float m_Speed;

		protected bool m_IsDie;

		public bool m_ForceDirection;

		private float m_Timer;

		protected virtual void OnEnable()
		{
			m_SpeedScale = 1;
			TSingleton<EventSystem>.S.Register(EventID.DestoryAllEnermy, DestoryAllEnermy);
			// This is half the visible width, since orthographicSize is half the camera height; it
			// scales the pull toward the centre.
			m_ScreenWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
		}

		protected virtual void OnDisable()
		{
			TSingleton<EventSystem>.S.UnRegister(EventID.DestoryAllEnermy, DestoryAllEnermy);
		}

		/// <summary>
		/// Every registered enemy answers the broadcast by dropping piggy coins worth its initial
		/// HP where it stands and recycling itself.
		/// </summary>
		private void DestoryAllEnermy(int key, params object[] para)
		{
			TMonoSingleton<SpawnMgr>.S.CreateCoins(transform.position, m_EnermyId + 1, m_InitHp, CoinType.Piggy);
			TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
		}

		protected Vector3 m_ExternalForce = Vector3.zero;

		/// <summary>
		/// Resets all per-life state because instances are reused from the pool. Speed is 7 divided
		/// by the table moveTime, so a moveTime of 3.5 gives 2 units per second before multipliers.
		/// </summary>
		public void InitValue(int enermyId, BigInteger hp, bool needReSpawn)
		{
			// Only the trail whose index equals enermyId is shown.
			for (int i = 0; i < m_TrailPar.Length; i++)
			{
				m_TrailPar[i].gameObject.SetActive(enermyId == i);
			}

			m_NeedReSpawn = needReSpawn;
			m_InitHp = hp;
			m_IsDie = false;
			m_EnermyId = enermyId;

			renderer.sprite = TMonoSingleton<GameplayMgr>.S.ResLoader.LoadSync("xueguai") as Sprite;
			m_InitHitHp = 0;
			m_ColliderEnermy = new List<EnermyBase>();
			m_SpeedMultiplier = 1;
			m_TargetMovement = Vector3.zero;
			currentMovement = Vector3.zero;

			var size = TDEnermyTable.GetData(enermyId).size;
			transform.localScale = new Vector3(size, size, size);
			m_Speed = 7 / TDEnermyTable.GetData(m_EnermyId).moveTime;

			UpdateTxt();
		}

		public List<EnermyBase> ColliderEnermy
		{
			get
			{
				return m_ColliderEnermy;
			}
		}

		/// <summary>
		/// Only neighbours above this enemy are recorded. At equal height only the first side to
		/// see the other records it, so the pair does not push apart from both ends.
		/// </summary>
		private void OnTriggerEnter2D(Collider2D other)
		{
			EnermyBase c = other.GetComponent<EnermyBase>();
			if (c != null)
			{
				if (c.transform.position.y > transform.position.y)
				{
					if (!m_ColliderEnermy.Contains(c))
					{
						m_ColliderEnermy.Add(c);
					}
				}
				else if (c.transform.position.y == transform.position.y)
				{
					if ((!c.m_ColliderEnermy.Contains(this)) && (!m_ColliderEnermy.Contains(c)))
					{
						m_ColliderEnermy.Add(c);
					}
				}
			}
		}

		protected BigInteger m_InitHp = 10;
		protected BigInteger m_InitHitHp = 0;

		private void OnTriggerExit2D(Collider2D other)
		{
			EnermyBase c = other.GetComponent<EnermyBase>();
			if (c != null)
			{
				m_ColliderEnermy.Remove(c);
			}
		}

		protected virtual void Update()
		{
			// While the level is in the Die state enemies freeze and the timer is held at zero.
			if (TSingleton<LevelMgr>.S.LevelState == LevelState.Die)
			{
				m_Timer = 0;
				return;
			}

			if (Time.timeScale <= 0 || Time.deltaTime <= 0)
			{
				return;
			}

			// An enemy pushed above y 20 while still crowded is moved to a fresh spawn position.
			if (transform.position.y > 20 && m_ColliderEnermy.Count > 0)
			{
				transform.position = TMonoSingleton<SpawnMgr>.S.GetRandomSpawnPos();
				m_ColliderEnermy.Clear();
			}

			// With no neighbours the enemy falls straight down at normal speed.
			if (m_ColliderEnermy.Count == 0)
			{
				m_TargetMovement = Vector3.down;
				m_SpeedMultiplier = 1;
			}
			else
			{
				// Drops neighbours that are inactive or more than 2 units away. A neighbour above
				// that is not forced in its direction is handed over: this enemy joins its list so
				// the upper one moves aside instead.
				for (int i = 0; i < m_ColliderEnermy.Count; i++)
				{
					if (!m_ColliderEnermy[i].gameObject.activeSelf)
					{
						m_ColliderEnermy.RemoveAt(i);
					}
					else
					{
						Vector3 target_pos = m_ColliderEnermy[i].transform.position;
						if ((target_pos - transform.position).magnitude > 2)
						{
							m_ColliderEnermy.RemoveAt(i);
						}
						else if (target_pos.y > transform.position.y && !m_ColliderEnermy[i].m_ForceDirection)
						{
							if (!m_ColliderEnermy[i].ColliderEnermy.Contains(this))
							{
								m_ColliderEnermy[i].ColliderEnermy.Add(this);
							}

							m_ColliderEnermy.RemoveAt(i);
						}
					}
				}

				Vector3 sum = Vector3.zero;
				for (int i = 0; i < m_ColliderEnermy.Count; i++)
				{
					sum += m_ColliderEnermy[i].transform.position;
				}

				sum /= m_ColliderEnermy.Count;
				// The enemy moves away from the neighbours' average position, with the vertical
				// part cut to 80% and four times the normal speed.
				var dir = -(sum - transform.position).normalized;
				dir.y *= 0.8f;
				m_TargetMovement = dir;
				m_SpeedMultiplier = 4;
			}

			if (transform.position.y > 7)
			{
				// Above y 7 a sideways pull toward x = 0 is added, in proportion to the offset
				// divided by the half screen width and by 7.
				m_TargetMovement += (-transform.position.x) * Vector3.right / m_ScreenWidth / 7;
			}

			// Push force from repulsion decays toward zero at a rate of 4 per second.
			m_ExternalForce = Vector3.Lerp(m_ExternalForce, Vector3.zero, Time.deltaTime * 4);

			m_TargetMovement = m_TargetMovement.normalized * m_SpeedMultiplier * m_Speed * 1.2f;
			// The lerp factor deltaTime × (10 / (deltaTime × 60)) reduces to 10/60, about 0.17 per
			// frame, whatever the frame time; the external force is then added on top.
			currentMovement = Vector3.Lerp(currentMovement, m_TargetMovement, Time.deltaTime * (10 / (Time.deltaTime * 60))) + m_ExternalForce;

			transform.Translate(currentMovement * Time.deltaTime * m_SpeedScale * m_SpeedScaleCare);

			//边缘限制
			var cPos = transform.position;
			// Keeps x inside the camera width, inset by the enemy's scale on each side.
			cPos.x = Mathf.Clamp(cPos.x, transform.localScale.x - TMonoSingleton<GameCamMgr>.S.ScreenWidth / 2, TMonoSingleton<GameCamMgr>.S.ScreenWidth / 2 - transform.localScale.x);
			transform.position = cPos;

			UpdateDisplay(transform.position.y <  TMonoSingleton<GameCamMgr>.S.ScreenHeight/2 + 1);

			// Crossing the death line clears every enemy and starts a new spawn round.
			if (transform.position.y < TSingleton<TowerMgr>.S.DiePositionY)
			{
				TSingleton<EventSystem>.S.Send(EventID.DestoryAllEnermy);
				TMonoSingleton<SpawnMgr>.S.StartSpawn();
			}
		}

		protected float m_SpeedScale = 1;
		private float m_SpeedScaleCare = 1;

		protected void UpdateDisplay(bool isShowObj)
		{
		}

		private void RepulseOtherEnemies()
		{
			// The circle cast uses a radius equal to the scale. Each enemy it finds gets a 0.15
			// push away from this one. The target point is raised at least 1 unit above this
			// enemy, so every push has an upward part.
			RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, transform.localScale.x, Vector2.up, 0.01f);

			for (int i = 0; i < hits.Length; i++)
			{
				EnermyBase enermy = hits[i].collider.GetComponent<EnermyBase>();
				if (enermy)
				{
					Vector3 pos = enermy.transform.position;
					pos.y = Mathf.Max(transform.position.y + 1, pos.y);
					float angle = Mathf.Atan2(pos.y - transform.position.y, pos.x - transform.position.x);
					enermy.AddForce(new Vector3(Mathf.Cos(angle) * 0.15f,
							Mathf.Sin(angle) * 0.15f,
							0));
				}
			}
		}

		/// <summary>
		/// Spawns two enemies of the next smaller id. Both start half a scale to the left and
		/// slightly above the centre, and the second is moved right by 1 to 1.5 half-sizes so the
		/// two spread apart.
		/// </summary>
		private void GenerateSubEnemies(int sizeId)
		{
			float size = transform.localScale.x / 2;
			for (int i = 0; i < 2; i++)
			{
				int a = i % 2;
				EnermyBase enermyBase = TMonoSingleton<SpawnMgr>.S.SpawnEnemy(sizeId - 1, false);
				enermyBase.transform.position = transform.position + new Vector3(-transform.localScale.x * 0.5f +
														   size * RandomHelper.Range(1f, 1.5f) * a,
														   transform.localScale.x * 0.5f -
														   size * RandomHelper.Range(0.2f, 0.5f), 0);
			}
		}

		private void AddForce(Vector3 force)
		{
			m_ExternalForce += force;
		}

		private bool m_NeedReSpawn;

		/// <summary>
		/// Enemy id 0 dies on any hit and pays coins based on the damage dealt. Other ids add up
		/// damage until it reaches their initial HP, then pay coins worth the full HP and split.
		/// m_IsDie stops later hits on an instance already returned to the pool.
		/// </summary>
		public virtual void Hit(BigInteger damage)
		{
			if (m_IsDie)
			{
				return;
			}

			TMonoSingleton<AudioMgr>.S.PlaySound("hitted");

			if(m_EnermyId == 0)
			{
				TMonoSingleton<EffectControl>.S.PlayEff(transform.position, $"bomb{m_EnermyId}");
				if (m_NeedReSpawn)
				{
					TMonoSingleton<SpawnMgr>.S.SpawnEnemy(m_EnermyId, true);
				}
				TMonoSingleton<SpawnMgr>.S.CreateCoins(transform.position, m_EnermyId + 1, damage, CoinType.Coin);

				RepulseOtherEnemies();

				m_ColliderEnermy = new List<EnermyBase>();
				TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);

				m_IsDie = true;
				return;
			}

			m_InitHitHp += damage;

			if (m_InitHitHp >= m_InitHp)
			{
				TMonoSingleton<EffectControl>.S.PlayEff(transform.position, $"bomb{m_EnermyId}");
				if (m_NeedReSpawn)
				{
					TMonoSingleton<SpawnMgr>.S.SpawnEnemy(m_EnermyId, true);
				}
				TMonoSingleton<SpawnMgr>.S.CreateCoins(transform.position, m_EnermyId + 1, m_InitHp, CoinType.Coin);

				if (m_EnermyId > 0)
				{
					GenerateSubEnemies(m_EnermyId);
				}

				RepulseOtherEnemies();

				m_ColliderEnermy = new List<EnermyBase>();
				TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);

				m_IsDie = true;
			}
			else
			{

				// On a hit that does not kill, any running tween is killed and the scale reset to
				// the table size before the squash plays, so overlapping hits do not stack the
				// distortion.
				float size = Define.ENERMY_SIZE[m_EnermyId];
				transform.DOKill();
				transform.localScale = new Vector3(size, size, size);
				transform.DOScale(new Vector3(size + 0.1f, size - 0.1f, size), 0.1f).OnComplete(() =>
				{
					transform.localScale = new Vector3(size, size, size);
				});

				m_OnHitPar.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
				m_OnHitPar.Play(true);



				UpdateTxt();
			}
		}

		protected void UpdateTxt()
		{
			// Shows the remaining HP (initial minus damage taken) in short form; id 0 shows no
			// text.
			m_Txt.text = m_EnermyId == 0 ? string.Empty : BigIntToShortHelper.BigToShortString(m_InitHp - m_InitHitHp, "\n", BigIntToShortHelper.ShortType.ShortLine);
		}

		long CalReward()
		{
			return 0;
		}

	}

}
