/*
 * Pops a sprite in from zero scale along an animation curve over 0.6 seconds after
 * StartFromController is called. State 0 waits at scale zero, state 1 animates, and state 2 holds
 * the final scale.
 */
using UnityEngine;

public class CountdownNumber : MonoBehaviour
{
	[SerializeField] private AnimationCurve scaleCurve;
	[SerializeField] private SpriteRenderer spriteRenderer;
	
	private float timer;
	private float timerMax;

	private int state;

	private void Awake ()
	{
		transform.localScale = Vector3.zero;
		state = 0;
	}

	public void Show(bool show)
	{
		spriteRenderer.enabled = show;
	}

	public void StartFromController ()
	{
		state = 1;
		timer = 0;
		timerMax = 0.6f;
	}

	private void Update ()
	{
		if (state == 1)
		{
			timer += Time.deltaTime;

			// Clamping the timer keeps the value passed to ScaleTo within 0..timerMax on the last
			// frame, and the state then moves to 2 so the scale stops updating.
			if (timer >= timerMax)
			{
				timer = timerMax;
				state = 2;
			}

			float scale = TNUtils.ScaleTo(0, 1, 0, timerMax, timer);
			scale = scaleCurve.Evaluate(scale);

			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
