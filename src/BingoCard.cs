/*
 * Builds and runs one bingo card. InitFromController lays out a gridW by gridH grid of
 * BingoCardNumber cells from seeded per-column number shuffles. It then scatters stickers, puzzle
 * pieces, a possible horseshoe or, in Mega Bingo, mega tokens, plus coin and XP powerups onto
 * eligible cells, and resets line state and row caches. Each UpdateFromController checks the line
 * definitions for newly completed lines, plays queued bingo popups one at a time, ticks every cell
 * and fades the cover flash. Cells are stored row-major, so cell (x, y) is cardNumbers[y * gridW +
 * x], and bingos are capped per card by GetMaxBingosForCard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using DG.Tweening;

public class BingoCard : MonoBehaviour
{
	[SerializeField]
	SpriteRenderer coverFlash;
	[SerializeField]
	private AnimationCurve pulseAnimCurve;
	[SerializeField]
	private Pop_Buyables buyablesDatabase;
	[SerializeField]
	BingoCardNumber cardNumberPrefab;
	[SerializeField]
	SpriteRenderer backSpriteRenderer;
	[SerializeField]
	[Group("CardSetup")]
	public int gridW;
	[SerializeField]
	[Group("CardSetup")]
	public int gridH;

	[SerializeField]
	[Group("CardSetup")]
	public int numBallNumbersPerColumnGroup; // how many to spread over the vertical; so this is linked to gridW (ergo it's membership of gridW's group)
	[SerializeField]
	[Group("CardSetup")]
	public float spacingX;
	[SerializeField]
	[Group("CardSetup")]
	public float spacingY;
	[SerializeField]
	[Group("CardSetup")]
	public float cardNumberScale;
	[SerializeField]
	[Group("CardSetup")]
	public float gridOffsetX;
	[SerializeField]
	[Group("CardSetup")]
	public float gridOffsetY;

	[SerializeField]
	private List<BingoLineDef> bingoLines;

	[SerializeField]
	private List<Transform> lineMarkers;

	[SerializeField]
	private Pop_BingoCardGem cardGemPrefab;
	[SerializeField]
	private Pop_BingoCardGemScorePopup lineScorePopupPrefab;

	[SerializeField]
	private SpriteRenderer[] columnColorSpriteRenderers;


	[SerializeField]
	Card_BingoLinePopup[] bingoPopupPrefabs;

	private List<BingoCardNumber> cardNumbers;
	private List<BingoCardNumber> bonusCards = new List<BingoCardNumber>();
	private List<bool> linesComplete;
	private int numBingosCollected;
	private int cardIndex; // which card number we are
	private int bonusCardIndex; // which one of the bonuses we are

	private float pulseTimer;
	private bool doingPulse;

	/// <summary>
	/// Holds occupied cells grouped by row index, built by InitRowCards once the grid exists.
	/// </summary>
	List<List<BingoCardNumber>> rowCards;
	Card_BingoLinePopup popup;

	/// <summary>
	/// Records one bingo waiting to be shown: the bingo count it brought the card to, and whether
	/// that count reached the cap.
	/// </summary>
	private class BingoPopupQueue
	{
		public int numBingosCollected;
		public bool lastOne;
	}

	List<BingoPopupQueue> popupsToPlay = new List<BingoPopupQueue>();

	/// <summary>
	/// True while the card has fewer bingos than GetMaxBingosForCard. At the cap, both off-by-one
	/// queries return nothing.
	/// </summary>
	public bool CanPressNumber()
	{
		int maxBingosAllowed = GameVars.bingo.GetMaxBingosForCard();
		bool b = numBingosCollected >= maxBingosAllowed;
		return !b;
	}

	public void PressAllNumbers()
	{
		foreach (BingoCardNumber c in cardNumbers)
		{
			c.DoPress(false);
		}
	}

	public void PressAllNumbersDontPressEmpty()
	{
		foreach (BingoCardNumber c in cardNumbers)
		{
			c.DoPress(true);
		}
	}

	/// <summary>
	/// CheckLines runs first, so a line completed by this frame's daubs queues its popup before
	/// UpdatePopupsToPlay reads the queue.
	/// </summary>
	public void UpdateFromController (float dt)
	{
		CheckLines();
		UpdatePopupsToPlay();
		UpdateNumbers(dt);

		UpdatePulse(dt);
	}

	/// <summary>
	/// Advances the flash over 0.35 seconds, sampling pulseAnimCurve at pulseTimer rescaled through
	/// TNUtils.ScaleTo to get coverFlash's alpha. On the frame the timer reaches 0.35 the pulse
	/// stops and alpha is forced to 0, so the flash ends invisible whatever the curve's last value.
	/// </summary>
	private void UpdatePulse(float dt)
	{
		if (!doingPulse) { return; }

		float mt = 0.35f;
		pulseTimer += dt;
		if (pulseTimer >= mt)
		{
			pulseTimer = mt;
			doingPulse = false;
		}

		float a = pulseAnimCurve.Evaluate(TNUtils.ScaleTo(0, 1, 0, mt, pulseTimer));

		float alpha = a;
		if (!doingPulse)
		{
			alpha = 0;
		}

		coverFlash.color = new Color(1, 1, 1, alpha);
	}

	public void PulseCard()
	{
		doingPulse = true;
		pulseTimer = 0;
	}

	private void UpdateRaycast()
	{
		RaycastHit2D[] results = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

		foreach (RaycastHit2D hit in results)
		{
			if (hit.collider != null)
			{
				Debug.Log("object clicked: " + hit.collider.tag);
			}
		}
	}

	private void UpdateNumbers (float dt)
	{
		foreach (BingoCardNumber c in cardNumbers)
		{
			c.UpdateFromController(dt);
		}
	}

	/// <summary>
	/// Needs InitCard to have filled cardNumbers. rowCards[r] then lists the occupied cells whose
	/// GetRowIndex is r, and GetCardsOnRow returns that list without rebuilding it.
	/// </summary>
	private void InitRowCards ()
	{
		rowCards = new List<List<BingoCardNumber>>();

		for (int i = 0; i < gridH; i++)
		{
			List<BingoCardNumber>list = InitCardsRow(i);

			rowCards.Add(list);
		}
	}

	private List<BingoCardNumber> InitCardsRow (int rowIndex)
	{
		List<BingoCardNumber> list = new List<BingoCardNumber>();
		for (int i = 0; i < cardNumbers.Count; i++)
		{
			if (cardNumbers[i].isOccupied && cardNumbers[i].GetRowIndex() == rowIndex)
			{
				list.Add(cardNumbers[i]);
			}
		}
		return list;
	}

	private List<BingoCardNumber> GetCardsOnRow (int rowIndex)
	{
		return rowCards[rowIndex];
	}

	/// <summary>
	/// Returns each value from 0 to 89 that no cell holds, checking occupied and unoccupied cells
	/// alike.
	/// </summary>
	public List<int> GetUnusedNumbers()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < 90; i++)
		{
			bool found = true;
			for (int j = 0; j < cardNumbers.Count; j++)
			{
				BingoCardNumber nc = cardNumbers[j];
				if (nc.cardNumberIndex == i)
				{
					found = false;
				}
			}
			if (found)
			{
				list.Add(i);
			}
		}
		return list;
	}

	/// <summary>
	/// Shuffles every cell position, then daubs the first numFreeNumbers cells not yet daubed and
	/// returns their numbers. Occupancy is not checked. If fewer undaubed cells exist, the returned
	/// list is shorter than asked.
	/// </summary>
	public List<int> InitFreeNumbers (int numFreeNumbers)
	{
		List<int> nums = new List<int>();
		List<int> indexList = new List<int>();
		int i;
		for (i = 0; i < gridW * gridH; ++i)
		{
			indexList.Add(i);
		}
		TNUtils.Shuffle(indexList, 500);

		int n = 0;
		for (i = 0; i < indexList.Count; ++i)
		{
			BingoCardNumber cardNum = cardNumbers[indexList[i]];
			if (!cardNum.IsDaubed())
			{
				if (n < numFreeNumbers)
				{
					nums.Add(cardNum.cardNumberIndex);
					cardNum.SetDaubed(true, false, false);
					n++;
				}
			}
		}

		return nums;
	}

	public int GetNumBingos()
	{
		return numBingosCollected;
	}

	/// <summary>
	/// Adds one false per line definition, so linesComplete is indexed in step with bingoLines.
	/// </summary>
	private void InitLines ()
	{
		numBingosCollected = 0;
		linesComplete = new List<bool>();
		for (int i = 0; i < bingoLines.Count; i++)
		{
			linesComplete.Add(false);
		}
	}

	public List<BingoCardNumber> GetAllNumbers()
	{
		return cardNumbers;
	}

	public List<BingoCardNumber> GetAllOccupiedNumbers()
	{
		List<BingoCardNumber> l = new List<BingoCardNumber>();
		for (int i = 0; i < cardNumbers.Count; i++)
		{
			BingoCardNumber n = cardNumbers[i];
			if (n.isOccupied)
			{
				l.Add(n);
			}
		}
		return l;
	}

	/// <summary>
	/// Returns cells eligible for a new decoration: occupied, not index 12, and carrying no
	/// sticker, puzzle piece, powerup bonus or horseshoe. Each Init pass picks from this list, so a
	/// cell decorated by an earlier pass is skipped by later ones.
	/// </summary>
	public List<BingoCardNumber> GetAllOccupiedNumbersWithoutBonusesEtc()
	{
		List<BingoCardNumber> l = new List<BingoCardNumber>();
		for (int i = 0; i < cardNumbers.Count; i++)
		{
			BingoCardNumber n = cardNumbers[i];
			if (n.isOccupied)
			{
				if (i != 12 && !n.hasSticker && !n.hasPuzzlePiece && n.powerupBonusType == -1 && !n.hasHorseshoe)
				{
					l.Add(n);
				}
			}
		}
		return l;
	}

	/// <summary>
	/// Index 12 is row 2, column 2 when gridW is 5, the centre of a five by five grid.
	/// </summary>
	public BingoCardNumber GetCentreNumber()
	{
		return cardNumbers[12];
	}

	public List<BingoCardNumber> GetAllNonCheckedNumbers()
	{
		List<BingoCardNumber> l = new List<BingoCardNumber>();
		for (int i = 0; i < cardNumbers.Count; i++)
		{
			BingoCardNumber n = cardNumbers[i];
			if (n.isOccupied && !n.IsDaubed())
			{
				l.Add(n);
			}
		}
		return l;
	}

	public List<BingoCardNumber> GetAllNonCheckedNumbersWithoutInstantBingos()
	{
		List<BingoCardNumber> l = new List<BingoCardNumber>();
		for (int i = 0; i < cardNumbers.Count; i++)
		{
			BingoCardNumber n = cardNumbers[i];
			if (n.isOccupied && !n.IsDaubed() && !n.hasInstantBingo)
			{
				l.Add(n);
			}
		}
		return l;
	}

	public List<BingoCardNumber> GetAllPotentialPowerupBonusNumbers()
	{
		List<BingoCardNumber> l = new List<BingoCardNumber>();
		for (int i = 0; i < cardNumbers.Count; i++)
		{
			BingoCardNumber n = cardNumbers[i];
			if (n.isOccupied && !n.IsDaubed())
			{
				if (n.powerupBonusType == -1)
				{
					l.Add(n);
				}
			}
		}
		return l;
	}

	/// <summary>
	/// Treats lineIndex as a row and keeps only occupied cells. For example, with gridW 5,
	/// lineIndex 1 covers cells 5 to 9.
	/// </summary>
	public List<BingoCardNumber> GetNumbersOnLine (int lineIndex)
	{
		List<BingoCardNumber> numbers = new List<BingoCardNumber>();
		for (int i = 0; i < gridW; i++)
		{
			BingoCardNumber n = cardNumbers[lineIndex * gridW + i];
			if (n.isOccupied)
			{
				numbers.Add(n);
			}
		}
		return numbers;
	}

	public void ClearAllOffByOneMarkers()
	{
		foreach (BingoCardNumber n in cardNumbers)
		{
			n.SetOffLineByOne(false);
		}
	}

	/// <summary>
	/// Looks for line definitions with exactly one undaubed cell. That cell is counted unless it
	/// holds the centre number, and it is marked off by one unless justCount is set. A cell that
	/// would finish two lines is counted once per line, so the total can exceed the number of
	/// distinct cells. Occupancy is not considered here.
	/// </summary>
	public int ShowOffByOneLines (bool justCount)
	{
		if (!CanPressNumber())
		{
			return 0;
		}

		int total = 0;
		for (int i = 0; i < bingoLines.Count; i++)
		{
			int numDaubed = 0;
			BingoLineDef lineDef = bingoLines[i];
			for (int j = 0; j < lineDef.cells.Count; j++)
			{
				IntVector2 pos = lineDef.cells[j];
				BingoCardNumber cn = cardNumbers[pos.y * gridW + pos.x];
				if (cn.IsDaubed())
				{
					numDaubed++;
				}
			}

			if (numDaubed == lineDef.cells.Count - 1)
			{
				for (int j = 0; j < lineDef.cells.Count; j++)
				{
					IntVector2 pos = lineDef.cells[j];
					BingoCardNumber cn = cardNumbers[pos.y * gridW + pos.x];
					if (!cn.IsDaubed())
					{
						if (cn.cardNumberIndex != GetCentreNumber().cardNumberIndex)
						{
							total++;
							if (!justCount)
							{
								cn.SetOffLineByOne(true);
							}
						}

					}
				}
			}
		}
		return total;
	}
	
	/// <summary>
	/// Uses the same line test as ShowOffByOneLines, but collects each needed number only once and
	/// never marks cells.
	/// </summary>
	public List<int> CountNumbersNeededForOffByOnes ()
	{
		List<int> foundNums = new List<int>();

		if (!CanPressNumber())
		{
			return foundNums;
		}

		for (int i = 0; i < bingoLines.Count; i++)
		{
			int numDaubed = 0;
			BingoLineDef lineDef = bingoLines[i];
			for (int j = 0; j < lineDef.cells.Count; j++)
			{
				IntVector2 pos = lineDef.cells[j];
				BingoCardNumber cn = cardNumbers[pos.y * gridW + pos.x];
				if (cn.IsDaubed())
				{
					numDaubed++;
				}
			}
			
			if (numDaubed == lineDef.cells.Count - 1)
			{
				for (int j = 0; j < lineDef.cells.Count; j++)
				{
					IntVector2 pos = lineDef.cells[j];
					BingoCardNumber cn = cardNumbers[pos.y * gridW + pos.x];
					if (!cn.IsDaubed())
					{
						if (cn.cardNumberIndex != GetCentreNumber().cardNumberIndex)
						{
							if (!foundNums.Contains(cn.cardNumberIndex))
							{
								foundNums.Add(cn.cardNumberIndex);
							}
						}
					}
				}
			}
		}
		return foundNums;
	}

	/// <summary>
	/// Scans only lines not yet complete. A line completes when every cell is daubed or unoccupied,
	/// so empty cells count as covered. Each newly completed line marks its cells, starts one bingo
	/// popup, and stays complete afterwards.
	/// </summary>
	private void CheckLines ()
	{
		for (int i = 0; i < linesComplete.Count; i++)
		{
			if (!linesComplete[i])
			{
				int numComplete = 0;
				BingoLineDef lineDef = bingoLines[i];
				for (int j = 0; j < lineDef.cells.Count; j++)
				{
					IntVector2 pos = lineDef.cells[j];
					BingoCardNumber cn = cardNumbers[pos.y * gridW + pos.x];
					if (cn.IsDaubed() || !cn.isOccupied)
					{
						numComplete++;
					}
				}
				
				if (numComplete == lineDef.cells.Count)
				{
					linesComplete[i] = true;
					int j;

					// mark each cell that is now complete
					for (j = 0; j < lineDef.cells.Count; j++)
					{
						IntVector2 pos = lineDef.cells[j];
						BingoCardNumber cn = cardNumbers[pos.y * gridW + pos.x];
						cn.SetBingoMark(true);
					}

					int n = 0;
					for (j = 0; j < linesComplete.Count; j++)
					{
						if (linesComplete[j])
						{
							n++;
						}
					}

					StartBingoPopup();
				}
			}
		}
	}

	/// <summary>
	/// InitCard must come before the decoration passes. Stickers, puzzle pieces and horseshoes are
	/// placed before powerups, and powerups avoid them through the eligibility filter. InitRowCards
	/// needs the finished grid. doingPulse starts true, so each new card flashes once.
	/// </summary>
	public void InitFromController (int _cardIndex, int _bonusCard, TNSeededRandom randSeed)
	{
		pulseTimer = 0;
		doingPulse = true;
		
		bonusCardIndex = _bonusCard;
		cardIndex = _cardIndex;
		
		numBingosCollected = 0;

		InitSkin();
		InitCard(randSeed);

		bool megaMode = GameVars.bingo.isPlayingMegaBingo;

		if (!megaMode)
		{
			InitStickers();
		}

		if (!megaMode)
		{
			InitPuzzlePieces();
		}

		if (!megaMode)
		{
			InitHorseshoes();
		}

		if (megaMode)
		{
			InitMegaTokens();
		}

		InitInitialPowerups();

		InitLines();
		InitRowCards();
		
		InitColumnTints();
	}

	/// <summary>
	/// Credits a bingo without a completed line, going through the same cap and popup queue.
	/// </summary>
	public void GetInstantBingo()
	{
		StartBingoPopup();
	}
	
	/// <summary>
	/// Under autoplay nothing is counted or shown. At the cap the bingo is dropped. Otherwise the
	/// count rises, and lastOne is set when it reaches the cap; with a cap of 3, the third bingo is
	/// queued with lastOne true.
	/// </summary>
	private void StartBingoPopup ()
	{
		if (LevelController_Bingo.Inst().useAutoPlay)
		{
			return;
		}

		int maxBingosAllowed = GameVars.bingo.GetMaxBingosForCard();

		if (numBingosCollected >= maxBingosAllowed)
		{
			Debug.Log("can't add BINGO, already maxed");
			return;
		}
		numBingosCollected++;


		bool lastOne = numBingosCollected >= maxBingosAllowed;

		BingoPopupQueue bpq = new BingoPopupQueue();
		bpq.numBingosCollected = numBingosCollected;
		bpq.lastOne = lastOne;

		popupsToPlay.Add(bpq);
	}

	/// <summary>
	/// Shows at most one popup at a time. While one exists nothing new starts; when it completes it
	/// is destroyed, and the next entry starts on a later frame. The prefab index is the bingo
	/// count minus one, so bingoPopupPrefabs needs an entry for each bingo up to the cap.
	/// </summary>
	private void UpdatePopupsToPlay ()
	{
		if (popup != null)
		{
			if (popup.isComplete)
			{
				Destroy(popup.gameObject);
				popup = null;
			}
			return;
		}

		if (popupsToPlay == null) { return; }
		
		if (popupsToPlay.Count == 0)
		{
			return;
		}

		BingoPopupQueue bpq = popupsToPlay[0];
		popupsToPlay.RemoveAt(0);

		int index = bpq.numBingosCollected - 1;
		popup = Instantiate(bingoPopupPrefabs[index]);
		// The popup is parented first, then its local scale and position are reset, which puts it
		// at the card's origin and scale.
		popup.transform.parent = transform;
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = Vector3.zero;
		popup.InitFromController(bpq.numBingosCollected - 1, bpq.lastOne);

		LevelController_Bingo.Inst().PlayBingoSfx(bpq.numBingosCollected - 1);
	}

	/// <summary>
	/// Renderer x takes numberBallBackTints[x], so the tint list must be at least as long as the
	/// renderer array.
	/// </summary>
	private void InitColumnTints()
	{
		for (int x = 0; x < columnColorSpriteRenderers.Length; x++)
		{
			columnColorSpriteRenderers[x].color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[x];
		}
	}

	private void InitSkin()
	{
		// Only the card with bonusCardIndex 0 takes the selected skin; other cards keep the prefab
		// sprite.
		if (bonusCardIndex == 0)
		{
			Pop_BuyableDef def = buyablesDatabase.GetSelectedCardSkin();
			backSpriteRenderer.sprite = def.gameSprite;
		}
	}

	/// <summary>
	/// Matches occupied cells only, returning null when the number is not on the card.
	/// </summary>
	public BingoCardNumber GetNumberByBallIndex (int ballIndex)
	{
		foreach (BingoCardNumber cn in cardNumbers)
		{
			if (cn.isOccupied)
			{
				if (cn.cardNumberIndex == ballIndex)
				{
					return cn;
				}
			}
		}

		return null;
	}

	public BingoCardNumber GetBonusByBallIndex (int ballIndex)
	{
		foreach (BingoCardNumber cn in bonusCards)
		{
			if (cn.cardNumberIndex == ballIndex)
			{
				return cn;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Takes the first numPuzzlePiecesToBeAddedToEachCard cells of the shuffled eligible list, so
	/// at least that many cells must be eligible.
	/// </summary>
	private void InitPuzzlePieces()
	{
		List<BingoCardNumber> groups = GetAllOccupiedNumbersWithoutBonusesEtc();
		TNUtils.Shuffle(groups, 200);

		for (int x = 0; x < GameVars.bingo.numPuzzlePiecesToBeAddedToEachCard; x++)
		{
			BingoCardNumber cn = groups[x];
			cn.AddPuzzlePiece();
		}
	}
	
	/// <summary>
	/// Places up to four tokens; the bounds check lets a card with fewer eligible cells take fewer.
	/// </summary>
	private void InitMegaTokens()
	{
		List<BingoCardNumber> groups = GetAllOccupiedNumbersWithoutBonusesEtc();
		TNUtils.Shuffle(groups, 200);
		
		for (int x = 0; x < 4; x++)
		{
			if (x < groups.Count)
			{
				BingoCardNumber cn = groups[x];
				cn.SetHasMegaToken(true);
			}
		}
	}

	/// <summary>
	/// Gives one cell a horseshoe with probability 0.25. The roll uses TNRandom rather than
	/// randSeed, so it does not follow the card seed.
	/// </summary>
	private void InitHorseshoes()
	{
		List<BingoCardNumber> groups = GetAllOccupiedNumbersWithoutBonusesEtc();
		TNUtils.Shuffle(groups, 200);

		float chanceToGetOne = 0.25f;
		float r = TNRandom.RandBetweenFloat(0f, 1f);

		if (r < chanceToGetOne)
		{
			BingoCardNumber cn = groups[0];
			cn.SetHasHorseshoe(true);
		}
	}

	/// <summary>
	/// Places coins (type 1) first. The list is then fetched and shuffled again before XP (type 2),
	/// so the filter is reapplied after the coin cells are set.
	/// </summary>
	private void InitInitialPowerups()
	{
		List<BingoCardNumber> groups = GetAllOccupiedNumbersWithoutBonusesEtc();
		TNUtils.Shuffle(groups, 200);
		
		for (int x = 0; x < GlobalDatabase.GetAsset().bingoGlobalDatabase.NumInitialCoins; x++)
		{
			BingoCardNumber cn = groups[x];
			cn.SetPowerupBonus(1);
		}
		
		
		groups = GetAllOccupiedNumbersWithoutBonusesEtc();
		TNUtils.Shuffle(groups, 200);
		
		for (int x = 0; x < GlobalDatabase.GetAsset().bingoGlobalDatabase.NumInitialXps; x++)
		{
			BingoCardNumber cn = groups[x];
			cn.SetPowerupBonus(2);
		}
	}

	private void InitStickers()
	{
		List<BingoCardNumber> groups = GetAllOccupiedNumbersWithoutBonusesEtc();
		
		TNUtils.Shuffle(groups, 200);

		for (int x = 0; x < GlobalDatabase.GetAsset().bingoGlobalDatabase.NumStickersPerCard; x++)
		{
			BingoCardNumber cn = groups[x];
			cn.InitSticker();
		}
	}

	/// <summary>
	/// Column x gets numbers counting up from x * numBallNumbersPerColumnGroup, shuffled with
	/// randSeed; with 15 per group, column 0 holds 0 to 14 and column 1 holds 15 to 29. Row r takes
	/// entry r of each shuffled column, so numBallNumbersPerColumnGroup must be at least gridH.
	/// </summary>
	private void InitCard (TNSeededRandom randSeed)
	{
		// Destroys cells from an earlier init before the grid is rebuilt.
		if (cardNumbers != null)
		{
			foreach(BingoCardNumber cn in cardNumbers)
			{
				Destroy(cn.gameObject);
			}
		}

		cardNumbers = new List<BingoCardNumber>();

		int year = DateTime.Now.Year;
		int dayOfYear = DateTime.Now.DayOfYear;

		// init columns groups
		List<List<int>> columns = new List<List<int>>();
		int s = 0;
		for (int x = 0; x < gridW; x++)
		{
			List<int> nums = new List<int>();
			for (int y = 0; y < numBallNumbersPerColumnGroup; y++)
			{
				nums.Add(s);
				s++;
			}
			TNUtils.Shuffle(randSeed, nums, 50);
			columns.Add(nums);
		}

		// random occupied
		List<List<bool>> occupieds = new List<List<bool>>();
		for (int x = 0; x < gridH; x++)
		{
			List<bool> l = new List<bool>();
			// Each row list has five entries, all true, so every cell receives true whatever the
			// shuffle order, and gridW must not exceed five.
			l.Add(true);
			l.Add(true);
			l.Add(true);
			l.Add(true);
			l.Add(true);
			TNUtils.Shuffle(randSeed, l, 50);
			occupieds.Add(l);
		}

		// Pre-filling with null lets each cell be stored at its row-major index r * gridW + c.
		for (int x = 0; x < gridW*gridH; x++)
		{
			cardNumbers.Add(null);
		}
		int index = 0;
		for (int r = 0; r < gridH; r++)
		{
			List<bool> rowList = occupieds[r];
			for (int c = 0; c < gridW; c++)
			{
				List<int> columnList = columns[c];
				int number = columnList[r];

				BingoCardNumber n = Instantiate(cardNumberPrefab);
				n.InitNumberCardFromController(this, transform, c, r, number, rowList[c]);
				index++;
				cardNumbers[r * gridW + c] = n;
			}
		}
	}
}
