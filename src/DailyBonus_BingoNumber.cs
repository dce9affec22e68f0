/*
 * Shows one bingo number tile in the daily bonus. InitNumberCardFromController loads the ball's
 * number sprite by index and hides the reward and daub images. RevealCR is a coroutine the caller
 * must start. It pulses the tile and swaps the number for the reward sprite chosen through
 * SetRewardImage. AddBackToBoard and RemoveFromBoard only toggle visibility and leave the images
 * as they are.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;


public class DailyBonus_BingoNumber : MonoBehaviour
{
	[AdvancedInspector.Group("Links")]
	[SerializeField] Pop_Buyables buyablesDatabase;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Button button;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image backImage;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image numberImage;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image daubImage;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image rewardImage;

	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject innerGO;

	[SerializeField] public Sprite[] rewardSpritesUI;

	[HideInInspector] public int cardNumberIndex;
		
	public void InitNumberCardFromController (int _index)
	{
		cardNumberIndex = _index;

		// The number index doubles as the key into the global bingo database's ball text sprites.
		numberImage.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.GetBallTextSprite(cardNumberIndex);

		SetDaub();

		rewardImage.enabled = false;
		daubImage.enabled = false;
				
		innerGO.SetActive(true);
	}

	public void AddBackToBoard ()
	{
		Debug.Log("adding back to board");
		innerGO.SetActive(true);
	}

	public void RemoveFromBoard()
	{
		innerGO.SetActive(false);
	}

	/// <summary>
	/// The steps run at scales 2, 3, 2 and 1, each held 0.5 seconds of scaled time, so a reveal
	/// lasts 2 seconds. The image swap happens at the peak, after 1 second.
	/// </summary>
	public IEnumerator RevealCR ()
	{
		innerGO.transform.localScale = new Vector3(2, 2, 1);
		yield return new WaitForSeconds(0.5f);
		innerGO.transform.localScale = new Vector3(3, 3, 1);
		yield return new WaitForSeconds(0.5f);

		rewardImage.enabled = true;
		numberImage.enabled = false;
		daubImage.enabled = false;

		innerGO.transform.localScale = new Vector3(2, 2, 1);
		yield return new WaitForSeconds(0.5f);
		innerGO.transform.localScale = new Vector3(1, 1, 1);
		yield return new WaitForSeconds(0.5f);
		
	}
	
	public void SetRewardImage (int type)
	{
		// type indexes rewardSpritesUI directly, so it must be within that array's bounds.
		rewardImage.sprite = rewardSpritesUI[type];
	}

	private void SetDaub()
	{
	}
}
