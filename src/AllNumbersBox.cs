/*
 * Builds a panel that shows every bingo number as a small item, in groups of 15 that share one
 * column tint. InitFromController lays out the items and moves the panel's x to the screen's right
 * edge, or hides the panel during mega bingo. SetItemChecked then marks a number by its zero-based
 * index. Items are created under itemsHolderGO, and old ones are destroyed first, so a rebuild
 * never duplicates them.
 */
using AdvancedInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllNumbersBox : MonoBehaviour
{
	[Inspect]
	private void Editor_DestroyItems()
	{
		foreach (AllNumbersBoxItem allNumbersBoxItem in this.itemsHolderGO.GetComponentsInChildren<AllNumbersBoxItem>())
		{
			// DestroyImmediate removes the items at once rather than at the end of the frame, so a
			// build that follows in the same call starts from an empty holder.
			UnityEngine.Object.DestroyImmediate(allNumbersBoxItem.gameObject);
		}
	}

	[Inspect]
	private void Editor_InitItems()
	{
		this.Editor_DestroyItems();
		this.InitItems();
	}

	public void InitFromController()
	{
		if (GameVars.bingo.isPlayingMegaBingo)
		{
			// In mega bingo the panel is hidden and never built, so the items list stays unset;
			// SetItemChecked returns early in that mode for the same reason.
			base.gameObject.SetActive(false);
			return;
		}
		this.InitItems();
		// Only the x of this world point is used, so the panel keeps its own y and z.
		Vector3 screenRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f));
		Vector3 pos = base.transform.position;
		pos.x = screenRight.x;
		base.transform.position = pos;
	}

	public void SetItemChecked(int itemIndex)
	{
		if (GameVars.bingo.isPlayingMegaBingo)
		{
			return;
		}
		this.items[itemIndex].SetChecked();
	}

	private void InitItems()
	{
		this.Editor_DestroyItems();
		this.items = new List<AllNumbersBoxItem>();
		int numberIndex = 0;
		for (int i = 0; i < this.numGrids; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				int itemsInLine = 8;
				if (j == 1)
				{
					itemsInLine = 7;
				}
				if ((i & 1) == 1)
				{
					itemsInLine = 7;
					if (j == 1)
					{
						itemsInLine = 8;
					}
				}
				for (int k = 0; k < itemsInLine; k++)
				{
					if (numberIndex < this.maxNumbers)
					{
						AllNumbersBoxItem allNumbersBoxItem = UnityEngine.Object.Instantiate<AllNumbersBoxItem>(this.boxItemPrefab);
						allNumbersBoxItem.transform.SetParent(this.itemsHolderGO.transform);
						allNumbersBoxItem.transform.localScale = new Vector3(this.boxItemScale, this.boxItemScale, 1f);
						float x = k * this.itemSpacing.x + i * this.gridSpacing.x;
						// Lines step downward by itemSpacing.y, and each grid moves by gridSpacing
						// on both axes.
						float y = j * -this.itemSpacing.y + i * this.gridSpacing.y;
						allNumbersBoxItem.transform.localPosition = new Vector3(x, y, 0f);
						if ((i & 1) == 0)
						{
							if (j == 1)
							{
								allNumbersBoxItem.transform.localPosition = new Vector3(x + this.secondLineXOffset, y, 0f);
							}
						}
						else if (j == 0)
						{
							allNumbersBoxItem.transform.localPosition = new Vector3(x + this.secondLineXOffset, y, 0f);
						}
						allNumbersBoxItem.InitFromController(numberIndex, numberIndex / 15);
						this.items.Add(allNumbersBoxItem);
						numberIndex++;
					}
				}
			}
		}
	}

	[SerializeField]
	private int maxNumbers;

	[SerializeField]
	private int numGrids;

	[SerializeField]
	private float secondLineXOffset;

	[SerializeField]
	private AllNumbersBoxItem boxItemPrefab;

	[SerializeField]
	private float boxItemScale;

	[SerializeField]
	private Vector2 itemSpacing;

	[SerializeField]
	private Vector2 gridSpacing;

	[SerializeField]
	private GameObject itemsHolderGO;

	private List<AllNumbersBoxItem> items;
}
