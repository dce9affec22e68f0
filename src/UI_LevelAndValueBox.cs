/*
 * Shows progress toward the next reward threshold as a title, a "value/max" label and a fill bar
 * that eases toward its target. InitFromController gets the threshold range from GetMinMaxValues
 * and sets the target fill, and Update moves the shown fill toward it each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_LevelAndValueBox : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI valueText;

    [SerializeField]
    private Image fillImage;

    [SerializeField]
    private bool appendLevelToTitle;

    private float fillLevel;
    private float toFillLevel;

    void Awake()
    {
        fillLevel = 0.0f;
        toFillLevel = 0.0f;
    }

    /// <summary>
    /// When complete, the range runs from 0 to the last item's threshold. Otherwise max is the
    /// current level's threshold and min is the previous level's, or 0 when there is no previous
    /// item or levels count independently. For example, thresholds 100, 250, 500 at level 1 give
    /// 100 to 250, or 0 to 250 if independent.
    /// </summary>
    public static IntVector2 GetMinMaxValues(LevelAndValue levelAndValue, RewardGroup rewardGroup, bool useIndependentLevelValues)
    {
        int minValue = 0;
        int maxValue = 0;

        if (levelAndValue.IsComplete(rewardGroup))
        {
            RewardItem ri = rewardGroup.GetLastItem();
            maxValue = ri.valueNeeded;
        }
        else
        {
            RewardItem riFinal = rewardGroup.GetItem(levelAndValue.level);
            RewardItem riInitial = rewardGroup.GetItem(levelAndValue.level - 1);
            if (riInitial != null)
                minValue = riInitial.valueNeeded;

            if (useIndependentLevelValues)
                minValue = 0;

            maxValue = riFinal.valueNeeded;
        }

        return new IntVector2(minValue, maxValue);
    }

    public void InitFromController(string title, LevelAndValue levelAndValue, RewardGroup rewardGroup, bool useIndependentLevelValues)
    {
        titleText.text = title;
        int levelIndex = levelAndValue.GetLevel_TestingForComplete(rewardGroup);

        // The level index is zero-based, so 1 is added for display.
        if (appendLevelToTitle)
            titleText.text += " " + (levelIndex+1).ToString();

        IntVector2 minMaxValues = GetMinMaxValues(levelAndValue, rewardGroup, useIndependentLevelValues);

        int minValue = minMaxValues.x;
        int maxValue = minMaxValues.y;

        // Passes the 0 to 1 output range and the min to max input range along with the current
        // value.
        this.toFillLevel = TNUtils.ScaleToPreLimit(0.0f, 1.0f, minValue, maxValue, levelAndValue.value);
        valueText.text = levelAndValue.value.ToString() + "/" + maxValue;
    }

	// Update is called once per frame
	void Update ()
    {
        // Each frame closes 5 × deltaTime of the remaining gap, about 8% at 60 fps, so the bar
        // eases up from the 0 set in Awake.
        fillLevel += (toFillLevel - fillLevel) * 5.0f * Time.deltaTime;
        fillImage.fillAmount = fillLevel;
	}
}
