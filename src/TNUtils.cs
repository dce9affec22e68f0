/*
 * Static helpers: linear value mapping, list shuffling with Unity's or a seeded generator, sprite
 * loading from Resources, time strings, animation lookups by index, a canvas-group fade coroutine
 * and small extensions on GameObject, RectTransform and arrays. The fade builds on ScaleTo, and
 * the shuffles on the two random classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The maker's helpers, and the extensions the game calls on Unity types
public static class TNUtils
{
	public enum TimeStringFormat
	{
		MinutesSeconds,
		HoursMinutesSeconds,
	}

	// ========================================================
	// maps v from [o0,o1] to [f0,f1], not clamped
	public static float ScaleTo(float f0, float f1, float o0, float o1, float v)
	{
		// A zero-width source range would divide by zero, so the end value f1 is returned instead.
		if (o0 == o1)
		{
			return f1;
		}
		// ScaleTo(0, 100, 10, 20, 15) gives 50; v outside the range extrapolates, so 25 gives 150.
		return f0 + (f1 - f0) * (v - o0) / (o1 - o0);
	}

	// ========================================================
	// same as ScaleTo, with v clamped to [o0,o1] first
	public static float ScaleToPreLimit(float f0, float f1, float o0, float o1, float v)
	{
		// Min and Max let o0 be greater than o1, a falling range.
		v = Mathf.Clamp(v, Mathf.Min(o0, o1), Mathf.Max(o0, o1));
		return ScaleTo(f0, f1, o0, o1, v);
	}

	// ========================================================
	public static void SwapFloatIfOutOfOrder(ref float a, ref float b)
	{
		if (a > b)
		{
			float t = a;
			a = b;
			b = t;
		}
	}

	// ========================================================
	public static void Shuffle<T>(this List<T> list, int numSwaps)
	{
		// Fewer than two items leaves nothing to swap.
		if (list.Count < 2)
		{
			return;
		}
		for (int i = 0; i < numSwaps; i++)
		{
			// a and b may be equal, and then that swap does nothing.
			int a = TNRandom.RandBetweenInt(0, list.Count - 1);
			int b = TNRandom.RandBetweenInt(0, list.Count - 1);
			T t = list[a];
			list[a] = list[b];
			list[b] = t;
		}
	}

	// ========================================================
	public static void Shuffle<T>(TNSeededRandom rand, List<T> list, int numSwaps)
	{
		if (list.Count < 2)
		{
			return;
		}
		for (int i = 0; i < numSwaps; i++)
		{
			// The same swaps driven by the seeded generator, so one seed gives the same order for
			// the same list.
			int a = rand.RandBetweenInt(0, list.Count - 1);
			int b = rand.RandBetweenInt(0, list.Count - 1);
			T t = list[a];
			list[a] = list[b];
			list[b] = t;
		}
	}

	// ========================================================
	// the sprite an import names, from the game's resources
	public static Sprite FindSprite(string path, string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName))
		{
			return null;
		}
		// Slashes at either end of path are trimmed, so "Sprites/" and "Sprites" load the same
		// sprite.
		return Resources.Load<Sprite>(path.Trim('/') + "/" + spriteName);
	}

	// ========================================================
	public static string FloatToTimeString(float seconds, TimeStringFormat format)
	{
		int total = Mathf.FloorToInt(seconds);
		int hours = total / 3600;
		// 3725.9 seconds floors to 3725: 1 hour, 2 minutes, 5 seconds.
		int mins = (total / 60) % 60;
		int secs = total % 60;

		if (format == TimeStringFormat.HoursMinutesSeconds)
		{
			// Hours are not padded: 3725 gives "1:02:05".
			return hours.ToString() + ":" + mins.ToString("00") + ":" + secs.ToString("00");
		}
		// Minutes are not capped at 60 here: 3725 gives "62:05".
		return (total / 60).ToString() + ":" + secs.ToString("00");
	}

	// ========================================================
	public static AnimationState GetAnimStateByIndex(Animation anim, int index)
	{
		int i = 0;
		// Counts states in the order Animation enumerates them; an index past the end returns
		// null.
		foreach (AnimationState state in anim)
		{
			if (i == index)
			{
				return state;
			}
			i++;
		}
		return null;
	}

	// ========================================================
	public static void AnimationPlayClipByIndex(Animation anim, int index)
	{
		AnimationState state = GetAnimStateByIndex(anim, index);
		if (state != null)
		{
			// An index with no state plays nothing.
			anim.Play(state.name);
		}
	}

	// ========================================================
	public static IEnumerator FadeCanvasGroupCR(CanvasGroup cg, bool fadeIn, float duration)
	{
		// Uses Time.time, so a timeScale of 0 halts the fade.
		float startTime = Time.time;
		float endTime = startTime + duration;
		bool hasCompleted = false;

		while (!hasCompleted)
		{
			float alpha;
			if (fadeIn)
			{
				alpha = ScaleTo(0f, 1f, startTime, endTime, Time.time);
				// Alpha is clamped at the end and the loop stops; a zero duration hits ScaleTo's
				// equal-range case and finishes on the first frame.
				if (alpha >= 1)
				{
					alpha = 1f;
					hasCompleted = true;
				}
			}
			else
			{
				alpha = ScaleTo(1f, 0f, startTime, endTime, Time.time);
				if (alpha <= 0)
				{
					alpha = 0f;
					hasCompleted = true;
				}
			}

			cg.alpha = alpha;

			// One alpha step per frame.
			yield return null;
		}
	}

	// ========================================================
	// SetActive only when the state changes
	public static void SetActiveCached(this GameObject go, bool active)
	{
		if (go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	// ========================================================
	public static void SetHeight(this RectTransform rt, float height)
	{
		// Keeps the width; with stretched anchors sizeDelta is an offset, not the height.
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
	}

	// ========================================================
	public static bool IsNullOrEmpty<T>(this T[] array)
	{
		// As an extension it can be called on a null array, which counts as empty.
		return array == null || array.Length == 0;
	}
}
