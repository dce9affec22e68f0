/*
 * Pulses the object's scale around its starting scale. The same sine offset, driven by real time
 * and unaffected by timeScale, is added to every axis.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ScaleAnimator : MonoBehaviour {
	[SerializeField] float speed;
	[SerializeField] float scaler;
	Vector3 initialScale;
	void Start () {
		initialScale = transform.localScale;
	}
	
	void Update () {
		var a = Mathf.Sin(Time.realtimeSinceStartup * speed) * scaler;
		var newScale = initialScale + new Vector3(a,a,a);

		transform.localScale = newScale;
	}
}
