using System;
using UnityEngine;
using UnityEngine.UI;

// The base of an item in a UI_SelectionGroup: its button, and its selected, locked and owned looks (each optional).
public class UI_Selectable_Base : MonoBehaviour
{
	[SerializeField]
	public Button button;
	[SerializeField]
	GameObject selectedGO;
	[SerializeField]
	GameObject lockedGO;
	[SerializeField]
	GameObject ownedGO;

	[HideInInspector]
	public int index;

	// The handler gets this item's GameObject; with a group, pressing also selects this item in it.
	public void AddButton(Action<GameObject> callback, UI_SelectionGroup group = null, bool playSound = true)
	{
		UIHelper.AddButton(button, go =>
		{
			if (group != null)
			{
				group.SetSelection(index);
			}
			callback(gameObject);
		}, playSound);
	}

	public void SetSelectedActive(bool active)
	{
		if (selectedGO)
		{
			selectedGO.SetActive(active);
		}
	}

	public void SetLockedActive(bool active)
	{
		if (lockedGO)
		{
			lockedGO.SetActive(active);
		}
	}

	public void SetOwnedActive(bool active)
	{
		if (ownedGO)
		{
			ownedGO.SetActive(active);
		}
	}
}
