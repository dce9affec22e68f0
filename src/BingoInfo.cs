/*
 * Holds shared bingo-round state: the ball in the hole, the bonus cells and the sticker pot marker
 * that collected stickers fly to. InitFromController clears the current ball, sets the multiplier
 * to -1, zeroes levelCash and hides the chest reveal. ShimmyPot is called when a sticker reaches
 * the marker. The bonus list is searched by ball index.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;
using AdvancedInspector;

public class BingoInfo : MonoBehaviour
{
	[SerializeField, Group("Prefabs")] BingoCardNumber cardNumberPrefab;
	[SerializeField, Group("Prefabs")] BingoBall ballPrefab;
	[SerializeField, Group("Prefabs")] GameObject correctParticleSystemPrefab;
	[SerializeField, Group("Prefabs")] GameObject failParticleSystemPrefab;

	[SerializeField, Group("Links")] GameObject revealedBallHolder;
	[SerializeField, Group("Links")] public GameObject chestRevealGO;
	[SerializeField, Group("Links")] public Transform repositoryMarkerTransform;
	[SerializeField, Group("Links")] public SpriteRenderer repositoryMarkerGlow;

	[SerializeField, Group("BonusSetup")] int bonusGridW;
	[SerializeField, Group("BonusSetup")] int bonusGridH;

	[SerializeField, Group("BonusSetup")] public float bonusSpacingX;
	[SerializeField, Group("BonusSetup")] public float bonusSpacingY;

	[SerializeField, Group("BonusSetup")] public float bonusCardNumberScale;

	[SerializeField, Group("BonusSetup")] public float bonusGridOffsetX;
	[SerializeField, Group("BonusSetup")] public float bonusGridOffsetY;

	int currentBallIndex;

	BingoBall currentBall;

	List<BingoCardNumber> bonusCards = new List<BingoCardNumber> ();

	int multiplier;

	int levelCash;

	public void InitFromController() 
	{
		SetCurrentBall (null);

		multiplier = -1;
		levelCash = 0;

		chestRevealGO.SetActive (false);
	}

	/// <summary>
	/// X pulses to 1.2 and back in 0.15 steps, with the glow tweened toward white alongside. Y
	/// takes 0.225 steps, then tweens the glow toward black over 2.
	/// </summary>
	public void ShimmyPot() 
	{
		Sequence mySequence = DOTween.Sequence();

		Sequence mySequence2 = DOTween.Sequence();

		float mod = 1.2f;
		float amtTime = 0.15f;
		float amtTime2 = 0.075f;

		mySequence.Append(repositoryMarkerTransform.DOScaleX(mod, amtTime));
		mySequence.Append(repositoryMarkerTransform.DOScaleX(1f, amtTime));

		mySequence.Join (repositoryMarkerGlow.DOColor (Color.white, 2));

		mySequence2.Append(repositoryMarkerTransform.DOScaleY(mod, amtTime + amtTime2));
		mySequence2.Append(repositoryMarkerTransform.DOScaleY(1f, amtTime + amtTime2));

		mySequence2.Append (repositoryMarkerGlow.DOColor (Color.black, 2));
	}

	/// <summary>
	/// Linear search over bonusCards by ball index, returning null when none matches.
	/// </summary>
	public BingoCardNumber GetBonusByBallIndex (int ballIndex) 
	{
		foreach(BingoCardNumber card in bonusCards)
		{
			if(card.cardNumberIndex == ballIndex)
			{
				return card;
			}
		}

		return null;
	}

	public int GetBonusMultiplier()
	{
		int mult = 1;

		return mult;
	}

	/// <summary>
	/// Returns true only if every bonus cell is daubed, which includes the case of an empty list.
	/// </summary>
	bool CheckAllComplete () 
	{
		for(int i = 0; i < bonusCards.Count; i++)
		{
			if(bonusCards[i].IsDaubed() == false)
			{
				return false;
			}
		}

		return true;
	}

	public void UpdateFromController (float dt) 
	{
	}

	public void StartGoodParticles()
	{

	}

	public void StartBadParticles()
	{
		
	}

	/// <summary>
	/// A ball is in the hole exactly when a current ball is set; SetCurrentBall(null) empties it.
	/// </summary>
	public bool IsBallInHole () 
	{
		return currentBall != null;
	}

	public BingoBall GetCurrentBall () 
	{
		return currentBall;
	}

	public void SetCurrentBall (BingoBall _currentBall) 
	{
		currentBall = _currentBall;
	}
}
