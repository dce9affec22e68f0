/*
 * Holds one set of powerup database indices and scores it by scarcity; the list constructor fills
 * it with three random picks from the given pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupDraw {

	public List<int> powerupIndices;

	public PowerupDraw() {
		powerupIndices = new List<int> ();
	}

	public PowerupDraw(List<int> possibleList) {
		powerupIndices = new List<int> ();
		// Picks are taken with replacement, so the same index can appear more than once in one
		// draw.
		for (int i = 0; i < 3; ++i) {
			int index = TNRandom.RandBetweenInt (0, possibleList.Count-1);
			powerupIndices.Add (possibleList [index]);
		}
	}

	/// <summary>
	/// Normal adds 1, Unusual 4 and Rare 9, so two Normal and one Rare score 11; any other scarcity
	/// adds nothing.
	/// </summary>
	public int GetScore() {
		int ret = 0;
		foreach (int index in powerupIndices) {
			PowerupDatabaseItem pdi = GlobalDatabase.GetAsset ().powerupDatabase.GetItem (index);
			if (pdi.scarcity == GameVars_Bingo.PowerupScarcity.Normal) {
				ret += 1;
			}
			if (pdi.scarcity == GameVars_Bingo.PowerupScarcity.Unusual) {
				ret += 4;
			}
			if (pdi.scarcity == GameVars_Bingo.PowerupScarcity.Rare) {
				ret += 9;
			}
		}
		return ret;
	}
}
