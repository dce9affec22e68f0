/*
 * Serialized data for one sticker: its group, name, value and sprites, with name text for display
 * and debugging.
 */
using UnityEngine;


[System.Serializable]
public class StickersDatabaseItem
{
  [SerializeField]
  public int groupIndex;

  [SerializeField]
  public string name;

  [SerializeField]
  public int value;

  [SerializeField]
  public Sprite iconSprite;

  [SerializeField]
  public Sprite gameSprite;

  [SerializeField]
  public Sprite levelOverSprite;
  
  // ========================================================
  public Sprite GetGameSprite()
  {
    // Falls back to the icon when no separate in-game sprite is set.
    if (gameSprite != null)
    {
      return gameSprite;
    }
    return iconSprite;
  }

  // ========================================================
  public string GetDisplayName()
  {
    return name;
  }

  // ========================================================
  public override string ToString()
  {
    return name + " (" + groupIndex + ")";
  }
}
