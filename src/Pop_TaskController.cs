/*
 * Tracks progress on the daily and weekly task lists, whose per-task levels and running totals
 * live in GameVars.bingo.saveState in arrays indexed the same way as dailyTasks and weeklyTasks.
 * Game code reports events through AddValue. It first applies any daily or weekly reset, then
 * raises matching levels and records newly finished tasks in a per-round list.
 * ResetReportingForRound must run before the first AddValue, because that list starts unset, and
 * GetReportingForRound returns what finished since the last reset. Claim counts and aggregate
 * stats are read back from the same saved arrays.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu]
// ========================================================
public class Pop_TaskController : ScriptableObject
{
  [SerializeField]
  public List<Pop_TaskDef> dailyTasks;

  [SerializeField]
  public List<Pop_TaskDef> weeklyTasks;

  /// <summary>
  /// Tasks completed since the last ResetReportingForRound; null until that method first runs.
  /// </summary>
  private List<Pop_TaskDef> roundReportList;

  // ========================================================
  public void DoSetDirty()
  {
  }

  // ========================================================
  public bool HaveAnyBeenAddedTo()
  {
    // Type 0 is the daily side and 1 the weekly side, as chosen by GetTaskLevels and GetTasks.
    for (int type = 0; type < 2; type++)
    {
      SerializableIntArray levels = GetTaskLevels(type);

      for (int i = 0; i < levels.Length; i++)
      {
        if (levels[i] > 0)
        {
          return true;
        }
      }
    }
    return false;
  }

  // ========================================================
  public int GetNumUnclaimed()
  {
    List<RewardItem> list = GetClaimList();
    return list.Count;
  }


  // ========================================================
  List<RewardItem> GetClaimList()
  {
    List<RewardItem> list = new List<RewardItem>();

    // Get the daily and weekly sides
    for (int type = 0; type < 2; type++)
    {
      SerializableIntArray levels = GetTaskLevels(type);
      List<Pop_TaskDef> tasks = GetTasks(type);

      for (int i = 0; i < tasks.Count; i++)
      {
        Pop_TaskDef task = tasks[i];
        // A task is claimable once its level has reached its target value; AddValue caps levels at
        // that value, so equality is the usual case.
        if (levels[i] >= tasks[i].value)
        {
          list.Add(task.reward);
        }
      }
    }
    return list;
  }

  // ========================================================
  SerializableIntArray GetTaskLevels(int type)
  {
    SerializableIntArray myLevels;
    if (type == 0)
    {
      myLevels = GameVars.bingo.saveState.dailyTaskLevels;
    }
    else
    {
      myLevels = GameVars.bingo.saveState.weeklyTaskLevels;
    }
    return myLevels;
  }

  // ========================================================
  List<Pop_TaskDef> GetTasks(int type)
  {
    List<Pop_TaskDef> tasks;
    if (type == 0)
    {
      tasks = dailyTasks;
    }
    else
    {
      tasks = weeklyTasks;
    }
    return tasks;
  }


  // ========================================================
  public bool TestForReset()
  {
    GameVars_Bingo gameVars = GameVars.bingo;
    System.TimeSpan timeSinceLastDailyTask = gameVars.GetTimeSinceDailyTask();

    bool didReset = false;
    // Days counts whole days, so the daily reset needs at least 24 hours since the last daily
    // task, and the weekly reset needs seven whole days.
    if (timeSinceLastDailyTask.Days > 0)
    {
      gameVars.ResetDailyBonuses();
      didReset = true;
    }
    if (gameVars.GetTimeSinceWeeklyTask().Days >= 7)
    {
      gameVars.ResetWeeklyBonuses();
      didReset = true;
    }
    return didReset;
  }

  // ========================================================
  public int GetDailyBingos()
  {
    int total = 0;
    // Weights each kind by how many bingos it holds: totals of 2 single and 1 double give 2 + 1 *
    // 2 = 4.
    total += GetDailyStatValueTotal(Pop_TaskDef.Type.GetXSingleBingos);
    total += GetDailyStatValueTotal(Pop_TaskDef.Type.GetXDoubleBingos) * 2;
    total += GetDailyStatValueTotal(Pop_TaskDef.Type.GetXTripleBingos) * 3;
    total += GetDailyStatValueTotal(Pop_TaskDef.Type.GetXQuadrupleBingos) * 4;

    return total;
  }

  // ========================================================
  public int GetDailyStatValueTotal(Pop_TaskDef.Type type)
  {
    // Reads the running total for the first daily task of this type, since totals share indexes
    // with dailyTasks; returns 0 if no daily task has the type.
    SerializableIntArray totals = GameVars.bingo.saveState.dailyTaskLevelsTotals;
    List<Pop_TaskDef> tasks = dailyTasks;
    for (int i = 0; i < tasks.Count; i++)
    {
      Pop_TaskDef task = tasks[i];
      if (task.type == type)
      {
        return totals[i];
      }
    }
    return 0;
  }

  // ========================================================
  public void AddValue(Pop_TaskDef.Type type, int amt)
  {
    // The same event feeds both lists, each with its own level and total arrays.
    AddValue(dailyTasks, GameVars.bingo.saveState.dailyTaskLevels, GameVars.bingo.saveState.dailyTaskLevelsTotals, type, amt);
    AddValue(weeklyTasks, GameVars.bingo.saveState.weeklyTaskLevels, GameVars.bingo.saveState.weeklyTaskLevelsTotals, type, amt);
  }

  // ========================================================
  public void AddValue(List<Pop_TaskDef> tasks, SerializableIntArray levels, SerializableIntArray totalsLevels, Pop_TaskDef.Type type, int amt)
  {
    // Applies any due reset before counting, so progress lands in the current day or week rather
    // than an expired one.
    TestForReset();

    for (int i = 0; i < tasks.Count; i++)
    {
      Pop_TaskDef task = tasks[i];
      if (task.type == type)
      {
        // The total grows on every matching event, even after the task is finished or while its
        // level is -1.
        totalsLevels[i] += amt;
        // Levels only move while below the target and not -1, so a finished task enters the round
        // report once.
        if ((levels[i] < task.value) && (levels[i] != -1))
        {
          levels[i] += amt;

          // check for done
          if (levels[i] >= task.value)
          {
            // Clamps overshoot: with target 5, level 3 and amt 4, the level reaches 7, is stored
            // as 5, and the task is reported.
            levels[i] = task.value;
            roundReportList.Add(task);
          }

          // Keeps the total at least as large as the level.
          if (totalsLevels[i] < levels[i])
          {
            totalsLevels[i] = levels[i];
          }
        }
      }
    }
  }

  // ========================================================
  public List<Pop_TaskDef> GetReportingForRound()
  {
    return roundReportList;
  }

  // ========================================================
  public void ResetReportingForRound()
  {
    // Call at the start of each round, and before any AddValue.
    roundReportList = new List<Pop_TaskDef>();
  }
}
