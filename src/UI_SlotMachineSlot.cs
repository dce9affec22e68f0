/*
 * Animates one reel. InitFromController builds a symbol strip from per-fruit counts, shuffled with
 * a seed taken from the reel index and laid out three times in a row. StartSpin then moves the
 * reel through a pre-spin delay, a constant-speed spin of random length, and a per-frame
 * deceleration, which ends rounded onto a whole symbol. The controller polls HasStopped before
 * reading the result at the float position pos, and items whose row falls outside cullMin..cullMax
 * are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SlotMachineSlot : MonoBehaviour 
{
	[SerializeField]
	private AudioPlayerGroup audioGroup;

	[SerializeField]
	private UI_SlotMachineItem itemPrefab;

	/// <summary>
	/// Rows are relative to the result row 0; items outside cullMin..cullMax are deactivated every
	/// frame.
	/// </summary>
	[SerializeField]
	public int cullMin = -2;

	[SerializeField]
	public int cullMax = 2;

	[SerializeField]
	private float verticalSpacing;

	[SerializeField]
	public float initialSpinSpeed;

	[SerializeField]
	public float spinTimeA;

	[SerializeField]
	public float spinTimeB;

	[SerializeField]
	public float spinDecelA;

	[SerializeField]
	public float spinDecelB;

	private List<UI_SlotMachineItem> items;
	private enum State
	{
		Waiting,
		PreSpinWaiting,
		Spinning,
		Spinning_Stopping,
		Stopped
	}

	private State state;
	private float pos;
	private float spinSpeed;
	private float spinTime;
	private float spinDecel;
	private float timer;

	/// <summary>
	/// Replaced by the size of the composition list in InitFromController.
	/// </summary>
	private int numItems = 30;

	private AudioPlayer loopAudio;

	/// <summary>
	/// fruitAmounts[k] is how many copies of fruit k the strip holds, e.g. {2,1} gives 0,0,1 before
	/// the shuffle. Seeding with slotIndex+1 keeps each reel's order fixed between runs.
	/// fruitSprites must cover every fruit index.
	/// </summary>
	public void InitFromController( int slotIndex, List<int> fruitAmounts, Sprite[] fruitSprites )
	{
		this.items = new List<UI_SlotMachineItem>();
		
		List<int> fruitsWanted = new List<int>();
		int fruitTypeIndex = 0;
		foreach( int amt in fruitAmounts )
		{
			for( int i = 0; i < amt; i++ )
			{
				fruitsWanted.Add( fruitTypeIndex );
			}
			fruitTypeIndex++;
		}

		TNSeededRandom rand = new TNSeededRandom( slotIndex+1 );

		TNUtils.Shuffle( rand, fruitsWanted, 500 );
		
		// The three identical copies below let the strip scroll past its end and wrap without a
		// gap.
		this.numItems = fruitsWanted.Count;
		for( int i = 0; i < this.numItems; i++ )
		{
			UI_SlotMachineItem newItem = GameObject.Instantiate( this.itemPrefab );
			newItem.transform.parent = this.transform;
			newItem.transform.localScale = Vector3.one;
			newItem.InitFromController( i, fruitsWanted[i], fruitSprites[fruitsWanted[i]] );
			this.items.Add( newItem );
		}

		for( int i = 0; i < this.numItems; i++ )
		{
			UI_SlotMachineItem newItem = GameObject.Instantiate( this.itemPrefab );
			newItem.transform.parent = this.transform;
			newItem.transform.localScale = Vector3.one;
			newItem.InitFromController( i, fruitsWanted[i], fruitSprites[fruitsWanted[i]] );
			this.items.Add( newItem );
		}

		for( int i = 0; i < this.numItems; i++ )
		{
			UI_SlotMachineItem newItem = GameObject.Instantiate( this.itemPrefab );
			newItem.transform.SetParent( this.transform );
			newItem.transform.localScale = Vector3.one;
			newItem.InitFromController( i, fruitsWanted[i], fruitSprites[fruitsWanted[i]] );
			this.items.Add( newItem );
		}
		
		this.pos = 0;
		this.state = State.Waiting;

		this.UpdatePositions();
	}

	public void StartSpin( float preDelay )
	{
		this.state = State.PreSpinWaiting;
		this.timer = preDelay;
		this.spinSpeed = this.initialSpinSpeed;

		this.spinTime = TNRandom.RandBetweenFloat( this.spinTimeA, this.spinTimeB );
		this.spinDecel = TNRandom.RandBetweenFloat( this.spinDecelA, this.spinDecelB );
	}

	/// <summary>
	/// Wraps pos back into 0..numItems by one subtraction, which holds while a frame moves less
	/// than a full strip.
	/// </summary>
	private void UpdatePos()
	{
		int totalItemCount = this.numItems;
		this.pos += ( spinSpeed * Time.deltaTime );
		if( pos >= totalItemCount )
		{
			pos -= totalItemCount;
		}
	}

	private void UpdateVisibility()
	{
		int index = 0;
		foreach( UI_SlotMachineItem item in this.items )
		{
			int p = item.pos;

			if( p < this.cullMin || p > this.cullMax )
			{
				item.gameObject.SetActiveCached( false );
			}
			else
			{
				item.gameObject.SetActiveCached( true );
			}
			index++;
		}
	}

	/// <summary>
	/// Item k is placed at (k − pos − numItems)·spacing, and its row is (int)(−pos) + k − numItems.
	/// Example: numItems 10, pos 3.4 puts item 13 (the second copy of symbol 3) at row 0, at −0.4
	/// spacing.
	/// </summary>
	private void UpdatePositions()
	{
		float vpos = -this.pos * this.verticalSpacing;

		int intPos = (int)(-this.pos);

		vpos -= ( this.numItems ) * this.verticalSpacing;

		foreach( UI_SlotMachineItem item in this.items )
		{
			Vector3 p = new Vector3( 0, vpos, 0 );
			item.transform.localPosition = p;
			item.pos = intPos - ( this.numItems );
			vpos += this.verticalSpacing;
			intPos += 1;
		}
	}

	public bool HasStopped()
	{
		return this.state==State.Stopped;
	}

	/// <summary>
	/// Reads the first copy at (int)pos; it has the same fruit as the copy shown at row 0. After a
	/// stop, pos is already a whole number.
	/// </summary>
	public int GetResultFruitIndex()
	{
		int itemIndex = (int)( this.pos );
		
		return this.items[itemIndex].fruitIndex;
	}

	public int GetResultIndex()
	{
		return (int)( this.pos );
	}

	/// <summary>
	/// Jumps straight to a position between 0 and numItems−1 with no animation; used by the
	/// controller's instant spins.
	/// </summary>
	public void PickRandom()
	{
		this.pos = TNRandom.RandBetweenInt( 0, this.numItems-1 );
	}

	private void Update()
	{
		if( this.state == State.Waiting )
		{
		}
		else if( this.state == State.PreSpinWaiting )
		{
			// The timer first counts the start delay down, then is reset to 0 and counts the spin
			// time up.
			this.timer -= Time.deltaTime;
			if( this.timer <= 0 )
			{
				this.timer = 0;
				this.state = State.Spinning;
				this.audioGroup.Play( "StartSpin" );
				this.loopAudio = this.audioGroup.Play( "Spin" );
			}
		}
		else if( this.state == State.Spinning )
		{
			this.UpdatePos();
			this.UpdatePositions();
			this.timer += Time.deltaTime;
			if( this.timer >= this.spinTime )
			{
				this.state = State.Spinning_Stopping;
			}
		}
		else if( this.state == State.Spinning_Stopping )
		{
			// Deceleration is subtracted once per frame, e.g. speed 100 and decel 20 reach 0 in 5
			// frames.
			this.spinSpeed -= this.spinDecel;
			if( this.spinSpeed <= 0 )
			{
				this.spinSpeed = 0;
				// Snaps onto a whole symbol; a result equal to numItems wraps to 0 so
				// GetResultFruitIndex stays in range.
				this.pos = Mathf.Round( this.pos );
				if( this.pos >= this.numItems )
				{
					this.pos = 0;
				}
				this.state = State.Stopped;
				this.loopAudio.StopLoop();
				this.audioGroup.Play( "StopSpin" );
			}
			// Still runs on the stopping frame so the reel is drawn at its rounded position.
			this.UpdatePos();
			this.UpdatePositions();
		}
		else if( this.state == State.Stopped )
		{
		}

		this.UpdateVisibility();
	}
}
