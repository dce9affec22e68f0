/*
 * One cell of the numbers panel. The panel sets it up with a zero-based number and its column, and
 * it switches between an unchecked look and a checked look.
 */
using AdvancedInspector;
using UnityEngine;

public class AllNumbersBoxItem : MonoBehaviour
{
	/// <summary>
	/// The cell starts unchecked. The column index picks both the back tint from the bingo database
	/// and the text color, so textColors needs an entry for every column used. numberDisplay is the
	/// one-based label, so index 0 shows as 1.
	/// </summary>
	public void InitFromController(int _numberIndex, int _columnIndex)
	{
		this.numberIndex = _numberIndex;
		this.numberDisplay = _numberIndex + 1;
		this.numberSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.GetBallTextSprite(this.numberIndex);
		this.backSpriteRenderer.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[_columnIndex];
		this.enabledGO.SetActive(false);
		this.disabledGO.SetActive(true);
		this.numberSpriteRenderer.color = this.textColors[_columnIndex];
	}

	public void SetChecked()
	{
		this.enabledGO.SetActive(true);
		this.disabledGO.SetActive(false);
	}

	[Group("Settings")]
	[SerializeField]
	private Color[] textColors;

	[SerializeField]
	[Group("Links")]
	private Pop_Buyables buyablesDatabase;

	[SerializeField]
	[Group("Links")]
	private SpriteRenderer numberSpriteRenderer;

	[SerializeField]
	[Group("Links")]
	private SpriteRenderer checkSpriteRenderer;

	[Group("Links")]
	[SerializeField]
	private SpriteRenderer backSpriteRenderer;

	[Group("Links")]
	[SerializeField]
	private GameObject enabledGO;

	[Group("Links")]
	[SerializeField]
	private GameObject disabledGO;

	private int numberIndex;

	private int numberDisplay;
}
