/*
 * Drives one clickable egg in the daily bonus. InitFromController takes two random colours and one
 * random overlay pattern, then either shows the egg already opened or wires its button and starts
 * random idle animations. A click only forwards the egg to the controller's callback. Open stops
 * the idle animators, plays the open sequence in real time and spawns particles.
 * SEQ_FinishedOpening reports back through the second callback and hides the shell and reward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonus_BingoEgg : MonoBehaviour
{
	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject particleSystemPrefab;

	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject particleSystemPos;

	[AdvancedInspector.Group("Links")]
	[SerializeField] UI_Animator[] idleAnimators;

	[AdvancedInspector.Group("Links")]
	[SerializeField] UI_Animator_Sequencer openEggSequencer;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Pop_Buyables buyablesDatabase;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Button button;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image rewardImage;

	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject innerGO;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image[] topPatterns;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Image[] bottomPatterns;

	[AdvancedInspector.Group("Links")]
	[SerializeField] Color[] colors;

	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject topGO;

	[SerializeField] public Sprite[] rewardSpritesUI;

	[HideInInspector] public int index;


	/// <summary>
	/// This is set in InitFromController, so ButtonPressed depends on that call having run first.
	/// </summary>
	private System.Action<DailyBonus_BingoEgg> clickedAction;

	public int patternIndex;
	public Color color0;
	public Color color1;

	private bool isOpen;

	private System.Action<DailyBonus_BingoEgg> finishedOpeningAction;

	public void PrintSettings ()
	{
		Debug.Log(patternIndex + "  " + color0.ToString() + "   " + color1.ToString());
	}

	public void SEQ_SetRewardSorting()
	{
		rewardImage.transform.SetAsLastSibling();
	}

	public void SEQ_FinishedOpening ()
	{
		// The callback runs before the shell and reward are hidden, so it still sees them in their
		// visible state.
		finishedOpeningAction(this);
		topGO.SetActive(false);
		rewardImage.enabled = false;
		isOpen = true;
	}

	public void InitFromController (TNSeededRandom rand, int _index, System.Action<DailyBonus_BingoEgg> _action, System.Action<DailyBonus_BingoEgg> _finishedOpeningAction, bool _startOpen)
	{
		finishedOpeningAction = _finishedOpeningAction;

		clickedAction = _action;
		index = _index;

		//Set images
		rewardImage.enabled = true;
		innerGO.SetActive(true);

		//Pick colors
		color0 = colors[rand.RandBetweenInt(0, colors.Length - 1)];
		color1 = colors[rand.RandBetweenInt(0, colors.Length - 1)];

		int maxPatterns = topPatterns.Length - 1;
		// Adding 1 keeps index 0, the base layer tinted with color0, out of the overlay choice.
		// For example, with 4 top patterns, maxPatterns is 3 and the draw is RandBetweenInt(0, 2)
		// + 1.
		patternIndex = rand.RandBetweenInt(0, maxPatterns - 1) + 1;

		//Set colors
		topPatterns[0].color = color0;
		bottomPatterns[0].color = color0;

		topPatterns[patternIndex].color = color1;
		bottomPatterns[patternIndex].color = color1;

		// Index 0 is never toggled here, so the base layer always stays on and at most one overlay
		// is visible.
		for (int c = 1; c < topPatterns.Length; c++)
		{
			bottomPatterns[c].enabled = (c == patternIndex);
			topPatterns[c].enabled = (c == patternIndex);
		}

		topGO.SetActive(true);

		isOpen = false;

		// An egg that starts open gets no button listener and no idle coroutine, so clicks on it
		// do nothing.
		if(_startOpen)
		{
			isOpen = true;
			topGO.SetActive(false);
			rewardImage.enabled = false;

			doIdleAnim = false;
		}
		else
		{
			UIHelper.AddButton(button, ButtonPressed);

			doIdleAnim = true;
			StartCoroutine(DoIdleAnimCR());
		}
	}

	private void ButtonPressed ()
	{
		clickedAction(this);
	}

	public bool CanOpen ()
	{
		return !isOpen;
	}

	public void Open ()
	{
		isOpen = true;
		for (int c = 0; c < idleAnimators.Length; c++)
		{
			idleAnimators[c].Stop(true);
		}

		doIdleAnim = false;

		openEggSequencer.StartRealTime();

		{
			GameObject go = Instantiate(particleSystemPrefab);
			// The particles are parented to the egg's parent and moved to the last sibling, so
			// they draw above the eggs without being part of the egg.
			go.transform.SetParent(this.transform.parent);
			go.transform.position = this.transform.position;
			go.transform.localScale = Vector3.one;
			go.transform.SetAsLastSibling();
		}
	}

	public void SetRewardImage (int type)
	{
		rewardImage.sprite = rewardSpritesUI[type];
	}

	/// <summary>
	/// This is cleared by Open and read on each pass of DoIdleAnimCR. The coroutine keeps looping
	/// and only skips triggering animations.
	/// </summary>
	private bool doIdleAnim;

	IEnumerator DoIdleAnimCR ()
	{
		// The random delay of up to 1 second staggers eggs that were initialised together. After
		// it, a random idle animator plays every 2 to 3 seconds.
		yield return new WaitForSeconds(TNRandom.RandBetweenFloat(0, 1f));

		while (true)
		{
			//Make an animation randomly occur
			if (doIdleAnim)
			{
				int rand = TNRandom.RandBetweenInt(0, idleAnimators.Length - 1);
				idleAnimators[rand].InitFromController(true);
			}

			float time = TNRandom.RandBetweenFloat(2, 3f);
			yield return new WaitForSeconds(time);
		}
	}
}
