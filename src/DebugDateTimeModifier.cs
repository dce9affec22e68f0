/*
 * Lets the keyboard shift the global date-time offsets each frame: D changes days by 1, H changes
 * hours by 1 and M changes minutes by 5. Without left shift, each press subtracts; with left shift
 * held, it adds. Each change is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugDateTimeModifier : MonoBehaviour
{
	private void Update()
	{
		// The shift conditions in each pair are opposites, so one key press fires exactly one
		// branch. For example, pressing M with shift held raises the minute offset by 5.
		if (Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.LeftShift) == false)
		{
			GameVars_Bingo.dateTimeDayOffset--;
			Debug.Log("dateTimeDayOffset " + GameVars_Bingo.dateTimeDayOffset);
		}
		if (Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.LeftShift) == true)
		{
			GameVars_Bingo.dateTimeDayOffset++;
			Debug.Log("dateTimeDayOffset " + GameVars_Bingo.dateTimeDayOffset);
		}

		if (Input.GetKeyDown(KeyCode.H) && Input.GetKey(KeyCode.LeftShift) == false)
		{
			GameVars_Bingo.dateTimeHourOffset--;
			Debug.Log("dateTimeHourOffset " + GameVars_Bingo.dateTimeHourOffset);
		}
		if (Input.GetKeyDown(KeyCode.H) && Input.GetKey(KeyCode.LeftShift) == true)
		{
			GameVars_Bingo.dateTimeHourOffset++;
			Debug.Log("dateTimeHourOffset " + GameVars_Bingo.dateTimeHourOffset);
		}

		if (Input.GetKeyDown(KeyCode.M) && Input.GetKey(KeyCode.LeftShift) == false)
		{
			GameVars_Bingo.dateTimeMinuteOffset -= 5;
			Debug.Log("dateTimeMinuteOffset " + GameVars_Bingo.dateTimeMinuteOffset);
		}
		if (Input.GetKeyDown(KeyCode.M) && Input.GetKey(KeyCode.LeftShift) == true)
		{
			GameVars_Bingo.dateTimeMinuteOffset += 5;
			Debug.Log("dateTimeMinuteOffset " + GameVars_Bingo.dateTimeMinuteOffset);
		}
	}
}
