// Stand-in for DOTween (DG.Tweening): tweens advanced by the player loop that end exactly at their
// time, loops (Restart, Yoyo, -1 for ever), eases, sequences, kills by target, and the
// shortcuts that the game calls on transforms, images and sliders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum Ease
	{
		OutQuad,
		Linear,
		OutCubic
	}

	public class Tween
	{
		internal object m_Target;
		internal float m_Duration;
		internal int m_Loops = 1;
		internal LoopType m_LoopType;
		internal Ease m_Ease = Ease.OutQuad;
		internal TweenCallback m_OnComplete;
		internal float m_Elapsed;
		internal bool m_Done;

		internal virtual float Total
		{
			get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; }
		}

		/// <summary>
		/// Sets the tween to how it stands after the given time; true once it has ended.
		/// </summary>
		internal virtual bool Goto(float time)
		{
			bool ended = time >= Total;
			time = Math.Min(time, Total);
			int loop = m_Duration > 0 ? (int)(time / m_Duration) : 0;
			float local = time - loop * m_Duration;
			if (ended)
			{
				loop = m_Loops - 1;
				local = m_Duration;
			}
			float progress = m_Duration > 0 ? local / m_Duration : 1;
			if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
			{
				progress = 1 - progress;
			}
			Apply(Eased(progress));
			return ended;
		}

		internal virtual void Apply(float progress)
		{
		}

		private float Eased(float t)
		{
			switch (m_Ease)
			{
				case Ease.Linear: return t;
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				default: return 1 - (1 - t) * (1 - t);
			}
		}

		internal void Complete()
		{
			m_Done = true;
			m_OnComplete?.Invoke();
		}
	}

	public class Tweener : Tween
	{
		private readonly Action<float> m_Apply;

		internal Tweener(object target, float duration, Action<float> apply)
		{
			m_Target = target;
			m_Duration = duration;
			m_Apply = apply;
		}

		internal override void Apply(float progress)
		{
			m_Apply(progress);
		}
	}

	public class Sequence : Tween
	{
		private readonly List<(float start, Tween tween)> m_Items = new List<(float, Tween)>();
		private float m_LastStart;

		internal override float Total
		{
			get { return m_Items.Count == 0 ? 0 : m_Items.Max(i => i.start + i.tween.Total); }
		}

		public Sequence Append(Tween tween)
		{
			m_LastStart = Total;
			return Insert(m_LastStart, tween);
		}

		public Sequence Join(Tween tween)
		{
			return Insert(m_LastStart, tween);
		}

		private Sequence Insert(float start, Tween tween)
		{
			DOTween.s_Tweens.Remove(tween);
			m_Items.Add((start, tween));
			return this;
		}

		internal override bool Goto(float time)
		{
			foreach (var (start, tween) in m_Items)
			{
				if (time >= start && !tween.m_Done && tween.Goto(time - start))
				{
					tween.Complete();
				}
			}
			return time >= Total;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> s_Tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			var sequence = new Sequence();
			s_Tweens.Add(sequence);
			return sequence;
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			s_Tweens.Add(tween);
			return tween;
		}

		/// <summary>
		/// unscaledDeltaTime is ignored, so every tween runs on scaled time; DOTween itself can
		/// also run a tween on unscaled time.
		/// </summary>
		internal static void Step(float deltaTime, float unscaledDeltaTime)
		{
			foreach (var tween in s_Tweens.ToArray())
			{
				if (tween.m_Done)
				{
					continue;
				}
				tween.m_Elapsed += deltaTime;
				if (tween.Goto(tween.m_Elapsed))
				{
					s_Tweens.Remove(tween);
					tween.Complete();
				}
			}
		}

		internal static int Kill(object target)
		{
			var killed = s_Tweens.Where(t => t.m_Target == target).ToList();
			foreach (var tween in killed)
			{
				tween.m_Done = true;
				s_Tweens.Remove(tween);
			}
			return killed.Count;
		}

		internal static void Clear()
		{
			s_Tweens.Clear();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			tween.m_Loops = loops;
			tween.m_LoopType = loopType;
			return tween;
		}

		public static T SetEase<T>(this T tween, Ease ease) where T : Tween
		{
			tween.m_Ease = ease;
			return tween;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.m_OnComplete = action;
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// A tween from the value that the getter gives when the tween first runs to the end value.
		/// </summary>
		private static Tweener To<T>(object target, Func<T> getter, Action<T> setter, Func<T, float, T> at, float duration) where T : struct
		{
			T? from = null;
			return DOTween.Add(new Tweener(target, duration, t =>
			{
				from = from ?? getter();
				setter(at(from.Value, t));
			}));
		}

		private static Tweener Line(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
		{
			return To(target, getter, setter, (from, t) => from + (end - from) * t, duration);
		}

		/// <summary>
		/// Shakes by the punch vector, fading out, and comes back to the start at the end.
		/// </summary>
		private static Tweener Punch(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato)
		{
			var tweener = To(target, getter, setter, (from, t) => from + punch * ((1 - t) * Mathf.Sin(t * Math.Max(vibrato, 1) * (float)Math.PI)), duration);
			return tweener.SetEase(Ease.Linear);
		}

		public static Tweener DOMove(this Transform target, Vector3 end, float duration)
		{
			return Line(target, () => target.position, v => target.position = v, end, duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 end, float duration)
		{
			return Line(target, () => target.localPosition, v => target.localPosition = v, end, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float end, float duration)
		{
			return To(target, () => target.localPosition, v => target.localPosition = v,
				(from, t) => new Vector3(from.x, from.y + (end - from.y) * t, from.z), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 end, float duration)
		{
			return Line(target, () => target.localScale, v => target.localScale = v, end, duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 end, float duration)
		{
			// This moves each Euler angle in a straight line toward its end value; DOTween's
			// default rotate mode instead takes the shortest route.
			return Line(target, () => target.eulerAngles, v => target.eulerAngles = v, end, duration);
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			// The elasticity argument is ignored here, while DOTween uses it to shape the shake.
			return Punch(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato);
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato);
		}

		public static Tweener DOFillAmount(this Image target, float end, float duration)
		{
			return To(target, () => target.fillAmount, v => target.fillAmount = v, (from, t) => from + (end - from) * t, duration);
		}

		public static Tweener DOValue(this Slider target, float end, float duration)
		{
			return To(target, () => target.value, v => target.value = v, (from, t) => from + (end - from) * t, duration);
		}

		/// <summary>
		/// Stops the target's tweens where they stand, without completing them.
		/// </summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			// The complete argument is ignored, so tweens are always stopped where they stand;
			// DOTween completes them first when complete is true.
			return DOTween.Kill(target);
		}
	}

	/// <summary>
	/// A path animation set up in the editor; there is no path here, so it does not move.
	/// </summary>
	public class DOTweenPath : MonoBehaviour
	{
		public void DORestart()
		{
		}

		public void DOPause()
		{
		}
	}
}
