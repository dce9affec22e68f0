/*
 * Set of flags choosing which sections of the spreadsheet data to import. All flags start true,
 * and SetAll or Clone set or copy the whole set.
 */
using UnityEngine;

[System.Serializable]
// ========================================================
public class SpreadsheetImportOptions
{
  public bool globals;
  public bool levels;
  public bool wheelOfFortune;
  public bool slots;
  public bool xp;
  public bool treasure;
  public bool shop;
  public bool stickers;
  public bool tasks;
  public bool iap;
  public bool powerups;
  public bool creatures;
  public bool megabingo;

  // ========================================================
  public SpreadsheetImportOptions()
  {
    // New options import every section by default.
    SetAll(true);
  }

  // ========================================================
  public void SetAll(bool val)
  {
    globals = val;
    levels = val;
    wheelOfFortune = val;
    slots = val;
    xp = val;
    treasure = val;
    shop = val;
    stickers = val;
    tasks = val;
    iap = val;
    powerups = val;
    creatures = val;
    megabingo = val;

  }

  // ========================================================
  public SpreadsheetImportOptions Clone()
  {
    // The new object starts with all flags true and each one is then overwritten, so a flag added
    // to the class must also be added here and in SetAll.
    SpreadsheetImportOptions other = new SpreadsheetImportOptions();

    other.globals = globals;
    other.levels = levels;
    other.wheelOfFortune = wheelOfFortune;
    other.slots = slots;
    other.xp = xp;
    other.treasure = treasure;
    other.shop = shop;
    other.stickers = stickers;
    other.tasks = tasks;
    other.iap = iap;
    other.powerups = powerups;
    other.creatures = creatures;
    other.megabingo = megabingo;

    return other;
  }
} 
