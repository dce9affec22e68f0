/*
 * Runs the gifts screen. On init it asks FacebookHelper for pending gifts, then either walks the
 * player through receiving them one at a time or goes straight to the send panel. Receiving is a
 * state machine advanced in Update: Receive shows the current sender, and a button press moves to
 * ReceiveGiven and opens a reward overlay. Once no overlay remains, the gift is deleted and the
 * next one is shown. In final builds sending is limited to one gift per hour, and the wait is
 * shown as a countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UI_Gifts : UI_Screen_Base
{
    /// <summary>
    /// Nothing applies before gifts arrive, and ReceiveDone after the last one; only Receive and
    /// ReceiveGiven drive behavior in Update.
    /// </summary>
    private enum State
    {
        Nothing,
        Receive,
        ReceiveGiven,
        ReceiveDone
    }

    [SerializeField, AdvancedInspector.GroupAttribute("ProgressLinks")]
    private Pop_RewardOverlay rewardOverlayPrefab;

    [SerializeField, AdvancedInspector.GroupAttribute("ProgressLinks")]
    private Canvas canvas;

    [SerializeField, AdvancedInspector.GroupAttribute("Send")]
    private Button buttonSendGift;

    [SerializeField, AdvancedInspector.GroupAttribute("Send")]
    private GameObject sendGiftGO;

    [SerializeField, AdvancedInspector.GroupAttribute("Send")]
    private TextMeshProUGUI sendGiftText;

    [SerializeField, AdvancedInspector.GroupAttribute("Send")]
    private TextMeshProUGUI sendGiftTimerText;

    [SerializeField, AdvancedInspector.GroupAttribute("Send")]
    private GameObject sendGiftTimerGO;

    [SerializeField, AdvancedInspector.GroupAttribute("Send")]
    private GameObject sendGiftResultGO;

    [SerializeField, AdvancedInspector.GroupAttribute("Receive")]
    private Button buttonReceiveGift;

    [SerializeField, AdvancedInspector.GroupAttribute("Receive")]
    private GameObject receiveGiftGO;

    [SerializeField, AdvancedInspector.GroupAttribute("Receive")]
    private TextMeshProUGUI receiveGiftTitleText;

    private State state;
    /// <summary>
    /// Set only by StartReceive from the pending-gifts callback, then read by index in Update and
    /// ReceivePressed while receiving.
    /// </summary>
    private List<FBAPI_Gift> receivedList;
    private int currentReceiveIndex;

    public override void InitScreen()
    {
        InitScreenBase();

        UIHelper.AddButton(buttonSendGift, SendGiftPressed);
        UIHelper.AddButton(buttonReceiveGift, ReceiveGiftPressed);

        state = State.Nothing;

        sendGiftResultGO.SetActive(false);
        sendGiftGO.SetActive(false);
        receiveGiftGO.SetActive(false);

        // The answer comes through GetPendingGiftsCallback, which picks receiving or sending;
        // until it arrives, both panels stay hidden.
        FacebookHelper.Inst().GetPendingGifts(GetPendingGiftsCallback);

        AutoPlayer.ScreenHasLoaded(this);

        TNAnalytics.LogScreen(this.name);
    }

    private void OnDestroy()
    {
        SaveData.LocalSaveAll();
    }

    // Count down timer between sending gifts
    #region CreateStuff
    private bool CanSendGift()
    {
        // Outside final builds there is no cooldown. The comparison is strict, so at exactly the
        // next available time sending is still blocked.
        if (!SKUHelper.IsFinal())
            return true;

        GameVars_Bingo gameVarsGB = GameVars.bingo;
        System.DateTime nextTime = GetNextAvailableTime();
        if (gameVarsGB.GetDateTimeNow() > nextTime)
        {
            return true;
        }

        return false;
    }

    private System.DateTime GetNextAvailableTime()
    {
        GameVars_Bingo gameVarsGB = GameVars.bingo;
        System.DateTime lastGiftSent = gameVarsGB.GetLastGiftSentTime();
        // The cooldown is one hour after the last send; for example, a last send at 10:00 gives
        // 11:00.
        int hours = 1;
        System.DateTime nextTime = lastGiftSent + System.TimeSpan.FromHours(hours);

        return nextTime;
    }

    #endregion

    private void UpdateTimer()
    {
        GameVars_Bingo gameVarsGB = GameVars.bingo;

        bool canShare = CanSendGift();

        if (canShare)
        {
            sendGiftTimerGO.SetActive(false);
            buttonSendGift.interactable = true;
        }
        else
        {
            // Show countdown timer
            System.DateTime nextTime = GetNextAvailableTime();
            System.DateTime now = gameVarsGB.GetDateTimeNow();

            // With a one-hour cooldown the remaining span is under an hour, so Hours prints 00.
            // For example, a send at 10:00 with now at 10:20:15 shows 00:39:45.
            System.TimeSpan diff = nextTime - now;

            sendGiftTimerText.text = diff.Hours.ToString("00") + ":" + diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00");
            sendGiftTimerGO.SetActive(true);
            buttonSendGift.interactable = false;
        }
    }

    private void PopupRewards(FBAPI_Gift gift)
    {
        List<RewardItem> items = new List<RewardItem>();
        List<string> text = new List<string>();
       
        // Each gift grants one InstantCherry and 100 InstantCoins. items and text are parallel
        // lists, with one caption for the reward at the same index.
        RewardItem rewardItem = new RewardItem();
        rewardItem.rewardType = RewardType.InstantCherry;
        rewardItem.rewardValue = 1;

        items.Add(rewardItem);
        text.Add("A gift from your friend " + gift.fromName);

        rewardItem = new RewardItem();
        rewardItem.rewardType = RewardType.InstantCoins;
        rewardItem.rewardValue = 100;

        items.Add(rewardItem);
        text.Add("A gift from your friend " + gift.fromName);

        Pop_RewardOverlay rewardOverlay = Instantiate<Pop_RewardOverlay>(rewardOverlayPrefab);
        rewardOverlay.InitFromButton(canvas.transform, text, items);
    }

    private void ReceivePressed()
    {
        TNAnalytics.LogEvent("Facebook", "ReceiveGift", string.Empty);
        // Presses outside the Receive state are ignored, so a second tap while the overlay is open
        // cannot grant the same gift twice.
        if (state == State.Receive)
        {
            state = State.ReceiveGiven;
            PopupRewards(receivedList[currentReceiveIndex]);
        }
    }

    void Update()
    {
        UpdateTimer();

        if (state == State.Receive)
        {
            // The panel and sender text are refreshed every frame from receivedList at
            // currentReceiveIndex.
            receiveGiftGO.SetActive(true);
            FBAPI_Gift gift = receivedList[currentReceiveIndex];
            receiveGiftTitleText.text = "You've received a gift from " + gift.fromName;
        }
        else if (state == State.ReceiveGiven)
        {
            // Wait for the popup to return before moving on.
            Pop_RewardOverlay popup = FindObjectOfType<Pop_RewardOverlay>();
            
            // Now do next one
            if (popup == null)
            {
                // Delete this one now
                FacebookHelper.Inst().DeleteGift(receivedList[currentReceiveIndex]);

                // This step is reached only after FindObjectOfType finds no active
                // Pop_RewardOverlay and the gift was deleted. Moving past the last index ends
                // receiving; otherwise Receive shows the next sender.
                currentReceiveIndex++;

                if (currentReceiveIndex >= receivedList.Count)
                {
                    ReceiveComplete();
                    state = State.ReceiveDone;
                }
                else
                {
                    state = State.Receive;
                }
            }
        }
    }

    private void GetPendingGiftsCallback(List<FBAPI_Gift> list)
    {
        Debug.Log("GetPendingGiftsCallback " + list.Count);
        // Any pending gift leads into the receive flow first, and the send panel then appears only
        // through ReceiveComplete.
        int numRequests = list.Count;

        if (numRequests > 0)
        {
            StartReceive(list);
        }
        else
        {
            ShowSend();
        }
    }

    void ReceiveComplete()
    {
        receiveGiftGO.SetActive(false);
        sendGiftGO.SetActive(true);
    }

    void ShowSend()
    {
        sendGiftGO.SetActive(true);
        receiveGiftGO.SetActive(false);
    }

    void StartReceive(List<FBAPI_Gift> list)
    {
        receivedList = list;
        currentReceiveIndex = 0;
        state = State.Receive;
    }

    public void ReceiveGiftPressed(GameObject go)
    {
        ReceivePressed();
    }

    public void SendGiftPressed(GameObject go)
    {
        FacebookHelper.Inst().SendGift(SendGiftCallback);
    }

    private void SendGiftCallback(bool success)
    {
        Debug.Log("SendGiftCallback success " + success);

        if (success)
            TNAnalytics.LogEvent("Facebook", "SendGift", "Success");
        else
            TNAnalytics.LogEvent("Facebook", "SendGift", "Failure");

        // A failed send only logs. The send time is recorded only on success, so after a failure
        // the cooldown does not start.
        if (success)
        {
            sendGiftResultGO.SetActive(true);
            GameVars.bingo.SetGiftSentTimeNow();
            // Invoke finds the method by its name string, so renaming CloseGiftResultPopup stops
            // the result panel from closing after three seconds.
            Invoke("CloseGiftResultPopup", 3.0f);
        }
    }

    private void CloseGiftResultPopup()
    {
        if (sendGiftResultGO != null)
            sendGiftResultGO.SetActive(false);
    }
}
