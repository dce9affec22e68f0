/*
 * Runs the creature rescue screen, where collected footprints (stored as numHorseshoesCollected)
 * free a fenced creature. InitScreen numbers the footprint buttons, sets their states from the
 * saved count and plays an intro coroutine that fades in the info, fence, creature and buttons.
 * Once four footprints have been pressed, four are deducted and one point is added to the
 * creatures' LevelAndValue. InitReleasedUnicornCR then plays the release, grants a reward from the
 * creature reward group if that point completed a level, and restarts the intro. Refresh redraws
 * the count, the info text and the level box after each change.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;


public class UI_CreatureCollection : UI_Screen_Base
{       
    [SerializeField]
    [Group("Links")]
    AudioPlayerGroup audioGroup;
    [SerializeField]
    [Group("Links")]
    Pop_RewardOverlay rewardOverlayPrefab;
    [SerializeField]
    [Group("Links")]
    Canvas canvas;
    [SerializeField]
    [Group("Links")]
    CanvasGroup fenceCanvasGroup;
    [SerializeField]
    [Group("Links")]
    CanvasGroup buttonBoxCanvasGroup;    
    [SerializeField]
    [Group("Links")]
    CanvasGroup rescuedInfoCanvasGroup;
    [SerializeField]
    [Group("Links")]
    CanvasGroup rescueMeInfoCanvasGroup;
    [SerializeField]
    [Group("Links")]
    Button backButton;
    [SerializeField]
    [Group("Links")]
    GameObject particleSystemGO;
    [SerializeField]
    [Group("Links")]
    UI_LevelAndValueBox2 levelAndValueBox;
    [SerializeField]
    [Group("Links")]
    UI_CreatureFootprint[] footprints;
    [SerializeField]
    [Group("Links")]
    UI_CreatureItem creatureItem;
    [SerializeField]
    [Group("Links")]
    GameObject creatureHolderGO;
    [SerializeField]
    [Group("Links")]
    TextMeshProUGUI numFootprintsText;
    [SerializeField]
    [Group("Links")]    
    TextMeshProUGUI numFootprintsInfoText;

    List<UI_PictureRevealItem> items;
    int pictureIndex;
    int numClicked;
    public bool isAwardingTiles;
    int currentCreatureIndex;

    public override void InitScreen()
    {
        InitScreenBase();

        MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().uiMusicClips[1], 0.5f);

        numClicked = 0;
        // InitFootprints assigns the indices that ResetFootprints compares with the saved count,
        // so it must run first.
        InitFootprints();
        ResetFootprints();

        particleSystemGO.SetActive(false);

        RewardGroup rg = GetRewardGroup();
        LevelAndValue lv = GetLevelAndValue();

        levelAndValueBox.InitRewardHolder(rg, "Unicorn Collection");
       

        StartCoroutine(InitCapturedUnicornCR());

        Refresh();
        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(this.name);
    }

    IEnumerator FadeCanvasGroupCR(CanvasGroup cg, bool fadeIn, float duration)
    {
        // Based on Time.time, so fades follow the game's time scale.
        float startTime = Time.time;
        float endTime = startTime + duration;
        bool hasCompleted = false;

        if (fadeIn)
        {
            while (!hasCompleted)
            {
                float timeNow = Time.time;
                float alpha = TNUtils.ScaleTo(0f, 1f, startTime, endTime, timeNow);

                // Each loop ends only when the value reaches its end bound, which is then clamped,
                // so the last frame sets the exact target alpha.
                if (alpha >= 1)
                {
                    alpha = 1f;
                    hasCompleted = true;
                }

                cg.alpha = alpha;

                yield return null;
            }
        }
        else
        {
            while (!hasCompleted)
            {
                float timeNow = Time.time;
                float alpha = TNUtils.ScaleTo(1f, 0f, startTime, endTime, timeNow);

                if (alpha <= 0)
                {
                    alpha = 0;
                    hasCompleted = true;
                }

                cg.alpha = alpha;

                yield return null;
            }
        }
    }

    IEnumerator InitCapturedUnicornCR()
    {
        
        // Everything starts hidden so the fades below begin from zero alpha.
        rescuedInfoCanvasGroup.alpha = 0;
        rescueMeInfoCanvasGroup.alpha = 0;
        SetFenceVisible(false);
        SetUnicornVisible(false);        
        buttonBoxCanvasGroup.alpha = 0;

        
        creatureItem.Setup(currentCreatureIndex);        

        // After a 0.5 s pause, the four fades run one after another, each nested coroutine
        // finishing before the next starts, for about 1.6 s more.
        yield return new WaitForSeconds(0.5f);

        yield return FadeCanvasGroupCR(rescueMeInfoCanvasGroup, true, 0.3f);
        yield return FadeCanvasGroupCR(fenceCanvasGroup, true, 0.5f);
        yield return FadeCanvasGroupCR(creatureItem.canvasGroup, true, 0.5f);
        yield return FadeCanvasGroupCR(buttonBoxCanvasGroup, true, 0.3f);
       
    }

    IEnumerator InitReleasedUnicornCR(bool hasCompleted)
    {
        // Stays disabled until the restarted intro finishes at the end of this coroutine, so the
        // back button cannot be used during the sequence.
        backButton.interactable = false;
        buttonBoxCanvasGroup.alpha = 0;

        yield return FadeCanvasGroupCR(rescueMeInfoCanvasGroup, false, 0.3f);

        audioGroup.Play("RescuedPopup");
        yield return FadeCanvasGroupCR(rescuedInfoCanvasGroup, true, 0.3f);

        audioGroup.Play("RemoveFence");
        yield return FadeCanvasGroupCR(fenceCanvasGroup, false, 0.5f);
       
        audioGroup.Play("RescueUnicorn");
        particleSystemGO.SetActive(true);

        // The particles play only while the creature fades out over 3 s.
        yield return FadeCanvasGroupCR(creatureItem.canvasGroup, false, 3f);

        particleSystemGO.SetActive(false);


        // reward
        if (hasCompleted)
        {
            LevelAndValue lv = GetLevelAndValue();
            RewardGroup rg = GetRewardGroup();

            // Rewards are indexed from level 1: a level of 3 after the added point selects
            // rg.items[2].
            int rewardPosition = lv.level - 1;
            RewardItem completeReward = rg.items[rewardPosition];

            Pop_RewardOverlay ro = Instantiate(rewardOverlayPrefab);
            ro.InitFromButton(canvas.transform, "Unicorn Reward!", completeReward);
        }

        // The saved count was already reduced in FootprintPressed, so the new count and footprint
        // states appear only after the animation.
        ResetFootprints();
        Refresh();

        yield return  FadeCanvasGroupCR(rescuedInfoCanvasGroup, false, 0.3f);

        
        // Waiting on StartCoroutine lets the intro finish before the back button is re-enabled.
        yield return StartCoroutine(InitCapturedUnicornCR());

        backButton.interactable = true;
    }

    void SetFenceVisible(bool vis)
    {
        // The resulting alpha is 1 when vis is true and 0 otherwise; SetUnicornVisible follows the
        // same pattern.
        fenceCanvasGroup.alpha = 0;

        if (vis)
        {
            fenceCanvasGroup.alpha = 1;
        }
    }

    void SetUnicornVisible(bool vis)
    {
        creatureItem.canvasGroup.alpha = 0;

        if (vis)
        {
            creatureItem.canvasGroup.alpha = 1;
        }
    }

    void InitFootprints()
    {
        int i = 0;

        foreach (var fp in footprints)
        {
            fp.index = i;
            UIHelper.AddButton(fp.button, FootprintPressed, false);
            i++;
        }
    }

    void ResetFootprints()
    {
        // Example with four buttons: 2 collected makes indices 0 and 1 filled but not clickable
        // and leaves 2 and 3 empty; 4 or more makes every button selectable.
        int numFootprintsCollected = GameVars.bingo.saveState.numHorseshoesCollected;

        if (numFootprintsCollected >= 4)
        {
            foreach (var fp in footprints)
            {
                fp.SetIsSelectable();
            }
        }
        else
        {
            foreach (var fp in footprints)
            {
                if (fp.index < numFootprintsCollected)
                {
                    fp.SetIsNotClickableHasFootprint();
                }
                else
                {
                    fp.SetIsNotClickableEmpty();
                }
            }
        }

        // Starts a fresh count of presses toward the next rescue.
        numClicked = 0;
    }

    void FootprintPressed(GameObject go)
    {
        LevelAndValue lv = GetLevelAndValue();
        RewardGroup rg = GetRewardGroup();

        UI_CreatureFootprint fp = go.GetComponent<UI_CreatureFootprint>();
        fp.SetSelected();

        // Counts presses since the last ResetFootprints; the rescue triggers once this reaches
        // four.
        numClicked++;

        audioGroup.Play("HorseshoeClicked");

        // Runs before the deduction below, so the displayed count does not drop yet.
        Refresh();

        if (numClicked >= 4)
        {
            // Four footprints are spent per rescue, matching the threshold ResetFootprints uses to
            // make the buttons selectable.
            GameVars.bingo.saveState.numHorseshoesCollected -= 4;

            bool hasCompleted = false;

            // A true result means the added point completed a level, and only then does the
            // release sequence grant a reward.
            if (lv.AddValueWithRewardGroup(1, rg))
            {
                hasCompleted = true;
                Debug.Log(lv.level);
            }



            StartCoroutine(InitReleasedUnicornCR(hasCompleted));
        }
    }

    RewardGroup GetRewardGroup()
    {
        RewardGroup rg = GlobalDatabase.GetAsset().creatureRewardGroup;
        return rg;
    }

    LevelAndValue GetLevelAndValue()
    {
        LevelAndValue lv = GameVars.bingo.GetCreaturesLevelAndValue();
        return lv;
    }

    void Update()
    {
        // The S and R keys are handled only when SKUHelper.IsFinal is false; S re-evaluates the
        // footprint buttons and R resets the level value.
        if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.S))
        {
            ResetFootprints();
        }

        if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R))
        {
            var lv = GetLevelAndValue();
            lv.Reset();
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            // Holding LeftShift adds 10 footprints instead of 1. Refresh updates the texts but not
            // the footprint buttons, which change at the next ResetFootprints.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                GameVars.bingo.saveState.numHorseshoesCollected += 10;
            }
            else
            {
                GameVars.bingo.saveState.numHorseshoesCollected += 1;
            }
            
            Refresh();
        }        
    }

    void Refresh()
    {
        RefreshInfo();
        InitReveals();
        RefreshRewardGroupAndValueBox();
    }

    void RefreshRewardGroupAndValueBox()
    {
        LevelAndValue lv = GetLevelAndValue();
        RewardGroup rg = GetRewardGroup();

        levelAndValueBox.InitFromController("Unicorns", lv, rg, true);
        // Reads LevelAndValue and the reward group afresh, so the box reflects any point added by
        // the last rescue.
        levelAndValueBox.UpdateRewardHolder(lv);
    }

    void RefreshInfo()
    {
        numFootprintsText.text = GameVars.bingo.saveState.numHorseshoesCollected.ToString();

        string txt = string.Empty;

        // Example: with 2 footprints the text reads "4 Footprints needed. You have 2"; at 4 or
        // more it is blank.
        if (GameVars.bingo.saveState.numHorseshoesCollected < 4)
        {
            txt = "4 Footprints needed. You have " + GameVars.bingo.saveState.numHorseshoesCollected;
        }

        numFootprintsInfoText.text = txt;
    }

    string GetImageName()
    {
        string imageName = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].imageNames[pictureIndex];
        return imageName;
    }

    void InitReveals()
    {
        RewardGroup rg = GetRewardGroup();
        LevelAndValue lv = GetLevelAndValue();

        if (lv.IsComplete(rg))
        {
            return;
        }
    }
}
