/*
 * Plays the bingo-line popup animation and then either holds it on screen or sets isComplete once
 * the first animation state's length has elapsed.
 */
using UnityEngine;

public class Card_BingoLinePopup : MonoBehaviour
{
	[SerializeField]
	private Sprite[] bingoSprites;

	[SerializeField]
	private SpriteRenderer spriteRenderer;
	
	[SerializeField]
	private Animation anim;

	private float timer;

	private bool remainOn;

	public bool isComplete;

    AnimationState animState;

	public void InitFromController( int lineType, bool _remainOn)
	{
		remainOn = _remainOn;

		gameObject.SetActive(true);
		anim.Play();
		animState =  TNUtils.GetAnimStateByIndex( anim, 0);
		this.timer = animState.length;

		isComplete = false;
	}

	// Update is called once per frame
	void Update ()
    {
		// Held popups freeze at 2.4 s into the clip and never set isComplete.
		if( remainOn == true )
		{
			float maxTime = 2.4f;

			if( animState.time > maxTime)
			{
				animState.time = maxTime;
			}
			return;
		}

		// The timer starts at the clip length, so a 2 s clip completes about 2 s after
		// InitFromController.
		this.timer -= Time.deltaTime;
		if( timer <= 0 )
		{
			isComplete = true;
		}
	}
}
