// Stand-in for DOTween's shortcuts: tweens of the transform, sprite and image values the game animates.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				Vector3 a = target.localScale;
				Vector3 b = new Vector3(endValue, endValue, endValue);
				return f => target.localScale = a + (b - a) * f;
			});
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				float a = target.localScale.x;
				return f => { Vector3 v = target.localScale; v.x = a + (endValue - a) * f; target.localScale = v; };
			});
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				float a = target.localScale.y;
				return f => { Vector3 v = target.localScale; v.y = a + (endValue - a) * f; target.localScale = v; };
			});
		}

		/// <summary>
		/// DOTween's DOMove also takes an optional snapping flag that rounds the values to whole
		/// numbers; this stub has no such argument.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				Vector3 a = target.position;
				return f => target.position = a + (endValue - a) * f;
			});
		}

		/// <summary>
		/// As with DOMove, DOTween's optional snapping argument is absent here.
		/// </summary>
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				float a = target.localPosition.y;
				return f => { Vector3 v = target.localPosition; v.y = a + (endValue - a) * f; target.localPosition = v; };
			});
		}

		// Fast turns each axis the short way to endValue; LocalAxisAdd turns by endValue about the local axes
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Make(target, duration, () =>
			{
				if (mode == RotateMode.LocalAxisAdd)
				{
					Quaternion start = target.localRotation;
					return f => target.localRotation = start * Quaternion.Euler(endValue * f);
				}
				Vector3 a = target.rotation.eulerAngles;
				Vector3 by = new Vector3(ShortAngle(a.x, endValue.x), ShortAngle(a.y, endValue.y), ShortAngle(a.z, endValue.z));
				return f => target.rotation = Quaternion.Euler(a + by * f);
			});
		}

		static float ShortAngle(float from, float to)
		{
			float d = (to - from) % 360;
			if (d > 180) d -= 360;
			if (d < -180) d += 360;
			return d;
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				float a = target.color.a;
				return f => { Color c = target.color; c.a = a + (endValue - a) * f; target.color = c; };
			});
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				Color a = target.color;
				return f => target.color = Lerp(a, endValue, f);
			});
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				float a = target.color.a;
				return f => { Color c = target.color; c.a = a + (endValue - a) * f; target.color = c; };
			});
		}

		static Color Lerp(Color a, Color b, float f)
		{
			return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
		}
	}
}
