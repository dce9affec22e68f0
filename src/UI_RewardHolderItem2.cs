/*
 * One entry in the numbered reward track; the holder fills rewardNumbertext. SetImageSpriteAndText
 * shows a shop item by the icon and category of the buyables definition looked up with
 * rewardValue. Other rewards show their value and the imageSprites entry at the RewardType's
 * integer value.
 */
using UnityEngine;
using UnityEngine.UI;

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public class UI_RewardHolderItem2 : UI_Selectable_Base {
	[SerializeField] public TextMeshProUGUI rewardValueText;
	[SerializeField] public TextMeshProUGUI rewardNumbertext;
	[SerializeField] public Image rewardIconImage;
	[SerializeField] public Image completedImage;
	[SerializeField] public Image currentImage;
	[SerializeField] public Sprite[] imageSprites;

	public void SetImageSpriteAndText(RewardItem rewardItem) {	
		if (rewardItem.rewardType == RewardType.ShopItem) {
			var buyableDef = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(rewardItem.rewardValue);
			rewardIconImage.sprite = buyableDef.shopSprite;
			rewardValueText.text = buyableDef.category.ToString();
		} else {
			rewardValueText.text = rewardItem.rewardValue.ToString();
			rewardIconImage.sprite = imageSprites[(int)rewardItem.rewardType];
		}
	}
}
