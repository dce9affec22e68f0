using UnityEngine;
using UnityEngine.UI;

// A screen's Back button: returns to the screen before.
public class UI_Generic_Screen_BackButton : MonoBehaviour
{
	[SerializeField]
	Button button;

	void Start()
	{
		UIHelper.AddButton(button, PopScreenPressed);
	}

	public void PopScreenPressed(GameObject go)
	{
		GlobalUIController.PopScreen(0.3f);
	}
}
