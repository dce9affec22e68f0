/*
 * Serialized list of stickers with their group indices, plus per-group reward groups. It looks up
 * a sticker by group and position and offers a debug check of group sizes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StickersDatabase
{
  [SerializeField]
  public StickersDatabaseItem[] items;

  [SerializeField]
  public List<RewardGroup> rewardGroups;

  const int numPerGroup = 9;
  
  // ========================================================
  public int GetNumGroups()
  {
    // Integer division drops a partial group: 30 items at 9 per group give 3 groups.
    int numGroups = items.Length / numPerGroup;
    return numGroups;
  }

  // ========================================================
  public void Verify()
  {
    int numGroups = items.Length / numPerGroup;
    int checkLength = numGroups * numPerGroup;
    Debug.Log("Verifying Stickers");
    Debug.Log(items.Length + " / " + checkLength);
    List<int> counts = new List<int>();
    for (int i = 0; i < GetNumGroups(); i++)
    {
      counts.Add(0);
    }
    foreach(StickersDatabaseItem item in items)
    {
      while (counts.Count <= item.groupIndex) counts.Add(0);
      counts[item.groupIndex]++;
    }
    for (int i = 0; i < counts.Count; i++)
    {
      Debug.Log("Group " + i + "  count:" + counts[i]);
    }
  }

  // ========================================================
  public int GetNumItems()
  {
    return items.Length;
  }

  // ========================================================
  public StickersDatabaseItem GetItem(int group, int index)
  {
    // Position within a group follows array order, and each call scans all items.
    List<StickersDatabaseItem> sticks = new List<StickersDatabaseItem>();
    foreach(StickersDatabaseItem item in items)
    {
      if (item.groupIndex == group)
      {
        sticks.Add(item);
      }
    }
    // Out-of-range positions return null instead of throwing.
    if (index < 0)
    {
      return null;
    }
    else if (index >= sticks.Count)
    {
      return null;
    }
    return sticks[index];
  }

}
