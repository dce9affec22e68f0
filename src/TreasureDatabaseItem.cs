using System;
using UnityEngine;

// What a treasure chest can hold
[Serializable]
public class TreasureDatabaseItem
{
	[SerializeField] public string name;
	[SerializeField] public int gems;
	[SerializeField] public int coins;
	[SerializeField] public Sprite sprite;
}
