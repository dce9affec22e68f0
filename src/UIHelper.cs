using System;
using UnityEngine;
using UnityEngine.UI;

// Wires a button to its handler, which gets the button's GameObject or nothing.
// A button has one handler: wiring it again replaces the old one. playSound plays the button click first.
public static class UIHelper
{
	public static void AddButton(Button button, Action<GameObject> callback, bool playSound = true)
	{
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			if (playSound)
			{
				MusicController music = MusicController.Inst();
				if (music != null)
				{
					music.PlayButtonClick();
				}
			}
			callback(button.gameObject);
		});
	}

	public static void AddButton(Button button, Action callback, bool playSound = true)
	{
		AddButton(button, go => callback(), playSound);
	}
}
