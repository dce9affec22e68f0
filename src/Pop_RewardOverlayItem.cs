/*
 * Moves a spawned reward sprite in a straight line from where it was created to a target position
 * over a random 1.5 to 2 seconds, then destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class Pop_RewardOverlayItem : MonoBehaviour {

	Vector3 endPos;
	Vector3 startPos;
	float ang;
	float angVel;
	float timer;
	float timerMax;
	int state;

	void Awake () {
		state = 0;
	}
	
	public void InitFromController (Vector3 _endPos) {
		endPos = _endPos;
		startPos = transform.position;

		ang = TNRandom.RandCircleDegrees();
		angVel = TNRandom.RandBetweenFloat(180f, 500f);
		if (TNRandom.RandBool()) {
			angVel = -angVel;
		}
		state = 1;
		timer = 0f;
		timerMax = TNRandom.RandBetweenFloat(1.5f, 2f);
	}

	void Update () {
		if (state != 1) {
			return;
		}
		timer += Time.deltaTime;
		// Clamping to timerMax puts the last frame exactly on endPos before the deferred destroy.
		if (timer >= timerMax) {
			timer = timerMax;
			Destroy(this.gameObject);
		}
		transform.position = Vector3.Lerp(startPos, endPos, timer / timerMax);
	}
}
