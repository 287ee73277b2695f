// Stands in for DOTween (DG.Tweening): tweens and sequences stepped each frame on the engine's simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public enum Ease
	{
		Linear,
		OutQuad,
	}

	public abstract class Tween
	{
		internal object m_pTarget;
		internal float m_fDuration;
		internal int m_iLoops = 1;
		internal LoopType m_eLoopType = LoopType.Restart;
		internal bool m_isActive = true;
		internal bool m_isNested;
		internal float m_fElapsed;

		// Renders the tween at a position within one loop.
		internal abstract void Goto(float position);

		private bool IsBackward(int loop)
		{
			return m_eLoopType == LoopType.Yoyo && loop % 2 == 1;
		}

		private int LoopOf(float elapsed)
		{
			return m_fDuration > 0f ? (int)(elapsed / m_fDuration) : 0;
		}

		// Moves the playhead on; a finished tween is killed, as autoKill does.
		internal void Advance(float deltaTime)
		{
			if (m_pTarget is Object && (Object)m_pTarget == null)
			{
				m_isActive = false;
				return;
			}
			int prevLoop = LoopOf(m_fElapsed);
			m_fElapsed += deltaTime;
			bool isDone = m_fDuration <= 0f || (m_iLoops >= 0 && m_fElapsed >= m_fDuration * m_iLoops);
			int loop = isDone ? Math.Max(m_iLoops - 1, 0) : LoopOf(m_fElapsed);
			for (int i = prevLoop; i < loop && m_isActive; i++)
				Goto(IsBackward(i) ? 0f : m_fDuration);
			float pos = isDone ? m_fDuration : m_fElapsed - loop * m_fDuration;
			if (m_isActive)
				Goto(IsBackward(loop) ? m_fDuration - pos : pos);
			if (isDone)
				m_isActive = false;
		}
	}

	public abstract class Tweener : Tween
	{
		internal Ease m_eEase = Ease.OutQuad;

		internal abstract void Apply(float ratio);

		internal override void Goto(float position)
		{
			float f = m_fDuration > 0f ? position / m_fDuration : 1f;
			Apply(m_eEase == Ease.Linear ? f : f * (2f - f));
		}
	}

	public sealed class Sequence : Tween
	{
		private class Item
		{
			public float m_fStart;
			public Tween m_pTween;
			public TweenCallback m_pCallback;
		}

		private List<Item> m_lItems = new List<Item>();
		private float m_fLastStart;
		// Last position rendered within a loop; below zero before the first.
		private float m_fPosition = -1f;

		internal void Insert(float start, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				tween.m_isNested = true;
				m_fDuration = Math.Max(m_fDuration, start + tween.m_fDuration);
			}
			m_lItems.Add(new Item { m_fStart = start, m_pTween = tween, m_pCallback = callback });
		}

		internal void Append(Tween tween)
		{
			m_fLastStart = m_fDuration;
			Insert(m_fDuration, tween, null);
		}

		internal void Join(Tween tween)
		{
			Insert(m_fLastStart, tween, null);
		}

		internal void AppendInterval(float interval)
		{
			m_fDuration += interval;
		}

		// Renders the tweens the playhead passed over, in its direction; forward it fires the callbacks it passed.
		internal override void Goto(float position)
		{
			float prev = m_fPosition;
			m_fPosition = position;
			bool isForward = position >= prev;
			float lo = Math.Min(prev, position);
			float hi = Math.Max(prev, position);
			int count = m_lItems.Count;
			for (int i = 0; i < count && m_isActive; i++)
			{
				Item item = m_lItems[isForward ? i : count - 1 - i];
				if (item.m_pCallback != null)
				{
					if (isForward && item.m_fStart > prev && item.m_fStart <= position)
						item.m_pCallback();
				}
				else if (item.m_fStart <= hi && item.m_fStart + item.m_pTween.m_fDuration >= lo)
				{
					// A tween on a destroyed object kills its sequence, as safe mode does.
					if (item.m_pTween.m_pTarget is Object && (Object)item.m_pTween.m_pTarget == null)
					{
						m_isActive = false;
						return;
					}
					item.m_pTween.Goto(Mathf.Clamp(position - item.m_fStart, 0f, item.m_pTween.m_fDuration));
				}
			}
		}
	}

	public static class DOTween
	{
		private static List<Tween> m_lTweens = new List<Tween>();
		private static DOTweenComponent m_pComponent;

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		internal static TweenerCore<Vector3, Vector3, VectorOptions> To(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		// The first tween makes the hidden driver object; a new driver starts with no tweens of the old one.
		internal static T Add<T>(T tween) where T : Tween
		{
			if (m_pComponent == null)
			{
				m_lTweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				m_pComponent = go.AddComponent<DOTweenComponent>();
			}
			m_lTweens.Add(tween);
			return tween;
		}

		internal static int Kill(object target, bool complete)
		{
			int count = 0;
			foreach (Tween tween in m_lTweens.ToArray())
			{
				if (tween.m_isActive && !tween.m_isNested && ReferenceEquals(tween.m_pTarget, target))
				{
					tween.Kill(complete);
					count++;
				}
			}
			return count;
		}

		// Tweens made during the step first move on the next one. A tween that throws is killed, as in safe mode, and its error kept with the scripts' errors.
		internal static void Step(float deltaTime)
		{
			foreach (Tween tween in m_lTweens.ToArray())
			{
				if (!tween.m_isActive || tween.m_isNested)
					continue;
				try
				{
					tween.Advance(deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: tween killed after an error: " + e);
					Engine.Errors.Add(e);
					tween.m_isActive = false;
				}
			}
			m_lTweens.RemoveAll(t => !t.m_isActive || t.m_isNested);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Append(t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Join(t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AppendInterval(interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.Insert(s.m_fDuration, null, callback);
			return s;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.m_eEase = ease;
			return t;
		}

		// -1 loops forever; 0 counts as 1.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_iLoops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.m_eLoopType = loopType;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static bool IsPlaying(this Tween t)
		{
			return t.m_isActive;
		}

		// Completing first jumps to the end, firing what lies on the way; an endless tween cannot be completed.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.m_isActive)
				return;
			if (complete && t.m_iLoops >= 0)
				t.Advance(float.MaxValue);
			t.m_isActive = false;
		}

		// Tweens play from the start and nothing pauses them.
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(target, () => target.position, x => target.position = x, endValue, duration);
		}

		// Only y moves; x and z stay as they are at each step.
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(target, () => target.localPosition, x =>
			{
				Vector3 p = target.localPosition;
				p.y = x.y;
				target.localPosition = p;
			}, new Vector3(0f, endValue, 0f), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return DOTween.To(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration);
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// Reads its start value when the playhead first reaches it.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		private DOGetter<T1> m_pGetter;
		private DOSetter<T1> m_pSetter;
		private Func<T1, T1, float, T1> m_pLerp;
		private T1 m_pStart;
		private T1 m_pEnd;
		private bool m_isStarted;

		internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
		{
			m_pTarget = target;
			m_pGetter = getter;
			m_pSetter = setter;
			m_pEnd = endValue;
			m_fDuration = duration;
			m_pLerp = lerp;
		}

		internal override void Apply(float ratio)
		{
			if (!m_isStarted)
			{
				m_pStart = m_pGetter();
				m_isStarted = true;
			}
			m_pSetter(m_pLerp(m_pStart, m_pEnd, ratio));
		}
	}

	// The driver on the hidden [DOTween] object: steps every live tween each frame.
	public class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Step(Time.deltaTime);
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}

	public struct VectorOptions
	{
	}
}
