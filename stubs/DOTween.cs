// Stand-in for the DOTween tweening library: tweens advanced by the engine stand-in each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, InBack, OutBack, InOutElastic, OutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast }

	public delegate float DOGetter();
	public delegate void DOSetter(float value);

	public class Tween
	{
		internal object target;
		internal Func<Action<float>> begin;
		Action<float> apply;
		internal float duration, delay, elapsed;
		/// <summary>
		/// Tweens without SetEase run linearly in this stub, unlike DOTween, whose default ease is
		/// OutQuad.
		/// </summary>
		internal Ease ease = Ease.Linear;
		internal int loops = 1;
		internal LoopType loopType;
		internal Action onComplete, onUpdate;
		internal bool killed;

		public void Kill(bool complete = false)
		{
			if (killed) return;
			if (complete) { ensureStarted(); apply(1f); onComplete?.Invoke(); }
			killed = true;
		}
		public YieldInstruction WaitForKill() { return new WaitForKill(this); }

		void ensureStarted()
		{
			if (apply != null) return;
			apply = begin();
		}

		internal void update(float deltaTime)
		{
			if (target is UnityEngine.Object o && !o) { killed = true; return; }
			elapsed += deltaTime;
			if (elapsed < delay) return;
			ensureStarted();
			float time = elapsed - delay;
			int loop = duration <= 0 ? 0 : (int)(time / duration);
			bool finished = loops >= 0 && loop >= loops;
			float t = finished ? 1f : (time - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && (finished ? loops - 1 : loop) % 2 == 1) t = 1f - t;
			apply(evaluate(ease, t));
			onUpdate?.Invoke();
			if (finished) { killed = true; onComplete?.Invoke(); }
		}

		static float evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.InOutElastic:
					if (t <= 0 || t >= 1) return t;
					float e = (float)Math.Sin((20 * t - 11.125) * (2 * Math.PI) / 4.5);
					return t < 0.5f ? -(float)Math.Pow(2, 20 * t - 10) * e / 2 : (float)Math.Pow(2, -20 * t + 10) * e / 2 + 1;
				case Ease.OutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				default: return t;
			}
		}
	}

	public class Tweener : Tween {}

	class WaitForKill : YieldInstruction
	{
		readonly Tween tween;
		public WaitForKill(Tween tween) { this.tween = tween; }
		internal override bool keepWaiting { get { return !tween.killed; } }
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		internal static Tweener create(object target, float duration, Func<Action<float>> begin)
		{
			var tween = new Tweener { target = target, duration = duration, begin = begin };
			tweens.Add(tween);
			return tween;
		}

		public static Tweener To(DOGetter getter, DOSetter setter, float endValue, float duration)
		{
			return create(null, duration, () => { float from = getter(); return t => setter(from + (endValue - from) * t); });
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			var found = tweens.Where(t => t.target == targetOrId && !t.killed).ToList();
			foreach (var tween in found) tween.Kill(complete);
			return found.Count;
		}

		public static int KillAll(bool complete = false)
		{
			var all = tweens.ToList();
			tweens.Clear();
			foreach (var tween in all) tween.Kill(complete);
			return all.Count;
		}

		/// <summary>Advances every tween by one frame; called by the engine stand-in.</summary>
		public static void update(float deltaTime)
		{
			foreach (var tween in tweens.ToList()) if (!tween.killed) tween.update(deltaTime);
			tweens.RemoveAll(t => t.killed);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.ease = ease; return tween; }
		public static T SetDelay<T>(this T tween, float delay) where T : Tween { tween.delay = delay; return tween; }
		public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween { tween.loops = loops; tween.loopType = loopType; return tween; }
		public static T OnComplete<T>(this T tween, Action action) where T : Tween { tween.onComplete = action; return tween; }
		public static T OnUpdate<T>(this T tween, Action action) where T : Tween { tween.onUpdate = action; return tween; }
	}

	public static class ShortcutExtensions
	{
		static float lerp(float a, float b, float t) { return a + (b - a) * t; }
		static Vector2 lerp(Vector2 a, Vector2 b, float t) { return new Vector2(lerp(a.x, b.x, t), lerp(a.y, b.y, t)); }
		static Color lerp(Color a, Color b, float t) { return new Color(lerp(a.r, b.r, t), lerp(a.g, b.g, t), lerp(a.b, b.b, t), lerp(a.a, b.a, t)); }

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			// Every axis starts from localScale.x, so a non-uniform scale turns uniform at the
			// first step. DOTween instead tweens each axis from its own starting value.
			return DOTween.create(target, duration, () => { float from = target.localScale.x; return t => { float s = lerp(from, endValue, t); target.localScale = new Vector3(s, s, s); }; });
		}
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.create(target, duration, () => { Vector3 from = target.localEulerAngles; return t => target.localEulerAngles = from + (endValue - from) * t; });
		}
		/// <summary>
		/// snapping is ignored in this stub and in the X and Y variants below. DOTween rounds the
		/// values to whole numbers when it is true.
		/// </summary>
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.create(target, duration, () => { Vector2 from = target.anchoredPosition; return t => target.anchoredPosition = lerp(from, endValue, t); });
		}
		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.create(target, duration, () => { float from = target.anchoredPosition.x; return t => target.anchoredPosition = new Vector2(lerp(from, endValue, t), target.anchoredPosition.y); });
		}
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.create(target, duration, () => { float from = target.anchoredPosition.y; return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, lerp(from, endValue, t)); });
		}
		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return DOTween.create(target, duration, () => { Color from = target.color; return t => target.color = lerp(from, endValue, t); });
		}
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return DOTween.create(target, duration, () => { Color from = target.color; return t => target.color = new Color(from.r, from.g, from.b, lerp(from.a, endValue, t)); });
		}
		public static Tweener DOText(this Text target, string endValue, float duration)
		{
			return DOTween.create(target, duration, () => t => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * Math.Clamp(t, 0f, 1f))));
		}
	}
}
