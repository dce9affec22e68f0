/*
 * Shows the inner sign only while VIP is active, checked every frame, and lets a button toggle a
 * popup that starts hidden.
 */
using UnityEngine;

public class UI_VIPMemberSign : MonoBehaviour
{

	[SerializeField]
	UnityEngine.UI.Button button;

	[SerializeField]
	GameObject innerGO;

	[SerializeField]
	GameObject popupGO;






	bool openState = false;

	// Use this for initialization
	void Start ()
	{
	
		openState = false;

		// Button and popup are optional; each null check lets the sign work without them.
		if(button != null){
			UIHelper.AddButton (button, ButtonPressed, true);
		}

		if (popupGO != null) {
			popupGO.SetActive (openState);
		}
	
	}

	void ButtonPressed(){
		openState = !openState;

		if (popupGO != null) {
			popupGO.SetActive (openState);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!GameVars.bingo.IsVIPActive()) {
			innerGO.	SetActiveCached(false);
		}else{
			innerGO.	SetActiveCached(true);
		}
	
	}
}
