/*
 * Returns its GameObject to the pool after a delay. Each enable, and each delayTime assignment,
 * starts a one-shot Timer callback that recycles the object. Disabling cancels the callback.
 * m_Timer holds the active timer id, or -1 when none is pending.
 */
using Qarth;

using UnityEngine;

namespace SydaTia.Game
{
	public class AutoRecycleGameObject : MonoBehaviour {

		[SerializeField]
		private float m_DelayTime = 1;

		/// <summary>
		/// Values above 0 mean a callback is pending; -1 means there is none.
		/// </summary>
		private int m_Timer = -1;

		public float delayTime
		{
			get
			{
				return m_DelayTime;
			}
			set
			{
				m_DelayTime = value;
				StartTimer ();
			}
		}

		void OnEnable () {
			StartTimer ();
		}

		void StartTimer()
		{
			// Cancelling first keeps a second start from leaving an earlier callback running,
			// which would recycle the object twice.
			if (m_Timer > 0) 
			{
				CancelTimer ();
			}
			m_Timer = TMonoSingleton<Timer>.S.Post2Scale (OnTimerTick, m_DelayTime);
		}

		void OnTimerTick(int tick)
		{
			// The id is cleared before recycling, so the OnDisable that recycling may trigger
			// finds nothing left to cancel.
			CancelTimer ();
			TMonoSingleton<GameObjectPoolMgr>.S.Recycle (gameObject);
		}

		void OnDisable () {
			CancelTimer ();
		}

		void CancelTimer()
		{
            // Returns early while the application is quitting, so no call reaches the Timer
            // singleton during shutdown.
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }
            if (m_Timer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel (m_Timer);
				m_Timer = -1;
			}
		}
	}
}
