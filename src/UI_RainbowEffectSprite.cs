/*
 * Moves a decorative sprite along a level-select item's line, fading it by alphaCurve and spinning
 * it until its timer runs out and it destroys itself; it stays idle until Init is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RainbowEffectSprite : MonoBehaviour {

	[SerializeField]
	AnimationCurve alphaCurve;
	[SerializeField]
	Image image;
	[SerializeField]
	CanvasGroup canvasGroup;
	[SerializeField]
	float speedA;
	[SerializeField]
	float speedB;
	[SerializeField]
	float angVelA;
	[SerializeField]
	float angVelB;

	Pop_LevelSelect levelSelect;
	Pop_LevelSelectItem lsi;

	float timer;
	float timerMin;
	float timerMax;

	int state;

	float speed;
	float angle;
	float yoffset;
	float angVel;

	public void Awake() {
		state = 0;
		timer = 0f;
	}

	public void Init(Pop_LevelSelectItem _lsi) {
		lsi = _lsi;
		timer = 0f;
		state = 1;
		float yoffset_max = 50f;
		yoffset = TNRandom.RandBetweenFloat (-yoffset_max, yoffset_max);
		// The timer starts at a random point between 0 and 0.5 and ends 0.5 later, so each sprite
		// covers a different stretch of the line.
		timer = timerMin = TNRandom.RandBetweenFloat (0f, .5f);
		timerMax = timerMin + .5f;
		speed = TNRandom.RandBetweenFloat (speedA, speedB);
		angle = TNRandom.RandCircleDegrees ();
		canvasGroup.alpha = 0f;
		angVel = TNRandom.RandBetweenFloat (angVelA, angVelB);
	}

	void Update() {
		if (state != 1) {
			return;
		}
		timer += Time.deltaTime * speed;
		if (timer >= timerMax) {
			timer = timerMax;
			Destroy (gameObject);
		}
		// Maps the timer onto 0..1 for the curve, so min 0.2, max 0.7 and timer 0.45 give 0.5; the
		// line position uses the raw timer.
		float timerLocal = TNUtils.ScaleTo (0f, 1f, timerMin, timerMax, timer);
		float alpha = alphaCurve.Evaluate (timerLocal);
		canvasGroup.alpha = alpha;
		Vector2 pos = lsi.lineRenderer.GetPositionAlongLine (timer, true);
		pos.y += yoffset;
		transform.localPosition = pos;
		angle += angVel * Time.deltaTime;
		transform.localRotation = Quaternion.Euler (0f, 0f, angle);
	}
}
