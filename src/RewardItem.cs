/*
 * One reward: type, amount and valueNeeded. It can copy itself, give a label and apply itself to
 * save data and currency, logging analytics.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardItem
{
    [SerializeField]
    public int rewardValue;
    [SerializeField]
    public RewardType rewardType;
    [SerializeField]
    public int valueNeeded;

    public RewardItem()
    {

    }

    /// <summary>
    /// Copies all three serialized fields into a new instance.
    /// </summary>
    public RewardItem Clone()
    {
        RewardItem ri = new RewardItem();
        ri.rewardValue = rewardValue;
        ri.rewardType = rewardType;
        ri.valueNeeded = valueNeeded;

        return ri;
    }

    public string GetRewardText()
    {
        if (rewardType == RewardType.Gems)
        {
            return "Gems!";
        }
        if (rewardType == RewardType.InstantCoins)
        {
            return "Coins!";
        }
        // The DailyCherries type is labelled as daily gems.
        if(rewardType == RewardType.DailyCherries)
        {
            return "Daily Gems!";
        }
        if(rewardType == RewardType.ShopItem)
        {
            return "Shop Item!";
        }
        // Any other type gets an empty label.
        return string.Empty;
    }

    /// <summary>
    /// Applies only rewardType's branch; valueNeeded is not read here.
    /// </summary>
    public void AwardValues()
    {
        if(rewardType == RewardType.DailyCherries)
        {
            // Adds to the saved bonus daily gems with no analytics event, unlike the other types.
            GameVars.bingo.saveState.bonusDailyGems += rewardValue;
        }

        if (rewardType == RewardType.Gems)
        {
            GameVars.bingo.AddGems(rewardValue);
            TNAnalytics.GainCurrency(TNAnaltyicsCurrency.Gems, "reward_item", rewardValue);
        }

        if (rewardType == RewardType.InstantCoins)
        {
            GameVars.AddCash(rewardValue);
            TNAnalytics.GainCurrency(TNAnaltyicsCurrency.Coins, "reward_item", rewardValue);
        }

        if (rewardType == RewardType.ShopItem)
        {
            // For shop items, rewardValue is the shop item passed to SetOwnedShopItem; it is
            // marked owned and made the only selection in its category.
            GameVars.bingo.SetOwnedShopItem(rewardValue, true);
            GameVars.bingo.SetOnlySelectedShopItemInCategory(rewardValue);
            TNAnalytics.GainCurrency(TNAnaltyicsCurrency.ShopItem, "reward_item", rewardValue);
        }
    }

    public override string ToString()
    {
        string s = rewardType.ToString() + "  " + rewardValue.ToString() + "   :   " + valueNeeded.ToString();
        return s;
    }
}
