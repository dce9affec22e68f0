/*
 * Holds one task definition with a current value and a gem reward, and formats them as text for
 * display or debug logging.
 */
using UnityEngine;

// ========================================================
public class Pop_Task
{
  public Pop_TaskDef taskDef;
  public int value;
  public int numGemsRewarded;

  public string GetDisplayText()
  {
    string t = taskDef.type.ToString() + " : " + value;
    return t;
  }

  public override string ToString()
  {
    string t = taskDef.type.ToString() + " : " + value + "  -> " + numGemsRewarded;
    return t;
  }

}
