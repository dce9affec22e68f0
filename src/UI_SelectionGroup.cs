/*
 * Holds one set of choices; Init numbers each item by its list position, which an item's button
 * passes to SetSelection when pressed.
 */
using System.Collections.Generic;

// A list of selectable items, one of them selected.
[System.Serializable]
public class UI_SelectionGroup
{
	public List<UI_Selectable_Base> selectableItems = new List<UI_Selectable_Base>();

	public void Init()
	{
		for (int i = 0; i < selectableItems.Count; i++)
		{
			selectableItems[i].index = i;
		}
	}

	/// <summary>
	/// An index outside the list turns every item's selected look off.
	/// </summary>
	public void SetSelection(int index)
	{
		for (int i = 0; i < selectableItems.Count; i++)
		{
			selectableItems[i].SetSelectedActive(i == index);
		}
	}

	public int NumItems()
	{
		return selectableItems.Count;
	}

	public UI_Selectable_Base GetItem(int index)
	{
		return selectableItems[index];
	}
}
