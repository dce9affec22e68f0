/*
 * Activates the GameObjects of one skin theme and deactivates those of the others, either on Start
 * from the saved theme or from an inspector test button.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public class UI_ThemeHandler : MonoBehaviour
{
	[SerializeField]
	GameObject[] summerThemeGOs;
	[SerializeField]
	GameObject[] winterThemeGOs;
	[SerializeField]
	GameObject[] springThemeGOs;

	[SerializeField][Inspect(1)]
	SkinTheme testTheme;

	[Inspect(0)]
	void Editor_TestTheme(){
		SetTheme(testTheme);
	}

	void Start () {
		SetTheme (GameVars.bingo.currentSkinTheme);
	}

	void SetTheme(SkinTheme _theme){
		List<GameObject[]> allGOs = new List<GameObject[]> ();
		allGOs.Add (summerThemeGOs);
		allGOs.Add (winterThemeGOs);
		allGOs.Add (springThemeGOs);

		for(int i = 0; i < allGOs.Count; i++){
			// List position must equal the SkinTheme value: summer 0, winter 1, spring 2. Any
			// other value deactivates all of them.
			bool isActive = i == (int)_theme;
			foreach (GameObject item in allGOs[i]) {
				item.SetActive (isActive);
			}

		}
	}
}
