/*
 * Scarcity settings for one powerup type, with standard and VIP column values; the constructor
 * starts both lists empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ScarcityData
{
    [SerializeField]
    public int type;

    [SerializeField]
    public GameVars_Bingo.PowerupType powerupType;
    [SerializeField]
    public List<int> columnValues;
    [SerializeField]
    public List<int> columnValues_VIP;

    public ScarcityData()
    {
        columnValues = new List<int>();
        columnValues_VIP = new List<int>();
    }

    /// <summary>
    /// Reads indices 0 to 2 of both lists, so each list needs at least three entries before this is
    /// called.
    /// </summary>
    public override string ToString()
    {
        string s = type.ToString() + " " + powerupType.ToString() + "  : ";
        s += columnValues[0].ToString() + " / ";
        s += columnValues[1].ToString() + " / ";
        s += columnValues[2].ToString()+" :: ";

        s += columnValues_VIP[0].ToString() + " / ";
        s += columnValues_VIP[1].ToString() + " / ";
        s += columnValues_VIP[2].ToString();

        return s;
    }
}
