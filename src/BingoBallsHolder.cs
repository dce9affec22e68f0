/*
 * Runs the bingo caller. InitFromController spawns 75 numbered balls and puts them in the bag in
 * shuffled order. Each UpdateFromController ticks every ball and, while the level controller is
 * InPlay, draws balls on a timer, several per frame in autoplay, or on the N key. NextBall moves
 * the front bag ball to the front of the rack, shifts the older rack balls, renumbers both lists
 * and reports the ball to LevelController_Bingo, which ends the level when its remaining-ball
 * count reaches zero. RemoveInitialBallsFromBag reads the cards' numbers, so it needs the bag and
 * the cards to exist first.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

public class BingoBallsHolder : MonoBehaviour
{
	[SerializeField]
	[Group("Prefabs")]
	BingoBall ballPrefab;
	[SerializeField]
	[Group("Links")]
	public Transform inBagMarker;
	[SerializeField]
	[Group("Links")]
	public Transform inRackMarker;
	[SerializeField]
	[Group("Setup")]
	public float inBagOffset;
	[SerializeField]
	[Group("Setup")]
	public float inBagScale;

	[SerializeField]
	[Group("Setup")]
	public float inRackScale;
	[SerializeField]
	[Group("Setup")]
	public float inRackOffset;

	private int numBonusBalls;

	private int numNumberedBalls = 75;
	/// <summary>
	/// Rack positions 0 to 4 slide along when a ball is drawn, and position 5 slides off.
	/// </summary>
	private int numVisibleInRack = 5;

	public List<BingoBall> ballsInBag;
	public List<BingoBall> ballsInRack;
	public List<BingoBall> balls;
	/// <summary>
	/// Seconds until the next timed draw. InitFromController zeroes it, so the first InPlay frame
	/// draws a ball at once.
	/// </summary>
	public float timer;
	private int numAdded;
	
	public int GetNumBallsActive ()
	{
		return numNumberedBalls;
	}

	public bool AreAllBallsGone()
	{
		return GetNumBallsActive() == 0;
	}

	/// <summary>
	/// Starts from the database TimeForNextBall and shifts it by the saved call speed: -1 adds 2.5,
	/// 0 adds 1.5, 2 subtracts 1.5, 3 subtracts 2.5, and any other index keeps it. For example, a
	/// base of 5 at index 2 gives 3.5. Mega Bingo replaces all of this with a fixed 3.
	/// </summary>
	private float GetTimeForNextBall()
	{
		float t = GlobalDatabase.GetAsset().bingoGlobalDatabase.TimeForNextBall;
		
		if (GameVars.bingo.saveState.currentCallSpeedIndex == -1)
		{
			t += 2.5f;
		}
		
		if (GameVars.bingo.saveState.currentCallSpeedIndex == 0)
		{
			t += 1.5f;
		}
		
		if (GameVars.bingo.saveState.currentCallSpeedIndex == 2)
		{
			t -= 1.5f;
		}
		
		if (GameVars.bingo.saveState.currentCallSpeedIndex == 3)
		{
			t -= 2.5f;
		}
		
		if (GameVars.bingo.isPlayingMegaBingo)
		{
			t = 3f;
		}
	
		return t;
	}

	public void InitFromController ()
	{
		ballsInBag = new List<BingoBall>();
		ballsInRack = new List<BingoBall>();
		InitBalls();
		timer = 0;
	}

	public void AddToBag(BingoBall b)
	{
		ballsInBag.Add(b);
	}

	public void RemoveFromBag(BingoBall b)
	{
		ballsInBag.Remove(b);
	}

	public void AddToRack(BingoBall b)
	{
		// Inserting at index 0 keeps the rack newest first.
		ballsInRack.Insert(0, b);
	}
	
	public void RemoveFromRack(BingoBall b)
	{
		ballsInRack.Remove(b);
	}

	/// <summary>
	/// Runs before the new ball is inserted, so x is each ball's old position. Positions below
	/// numVisibleInRack move along, position numVisibleInRack moves off, and balls further back get
	/// no call.
	/// </summary>
	private void UpdateRackBallsBeforeInsert()
	{
		for (int x = 0; x < ballsInRack.Count; x++)
		{
			BingoBall ball = ballsInRack[x];

			if (x < numVisibleInRack)
			{
				ball.InRack_StartMoveAlong();
			}
			else if (x == numVisibleInRack)
			{
				// last one
				ball.InRack_StartMoveOff();
			}
		}
	}

	public bool IsInRack(int numberIndex)
	{
		foreach (BingoBall b in ballsInRack)
		{
			if (b.ballNumberIndex == numberIndex)
			{
				return true;
			}
		}

		return false;
	}

	public BingoBall FindNumberBall(int ballNumberIndex)
	{
		for (int x = 0; x < balls.Count; x++)
		{
			BingoBall ball = balls[x];
			
			if (ball.type == BingoBall.Type.Number)
			{
				if (ball.ballNumberIndex == ballNumberIndex)
				{
					return ball;
				}
			}
		}

		return null;
	}

	private void SetBagOrderIndices()
	{
		for (int x = 0; x < ballsInBag.Count; x++)
		{
			BingoBall ball = ballsInBag[x];
			ball.SetBagOrder(x);
		}
	}

	private void SetRackOrderIndices()
	{
		for (int x = 0; x < ballsInRack.Count; x++)
		{
			BingoBall ball = ballsInRack[x];
			ball.SetRackOrder(x);
		}
	}

	/// <summary>
	/// Collects distinct cardNumberIndex values over every cell of every card, occupied or not.
	/// </summary>
	private List<int> GetAllNumbersOnCards()
	{
		List<int> nums = new List<int>();

		LevelController_Bingo controller = LevelController_Bingo.Inst();
		foreach (BingoCard c in controller.bingoCards)
		{
			foreach (BingoCardNumber cardNum in c.GetAllNumbers())
			{
				int n = cardNum.cardNumberIndex;
				
				if (!nums.Contains(n))
				{
					nums.Add(n);
				}
			}
		}
		
		return nums;
	}

	/// <summary>
	/// Drops up to n balls in bag order, skipping numbers that appear on a card. VIP adds 5 to the
	/// level's count, capped at 11, so 4 becomes 9 and 8 becomes 11. If fewer balls are eligible,
	/// fewer are removed.
	/// </summary>
	public void RemoveInitialBallsFromBag()
	{
		// don't remove balls that are on the cards
		List<int> numsOnCard = GetAllNumbersOnCards();
		
		LevelInfo li = GameVars.bingo.GetLevelInfo();
		int n = li.NumBagBallsRemoved;

		if (GameVars.bingo.IsVIPActive())
		{
			n += 5;
			
			if (n > 11)
			{
				n = 11;
			}
		}
		
		int n2 = 0;
		int count = ballsInBag.Count;
		List<BingoBall> ballsToRemove = new List<BingoBall>();
		for (int x = 0; x < count; x++)
		{
			if (n2 < n)
			{
				BingoBall ball = ballsInBag[x];
				int ballIndex = ball.ballNumberIndex;
				if (!numsOnCard.Contains(ballIndex))
				{
					ballsToRemove.Add(ball);
					n2++;
				}
			}
		}

		for (int x = 0; x < ballsToRemove.Count; x++)
		{
			ballsInBag.Remove(ballsToRemove[x]);
		}
	}

	/// <summary>
	/// Destroys earlier balls and creates one ball per index in ascending order. It then walks the
	/// shuffled index list, so bag position x holds the ball whose ballNumberIndex equals the x-th
	/// shuffled value.
	/// </summary>
	private void InitBalls ()
	{
		if (balls != null)
		{
			foreach(BingoBall b in balls)
			{
				Destroy(b.gameObject);
			}
		}

		LevelController_Bingo controller = LevelController_Bingo.Inst();
		BingoGlobalDatabase gdb = GlobalDatabase.GetAsset().bingoGlobalDatabase;

		// generate normal balls
		List<int> ballIndexList = new List<int>();
		
		for (int x = 0; x < numNumberedBalls; x++)
		{
			ballIndexList.Add(x);
		}
		TNUtils.Shuffle(ballIndexList, 2000);
		
		balls = new List<BingoBall>();

		for (int x = 0; x < ballIndexList.Count; x++)
		{
			BingoBall b = Instantiate(ballPrefab);
			b.InitFromController(this, x, BingoBall.Type.Number);
			
			balls.Add(b);
		}

		// add balls to the bag
		for (int x = 0; x < ballIndexList.Count; x++)
		{
			BingoBall b = FindNumberBall(ballIndexList[x]);
			b.SetInBag(x);
			AddToBag(b);
		}
	}

	public void UpdateFromController (float dt)
	{
		LevelController_Bingo controller = LevelController_Bingo.Inst();
		
		// update individual balls

		int n = balls.Count;
		for (int x = 0; x < n; x++)
		{
			balls[x].UpdateFromController(dt);
		}

		// Balls keep animating outside InPlay; only drawing stops.
		if (controller.state != LevelController_Bingo.State.InPlay)
		{
			return;
		}

		// if autoplay then do auto play mode
		if (controller.useAutoPlay)
		{
			// Autoplay draws autoPlayNumBallsPerFrame balls each frame, pressing all numbers after
			// each, and never touches the timer.
			for (int x = 0; x < LevelController_Bingo.Inst().autoPlayResults.autoPlayNumBallsPerFrame; x++)
			{
				NextBall();
				controller.Debug_PressAllNumbers();
			}
			return;
		}

		// decrement ball timer
		timer -= Time.deltaTime;
		if (timer <= 0)
		{
			// Adding instead of assigning keeps the overshoot: a timer of -0.02 with a 4 second
			// interval becomes 3.98.
			timer += GetTimeForNextBall();
			NextBall();

			if (GameVars.bingo.isPlayingMegaBingo)
			{
				controller.MegaBingo_PressAllNumbers();
			}
		}

		if (Input.GetKeyDown(KeyCode.N))
		{
			NextBall();
			timer = GetTimeForNextBall();
		}
	}

	/// <summary>
	/// Returns early outside InPlay or with an empty bag. Otherwise it advances powerups, then
	/// takes ballsInBag[0].
	/// </summary>
	private void NextBall()
	{
		LevelController_Bingo controller = LevelController_Bingo.Inst();

		if (controller.state != LevelController_Bingo.State.InPlay)
		{
			return;
		}

		if (ballsInBag.Count == 0)
		{
			return;
		}

		controller.powerupHolder.AdvanceTime();

		int index = -1;
		if (controller.powerupHolder.ShouldReleasePowerup(ref index)) 
		{
			controller.GetPowerupBonus(GameVars.bingo.levelPowerups[index]);
		}

		controller.numBallsRemaining--;
		
		BingoBall ball = ballsInBag[0];
		RemoveFromBag(ball);
		
		SetBagOrderIndices();
		
		// update the rack, the current ball that's there moves along (or off, depending on the config)
		UpdateRackBallsBeforeInsert();
		
		// and stick the ball in the rack at the front
		ball.SetInRack(ballsInRack.Count);

		LevelController_Bingo.Inst().allNumbersBox.SetItemChecked(ball.ballNumberIndex);
		
		AddToRack(ball);
		
		// After the insert, renumbering gives the new ball order 0 and shifts every older ball up
		// by one.
		SetRackOrderIndices();
		
		controller.BallAddedToRack(ball);
		numAdded++;
		
		// The level ends on the controller's count, not on the bag emptying.
		if (controller.numBallsRemaining <= 0)
		{
			controller.SetLevelEndState();
		}
	}
}
