using System;
using UnityEngine;

// The treasure chests won in rounds and not yet opened, kept in the save
[Serializable]
public class GameVars_Treasure
{
	[SerializeField] public int numUnopenedChests;

	public void InitForGame()
	{
		numUnopenedChests = 0;
	}

	// debug: a chest to open
	public void Test()
	{
		numUnopenedChests++;
	}
}
