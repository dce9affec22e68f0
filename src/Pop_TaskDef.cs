/*
 * Defines one task by its event type, target value and reward. It builds the player-facing
 * sentence, such as Play 3 rounds, and ToString appends the reward text after a colon.
 */
using UnityEngine;

[System.Serializable]
// ========================================================
public class Pop_TaskDef
{
  public enum Type
  {
    PlayXRounds,
    GetXDaubs,
    GetXSingleBingos,
    GetXDoubleBingos,
    GetXTripleBingos,
    GetXQuadrupleBingos,
    UseXPowerups,
    GetXStickers,
    GetXPuzzlePieces,
  }

  [SerializeField]
  public Type type;

  [SerializeField]
  public int value;

  [SerializeField]
  public RewardItem reward = new RewardItem();

  // ========================================================
  private string Plural(string s, int amt)
  {
    // Only amounts above 1 take an s, so 0 and 1 stay singular: Get 1 daub, but Get 2 daubs.
    if (amt > 1)
    {
      return s + "s";
    }
    return s;
  }

  // ========================================================
  public string GetDisplayString()
  {
    // Stays empty if type matches none of the branches below.
    string t = string.Empty;
    string amtStr = value.ToString();
    if (type == Type.PlayXRounds)
    {
      t = "Play " + amtStr + Plural(" round", value);
    }
    else if (type == Type.GetXDaubs)
    {
      t = "Get " + amtStr + Plural(" daub", value);
    }
    else if (type == Type.GetXSingleBingos)
    {
      t = "Get " + amtStr + Plural(" single bingo", value);
    }
    else if (type == Type.GetXDoubleBingos)
    {
      t = "Get " + amtStr + Plural(" double bingo", value);
    }
    else if (type == Type.GetXTripleBingos)
    {
      t = "Get " + amtStr + Plural(" triple bingo", value);
    }
    else if (type == Type.GetXQuadrupleBingos)
    {
      // Quadruple bingos are shown to the player as super bingos, and GetXPuzzlePieces further
      // down as picture tokens.
      t = "Get " + amtStr + Plural(" super bingo", value);
    }
    else if (type == Type.UseXPowerups)
    {
      t = "Use " + amtStr + Plural(" powerup", value);
    }
    else if (type == Type.GetXStickers)
    {
      t = "Get " + amtStr + Plural(" sticker", value);
    }
    else if (type == Type.GetXPuzzlePieces)
    {
      t = "Get " + amtStr + Plural(" picture token", value);
    }

    return t;
  }

  // ========================================================
  public override string ToString()
  {
    string t = GetDisplayString();
    return t + " : " + reward.ToString();
  }
}
