/*
 * Row view for a daily task whose fields are filled by other code; it picks its icon by index from
 * imageSprites and shows either a tick or a cross.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Pop_UI_DailyTaskItem : MonoBehaviour {

	[SerializeField] public TextMeshProUGUI taskText;
	[SerializeField] public GameObject tickGO;
	[SerializeField] public GameObject crossGO;
	[SerializeField] public TextMeshProUGUI numGemsText;
	[SerializeField] public Image iconImage;
	[SerializeField] public Image fillBarImage;
	[SerializeField] public Sprite[] imageSprites;
	[SerializeField] public TextMeshProUGUI fillbarText;

	 public void SetImageSprite (int index) {
		 iconImage.sprite = imageSprites[index];
	 }

	 public void SetCompleted (bool completed) {
		 tickGO.SetActive(completed);
		 crossGO.SetActive(!completed);
	 }
}
