/*
 * Audio clips for the bingo caller, with lookups from a called number's index to its letter clip,
 * letter length and number clip, and from a bingo type to its announcement. It also makes random
 * picks from the positive, negative and get-ready sets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CallerSFX
{
	[SerializeField]
	public List<AudioClip> numbers;

	[SerializeField]
	public AudioClip singleBingo;
	[SerializeField]
	public AudioClip doubleBingo;
	[SerializeField]
	public AudioClip tripleBingo;
    [SerializeField]
    public AudioClip superBingo;

    [SerializeField]
	public AudioClip[] positives;
	[SerializeField]
	public AudioClip[] negatives;
    [SerializeField]
	public AudioClip[] getReadys;

	[SerializeField]
	public AudioClip[] bingoLetters;
	[SerializeField]
	public float[] bingoLettersLengths;

	/// <summary>
	/// Each letter covers 15 consecutive indexes, e.g. index 37 gives letter 2, so bingoLetters and
	/// bingoLettersLengths must line up.
	/// </summary>
	public AudioClip GetBingoLetter( int numberIndex )
	{
		var letterIndex = numberIndex / 15;
		return bingoLetters[letterIndex];
	}
	
	public float GetBingoLetterLength( int numberIndex )
	{
		var letterIndex = numberIndex / 15;
		return bingoLettersLengths[letterIndex];
	}

	public AudioClip GetNumberAudio( int numberIndex )
	{
		return numbers[numberIndex];
	}

	/// <summary>
	/// 0, 1 and 2 choose single, double and triple; any other value, negative included, gives
	/// superBingo.
	/// </summary>
	public AudioClip GetBingo( int bingoType)
	{
		if( bingoType == 0 ) return singleBingo;
		if( bingoType == 1 ) return doubleBingo;
		if( bingoType == 2 ) return tripleBingo;

		return superBingo;
	}

	public AudioClip GetRandomPositive()
	{
		// The index is drawn by TNRandom.RandBetweenInt between 0 and Length-1.
		return positives[ TNRandom.RandBetweenInt(0, positives.Length-1) ];
	}

	public AudioClip GetRandomNegative()
	{
		return negatives[ TNRandom.RandBetweenInt(0, negatives.Length-1) ];
	}
	
	public AudioClip GetRandomGetReady()
	{
		return getReadys[ TNRandom.RandBetweenInt(0, getReadys.Length-1) ];
	}	

}
