/*
 * A serializable integer pair; ToString prints it as (x, y).
 */
using System;

[Serializable]
public struct IntVector2
{
	public int x;
	public int y;

	public IntVector2(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
