/*
 * Shows daily and weekly task progress in one list, switching tabs by tasksIndex (0 daily, 1
 * weekly), and claims every finished task from both lists at once. Progress is kept in saved level
 * arrays that line up by index with the task controller's definition lists; a level of -1 marks a
 * task already claimed. Each change is saved and then followed by Refresh, which rebuilds the item
 * list and button states. Update resets tasks when the controller says the period is over and
 * keeps the countdown text current.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;
using System.Collections.Generic;
using System;

public class Pop_DailyTasks : UI_Screen_Base
{
    [SerializeField]
    [Group("ProgressLinks")]
    private Pop_RewardOverlay rewardOverlayPrefab;

    [SerializeField]
    [Group("ProgressLinks")]
    private Canvas canvas;

    [SerializeField]
    private Pop_UI_DailyTaskItem itemPrefab;

    [SerializeField]
    private GameObject taskListHolderGO;

    [SerializeField]
    private Pop_TaskController taskController;

    List<Pop_UI_DailyTaskItem> taskItems;

    [SerializeField]
    private TextMeshProUGUI textTimeRemaining;

    int tasksIndex = 0;

    /// <summary>
    /// Parallel lists: entry i of each describes the same claimable task.
    /// </summary>
    List<RewardItem> rewards = new List<RewardItem>();
    List<int> taskIndices = new List<int>();
    List<int> taskTypes = new List<int>();
    List<string> taskTitles = new List<string>();

    [SerializeField]
    private Button buttonDaily;

    [SerializeField]
    private Button buttonWeekly;

    [SerializeField]
    private Button buttonClaim;

    public override void InitScreen()
    {
        /* Common init */
        InitScreenBase();

        tasksIndex = 0;
        UIHelper.AddButton(buttonDaily, DailyPressed, true);
        UIHelper.AddButton(buttonWeekly, WeeklyPressed, true);
        UIHelper.AddButton(buttonClaim, ClaimPressed, true);

        InitTasks();
        Refresh();

        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(this.name);
    }

    public void ClaimPressed(GameObject go)
    {
        Claim();
    }

    void DailyPressed(GameObject go)
    {
        tasksIndex = 0;
        Refresh();
    }

    void WeeklyPressed(GameObject go)
    {
        tasksIndex = 1;
        Refresh();
    }

    SerializableIntArray GetTaskLevels(int type)
    {
        SerializableIntArray levels;
        if (type == 0)
        {
            levels = GameVars.bingo.saveState.dailyTaskLevels;
        }
        else
        {
            levels = GameVars.bingo.saveState.weeklyTaskLevels;
        }
        return levels;
    }

    SerializableIntArray GetTaskLevelsTotals(int type)
    {
        SerializableIntArray levels;
        if (type == 0)
        {
            levels = GameVars.bingo.saveState.dailyTaskLevelsTotals;
        }
        else
        {
            levels = GameVars.bingo.saveState.weeklyTaskLevelsTotals;
        }
        return levels;
    }

    List<Pop_TaskDef> GetTasks(int type)
    {
        List<Pop_TaskDef> tasks;

        if (type == 0)
        {
            tasks = taskController.dailyTasks;
        }
        else
        {
            tasks = taskController.weeklyTasks;
        }

        return tasks;
    }

    void Claim()
    {
        /* Create lists of unclaimed rewards */
        rewards = new List<RewardItem>();
        taskIndices = new List<int>();
        taskTypes = new List<int>();
        taskTitles = new List<string> ();

        // Goes through both lists, type 0 daily and type 1 weekly, whatever tab is showing.
        for (int type = 0; type < 2; type++)
        {
            // The daily levels or weekly levels
            SerializableIntArray levels = GetTaskLevels(type);
            List<Pop_TaskDef> tasks = GetTasks(type);

            // loop all tasks
            for (int i = 0; i < tasks.Count; i++)
            {
                Pop_TaskDef task = tasks[i];

                // The level arrays must be at least as long as the task lists, since they are
                // indexed by task position.
                int level = levels[i];

                // can claim
                if (level >= task.value)
                {
                    /* Task is ready so add to the rewards list */
                    Debug.Log("Task Complete " + task.ToString());
                    rewards.Add(task.reward);
                    taskIndices.Add(i);
                    taskTypes.Add(type);
                    taskTitles.Add(task.GetDisplayString());
                }
            }
        }

        /* The reward list contains all the rewards give them */
        if (rewards.Count != 0)
        {
            List<RewardItem> ris = new List<RewardItem>();
            List<string> titles = new List<string> ();

            /* Get the reward data */
            for (int i = 0; i < rewards.Count; i++)
            {
                var ri = rewards[i];
                ris.Add(ri);
                titles.Add(taskTitles[i]);
                /* set all the collected to be ready for next one */
                var levels = GetTaskLevels(taskTypes[i]);
                // Marking the task -1 is what records it as claimed; InitTasks then draws it as
                // complete.
                levels[taskIndices[i]] = -1;
            }

            Pop_RewardOverlay overlay = GameObject.Instantiate(rewardOverlayPrefab);
            overlay.InitFromButton(canvas.transform, titles, ris);

            // Saved after the overlay is created, so the claimed state persists even if the popup
            // is closed.
            SaveData.LocalSaveAll();
            Refresh();
        }
    }

    void Refresh()
    {
        //Call initTasks to refershing text _ update
        InitTasks();

        // refresh the claim button with the available tasks
        buttonClaim.interactable = false;
        // The claim button is enabled only when its availability indicator reports something to
        // claim.
        var dot = buttonClaim.GetComponentInChildren<Pop_UIItemAvailable>();
        if (dot.IsAvailable())
        {
            buttonClaim.interactable = true;
        }
        /* Button/Selection & Gamestate */
        buttonDaily.interactable = false;
        buttonWeekly.interactable = false;
        // The current tab's button is disabled and the other enabled, so only the tab not shown
        // can be selected.
        if (tasksIndex == 0)
        {
            buttonWeekly.interactable = true;
        }
        if (tasksIndex == 1)
        {
            buttonDaily.interactable = true;
        }
    }

    void InitTasks()
    {
        //initialize task list
        /*  Delete old ones */
        Pop_UI_DailyTaskItem[] items = taskListHolderGO.GetComponentsInChildren<Pop_UI_DailyTaskItem>();
        // Old rows are gathered before the new ones are made, so only earlier rows are destroyed.
        foreach (Pop_UI_DailyTaskItem i in items)
        {
            /* Destroy All Tasks */
            GameObject.Destroy(i.gameObject);
        }

        taskItems = new List<Pop_UI_DailyTaskItem>();

        /* Instatiate New ones */
        SerializableIntArray levels = GetTaskLevels(tasksIndex);

        SerializableIntArray levelTotals = GetTaskLevelsTotals(tasksIndex);
        List<Pop_TaskDef> tasks = GetTasks(tasksIndex);

        /*Make prefabs based on number of required task*/
        for (int i = 0; i < tasks.Count; i++)
        {
            Pop_UI_DailyTaskItem item = GameObject.Instantiate(itemPrefab);
            taskItems.Add(item);
            item.transform.SetParent(taskListHolderGO.transform);
            item.transform.localScale = new Vector3(1f, 1f, 1f);

            Pop_TaskDef task = tasks[i];

            int level = levels[i];
            int levelTotal = levelTotals[i];
            int requiredValue = task.value; // the value needed to complete the task

            bool completed = false;
            // A claimed task shows as full: required 10 with total 14 shows "14 / 10", while total
            // 7 shows "10 / 10".
            if (level == -1)
            {
                if (levelTotal >= requiredValue)
                {
                    level = levelTotal;
                }
                else
                {
                    level = requiredValue;
                }
                completed = true;
            }
            else
            {
                completed = false;
            }
      

            item.fillbarText.text = level.ToString() + " / " + requiredValue.ToString();
            item.fillBarImage.fillAmount = TNUtils.ScaleTo(0f, 1f, 0f, requiredValue, level);
            // Any fill above 1 is clamped so the bar never overflows.
            if (item.fillBarImage.fillAmount > 1f)
            {
                item.fillBarImage.fillAmount = 1f;
            }
            item.taskText.text = task.GetDisplayString();
            // The reward type's integer value picks the sprite.
            item.SetImageSprite((int)task.reward.rewardType);
            item.SetCompleted(completed);

            item.numGemsText.text = task.reward.rewardValue.ToString();
        }
    }

    void DoAdd()
    {
        // Adds one step of progress to every unclaimed task in both lists, leaving claimed (-1)
        // entries alone.
        for (int i = 0; i < GameVars.bingo.saveState.dailyTaskLevels.Length; i++)
        {
            if (GameVars.bingo.saveState.dailyTaskLevels[i] != -1)
            {
                GameVars.bingo.saveState.dailyTaskLevels[i]++;
            }
        }
        for (int i = 0; i < GameVars.bingo.saveState.weeklyTaskLevels.Length; i++)
        {
            if (GameVars.bingo.saveState.weeklyTaskLevels[i] != -1)
            {
                GameVars.bingo.saveState.weeklyTaskLevels[i]++;
            }
        }

        SaveData.LocalSaveAll();
        Refresh();
    }

    void Update()
    {
        /* If time is up reset */
        if (taskController.TestForReset())
        {
            SaveData.LocalSaveAll();
            Refresh();
        }

        if (tasksIndex == 0)
        {
            TimeSpan t = GameVars.bingo.GetTimeUntilDailyTaskFinishes();
            // "#00" pads to two digits, e.g. 5 hours shows as "05"; the daily timer leaves out
            // days.
            string tc = t.Hours.ToString("#00") + ":" + t.Minutes.ToString("#00") + ":" + t.Seconds.ToString("#00");
            textTimeRemaining.text = "Time Remaining : " + tc;

        }
        else
        {
            TimeSpan t = GameVars.bingo.GetTimeUntilWeeklyTaskFinishes();
            // The weekly timer puts the day count first, e.g. 2:03:15:09.
            string tc = t.Days.ToString("#0") + ":" + t.Hours.ToString("#00") + ":" + t.Minutes.ToString("#00") + ":" + t.Seconds.ToString("#00");
            textTimeRemaining.text = "Time Remaining : " + tc;
        }

    }
}
