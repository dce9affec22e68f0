/*
 * Selectable sticker entry that exposes its value text, amount text and image for other code to
 * fill.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class Pop_StickerItem : UI_Selectable_Base {

	[SerializeField] public TextMeshProUGUI textValue;
	[SerializeField] public TextMeshProUGUI textAmt;
	[SerializeField] public Image stickerImage;

}
