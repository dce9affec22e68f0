/*
 * One serialized powerup definition with sprite fallbacks, a localized description and a debug
 * string.
 */
using UnityEngine;

[System.Serializable]
public class PowerupDatabaseItem
{
    [SerializeField]
    public string spreadsheetID;
    [SerializeField]
    public GameVars_Bingo.PowerupScarcity scarcity;
    [SerializeField]
    public GameVars_Bingo.PowerupType type;
    [SerializeField]
    public int value;
    [SerializeField]
    public Sprite iconSprite;
    [SerializeField]
    public Sprite gameSprite;
    [SerializeField]
    public Sprite boardSprite;
    [SerializeField]
    public int time;
    [SerializeField]
    public string description;
    [SerializeField]
    public string displayName;
    [SerializeField]
    public bool isActive;

    /// <summary>
    /// Falls back to the icon when no game sprite is set.
    /// </summary>
    public Sprite GetGameSprite()
    {
        if (gameSprite != null)
        {
            return gameSprite;
        }
        return iconSprite;
    }

    /// <summary>
    /// Fallback chain: board sprite, then game sprite, then icon.
    /// </summary>
    public Sprite GetGameBoardSprite()
    {
        if(boardSprite != null)
        {
            return boardSprite;
        }
        return GetGameSprite();
    }

    public string GetDisplayName()
    {
        return displayName;
    }

    public string GetDescription()
    {
        // description is used as a localization key and is translated into the current language on
        // each call.
        string s = LocalizationDatabase.GetAsset().TranslateString(description, GameVars.GetCurrentLanguage());
        return s;
    }

    public override string ToString()
    {
        return spreadsheetID + " : " + type.ToString() + " " + scarcity.ToString() + "  :  " + displayName;
    }
}
