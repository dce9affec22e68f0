/*
 * Gives a button that shifts one of the global date-time offsets by a signed amount, labelled with
 * the unit and the amount. Holding left shift multiplies each press by 5, and holding left control
 * multiplies it by 10. In final builds the object destroys itself before its button is wired.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonTimeChange : MonoBehaviour
{
	public enum TimeType { Minutes, Hours, Days, Seconds }
	[SerializeField] Button button;
	[SerializeField] TimeType timeType;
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

		string t = timeType.ToString() + "\n";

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
		int multiplier = 1;
		if (Input.GetKey(KeyCode.LeftShift))
			multiplier = 5;
		// Control is checked after shift, so holding both gives 10. For example, an Hours button
		// with amount -2 pressed with shift lowers dateTimeHourOffset by 10.
		if (Input.GetKey(KeyCode.LeftControl))
			multiplier = 10;

		if (timeType == TimeType.Minutes)
		{
			GameVars_Bingo.dateTimeMinuteOffset += amount * multiplier;
		}
		else if (timeType == TimeType.Hours)
		{
			GameVars_Bingo.dateTimeHourOffset += amount * multiplier;
		}
		else if (timeType == TimeType.Days)
		{
			GameVars_Bingo.dateTimeDayOffset += amount * multiplier;
		}
		else if (timeType == TimeType.Seconds)
		{
			GameVars_Bingo.dateTimeSecondOffset += amount * multiplier;
		}

		Debug.Log("Time Offset  D:" + GameVars_Bingo.dateTimeDayOffset + "  H:" + GameVars_Bingo.dateTimeHourOffset + "  M:" + GameVars_Bingo.dateTimeMinuteOffset + "   S:" + GameVars_Bingo.dateTimeSecondOffset);
	}
}
