/*
 * Drives one cell of a bingo card or of the bonus grid: its number sprite, daub mark and extras
 * such as a sticker, puzzle piece, instant bingo, powerup bonus, horseshoe and mega token.
 * InitNumberCardFromController must run first, because it sets the holder card and parent and
 * places the cell using the controller's first card. After that the owner calls
 * UpdateFromController every frame, which runs the sticker fly-off, the powerup slide-in and the
 * daub animation. A mouse press goes through DoPress. If the ball is in the rack, it calls
 * SetDaubed, which clears the extras and reports the cell to LevelController_Bingo.GetNumber.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using AdvancedInspector;

public class BingoCardNumber : MonoBehaviour {
	public enum Type {
		Number,
		Bonus
	}

	/// <summary>
	/// Index 0 is the mark for a cell that held an instant bingo, and index 1 is the ordinary bingo
	/// mark; SetBingoMark picks between them.
	/// </summary>
	[SerializeField, Group("Tables")] Sprite[] bingoSprites;
	[SerializeField, Group("Links")] BoxCollider2D boxCollider;
	[SerializeField, Group("Links")] Pop_Buyables buyablesDatabase;
	[SerializeField, Group("Links")] SpriteRenderer checkSpriteRenderer;
	[SerializeField, Group("Links")] GameObject checkGO;
	[SerializeField, Group("Links")] GameObject checkHolderGO;
	[SerializeField, Group("Links")] GameObject textSpriteGO;
	[SerializeField, Group("Links")] GameObject offLineByOneGO;
	[SerializeField, Group("Links")] GameObject horseShoeGO;
	[SerializeField, Group("Sprite")] SpriteRenderer instantBingo_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer puzzlePiece_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer bingo_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer sticker_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer numberText_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer hintMarker_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer powerupBonus_SPR;
	[SerializeField, Group("Sprite")] SpriteRenderer megaToken_SPR;
	[SerializeField, Group("Settings")] GameObject textSpriteScalerGO;
	[SerializeField, Group("Settings")] AnimationCurve checkAnimCurve;
	[SerializeField, Group("Settings")] AnimationCurve stickerVelCurve;
	[SerializeField, Group("Settings")] AnimationCurve daubMoveVelCurve;

	[SerializeField, Group("Settings")] float checkTimerMax;
	[SerializeField, Group("Settings")] float checkAlphaTimerMax;

	Transform parentTransform;

	BingoCard holderCard;

	[HideInInspector]
	public Type type;

	[HideInInspector]
	public int cardNumberIndex;
	int cardNumber;

	float gridX;
	float gridY;

	bool isDaubed;
	bool isBingoMarked;
	[HideInInspector]
	public bool isOccupied = false;

	public bool hasSticker;
	public bool hasPuzzlePiece;
	public bool puzzlePieceCollected;
	public bool hintIsActive;

	/// <summary>
	/// 0 means idle, 1 means flying to the pot marker, and 2 means done with the sticker object
	/// destroyed.
	/// </summary>
	int stickerState;

	float stickerTimer;

	Vector3 stickerFromPos;
	Vector3 stickerToPos;

	public int stickerIndex;

	Vector3 daubToPos;
	Vector3 daubFromPos;
	float daubMoveTimer;
	float daubMoveTimerMax;

	/// <summary>
	/// Set to 1 by SetDaubed to start the check animation in UpdateFromController, and to 2 when
	/// that animation ends or autoplay skips it.
	/// </summary>
	int daubState;
	float daubTimer;
	float daubAlphaTimer;

	public bool hasInstantBingo;
	public bool hasCollectedInstantBingo;

	public int powerupBonusType;

	/// <summary>
	/// Captured at the end of init and used as the resting scale the press wobble returns to.
	/// </summary>
	float origNumberScale;

	public bool hasHorseshoe;
	public bool hasMegaToken;

	bool fromPowerupPot;

	/// <summary>
	/// Set to 1 while the bonus icon slides in from the powerup holder, and to 2 once it has
	/// arrived or autoplay skipped it.
	/// </summary>
	int powerupBonusState;

	Mover powerupBonusMover = new Mover();

	Vector3 onMouseDownPos;

	public int GetRowIndex () 
	{
		return (int)gridY;
	}

	/// <summary>
	/// Stores the layout and owner, resets every extra to off, and places the cell. The number
	/// shown is index + 1, so index 0 shows 1. An inactive slot gets no number sprite at all.
	/// </summary>
	public void InitNumberCardFromController (BingoCard _card, Transform _holder, int _gridX, int _gridY, int _cardIndex, bool _activeSlot) 
	{
		holderCard = _card;
		isOccupied = _activeSlot;

		parentTransform = _holder;
		cardNumberIndex = _cardIndex;

		cardNumber = cardNumberIndex + 1;

		gridX = _gridX;
		gridY = _gridY;

		transform.parent = parentTransform.transform;

		transform.localScale = Vector3.one;

		// force this to start at 1.5 scale
		float textScale = 1.5f;
		textSpriteGO.transform.localScale = new Vector3(textScale, textScale, 1);

		if (_activeSlot) 
		{
			numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.GetBallTextSprite (cardNumberIndex);
		} else 
		{
			numberText_SPR.enabled = false;
		}

		hintMarker_SPR.enabled = false;
		puzzlePiece_SPR.enabled = false;
		instantBingo_SPR.enabled = false;

		megaToken_SPR.enabled = false;

		hasMegaToken = false;
		offLineByOneGO.SetActive (false);

		SetHasHorseshoe (false);
		SetPowerupBonus (-1);

		daubState = 0;

		hintIsActive = false;

		// With false, this only resets visuals: LevelController_Bingo.GetNumber is called only
		// when daubing.
		SetDaubed(false);
		SetBingoMark(false);

		type = BingoCardNumber.Type.Number;

		InitNoSticker ();

		// Read here, after the forced text scale above, so the wobble animation returns to this
		// value.
		origNumberScale = numberText_SPR.transform.localScale.x;

		hasInstantBingo = false;
		hasCollectedInstantBingo = false;

		hasPuzzlePiece = false;
		puzzlePieceCollected = false;

		// type was set to Number just above, so this always uses the first card's grid layout.
		UpdatePosAndScale ();
	}

	public void SetHasMegaToken (bool active) 
	{
		hasMegaToken = active;
		megaToken_SPR.enabled = active;
	}

	public void SetHasHorseshoe (bool active) 
	{
		hasHorseshoe = active;
		horseShoeGO.SetActive (active);
	}

	public void SetOffLineByOne (bool active) 
	{
		offLineByOneGO.SetActive (active);
	}

	public void SetHintActive (bool active) 
	{
		hintIsActive = active;
		// hintIsActive is stored even when hints are hidden, so the state is kept if the setting
		// changes.
		if(GameVars.bingo.showHints)
		{
			hintMarker_SPR.enabled = active;
		}
	}

	public void AddPuzzlePiece() 
	{
		puzzlePiece_SPR.enabled = true;
		hasPuzzlePiece = true;
	}

	void CollectPuzzlePiece () 
	{
		puzzlePiece_SPR.enabled = false;
		puzzlePieceCollected = true;
	}

	void InitNoSticker () 
	{
		stickerState = 0;

		hasSticker = false;
		sticker_SPR.enabled = false;
	}

	/// <summary>
	/// Picks a random sticker from the current sticker group and keeps its index in stickerIndex.
	/// </summary>
	public void InitSticker() 
	{
		stickerState = 0;

		hasSticker = true;
		sticker_SPR.enabled = true;

		int r = TNRandom.RandBetweenInt(0, 8);
		stickerIndex = r;

		sticker_SPR.sprite = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), r).GetGameSprite();
	}

	/// <summary>
	/// Sorting order 1000 draws the sticker over the card while it flies; z is flattened to 0 on
	/// both ends.
	/// </summary>
	void StartStickerCollected () 
	{
		if(!hasSticker)
		{
			return;
		}

		stickerState = 1;

		stickerTimer = 0;

		sticker_SPR.sortingOrder = 1000;

		stickerToPos = LevelController_Bingo.Inst ().bingoInfo.repositoryMarkerTransform.position;
		stickerFromPos = sticker_SPR.transform.position;

		stickerToPos.z = 0;
		stickerFromPos.z = 0;
	}

	/// <summary>
	/// Under autoplay the sticker never moves and stays in state 1.
	/// </summary>
	void UpdateSticker (float dt) 
	{
		if (LevelController_Bingo.Inst ().useAutoPlay) 
		{
			return;
		}

		// Over one second the sticker gains alpha at 5 per second and spins 720 degrees per
		// second. It moves along stickerVelCurve from its cell to the pot marker, and the pot
		// shimmies on arrival.
		if (stickerState == 1) 
		{
			Color col = sticker_SPR.color;

			col.a = col.a + 5 * dt;

			sticker_SPR.color = col;

			sticker_SPR.gameObject.transform.Rotate (0f, 0f, 360 * dt * 2);

			stickerTimer += dt;

			if (stickerTimer >= 1) {
				stickerTimer = 1;
				stickerState = 2;

				// Unity defers Destroy to the end of the frame, so the position write below still
				// lands this frame.
				Destroy (sticker_SPR.gameObject);

				LevelController_Bingo.Inst ().bingoInfo.ShimmyPot ();
			}

			float t = stickerTimer;

			t = stickerVelCurve.Evaluate (t);

			Vector3 p = Vector3.Lerp (stickerFromPos, stickerToPos, t);

			p.z = 0;

			sticker_SPR.gameObject.transform.position = p;
		}
	}

	/// <summary>
	/// Marking hides the check, the number and the hint. Unmarking only hides the bingo sprite and
	/// restores nothing.
	/// </summary>
	public void SetBingoMark(bool _marked) 
	{
		isBingoMarked = _marked;

		bingo_SPR.enabled = _marked;

		if(isBingoMarked == true)
		{
			if(hasInstantBingo == true)
			{
				bingo_SPR.sprite = bingoSprites[0];
			}
			else
			{
				bingo_SPR.sprite = bingoSprites[1];
			}
		
			checkSpriteRenderer.enabled = false;
			numberText_SPR.enabled = false;

			SetHintActive(false);
		}
	}

	public bool GetBingoMark()
	{
		return isBingoMarked;
	}

	public bool IsDaubed() 
	{
		return isDaubed;
	}

	/// <summary>
	/// fromPowerupPot is kept for the daub animation, which then flies the check in from the
	/// powerup holder.
	/// </summary>
	public void SetDaubed(bool _isDaubed, bool _fromPowerupPot = false, bool isFreeNumber = false) 
	{
		fromPowerupPot = _fromPowerupPot;

		isDaubed = _isDaubed;

		checkGO.SetActive (isDaubed);

		if (type == Type.Bonus) 
		{
			checkSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballBonusSprite;

			float scale = 1f;

			checkSpriteRenderer.gameObject.transform.localScale = new Vector3 (scale, scale, scale);
		} 
		else 
		{
			Sprite mySprite = buyablesDatabase.GetSelectedDaub().gameSprite;

			// If the custom dauber sprite is missing, the selected buyable daub is used and the
			// saved preference is switched off.
			if(GameVars.bingo.saveState.usingMyDauber == true)
			{
				mySprite = LevelController_Bingo.Inst().GetMyDauberSprite();

				if(mySprite  == null)
				{
					Debug.Log("error, no MyDauber sprite");

					mySprite = buyablesDatabase.GetSelectedDaub().gameSprite;
					GameVars.bingo.saveState.usingMyDauber = false;
				}
			}

			checkSpriteRenderer.sprite = mySprite;

			// Fades the number to 25% alpha so it shows faintly under the check.
			if(isDaubed == true)
			{
				Color col = numberText_SPR.color;

				col.a = 0.25f;

				numberText_SPR.color = col;
			}
		}

		// The check starts fully transparent and daubState 1 hands the animation to
		// UpdateFromController. The sticker, hint, off-by-one marker, horseshoe object, mega token
		// and bonus icon are all cleared. hasHorseshoe and hasMegaToken keep their values.
		if (isDaubed) 
		{
			Color col = checkSpriteRenderer.color;
			col.a = 0;
			checkSpriteRenderer.color = col;

			daubState = 1;
			daubTimer = 0;
			daubAlphaTimer = 0;

			daubMoveTimer = 0;
			daubMoveTimerMax = 0.5f;

			StartStickerCollected ();

			SetHintActive (false);

			SetOffLineByOne (false);

			horseShoeGO.SetActive (false);
			megaToken_SPR.enabled = false;

			// An instant bingo cell gets the instant bingo mark and notifies its holder card when
			// it is daubed.
			if (hasInstantBingo) 
			{
				SetBingoMark (true);

				hasCollectedInstantBingo = true;

				if (holderCard != null) 
				{
					holderCard.GetInstantBingo ();
				}
			}

			powerupBonus_SPR.enabled = false;

			// do puzzle stuff

			CollectPuzzlePiece ();
	
			// Reporting comes last, after all local state for the daub is set.
			LevelController_Bingo.Inst ().GetNumber (this, isFreeNumber);
		}
	}

	public void SetInstantBingo () 
	{
		instantBingo_SPR.enabled = true;
		hasInstantBingo = true;
	}

	/// <summary>
	/// -1 means no bonus. Any other value shows the powerup's board sprite and starts it sliding
	/// from the powerup holder to the icon's own position, with 0.25 passed to the mover.
	/// </summary>
	public void SetPowerupBonus(int _bonusType) 
	{
		powerupBonusType = _bonusType;

		if (powerupBonusType == -1) 
		{
			powerupBonus_SPR.enabled = false;
		} 
		else 
		{
			powerupBonus_SPR.enabled = true;
			powerupBonus_SPR.sprite = GlobalDatabase.GetAsset().powerupDatabase.GetItem(powerupBonusType).GetGameBoardSprite();

			powerupBonusMover.Init (LevelController_Bingo.Inst ().powerupHolder.transform.position, powerupBonus_SPR.transform.position, 0.25f);

			// Snaps the icon to the mover's start point right away, so it does not flash at its
			// final spot for a frame.
			powerupBonus_SPR.transform.position = powerupBonusMover.GetPos ();

			powerupBonusState = 1;
		}
	}

	void UpdatePowerupBonus (float dt) 
	{
		if (powerupBonusState == 1) 
		{
			if (LevelController_Bingo.Inst ().useAutoPlay) 
			{
				powerupBonusState = 2;

				return;
			}

			powerupBonusMover.UpdateFromController (dt);

			powerupBonus_SPR.transform.position = powerupBonusMover.GetPos ();

			if (powerupBonusMover.HasFinished () == true) 
			{
				powerupBonusState = 2;
			}
		}
	}

	/// <summary>
	/// Wobble for pressing a number whose ball is not in the rack. X scales to 1.35× in 0.15 and
	/// back, while Y takes 0.225 each way, so the axes drift out of step. With origNumberScale 1.5,
	/// the peak is 2.025.
	/// </summary>
	void StartClickedNoBallAnim () 
	{
		Sequence mySequence = DOTween.Sequence();

		Sequence mySequence2 = DOTween.Sequence();

		float mod = 1.35f;
		float amtTime = 0.15f;
		float amtTime2 = 0.075f;

		mySequence.Append(numberText_SPR.transform.DOScaleX(origNumberScale * mod, amtTime));
		mySequence.Append(numberText_SPR.transform.DOScaleX(origNumberScale, amtTime));

		mySequence2.Append(numberText_SPR.transform.DOScaleY(origNumberScale * mod, amtTime + amtTime2));
		mySequence2.Append(numberText_SPR.transform.DOScaleY(origNumberScale, amtTime + amtTime2));
	}

	/// <summary>
	/// Sticker and powerup updates run every frame. The daub animation runs only in state 1, and
	/// under autoplay it jumps straight to state 2 with no particles.
	/// </summary>
	public void UpdateFromController (float dt) 
	{
		UpdateSticker (dt);
		UpdatePowerupBonus (dt);
			
		if (daubState == 1) 
		{
			if (LevelController_Bingo.Inst ().useAutoPlay) 
			{
				daubState = 2;

				return;
			}

			daubTimer += dt;

			// Clamps at checkTimerMax, switches to state 2 and spawns the key particle effect once
			// at the cell, with z set to 0.
			if (daubTimer >= checkTimerMax) 
			{
				daubTimer = checkTimerMax;

				daubState = 2;

				GameObject particleSystemGO = Instantiate (LevelController_Bingo.Inst().keyParticleSystem);

				particleSystemGO.transform.localScale = new Vector3 (1, 1, 1);

				Vector3 newPos = this.transform.position;

				newPos.z = 0f;

				particleSystemGO.transform.position = newPos;
			}

			// daubTimer goes through TNUtils.ScaleTo with ranges 0..1 and 0..checkTimerMax, and
			// checkAnimCurve shapes the result into the check holder's scale.
			float normalizedT = TNUtils.ScaleTo (0, 1, 0, checkTimerMax, daubTimer);

			float timerScale = checkAnimCurve.Evaluate (normalizedT);

			checkHolderGO.transform.localScale = new Vector3 (timerScale, timerScale, 1);

			daubMoveTimer += dt;

			// The check moves over a fixed 0.5. Both ends are re-read every frame, so a moving
			// card is followed. Unless the daub came from the powerup pot, both ends are the cell
			// itself and the check does not move.
			if (daubMoveTimer >= daubMoveTimerMax) 
			{
				daubMoveTimer = daubMoveTimerMax;
			}

			float t = TNUtils.ScaleTo (0, 1, 0, daubMoveTimerMax, daubMoveTimer);

			t = daubMoveVelCurve.Evaluate (t);

			daubToPos = this.transform.position;
			daubFromPos = daubToPos;

			if (fromPowerupPot == true) 
			{
				daubFromPos = LevelController_Bingo.Inst ().powerupHolder.transform.position;
			}

			daubToPos.z = 0f;
			daubFromPos.z = 0f;

			checkHolderGO.transform.position = Vector3.Lerp (daubFromPos, daubToPos, t);

			daubAlphaTimer += dt;

			if (daubAlphaTimer >= checkAlphaTimerMax) 
			{
				daubAlphaTimer = checkAlphaTimerMax;
			}

			// The check is set fully opaque on every frame of the animation.
			Color col = checkSpriteRenderer.color;
			col.a = 1f;
			checkSpriteRenderer.color = col;
		}
	}

	void OnMouseUp () 
	{
		// Drag-to-scroll is only reported when exactly four cards are in play. The vector is the
		// screen-space mouse travel since OnMouseDown.
		if (LevelController_Bingo.Inst ().bingoCards.Count != 4) 
		{
			return;
		}

		Vector3 upPos = Input.mousePosition;

		Vector3 vec = upPos - onMouseDownPos;

		LevelController_Bingo.Inst ().scrollController.MouseMoved (vec);
	}

	void OnMouseDown () 
	{
		onMouseDownPos = Input.mousePosition;

		DoPress();
	}

	/// <summary>
	/// Does nothing if the cell is already daubed or the holder card refuses presses.
	/// dontPressEmpty makes a press on a number not in the rack silent, with no wobble.
	/// </summary>
	public void DoPress(bool dontPressEmpty = false) 
	{
		if (!isDaubed) 
		{
			if (!holderCard.CanPressNumber ()) 
			{
				return;
			}

			if (LevelController_Bingo.Inst ().ballsHolder.IsInRack (cardNumberIndex)) 
			{
				SetDaubed (true);
			} 
			else
			{
				if(dontPressEmpty)
				{
					return;
				}

				if (!LevelController_Bingo.Inst ().useAutoPlay) 
				{
					StartClickedNoBallAnim ();
				}
			}
		}	
	}
		
	/// <summary>
	/// Every Number cell uses the first card's scale, offsets and spacing. For example, offsetX
	/// -2.2, spacingX 1.1 and gridX 2 give local x 0. Bonus cells use BingoInfo's bonus layout, and
	/// z is 0.1 in both cases.
	/// </summary>
	void UpdatePosAndScale () 
	{
		BingoInfo bingoInfo = LevelController_Bingo.Inst().bingoInfo;

		BingoCard firstCard = LevelController_Bingo.Inst ().bingoCards [0];

		if(type == Type.Number)
		{
			float cardScale = firstCard.cardNumberScale;

			this.transform.localScale = new Vector3 (cardScale, cardScale, cardScale);

			this.transform.localPosition = new Vector3 (
				firstCard.gridOffsetX + (gridX * firstCard.spacingX),
				firstCard.gridOffsetY + (gridY * firstCard.spacingY),
				0.1f
			);
		}
		else if(type == Type.Bonus)
		{
			float cardScale = bingoInfo.bonusCardNumberScale;

			this.transform.localScale = new Vector3 (cardScale, cardScale, cardScale);

			this.transform.localPosition = new Vector3 (
				bingoInfo.bonusGridOffsetX + (gridX * bingoInfo.bonusSpacingX),
				bingoInfo.bonusGridOffsetY + (gridY * bingoInfo.bonusSpacingY),
				0.1f
			);
		}
	}
}
