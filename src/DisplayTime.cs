/*
 * Holds time as float seconds; ToString truncates, so 3725.9 prints as 01:02:05.
 */
using System;

public struct DisplayTime
{
	public void Clear()
	{
		this.time = 0f;
	}

	public override string ToString()
	{
		return new TimeSpan(0, 0, (int)this.time).ToString();
	}

	public float time;
}
