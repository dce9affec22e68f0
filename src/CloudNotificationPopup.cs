/*
 * Shows queued cloud notifications one at a time. While idle (state 0), Update takes the head of
 * the shared queue, grants its coins and gems, fills in the texts and opens the panel (state 1).
 * The accept button saves, hides the panel and returns to state 0, which lets the next queued
 * message show.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class CloudNotificationPopup : MonoBehaviour
{
	[SerializeField] GameObject innerGO;
	[SerializeField] TextMeshProUGUI messageText;
	[SerializeField] TextMeshProUGUI receivedText;
	[SerializeField] Button acceptButton;

	private int state;

	private void Start()
	{
		UIHelper.AddButton(acceptButton, AcceptPressed);

		transform.localPosition = Vector3.zero;
		innerGO.SetActive(false);
		state = 0;
	}

	void AcceptPressed()
	{
		SaveData.LocalSaveAll();

		innerGO.SetActive(false);
		state = 0;
	}

	void Update()
	{
		if (state == 0)
		{
			if (GameVars.cloudMessageQueue.Count > 0)
			{
				CloudNotification cn = GameVars.cloudMessageQueue[0];

				messageText.text = "Congrats!";
				if (cn.message != null && cn.message != string.Empty)
				{
					messageText.text = cn.message;
				}
				int gems = cn.bonus_gems;
				int coins = cn.bonus_coins;
								
				// The entry is removed before the rewards are granted, so each message is paid
				// once. The grant happens on display, while the save waits for accept.
				GameVars.cloudMessageQueue.RemoveAt(0);

				// Picks the wording from which rewards are nonzero; for example, gems 5 and coins
				// 0 gives "5 Gems!".
				if (gems == 0 && coins == 0)
				{
					receivedText.text = string.Empty;
				}
				else if (gems != 0 && coins == 0)
					receivedText.text = gems + " Gems!";
				else if (gems == 0 && coins != 0)
					receivedText.text = coins + " Coins!";
				else
					receivedText.text = gems + " Gems and " + coins + " Coins";

				GameVars.AddCash(coins);
				GameVars.bingo.AddGems(gems);
				
				innerGO.SetActive(true);
				state = 1;
			}
		}
		else if (state == 1)
		{
		}
	}
}
