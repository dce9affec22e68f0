/*
 * Gives a button that adds the configured amount to the saved bonus daily gems each time it is
 * pressed, and labels it with that signed amount; in final builds it deletes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonDailyGemChange : MonoBehaviour
{
	[SerializeField] Button button;
	[SerializeField] private int amount;
	[SerializeField] TextMeshProUGUI text;

	private void Start()
	{
		if(SKUHelper.IsFinal())
		{
			Destroy(this.gameObject);
			return;
		}

		UIHelper.AddButton(button, ButtonPressed);

		string t = "DailyG\n";

		// The sign is written out for both cases, so an amount of -3 shows as "DailyG\n-3" and 3
		// shows as "DailyG\n+3".
		if (amount >= 0)
		{
			t += "+" + amount.ToString();
		}
		else
		{
			t += "-" + (-amount).ToString();
		}

		text.text = t;
	}

	private void ButtonPressed()
	{
		GameVars.bingo.saveState.bonusDailyGems += amount;
	}
}
