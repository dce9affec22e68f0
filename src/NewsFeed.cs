/*
 * Displays queued news items one at a time with a three-state loop run from Update. State 0 waits
 * for an unread item, state 1 shows it for displayTime, and state 2 clears the text and pauses for
 * pauseTime before returning to 0. The queue and its read index live in GameVars.bingo, so reading
 * progress is shared with any other code that uses that queue. The object removes itself in mega
 * bingo or when the player is not logged in, and the test button is kept only in non-final builds.
 */
using UnityEngine;


using DG.Tweening;

public class NewsFeed : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button testButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI feedText;

    [SerializeField]
    private float displayTime = 3f;

    [SerializeField]
    private float pauseTime = 1f;

    [SerializeField]
    private ParticleSystem particleSystem;

    private int state;
    private float timer;

    void Start ()
    {
        //will not function in mega bingo
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        if (SKUHelper.IsFinal())
        {
            GameObject.Destroy(testButton.gameObject);
        }
        else
        {
            UIHelper.AddButton(testButton, TestButtonPressed, true);
        }

        if (!FirebaseHelper.IsLoggedIn())
        {
            GameObject.Destroy(gameObject);
        }

        feedText.text = string.Empty;
        state = 0;
    }

    void SendNewsfeedItem(string text)
    {
        FirebaseHelper.SendNewsFeedItem(text);
    }

    void UpdateQueue()
    {
        if (state == 0)
        {
            if (GameVars.bingo.feedQueue.Count != 0)
            {
                // Items are read in order by index and are never removed, so each item is shown
                // once. When the index catches up with the queue, state 0 simply waits for the
                // queue to grow.
                if (GameVars.bingo.currentNewsfeedItem < GameVars.bingo.feedQueue.Count)
                {
                    NewsFeedItem nfi = GameVars.bingo.feedQueue[GameVars.bingo.currentNewsfeedItem];
                    ++GameVars.bingo.currentNewsfeedItem;

                    string t = nfi.message;

                    t = GameVars.SanitizeString(t);

                    feedText.text = t;
                    timer = displayTime;
                    state = 1;

                    if (particleSystem != null)
                    {
                        // Stopping before playing restarts the burst even if the previous one is
                        // still running.
                        particleSystem.Stop();
                        particleSystem.Play();
                    }
                }
            }

        }
        else if (state == 1)
        {
            timer -= Time.deltaTime;

            if (timer <= 0f)
            {
                feedText.text = string.Empty;
                state = 2;
                timer = pauseTime;
            }

        }
        else if (state == 2)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                state = 0;
            }
        }
    }

    void TestButtonPressed()
    {
        if (particleSystem != null)
        {
            particleSystem.Stop();
            particleSystem.Play();
        }
    }

    void Update()
    {
        UpdateQueue();
    }
}
