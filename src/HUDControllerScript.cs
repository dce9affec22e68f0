/*
 * Makes the HUD reachable through a static Script set in Awake. HUD_Bingo shows the buttons and
 * owns the more-balls offer, which reads its numbers from the level controller, reports the chosen
 * offer before the ad or purchase starts, and keeps the promised count until SuccessOrFailCallback
 * adds the balls or sets goal state 1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The in-game HUD over the bingo round: its buttons and the more-balls offer at the round's end.
public class HUDControllerScript : MonoBehaviour
{
	/// <summary>
	/// Set by the last HUD to wake; IAP checks it for null before routing a purchase answer here.
	/// </summary>
	public static HUDControllerScript Script;

	[SerializeField]
	public HUD_Bingo hud_bingo;

	void Awake()
	{
		Script = this;
	}

	[System.Serializable]
	public class HUD_Bingo
	{
		[SerializeField]
		GameObject buttonsGO;
		[SerializeField]
		public MoreBallsOffer moreBallsOffer;

		public void InitForLevel()
		{
			ShowButtons(true);
			moreBallsOffer.InitForLevel();
		}

		public void ShowButtons(bool show)
		{
			buttonsGO.SetActive(show);
			// Hiding the buttons hides the offer too; showing them does not reopen it.
			if (!show)
			{
				moreBallsOffer.HideOffer();
			}
		}
	}

	// When the balls run out: more balls for a video (type 0) or a purchase (type 1).
	[System.Serializable]
	public class MoreBallsOffer : ISuccessOrFailHandler
	{
		public const string purchaseId = "extra_balls_1";

		[SerializeField]
		GameObject offerGO;
		[SerializeField]
		TextMeshProUGUI textOffer;
		[SerializeField]
		Button videoButton;
		[SerializeField]
		TextMeshProUGUI textVideo;
		[SerializeField]
		Button purchaseButton;
		[SerializeField]
		TextMeshProUGUI textPurchase;

		/// <summary>
		/// Ball count promised by the last press, paid out only when the callback reports success.
		/// </summary>
		int pendingAmt;

		public void InitForLevel()
		{
			offerGO.SetActive(false);
			// AddButton clears earlier listeners, so repeated InitForLevel calls do not stack
			// handlers.
			UIHelper.AddButton(videoButton, VideoPressed);
			UIHelper.AddButton(purchaseButton, PurchasePressed);
			IAP.Inst().InitializePurchasing();
		}

		public void ShowOfferButton()
		{
			int numNear = 0;
			int numUniques = 0;
			GetLevelController().GetOfferNumbers(ref numNear, ref numUniques);

			bool isMegaBingo = GameVars.bingo.isPlayingMegaBingo;
			textOffer.text = numNear + " bingos are one number away! " + numUniques + " numbers would make them.";
			textVideo.text = "Watch a video for " + GameVars.bingo.GetMoreBallsNumber_Video(isMegaBingo) + " more balls";
			textPurchase.text = "Buy " + GameVars.bingo.GetMoreBallsNumber_Purchase(0, isMegaBingo) + " more balls " + IAP.GetPriceString(purchaseId);

			// Video shows only with a ready reward ad; purchase only in an IAP build with billing
			// connected.
			videoButton.gameObject.SetActive(AdMediator.CanShowRewardAd());
			purchaseButton.gameObject.SetActive(SKUHelper.CanUseIAP() && IAP.purchasingInitialized);
			offerGO.SetActive(true);
		}

		public void HideOffer()
		{
			offerGO.SetActive(false);
		}

		void VideoPressed()
		{
			// Stored before the ad starts, so the callback pays the amount the button offered.
			pendingAmt = GameVars.bingo.GetMoreBallsNumber_Video(GameVars.bingo.isPlayingMegaBingo);
			GetLevelController().AddMoreBallsFromOfferPressed(0, pendingAmt);
			HideOffer();
			AdMediator.ShowRewardAd(this);
		}

		void PurchasePressed()
		{
			pendingAmt = GameVars.bingo.GetMoreBallsNumber_Purchase(0, GameVars.bingo.isPlayingMegaBingo);
			GetLevelController().AddMoreBallsFromOfferPressed(1, pendingAmt);
			HideOffer();
			IAP.Inst().BuyProductID(purchaseId);
		}

		// The ad, or the purchase of purchaseId, has answered: the balls come, or the round ends.
		public void SuccessOrFailCallback(bool success, string info)
		{
			LevelController_Bingo levelController = GetLevelController();
			if (success)
			{
				levelController.AddMoreBallsFromOffer(pendingAmt);
			}
			else
			{
				levelController.SetGoalState(1);
			}
		}

		LevelController_Bingo GetLevelController()
		{
			// Looked up on every call, so it finds whichever level controller is loaded now.
			return Object.FindObjectOfType<LevelController_Bingo>();
		}
	}
}
