// Stand-in for DOTween: tweens and sequences run on the game loop's time, set the values they animate and call back when they end.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, InCubic, InOutCubic, OutQuart, InOutQuint, InOutBack }

	public enum RotateMode { Fast, LocalAxisAdd }

	public abstract class Tween
	{
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal Object target;
		internal bool started, complete, killed;
		internal float elapsed;
		const float Epsilon = 0.0001f;
		int loopsDone;

		internal abstract void Startup();
		// sets what one loop shows at time 0..duration
		internal abstract void Render(float time);
		// back to the start of a loop
		internal virtual void ToStart() { Render(0); }

		internal virtual bool Alive() { return !killed && (ReferenceEquals(target, null) || target != null); }

		internal void Rewind()
		{
			loopsDone = 0;
			complete = false;
			if (started) ToStart();
		}

		// moves to t seconds after the start, through every loop end it passes; OnComplete once the last one ends
		internal void Goto(float t)
		{
			if (!started) { started = true; Startup(); }
			bool end = duration <= 0 || (loops >= 0 && t >= duration * loops);
			int loop = end ? Math.Max(loops, 1) - 1 : (int)(t / duration);
			while (loopsDone < loop)
			{
				Render(duration);
				loopsDone++;
				ToStart();
			}
			Render(end ? duration : t - loop * duration);
			if (end && !complete)
			{
				complete = true;
				if (onComplete != null) onComplete();
			}
		}

		// a tween of its own, run by the loop; true once it is over
		internal bool Update(float deltaTime)
		{
			if (!Alive()) return true;
			elapsed += deltaTime;
			// a step's worth of float sums falls a hair short of the end: the hair is given
			if (elapsed + Epsilon >= delay) Goto(elapsed - delay + Epsilon);
			return complete;
		}

		public void Kill() { killed = true; }
	}

	public sealed class Tweener : Tween
	{
		readonly Func<Action<float>> setup;
		Action<float> apply;

		// setup reads the start values when the tween starts and gives what sets the value at an eased fraction
		internal Tweener(Object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
		}

		internal override void Startup() { apply = setup(); }
		internal override void Render(float time) { apply(DOTween.Evaluate(ease, duration > 0 ? time / duration : 1)); }
	}

	public sealed class Sequence : Tween
	{
		class Item { public float start; public Tween tween; public TweenCallback callback; }

		readonly List<Item> items = new List<Item>();
		float lastAppend;
		float lastTime = -1;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t)
		{
			lastAppend = duration;
			return Insert(duration, t);
		}

		public Sequence Join(Tween t) { return Insert(lastAppend, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.tweens.Remove(t);
			Item item = new Item { start = atPosition + t.delay, tween = t };
			items.Add(item);
			duration = Math.Max(duration, item.start + t.duration * Math.Max(t.loops, 1));
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add(new Item { start = duration, callback = callback });
			return this;
		}

		internal override void Startup() { }

		// over once every tween in it has died with its target
		internal override bool Alive()
		{
			return base.Alive() && (!items.Exists(i => i.tween != null) || items.Exists(i => i.tween != null && i.tween.Alive()));
		}

		// the tweens set their start values, last first, and the callbacks may fire again
		internal override void ToStart()
		{
			for (int i = items.Count - 1; i >= 0; i--)
				if (items[i].tween != null) items[i].tween.Rewind();
			lastTime = -1;
		}

		internal override void Render(float time)
		{
			for (int i = 0; i < items.Count; i++)
			{
				Item item = items[i];
				if (item.callback != null)
				{
					if (lastTime < item.start && item.start <= time) item.callback();
				}
				else if (time >= item.start && !item.tween.complete && item.tween.Alive())
				{
					item.tween.Goto(time - item.start);
				}
			}
			lastTime = time;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenRunner runner;

		public static Sequence Sequence() { return Add(new DG.Tweening.Sequence()); }

		internal static Tweener Make(Object target, float duration, Func<Action<float>> setup)
		{
			return Add(new Tweener(target, duration, setup));
		}

		// the runner is made on first use, and again once it has been destroyed with everything else
		static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenRunner>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Step(float deltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!tweens.Contains(t)) continue;
				bool over;
				try { over = t.Update(deltaTime); }
				catch (Exception e) { Debug.LogException(e); over = true; }
				if (over) tweens.Remove(t);
			}
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
				case Ease.InCubic: return t * t * t;
				case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
				case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
				case Ease.InOutQuint: return t < 0.5f ? 16 * (float)Math.Pow(t, 5) : 1 - (float)Math.Pow(2 - 2 * t, 5) / 2;
				case Ease.InOutBack:
					const float s = 1.70158f * 1.525f;
					return t < 0.5f
						? (2 * t) * (2 * t) * ((s + 1) * 2 * t - s) / 2
						: ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2;
				default: return t;
			}
		}
	}

	class DOTweenRunner : MonoBehaviour
	{
		void Update() { DOTween.Step(Time.deltaTime); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}
}
