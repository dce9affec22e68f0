using AdvancedInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllNumbersBox : MonoBehaviour
{
	[Inspect]
	private void Editor_DestroyItems()
	{
		AllNumbersBoxItem[] componentsInChildren = this.itemsHolderGO.GetComponentsInChildren<AllNumbersBoxItem>();
		foreach (AllNumbersBoxItem allNumbersBoxItem in componentsInChildren)
		{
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
			base.gameObject.SetActive(false);
			return;
		}
		this.InitItems();
		Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3((float)Screen.width, 0f, 0f));
		Vector3 position2 = base.transform.position;
		position2.x = position.x;
		base.transform.position = position2;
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
		int num = 0;
		for (int i = 0; i < this.numGrids; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				int num2 = 8;
				if (j == 1)
				{
					num2 = 7;
				}
				if ((i & 1) == 1)
				{
					num2 = 7;
					if (j == 1)
					{
						num2 = 8;
					}
				}
				for (int k = 0; k < num2; k++)
				{
					if (num < this.maxNumbers)
					{
						AllNumbersBoxItem allNumbersBoxItem = UnityEngine.Object.Instantiate<AllNumbersBoxItem>(this.boxItemPrefab);
						allNumbersBoxItem.transform.SetParent(this.itemsHolderGO.transform);
						allNumbersBoxItem.transform.localScale = new Vector3(this.boxItemScale, this.boxItemScale, 1f);
						float num3 = (float)k * this.itemSpacing.x + (float)i * this.gridSpacing.x;
						float num4 = (float)j * -this.itemSpacing.y + (float)i * this.gridSpacing.y;
						allNumbersBoxItem.transform.localPosition = new Vector3(num3, num4, 0f);
						if ((i & 1) == 0)
						{
							if (j == 1)
							{
								allNumbersBoxItem.transform.localPosition = new Vector3(num3 + this.secondLineXOffset, num4, 0f);
							}
						}
						else if (j == 0)
						{
							allNumbersBoxItem.transform.localPosition = new Vector3(num3 + this.secondLineXOffset, num4, 0f);
						}
						allNumbersBoxItem.InitFromController(num, num / 15);
						this.items.Add(allNumbersBoxItem);
						num++;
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
