/*
 * A progress box that, besides the eased fill bar and a "value/max title" label, shows the icon
 * and amount of the current level's reward, a level counter and an all-complete overlay.
 * GetMinMaxValues does the same range calculation as in UI_LevelAndValueBox. A linked
 * UI_RewardHolder2 starts hidden in Awake and is filled and refreshed through InitRewardHolder and
 * UpdateRewardHolder, which only forward to it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_LevelAndValueBox2 : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI valueText;

    [SerializeField]
    private Image fillImage;

    [SerializeField]
    public Image rewardIconImage;

    [SerializeField]
    public TextMeshProUGUI rewardValueText;

    [SerializeField]
    public TextMeshProUGUI totalAmountText;

    [SerializeField]
    public Sprite[] imageSprites;

    [SerializeField]
    public UI_RewardHolder2 rewardHolder;
    
    [SerializeField]
    public GameObject allCompleteOverlayGO;


    private float fillLevel;
    private float toFillLevel;

    /// <summary>
    /// Both fill values start at 0, so the first InitFromController animates the bar up from empty.
    /// </summary>
    void Awake()
    {
        fillLevel = 0.0f;
        toFillLevel = 0.0f;

        rewardHolder.SetVisibility(false);
    }

    /// <summary>
    /// Shows or hides the reward holder, whose visibility starts off in Awake.
    /// </summary>
    void ToggleSliderPressed()
    {
        rewardHolder.ToggleVisibility();
    }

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

    public void UpdateRewardHolder(LevelAndValue _levelAndValue)
    {
        rewardHolder.UpdateFromController(_levelAndValue);
    }

    public void InitRewardHolder(RewardGroup _rewardGroup, string _amountPostfix)
    {
        rewardHolder.InitFromController(_rewardGroup,_amountPostfix);
    }

    public void InitFromController(string title, LevelAndValue levelAndValue, RewardGroup rewardGroup, bool useIndependentLevelValues)
    {
        int levelIndex = levelAndValue.GetLevel_TestingForComplete(rewardGroup);

        IntVector2 minMaxValues = GetMinMaxValues(levelAndValue, rewardGroup, useIndependentLevelValues);

        int minValue = minMaxValues.x;
        int maxValue = minMaxValues.y;

        this.toFillLevel = TNUtils.ScaleToPreLimit(0.0f, 1.0f, minValue, maxValue, levelAndValue.value);

        valueText.text = levelAndValue.value.ToString() + "/" + maxValue + " " + title;

        SetImageSpriteAndText(rewardGroup.GetItem(levelAndValue.GetLevel_TestingForComplete(rewardGroup)));

        // When complete, the counter shows N/N with the overlay. Otherwise it is 1-based; for
        // example, level 2 with 5 items reads 3/5.
        if (levelAndValue.IsComplete(rewardGroup))
        {
            allCompleteOverlayGO.SetActive(true);
            totalAmountText.text = rewardGroup.GetNumItems() + "/" + rewardGroup.GetNumItems();
        }
        else
        {
            allCompleteOverlayGO.SetActive(false);
            totalAmountText.text = (levelAndValue.level +1) + "/" + rewardGroup.GetNumItems();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Uses the same easing as the other box: 5 × deltaTime of the remaining gap per frame.
        fillLevel += (toFillLevel - fillLevel) *5.0f * Time.deltaTime;
        fillImage.fillAmount = fillLevel;
    }

    public void SetImageSpriteAndText(RewardItem rewardItem)
    {
        // For shop items, rewardValue is used as the buyables database key, and the item's shop
        // sprite and category name are shown instead of an amount.
        if (rewardItem.rewardType == RewardType.ShopItem)
        {
            Pop_BuyableDef def = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(rewardItem.rewardValue);
            rewardIconImage.sprite = def.shopSprite;
            rewardValueText.text = def.category.ToString();
        }
        else
        {
            rewardValueText.text = rewardItem.rewardValue.ToString();
            // Indexes imageSprites by the RewardType's integer value, so the array must follow the
            // enum's order with a slot for every type used.
            rewardIconImage.sprite = imageSprites[(int)rewardItem.rewardType];
        }
    }
}
