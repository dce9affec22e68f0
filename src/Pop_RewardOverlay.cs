/*
 * Shows a popup that announces one reward or a sequence of rewards, granting each reward at the
 * moment it is displayed. The single-item InitFromButton shows its reward at once. The list form
 * only stores the items and lets Update pop them one at a time. Closing plays the closing clip,
 * waits two seconds, and then either destroys the overlay or clears isPoppedUp so the next item
 * appears. While the auto player is active, every reward is granted with no display and the
 * overlay is destroyed straight away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class Pop_RewardOverlay : MonoBehaviour {

	
	[SerializeField, AdvancedInspector.Group("Links")] AudioPlayerGroup audioGroup;
	[SerializeField, AdvancedInspector.Group("Links")] Button closeButton;
	[SerializeField, AdvancedInspector.Group("Links")] TextMeshProUGUI textTitle;
	[SerializeField, AdvancedInspector.Group("Links")] TextMeshProUGUI textType;
	[SerializeField, AdvancedInspector.Group("Links")] TextMeshProUGUI textValue;
	[SerializeField, AdvancedInspector.Group("Links")] Image shopItemImage;
	[SerializeField, AdvancedInspector.Group("Links")] GameObject innerGO;
	[SerializeField] public Sprite[] rewardSpritesUI;
	[SerializeField] Animation animations;
	[SerializeField] float timerMax;
	[SerializeField] ParticleSystem particles;

	float timer;
	/// <summary>
	/// state is 1 while a reward is on screen and waiting to be closed. ClosePressed sets it back
	/// to 0, so repeated presses during the closing animation are ignored.
	/// </summary>
	int state;
	bool usingRIList;
	int currentRIIndex;
	bool doShower;
	List<string> multiTitles;
	List<RewardItem> multiItems;

	bool isPoppedUp;
	float genTimer;
	int numGenerated;
	int numToGenerate;

	void Awake () {
		state = 0;
		currentRIIndex = 0;
		usingRIList = false;
		isPoppedUp = false;
		doShower = false;
	}

	void Start () {
	}

	void DoTestStart () {
		List<string> titles = new List<string>();
		titles.Add("1");
		titles.Add("2");
		titles.Add("3");
		titles.Add("4");

		List<RewardItem> items = new List<RewardItem>();
		RewardItem ri;

		ri = new RewardItem();
		ri.rewardType = RewardType.InstantCoins;
		ri.rewardValue = 30;
		items.Add(ri);

		ri = new RewardItem();
		ri.rewardType = RewardType.DailyCherries;
		ri.rewardValue = 3;
		items.Add(ri);

		ri = new RewardItem();
		ri.rewardType = RewardType.InstantCherry;
		ri.rewardValue = 20;
		items.Add(ri);

		ri = new RewardItem();
		ri.rewardType = RewardType.ShopItem;
		ri.rewardValue = 3;
		items.Add(ri);

		InitFromButton(null, titles, items);
	}

	/// <summary>
	/// Runs every frame from Update, and in list mode shows the current item whenever none is up.
	/// Titles are read at the same index as items, so the title list needs at least as many entries
	/// as the item list.
	/// </summary>
	void UpdateMultiRewards () {
		if (!usingRIList) {
			return;
		}

		if (!isPoppedUp) {
			DoPopup(multiItems[currentRIIndex], multiTitles[currentRIIndex]);
		}
	}

	void CloseImmediate () {
		SaveData.LocalSaveAll();
		Destroy(this.gameObject);
	}

	void ClosePressed (GameObject go) {
		if (state != 1) {
			return;
		}
		state = 0;
		if (!usingRIList) {
			StartCoroutine(CloseCR());
		} else {
			StartCoroutine(CloseMultiCR());
		}
	}

	/// <summary>
	/// After the closing clip the index moves on. Past the last item the overlay saves and destroys
	/// itself; otherwise clearing isPoppedUp lets the next Update show the following reward.
	/// </summary>
	IEnumerator CloseMultiCR () {
		SaveData.LocalSaveAll();
		TNUtils.AnimationPlayClipByIndex(animations, 0);
		yield return new WaitForSeconds(2f);
		currentRIIndex++;
			
		if (currentRIIndex >= multiItems.Count) {
			SaveData.LocalSaveAll();
			Destroy(this.gameObject);
		} else {
			isPoppedUp = false;
		}
	}


	IEnumerator CloseCR () {
		SaveData.LocalSaveAll();
		TNUtils.AnimationPlayClipByIndex(animations, 0);
		yield return new WaitForSeconds(2f);
		Destroy(this.gameObject);
	}

	public void InitFromButton (Transform parentTransform, 
		List<string> _titles, List<RewardItem> _items) {
		// Gives this text its own copy of the font material, so the glow set every frame in Update
		// changes only this overlay.
		textValue.fontMaterial = Instantiate(textValue.fontSharedMaterial);
		multiTitles = _titles;
		// In auto-play every item is awarded at once and no popup is ever shown.
		if (AutoPlayerBase.isActive) {
			foreach (RewardItem ri in _items) {
				DoImmediate(ri);
			}
			CloseImmediate();
			return;
		} 
		
		multiItems = _items;
		currentRIIndex = 0;
		usingRIList = true;
		if (parentTransform != null) {
			transform.parent = parentTransform;
		}
		transform.SetAsLastSibling();
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		UIHelper.AddButton(closeButton, ClosePressed, true);
	}
	
	public void InitFromButton (Transform parentTransform, string _title, RewardItem ri) {
		textValue.fontMaterial = Instantiate(textValue.fontSharedMaterial);
		if (AutoPlayerBase.isActive) {
			DoImmediate(ri);
			CloseImmediate();
			return;
		} 
		usingRIList = false;
		if (parentTransform != null) {
			transform.SetParent(parentTransform);
		}
		transform.SetAsLastSibling();
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		UIHelper.AddButton(closeButton, ClosePressed, true);

		DoPopup(ri, _title);
	}

	void DoImmediate (RewardItem ri) {
		ri.AwardValues();
	}

	/// <summary>
	/// Awards the reward as it is displayed, so in list mode each item is granted only when its
	/// turn comes. Shop items use rewardValue as a buyables id and show that item's sprite and
	/// category in place of a number.
	/// </summary>
	void DoPopup (RewardItem ri, string title) {
		textTitle.text = title;
		timer = 0f;
		state = 1;
		numGenerated = 0;
		numToGenerate = ri.rewardValue;
		ri.AwardValues();

		doShower = true;
		shopItemImage.enabled = false;
		textValue.enabled = true;
		textValue.text = ri.rewardValue.ToString();
		textType.text = ri.GetRewardText();
		if (ri.rewardType == RewardType.InstantCoins) {
			audioGroup.Play("Coins");
		}
		if (ri.rewardType == RewardType.InstantCherry) {
			audioGroup.Play("Gems");
		}
		if (ri.rewardType == RewardType.DailyCherries) {
			audioGroup.Play("DailyGems");
		}
		if (ri.rewardType == RewardType.ShopItem) {
			textValue.enabled = false;
			shopItemImage.enabled = true;
			this.doShower = false;
			audioGroup.Play("DailyGems");
			var def = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(ri.rewardValue);
			shopItemImage.sprite = def.shopSprite;
			textType.text = def.category.ToString();
		}
		

		isPoppedUp = true;
		TNUtils.AnimationPlayClipByIndex(animations, 1);

		// Stopping first restarts the burst even if particles from an earlier item are still
		// playing.
		particles.Stop();
		particles.Play();
		
	}
	

	void Update () {
		UpdateMultiRewards();

		// Glow power swings between 0.1 and 0.7 (0.4 plus or minus 0.3), about 0.8 cycles per
		// second.
		float outline = Mathf.Sin(Time.time * 5f) * 0.3f + 0.4f;
		Material mat = textValue.fontMaterial;
		mat.SetFloat(ShaderUtilities.ID_GlowPower, outline);
	}
}
