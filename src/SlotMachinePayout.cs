/*
 * Describes one payout line of the slot machine as a per-reel fruit pattern with an amount and a
 * reward type. It checks a spin's per-reel fruit results against that pattern, either as a full
 * match or as a count of matching reels.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class SlotMachinePayout
{
	[UnityEngine.SerializeField]
	public bool payPerItem;

	[UnityEngine.SerializeField]
	public List<int> fruitIndices;

	[UnityEngine.SerializeField]
	public int amt;

	[UnityEngine.SerializeField]
	public int type;

	public SlotMachinePayout()
	{
		// Defaults to a three-reel pattern of fruit 0 on every reel.
		this.fruitIndices = new List<int>();
		this.fruitIndices.Add( 0 );
		this.fruitIndices.Add( 0 );
		this.fruitIndices.Add( 0 );
		this.amt = 10;
		this.type = 0;
	}

	/// <summary>
	/// Returns 0 unless payPerItem is set; otherwise counts positions where results equals the
	/// pattern, e.g. pattern 2:2:2 against results 2:5:2 gives 2; results needs at least as many
	/// entries as fruitIndices.
	/// </summary>
	public int NumMatches( List<int> results )
	{
		if( this.payPerItem == false )
		{
			return 0;
		}

		int numMatches = 0;
		for( int i = 0; i < this.fruitIndices.Count; i++ )
		{
			if( results[i] == this.fruitIndices[i] )
			{
				numMatches++;
			}
		}

		return numMatches;
	}

	/// <summary>
	/// Every position must match; an empty pattern matches any results.
	/// </summary>
	public bool DoesMatch( List<int> results )
	{
		bool isMatch = true;

		for( int i = 0; i < this.fruitIndices.Count; i++ )
		{
			if( results[i] != this.fruitIndices[i] )
			{
				isMatch = false;
			}
		}

		return isMatch;
	}

	public override string ToString()
	{
		string res = "";
		res += this.fruitIndices[0] + ":" + this.fruitIndices[1] + ":" + this.fruitIndices[2];

		res += "  ->  " + this.amt;

		return res;
	}
}
