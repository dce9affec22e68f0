/*
 * Represents one bingo ball. InitFromController gives it a number, type, sprites and draw order,
 * and SetInBag or SetInRack move it between a hidden bag state and a visible rack state. In the
 * rack, the InRack_Start methods set a start point, target, timer and sprite layer, and
 * UpdateFromController advances that timer by a time step to animate scale and position. Each ball
 * owns four sprites drawn at consecutive sorting orders starting at four times a layer number, so
 * the layer decides which balls draw over others.
 */
using AdvancedInspector;

using System;

using UnityEngine;
using UnityEngine.UI;

public class BingoBall : MonoBehaviour
{
    /// <summary>
    /// Length of the move-off animation, in the same units as the dt passed to
    /// UpdateFromController; moveTime and revealTime work the same way for their animations.
    /// </summary>
    [GroupAttribute("Settings")]
    [SerializeField]
    private float moveOffTime;

    [GroupAttribute("Settings")]
    [SerializeField]
    private float moveTime;

    [GroupAttribute("Settings")]
    [SerializeField]
    private float revealTime;

    [GroupAttribute("Settings")]
    [SerializeField]
    private AnimationCurve revealScaleCurve;

    /// <summary>
    /// Length of the animation in progress, copied from one of the three settings when it starts;
    /// timer counts up to it.
    /// </summary>
    private float timerMax;

    private float timer;

    /// <summary>
    /// Parent set in InitFromController; it supplies the rack marker, the slot spacing and the full
    /// rack scale.
    /// </summary>
    private BingoBallsHolder holder;

    [HideInInspector]
    public int ballNumberIndex;

    /// <summary>
    /// Always ballNumberIndex + 1 after InitFromController or SetFrom.
    /// </summary>
    [HideInInspector]
    public int ballNumber;

    [HideInInspector]
    public BingoBall.InRackState inRackState;
    
    [HideInInspector]
    public BingoBall.State state;

    [HideInInspector]
    public BingoBall.Type type;

    [HideInInspector]
    public int inBagIndex;

    [HideInInspector]
    public int inRackIndex;

    /// <summary>
    /// Letter sprites chosen by ballNumberIndex / 15, so there must be one entry for each group of
    /// 15 indices.
    /// </summary>
    [GroupAttribute("Settings")]
    [SerializeField]
    private Sprite[] BINGO_Sprites;

    /// <summary>
    /// Current uniform scale. In MovedOff and Static it is not recomputed and keeps its last value.
    /// </summary>
    private float scale;

    /// <summary>
    /// Written to the transform on every update, whatever the state.
    /// </summary>
    private Vector3 pos;

    private Vector3 toPos;

    private Vector3 fromPos;

    [GroupAttribute("Linkage")]
    [SerializeField]
    private GameObject innerGO;

    [GroupAttribute("Colors")]
    [SerializeField]
    private Color ballTextColor_Number;

    [GroupAttribute("Colors")]
    [SerializeField]
    private Color ballTextColor_Bonus;

    [GroupAttribute("Sprite")]
    [SerializeField]
    private SpriteRenderer letterSPR;

    [GroupAttribute("Sprite")]
    [SerializeField]
    private SpriteRenderer numberText_SPR;

    [GroupAttribute("Sprite")]
    [SerializeField]
    private SpriteRenderer ballOverlaySprite;

    [GroupAttribute("Sprite")]
    [SerializeField]
    private SpriteRenderer ballSprite;

    public void SetBagOrder(int _inBagIndex)
    {
        this.inBagIndex = _inBagIndex;
    }

    public void SetRackOrder(int _inRackIndex)
    {
        this.inRackIndex = _inRackIndex;
    }

    /// <summary>
    /// Hides the whole GameObject; in the bag, UpdateFromController only rewrites the position.
    /// </summary>
    public void SetInBag(int _inBagIndex)
    {
        this.inBagIndex = _inBagIndex;
        this.state = BingoBall.State.InBag;
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// The object is activated before the appear animation, which starts at the rack marker at
    /// scale 0.
    /// </summary>
    public void SetInRack(int _inRackIndex)
    {
        this.inRackIndex = _inRackIndex;
        this.state = BingoBall.State.InRack;
        base.gameObject.SetActive(true);
        this.InRack_StartAppear();
    }

    public void InitFromController(BingoBallsHolder _holder, int _ballNumberIndex, BingoBall.Type _type)
    {
        this.type = _type;
        this.holder = _holder;
        this.ballNumberIndex = _ballNumberIndex;
        this.ballNumber = this.ballNumberIndex + 1;
        base.transform.parent = this.holder.transform;
        base.transform.localScale = Vector3.one;
        this.ChangeType();
        this.innerGO.SetActiveCached(true);
        this.SetColumnTint();
        // Four sorting orders per ball; for example, index 5 gives 20 to 23. A ball's background,
        // overlay, number and letter stack in that order and never interleave with another ball's.
        this.ballSprite.sortingOrder = this.ballNumberIndex * 4;
        this.ballOverlaySprite.sortingOrder = this.ballNumberIndex * 4 + 1;
        this.numberText_SPR.sortingOrder = this.ballNumberIndex * 4 + 2;
        this.letterSPR.sortingOrder = this.ballNumberIndex * 4 + 3;
        this.SetSortingOrder(this.ballNumberIndex);
        this.ballSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        // Letter column from groups of 15 indices: index 37 gives 37 / 15 = 2, the third sprite.
        int columnIndex = this.ballNumberIndex / 15;
        this.letterSPR.sprite = this.BINGO_Sprites[columnIndex];
    }

    /// <summary>
    /// The rack animations call this with fixed layers: 10 while appearing, 5 while moving and 1
    /// while moving off.
    /// </summary>
    private void SetSortingOrder(int layer)
    {
        this.ballSprite.sortingOrder = layer * 4;
        this.ballOverlaySprite.sortingOrder = layer * 4 + 1;
        this.numberText_SPR.sortingOrder = layer * 4 + 2;
        this.letterSPR.sortingOrder = layer * 4 + 3;
    }

    public void SetFrom(BingoBall otherBall)
    {
        // Copies only number, index and type. Position, state and tint stay as they were;
        // ChangeType refreshes the number sprite.
        this.ballNumberIndex = otherBall.ballNumberIndex;
        this.ballNumber = otherBall.ballNumber;
        this.type = otherBall.type;
        this.ChangeType();
    }

    private void SetColumnTint()
    {
        GlobalDatabase asset = GlobalDatabase.GetAsset();
        if (this.type == BingoBall.Type.Number)
        {
            // Group size comes from the first card. With 15 per group, index 20 uses tint 1, so
            // numberBallBackTints needs one colour per group.
            int numBallNumbersPerColumnGroup = LevelController_Bingo.Inst().bingoCards[0].numBallNumbersPerColumnGroup;
            int columnIndex = this.ballNumberIndex / numBallNumbersPerColumnGroup;
            this.ballSprite.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballPlainBackgroundSprite;
            this.ballSprite.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[columnIndex];
            this.ballOverlaySprite.enabled = true;
        }
        else if (this.type == BingoBall.Type.Bonus)
        {
            this.ballOverlaySprite.enabled = false;
            this.ballSprite.sprite = asset.bingoGlobalDatabase.ballBackgroundBonusSprite;
            this.ballSprite.color = Color.white;
        }
    }

    public void ChangeType()
    {
        if (this.type == BingoBall.Type.Number)
        {
            // Indexed by ballNumberIndex, so ballTextSprites needs an entry for every ball index.
            this.numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballTextSprites[this.ballNumberIndex];
            this.numberText_SPR.color = this.ballTextColor_Number;
        }
        else if (this.type == BingoBall.Type.Bonus)
        {
            this.numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballBonusSprite;
            this.numberText_SPR.color = this.ballTextColor_Bonus;
        }
    }

    public void UpdateFromController(float dt)
    {
        if (this.state == BingoBall.State.InRack)
        {
            if (this.inRackState == BingoBall.InRackState.Appearing)
            {
                // The timer is clamped at timerMax, so a long frame holds the final pose instead
                // of going past it. The curve shapes the scale-up from 0 to the holder's rack
                // scale.
                this.timer += dt;
                if (this.timer >= this.timerMax)
                {
                    this.timer = this.timerMax;
                }
                float frac = TNUtils.ScaleTo(0f, 1f, 0f, this.timerMax, this.timer);
                frac = this.revealScaleCurve.Evaluate(frac);
                this.scale = TNUtils.ScaleTo(0f, this.holder.inRackScale, 0f, 1f, frac);
            }
            else if (this.inRackState == BingoBall.InRackState.Moving)
            {
                this.timer += dt;
                if (this.timer >= this.timerMax)
                {
                    this.timer = this.timerMax;
                }
                float frac = TNUtils.ScaleTo(0f, 1f, 0f, this.timerMax, this.timer);
                this.pos = Vector3.Lerp(this.fromPos, this.toPos, frac);
                this.scale = this.holder.inRackScale;
            }
            else if (this.inRackState == BingoBall.InRackState.MovingOff)
            {
                this.timer += dt;
                if (this.timer >= this.timerMax)
                {
                    // At the end it hides the inner object and switches to MovedOff, which none of
                    // these branches handles, so later updates leave scale and position unchanged.
                    this.timer = this.timerMax;
                    this.innerGO.SetActive(false);
                    this.inRackState = BingoBall.InRackState.MovedOff;
                }
                float frac = TNUtils.ScaleTo(0f, 1f, 0f, this.timerMax, this.timer);
                this.scale = TNUtils.ScaleTo(this.holder.inRackScale, 0f, 0f, 1f, frac);
                frac = TNUtils.ScaleTo(0f, 1f, 0f, this.timerMax, this.timer);
                this.pos = Vector3.Lerp(this.fromPos, this.toPos, frac);
            }
            base.transform.localScale = new Vector3(this.scale, this.scale, this.scale);
        }
        // Position is applied in every state, including InBag, where the object is inactive.
        base.transform.position = this.pos;
    }

    public void InRack_StartMoveAlong()
    {
        this.fromPos = this.pos;
        this.toPos = this.holder.inRackMarker.position;
        // Each rack slot sits one offset further along x than the marker: an offset of 0.5 and
        // index 2 put the ball 1.5 from it.
        this.toPos.x = this.toPos.x + this.holder.inRackOffset * (this.inRackIndex + 1);
        this.inRackState = BingoBall.InRackState.Moving;
        this.timer = 0f;
        this.timerMax = this.moveTime;
        this.SetSortingOrder(5);
    }

    public void InRack_StartMoveOff()
    {
        this.fromPos = this.pos;
        this.toPos = this.pos;
        // Moving off drifts 0.2 units along x while shrinking to 0 over moveOffTime.
        this.toPos.x = this.toPos.x + 0.2f;
        this.inRackState = BingoBall.InRackState.MovingOff;
        this.timer = 0f;
        this.timerMax = this.moveOffTime;
        // Layer 1 gives orders 4 to 7, so departing balls draw beneath moving (layer 5) and
        // appearing (layer 10) ones.
        this.SetSortingOrder(1);
    }

    public void InRack_StartAppear()
    {
        this.inRackState = BingoBall.InRackState.Appearing;
        // Appears on the marker at scale 0. The position goes to the transform at once rather than
        // waiting for the next UpdateFromController.
        this.pos = this.holder.inRackMarker.position;
        this.scale = 0f;
        this.timer = 0f;
        this.timerMax = this.revealTime;
        this.SetSortingOrder(10);
        base.transform.position = this.pos;
    }

    public enum InRackState
    {
        Appearing,
        Static,
        Moving,
        MovingOff,
        MovedOff
    }

    public enum State
    {
        InBag,
        InRack
    }

    public enum Type
    {
        Number,
        Bonus
    }
}
