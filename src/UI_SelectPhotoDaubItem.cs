/*
 * Shows the player's saved dauber texture for one slot index, falling back to a placeholder
 * texture when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SelectPhotoDaubItem : MonoBehaviour {

	[SerializeField]
	Texture2D unknownTexture;

	[SerializeField]
	public Button button;
	[SerializeField]
	public Button editButton;
	[SerializeField]
	public RawImage rawImage;
	[SerializeField]
	public GameObject selectedGO;

	public int index;
	bool hasImage;

	public void InitFromController(int _index) {
		index = _index;
		hasImage = false;
		LoadImage ();
	}

	public bool HasImage() {
		return hasImage;
	}

	public void LoadImage() {
		Texture2D texture = GameVars.GetMyDauberTexture (index);

		// hasImage stays false for the placeholder, which lets callers tell an empty slot from a
		// filled one.
		if (texture == null) {
			rawImage.texture = unknownTexture;
		} else {
			hasImage = true;
			rawImage.texture = texture;
		}
	}
}
