/*
 * Makes this ScrollRect follow another one horizontally while keeping its own vertical position.
 * The link is made in Awake and removed in OnDestroy, so assigning controllingScrollRect later has
 * no effect.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectLinker : MonoBehaviour {

	[SerializeField] ScrollRect controllingScrollRect;
	ScrollRect scrollRect;

	public bool clamp = true;
	
	void Awake() {
		scrollRect = GetComponent<ScrollRect>();
		if (controllingScrollRect != null) {
			controllingScrollRect.onValueChanged.AddListener(MirrorPos);
		}
	}

	void OnDestroy() {
		if (controllingScrollRect != null) {
			controllingScrollRect.onValueChanged.RemoveListener(MirrorPos);
		}
	}

	void MirrorPos(Vector2 scrollPos) {
		// Clamping stops elastic overscroll of the controlling rect, which can push x outside
		// 0..1, from being copied.
		if (clamp) {
			scrollRect.normalizedPosition = new Vector2(Mathf.Clamp01(scrollPos.x), scrollRect.normalizedPosition.y);
		} else {
			scrollRect.normalizedPosition = new Vector2(scrollPos.x, scrollRect.normalizedPosition.y);
		}
	}
}
