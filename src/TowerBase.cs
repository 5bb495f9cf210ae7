/*
 * Tower on a merge grid cell. It reads its fire interval and damage from the plane table for its
 * level and adds frame time to a timer. Once the interval has passed, halved during speed-up, and
 * an enemy is within 8 units, it aims at the nearest one. It then broadcasts the angle and spawns
 * a bullet whose damage is scaled by the global power rate.
 */
using UnityEngine;
using DG.Tweening;
using Qarth;

namespace SydaTia.Game
{
	public class TowerBase : MonoBehaviour
	{
		private float m_CurrentHitTime = 0;						//计时间隔	
		private GridInfo m_Info;

		private BigInteger m_CurrentDmg = 0;
		private float m_HitInterval = 1;
		private Vector3 m_Rotation = Vector3.zero;
		private EnermyBase m_ClosestEnermy;

		public Vector3 Rotation
		{
			get
			{
				return m_Rotation;
			}
		}

		public void SetInfo(GridInfo info)
		{
			// A null info leaves the tower idle, because Update returns early.
			m_Info = info;
			if(m_Info != null)
			{
				m_HitInterval = TDPlaneTable.GetData(info.level).hitInterval;
				m_CurrentDmg = new BigInteger(TDPlaneTable.GetData(info.level).dmg);
			}
		}

		private void Update()
		{
			if (m_Info == null)
			{
				return;
			}

			m_CurrentHitTime += Time.deltaTime;
			// Speed-up halves the interval; an interval of 1.2 s becomes 0.6 s.
			var speedUp = DataClassHandler<GameData>.data.GetSpeedUpLeftTime() > 0 ? 0.5f : 1;
			// The timer resets only when a target is found, so a tower that has been waiting fires
			// as soon as an enemy comes into range.
			if (m_CurrentHitTime > m_HitInterval * speedUp && SearchClosestEnermy())//根据攻速检查
			{
				m_CurrentHitTime = 0;
				Fire();
			}
		}

		private bool SearchClosestEnermy()
		{
			Collider2D[] enermyArray = Physics2D.OverlapCircleAll(transform.position, 8.0f);

			m_ClosestEnermy = null;
			float shortestDistance = float.MaxValue;

			for (int i = 0; i < enermyArray.Length; i++)
			{
				EnermyBase enermy = enermyArray[i].GetComponent<EnermyBase>();
				if (enermy == null)
				{
					continue;
				}

				// Comparing squared distances gives the same nearest enemy without a square root.
				float sqrDistance = (enermy.transform.position - transform.position).sqrMagnitude;
				if (sqrDistance < shortestDistance)
				{
					shortestDistance = sqrDistance;
					m_ClosestEnermy = enermy;
				}
			}

			return null != m_ClosestEnermy;
		}

		private void Fire()
		{
			if (m_ClosestEnermy != null)
			{
				// The angle is measured from the up axis around z, so the signed value gives the
				// side the enemy is on.
				var zAngle = GameExtensions.AngleSigned(new Vector3(0, 1, 0), m_ClosestEnermy.transform.position - transform.position, new Vector3(0, 0, 1));

				m_Rotation = new Vector3(0, 0, zAngle);

				TSingleton<EventSystem>.S.Send(EventID.UpdatePlaneRotation, m_Info.id, zAngle);

				// Damage is multiplied by the power rate's numerator and then divided by its
				// denominator, keeping the maths in BigInteger.
				var fraction = GameExtensions.decimalToFraction(TSingleton<TowerMgr>.S.PowerRate);
				TMonoSingleton<SpawnMgr>.S.CreateBullect(m_CurrentDmg * int.Parse(fraction[0]) / int.Parse(fraction[1]), transform.position, m_ClosestEnermy, zAngle, m_Info.level);
				TMonoSingleton<AudioMgr>.S.PlaySound("shoot");
			}
		}
	}

}
