/*
 * Serializable named list of grid cells that makes up one bingo line, editable in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using AdvancedInspector;

[Serializable]
public class BingoLineDef
{
	[SerializeField]
	public string name;

	[SerializeField]
	[DisplayAsParent()]
	[Expandable(true)]
	public List<IntVector2> cells;

	/// <summary>
	/// Appends the cell count, e.g. "row1 (5)"; a null list gives just the name.
	/// </summary>
	public override string ToString()
	{
		var r = name;
		if( cells != null)
		{
			r += " (" + cells.Count + ")";
		}
		return r;
	}
}
