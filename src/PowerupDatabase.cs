/*
 * Serializable powerup catalogue with standard and premium costs, scarcity tables and index or ID
 * lookups over the items array.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerupDatabase
{
    [SerializeField]
    public PowerupDatabaseItem[] items;

    [SerializeField]
    public int costStandard;
    [SerializeField]
    public int costPremium;
    [SerializeField]
    public List<ScarcityData> scarcityData;

    public int GetNumItems()
    {
        return items.Length;
    }

    /// <summary>
    /// Matches by reference; an item not in the array also returns 0, the same as the first item.
    /// </summary>
    public int GetItemIndex(PowerupDatabaseItem item)
    { 
        for(int i = 0; i < items.Length; ++i)
        {
            if(items[i] == item)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Keeps only active items whose scarcity enum, cast to int, equals scarcityIndex; returns an
    /// empty list when none match.
    /// </summary>
    public List<PowerupDatabaseItem> GetActiveScarcityItemsList(int scarcityIndex)
    {
        List<PowerupDatabaseItem> pdiList = new List<PowerupDatabaseItem>();

        for (int i = 0; i < items.Length; ++i)
        {
            PowerupDatabaseItem item = items[i];
            
            if (item.isActive && ((int)item.scarcity) == scarcityIndex)
            {
                pdiList.Add(item);
            }
        }

        return pdiList;
    }

    /// <summary>
    /// Returns the first item whose ID matches, or null.
    /// </summary>
    public PowerupDatabaseItem GetItemBySpreadsheetId(string id)
    {
        for (int i = 0; i < items.Length; ++i)
        {
            PowerupDatabaseItem item = items[i];
            if (item.spreadsheetID == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for any index outside 0 to Length-1 rather than throwing.
    /// </summary>
    public PowerupDatabaseItem GetItem(int index)
    {
        if (index < 0)
        {
            return null;
        }
        if (index >= items.Length)
        {
            return null;
        }
        return items[index];
    }

    /// <summary>
    /// Draws over the whole array using RandBetweenInt bounds 0 and Length-1; category does not
    /// affect the choice.
    /// </summary>
    public PowerupDatabaseItem GetRandomItem(int category)
    {
        int index = TNRandom.RandBetweenInt(0, items.Length - 1);
        return items[index];
    }
}
