/*
 * Shows a pulsing badge with the number of pending things for one or several item types, such as
 * unopened chests, unclaimed tasks or collectable mine gems. Calculate sums a count per type, and
 * SetShowNumber hides the badge at zero or shows the number. ShowExternal lets other code set the
 * count directly. Start computes the count, and Update recomputes it every frame when Mine or Task
 * is among the types.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class Pop_UIItemAvailable : MonoBehaviour {

	public enum ItemType {Treasure, Spin, Task, Shop, External, Stickers, Mine, Gallery, Gifts, Creatures, MegaToken, DailyNumber};
	
	[SerializeField]
	bool multipleItems;

	/// <summary>
	/// multipleItems decides which of itemType or itemTypes the inspector shows and GetItemTypes
	/// reads.
	/// </summary>
	[AdvancedInspector.InspectAttribute("AI_UseSingleItem")]
	[SerializeField]
	ItemType itemType;

	[AdvancedInspector.InspectAttribute("AI_UseMultipleItems")]
	[SerializeField]
	ItemType[] itemTypes;

	[SerializeField]
	TextMeshProUGUI textNumber;

	[SerializeField]
	GameObject holderGO;
	[SerializeField]
	GameObject particleGO;
	
	int numToShow;

	bool AI_UseMultipleItems () {
		return multipleItems;
	}
	bool AI_UseSingleItem () {
		return !multipleItems;
	}
	
	
	public bool IsAvailable () {
		Calculate();
		return (numToShow > 0);
	}

	public int GetNumToShow () {
		return numToShow;
	}

	public void ShowExternal (int value) {
		numToShow = value;
		if (numToShow == 0) {
			holderGO.SetActive(false);
			if (particleGO != null) particleGO.SetActive(false);
		} else {
			holderGO.SetActive(true);
			if (particleGO != null) particleGO.SetActive(true);
			textNumber.text = numToShow.ToString();
		}
	}

	
	/// <summary>
	/// Calculate recomputes the whole total, so calling it once per non-External entry gives the
	/// same result as calling it once. A list made only of External entries leaves the badge to
	/// ShowExternal.
	/// </summary>
	void Start () {
		List<ItemType> iTypes = GetItemTypes();
		foreach (ItemType iType in iTypes) {
			if (iType != ItemType.External) {
				Calculate();
			}
		}
	}

	List<ItemType> GetItemTypes () {
		List<ItemType> iTypes = new List<ItemType>();
		if (multipleItems) {
			foreach (ItemType iToAdd in itemTypes) {
				iTypes.Add(iToAdd);
			}
		}
		else {
			iTypes.Add(itemType);
		}
		return iTypes;
	}

	void Calculate () {
		numToShow = 0;
		GameVars_Bingo gameVars = GameVars.bingo;

		List<ItemType> iTypes = GetItemTypes();
		// Spin, Gallery, Gifts and External add nothing here, so Calculate on a mixed list
		// replaces any value set through ShowExternal.
		foreach (ItemType iType in iTypes) {
			if (iType == ItemType.Treasure) {
				if (gameVars.saveState.treasure.numUnopenedChests > 0) {
					numToShow += gameVars.saveState.treasure.numUnopenedChests;
				}
			} else if (iType == ItemType.Spin) {
			} else if (iType == ItemType.Task) {
				int numUnclaimedMissions = GlobalDatabase.GetAsset().taskController.GetNumUnclaimed();
				if (numUnclaimedMissions > 0) {
					numToShow += numUnclaimedMissions;
				}
			} else if (iType == ItemType.Shop) {
				Pop_DatabaseHolder popDatabase = Pop_DatabaseHolder.Inst();
				if (popDatabase != null) {
					if (popDatabase.buyablesDatabase.GetNumUnboughtBuyables() > 0) {
						numToShow += popDatabase.buyablesDatabase.GetNumUnboughtBuyables();
					}
				}

			} else if (iType == ItemType.Stickers) {
				numToShow += gameVars.GetNumStickersToAddValue();
			}  else if (iType == ItemType.Mine) {
				int numToCollect = gameVars.GemMine_GetNumGemsSinceDayStarted();
				// Same available-gem formula as the mine screen, without VIP doubling.
				numToCollect -= gameVars.GemMine_GetNumDailyGemsColleted();
				numToShow += numToCollect;
			}  else if (iType == ItemType.Gallery) {
				
            } else if (iType == ItemType.Gifts) {
			}  else if (iType == ItemType.Creatures) {
				int count = gameVars.saveState.numHorseshoesCollected;
				// Horseshoes count only from four upward: 3 shows nothing, while 4 shows 4.
				if (count < 4) {
					count = 0;
				}
				numToShow += count;
			}  else if (iType == ItemType.MegaToken) {
				numToShow += gameVars.saveState.numMegaTokensCollected;
			}  else if (iType == ItemType.DailyNumber) {
				if (gameVars.IsDailyBingoNumberAvailable()) {
					numToShow += 1;
				}
			}
		}
		SetShowNumber(numToShow);
	}


	void SetShowNumber (int numToShow) {
		if (numToShow == 0) {
			holderGO.SetActive(false);
			if (particleGO != null) particleGO.SetActive(false);
		} else {
			holderGO.SetActive(true);
			if (particleGO != null) particleGO.SetActive(true);
			textNumber.text = numToShow.ToString();
		}
	}
	
	/// <summary>
	/// Displays the gift count without storing it in numToShow.
	/// </summary>
	void GetPendingGiftsCallback (List<FBAPI_Gift> list) {
		SetShowNumber(list.Count);
	}

	void Update () {

		foreach (ItemType iType in GetItemTypes()) {
			if (iType == ItemType.Mine) {
				GameVars_Bingo gameVars = GameVars.bingo;
				Calculate();
			}
			if (iType == ItemType.Task) {
				Calculate();
			}
		}

		if (!holderGO.activeInHierarchy) return;
			float rt = Time.realtimeSinceStartup; 
			// Scale pulses between 0.9 and 1.1 on real time, so it keeps moving even when the
			// game's timeScale is zero.
			float bump = 1f + Mathf.Cos(rt*10f)*0.1f; 
			holderGO.transform.localScale = new Vector3(bump, bump, bump);
	}
}
