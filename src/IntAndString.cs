/*
 * A serializable pair of an int and a string, set together on construction.
 */
using System;

[Serializable]
public class IntAndString
{
	public int intValue;
	public string stringValue;

	public IntAndString(int _intValue, string _stringValue)
	{
		intValue = _intValue;
		stringValue = _stringValue;
	}
}
