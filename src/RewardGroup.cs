/*
 * Named, serializable list of reward items; add to it with copies, and read items by index with
 * range checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RewardGroup
{
    [SerializeField]
    public string id;
    [SerializeField]
    public List<RewardItem> items;

    public RewardGroup()
    {
    }

    /// <summary>
    /// Must run before AddRewardItemClone when built with the empty constructor, since that leaves
    /// items null.
    /// </summary>
    public void Reset(string _id)
    {
        id = _id;
        items = new List<RewardItem>();
    }

    /// <summary>
    /// Stores a copy, so later edits to the source item do not change this group.
    /// </summary>
    public void AddRewardItemClone(RewardItem ri)
    {
        items.Add(ri.Clone());
        
    }

    public int GetNumItems()
    {
        return items.Count;
    }

    public RewardItem GetLastItem()
    {
        // With an empty list the index is -1, so this returns null.
        return GetItem(items.Count - 1);
    }

    public RewardItem GetItem(int index)
    {
        if(index < 0)
        {
            return null;
        }
        if(index >= items.Count)
        {
            return null;
        }
        return items[index];
    }


    public override string ToString()
    {
        string s = id;
        if (items != null)
        {
            s += "   " + items.Count.ToString();
        }
        return s;
    }
}
