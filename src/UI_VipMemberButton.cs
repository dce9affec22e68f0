using UnityEngine;

public class UI_VipMemberButton : MonoBehaviour
{
	[SerializeField]
	GameObject innerGO;

	[SerializeField]
	UnityEngine.UI.Button button;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// This is the reverse of the VIP sign: the button shows and is usable only while VIP is
		// not active.
		if (!GameVars.bingo.IsVIPActive()) {
			innerGO.	SetActiveCached(true);
			button.	enabled = true;
		}else{
			innerGO.	SetActiveCached(false);
			button.	enabled = false;
		}
	}
}
