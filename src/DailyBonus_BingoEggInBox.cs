/*
 * Shows a slot in a collection box that starts grey and later takes on the look of a collected
 * egg. InitFromController hides every overlay and paints the base layer with emptyColor.
 * SetCollected copies the egg's colours and pattern index and applies the same layering the egg
 * uses. DoReveal does that too, then plays the reveal animator and spawns particles above the
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonus_BingoEggInBox : MonoBehaviour
{
	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject particleSystemPrefab;

	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject particleSystemPos;

	[AdvancedInspector.Group("Links")]
	[SerializeField] GameObject innerGO;

	[AdvancedInspector.Group("Links")]
	[SerializeField] UI_Animator revealedAnimator;

	[AdvancedInspector.Group("Settings")]
	[SerializeField] Image[] topPatterns;

	[AdvancedInspector.Group("Settings")]
	[SerializeField] Image[] bottomPatterns;

	[AdvancedInspector.Group("Settings")]
	[SerializeField] Color emptyColor;

	[HideInInspector] public int index;

	private int patternIndex;
	private Color color0;
	private Color color1;

	public void PrintSettings()
	{
		Debug.Log(patternIndex + "  " + color0.ToString() + "   " + color1.ToString());
	}

	public void InitFromController(int _index)
	{
		index = _index;

		//Set images
		innerGO.SetActive(true);

		// maxPatterns is computed here but not read in this method.
		int maxPatterns = topPatterns.Length - 1;

		color0 = Color.black;
		color1 = Color.white;
		// With patternIndex at 0, the loop below finds no match from index 1 onward and disables
		// every overlay.
		patternIndex = 0;

		//Set colors
		for (int c = 1; c < topPatterns.Length; c++)
		{
			bottomPatterns[c].enabled = (c == patternIndex);
			topPatterns[c].enabled = (c == patternIndex);
		}

		// SetEmpty uses the current patternIndex, here 0, so only the base layer is painted with
		// emptyColor.
		SetEmpty();
	}

	public void SetCollected (DailyBonus_BingoEgg originalEgg)
	{
		//Pick colors
		color0 = originalEgg.color0;
		color1 = originalEgg.color1;
		patternIndex = originalEgg.patternIndex;
				
		//Set colors
		topPatterns[0].color = color0;
		bottomPatterns[0].color = color0;

		// The egg's patternIndex is 1 or higher, so this tints the overlay that the loop below
		// leaves enabled. An index at or past the array length would throw.
		topPatterns[patternIndex].color = color1;
		bottomPatterns[patternIndex].color = color1;

		for (int c = 1; c < topPatterns.Length; c++)
		{
			bottomPatterns[c].enabled = (c == patternIndex);
			topPatterns[c].enabled = (c == patternIndex);
		}
	}

	public void DoReveal (DailyBonus_BingoEgg originalEgg)
	{
		SetCollected(originalEgg);
		revealedAnimator.InitFromController(true);

		//Particle System
		GameObject go = Instantiate(particleSystemPrefab);
		go.transform.SetParent(this.transform.parent);
		go.transform.position = this.transform.position;
		go.transform.localScale = Vector3.one;
		go.transform.SetAsLastSibling();
	}

	public void SetEmpty()
	{
		topPatterns[0].color = emptyColor;
		bottomPatterns[0].color = emptyColor;
		// After SetCollected, this also greys the chosen overlay. After init, it repaints index 0.
		topPatterns[patternIndex].color = emptyColor;
		bottomPatterns[patternIndex].color = emptyColor;
	}
}
