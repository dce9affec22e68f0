/*
 * Sends a Facebook app request with a fixed message when its button is pressed. The raw result is
 * appended to an on-screen debug text and also logged.
 */
using Facebook.Unity;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class FacebookAppRequestButton : MonoBehaviour
{
	[SerializeField] private Button button;
	[SerializeField] private GameObject debugGO;
	[SerializeField] private TextMeshProUGUI debugText;

	private void Start()
	{
		UIHelper.AddButton(button, ButtonPressed);
	}

	private void Log (string s)
	{
		debugGO.SetActive(true);
		// Text is appended with no separator, so successive results run together.
		debugText.text += s;
		Debug.Log(s);
	}

	private void ButtonPressed(GameObject go)
	{
		AppRequest();
	}

	private void AppRequest()
	{
		// Only the message, the action type and the callback are given; every other argument is
		// passed as null.
		FB.AppRequest(
		    "App Request Message",
		    OGActionType.SEND,
		    null,
		    null,
			null,
		    null,
		    null,
		    null,
		    AppRequestCB);
	}

	private void AppRequestCB (IAppRequestResult result)
	{
		Log(result.RawResult);
	}
}
