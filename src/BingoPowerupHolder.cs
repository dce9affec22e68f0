/*
 * Drives the powerup meter beside the ball caller: each group of seven drawn balls steps through a
 * ring of seven segments and earns the next entry of GameVars.bingo.levelPowerups. Once every
 * powerup's group has been drawn, the panel switches to a remaining-balls counter. AdvanceTime,
 * UpdateFromController and ShouldReleasePowerup each read state and ball counts from
 * LevelController_Bingo and share the same balls-so-far arithmetic. Outside play mode, Update
 * instead lays the segments out on a circle.
 */
using UnityEngine;
using TMPro;
using AdvancedInspector;

[ExecuteInEditMode]
public class BingoPowerupHolder : MonoBehaviour 
{
	[SerializeField]
	private GameObject ballsAreaGO;

	[SerializeField]
	private GameObject powerupsAreaGO;

	[SerializeField]
	private GameObject levelOverAreaGO;

	[SerializeField]
	private TextMeshPro levelOverText;

	[SerializeField]
	private TextMeshPro numBallsRemainingText;

	[SerializeField]
	private PowerupHolderSegment[] segmentSprites;

	[SerializeField]
	private SpriteRenderer powerupSprite;

	public float segsRadius;
	public float angOffset;
	public float scale;
	public float angAddBodge;

	/// <summary>
	/// Balls per powerup and also the segment index range 0–6, so segmentSprites needs at least
	/// this many entries.
	/// </summary>
	private int numPerPowerup = 7;

	/// <summary>
	/// Segment i sits at i*(51+angAddBodge)+angOffset degrees on a circle of segsRadius, but its
	/// rotation is the next step's angle without angOffset; with both set to 0, segment 0 sits at
	/// 0° and is rotated 51°.
	/// </summary>
	[Inspect]
	void AlignSegs()
	{
		float theta = 0;
		float add = 51f;
		for( int i = 0; i < 7; ++i )
		{
			var seg = segmentSprites[i];
			float posX = Mathf.Cos( (Mathf.PI / 180f) * (theta + angOffset) ) * segsRadius;
			float posY = Mathf.Sin( (Mathf. PI/ 180f) * (theta + angOffset)) * segsRadius;
			Vector3 segPos = new Vector3( posX, posY, 0);

			seg.transform.localPosition = segPos;

			theta += ( add + angAddBodge);
			seg.transform.rotation = Quaternion.Euler(0,0,theta);
			seg.transform.localScale = new Vector3(scale,scale,1f);
		}
	}

	/// <summary>
	/// ExecuteInEditMode makes this run in the editor, so layout tweaks show live; during play it
	/// returns at once.
	/// </summary>
	void Update () 
	{
		if( Application.isPlaying == true)
		{
			return;
		}
		AlignSegs();
	}

	public void InitFromController()
	{
		InitSegments();
	}

	public void RestartBalls()
	{
		ballsAreaGO.SetActive(false);
		powerupsAreaGO.SetActive(false);
		levelOverAreaGO.SetActive(false);
	}

	/// <summary>
	/// Countdown hides all three areas; EndOfLevel shows only the level-over area with the timer
	/// truncated, e.g. 4.7 shows "Game Over in 4s".
	/// </summary>
	public void UpdateFromController()
	{
		var levelController = LevelController_Bingo.Inst();

		if( levelController.state == LevelController_Bingo.State.Countdown)
		{
			ballsAreaGO.SetActive(false);
			powerupsAreaGO.SetActive(false);
			levelOverAreaGO.SetActive(false);
		}
		
		if( levelController.state == LevelController_Bingo.State.EndOfLevel )
		{
			ballsAreaGO.SetActive(false);
			powerupsAreaGO.SetActive(false);
			levelOverAreaGO.SetActive(true);

			var intTime = (int) levelController.levelEndTimer;
			levelOverText.text = "Game Over in " + intTime + "s";
			return;
		}

		return;
	}

	/// <summary>
	/// powerupIndex is written even when false is returned. True only on the seventh ball of a
	/// group that has a powerup, e.g. 13 balls so far gives seg 6, index 1, true when at least two
	/// powerups exist.
	/// </summary>
	public bool ShouldReleasePowerup( ref int powerupIndex)
	{
		var levelController = LevelController_Bingo.Inst();

		int numBallsSoFar = levelController.numBallsStartedWith - levelController.numBallsRemaining;
		int seg = numBallsSoFar % numPerPowerup;
		powerupIndex = numBallsSoFar / numPerPowerup;

		if( powerupIndex >= GameVars.bingo.levelPowerups.Count)
		{
			return false;
		}

		if( seg == numPerPowerup -1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only at end of level does a click reach SetGoalState(1).
	/// </summary>
	public void OnMouseDown()
	{
		var levelController = LevelController_Bingo.Inst();
		if( levelController.state == LevelController_Bingo.State.EndOfLevel )
		{
			levelController.SetGoalState( 1 );
		}

	}

	/// <summary>
	/// With 3 powerups the balls counter takes over from 21 balls on and shows remaining minus one;
	/// before that, e.g. at 9 balls, segment 2 of powerup 1 fades and powerup 1's game sprite is
	/// shown.
	/// </summary>
	public void AdvanceTime()
	{
		var levelController = LevelController_Bingo.Inst();

		if( levelController.state == LevelController_Bingo.State.EndOfLevel )
		{
			return;
		}

		int numBallsSoFar = levelController.numBallsStartedWith - levelController.numBallsRemaining;

		int numPowerups = GameVars.bingo.levelPowerups.Count;
		int numRequiredForAll = numPerPowerup * numPowerups;

		if( numBallsSoFar >= numRequiredForAll )
		{
			// NOW SHOW BALLS
			ballsAreaGO.SetActive(true);
			powerupsAreaGO.SetActive(false);
			levelOverAreaGO.SetActive(false);

			int nbr = levelController.numBallsRemaining-1;
			numBallsRemainingText.text = nbr.ToString();

			return;
		}

		ballsAreaGO.SetActive(false);
		powerupsAreaGO.SetActive(true);
		levelOverAreaGO.SetActive(false);
		
		int seg = numBallsSoFar % numPerPowerup;
		int powerupIndex = numBallsSoFar / numPerPowerup;
		// A new group starts, so every segment is reset before the first one fades.
		if( seg == 0)
		{
			InitSegments();
		}
		
		segmentSprites[seg].StartFadeout();
		
		var pud = GlobalDatabase.GetAsset().powerupDatabase.GetItem( GameVars.bingo.levelPowerups[powerupIndex]);
		powerupSprite.sprite = pud.GetGameSprite();
	}

	void InitSegments()
	{
		var i = 0;
		foreach( var seg in segmentSprites)
		{
			seg.InitFromController( i );
			i++;
		}
	}
}
