/*
 * Shows the top XP leaderboard from the Firebase "highscores_xp" node, plus a row for the local
 * player. InitScreen decides between a fresh query and the static cached list, using the static
 * read time and an hourly limit. Either path ends in ShowScores, which rebuilds the rows. Each
 * frame, Update asks every entry to start its image load. Finished textures go into their rows
 * through LoadImage, LoadImageAction and TestSetTexture.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Firebase;
using Firebase.Unity.Editor;
using Firebase.Database;

public class Pop_XPHighScoreTable : UI_Screen_Base
{

    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI timeUntilRefresh;

    [SerializeField]
    private Pop_HighScoreItem itemPrefab;
    [SerializeField]
    private Pop_HighScoreItem yourScoreItem;
    [SerializeField]
    private GameObject itemHolderGO;

    [SerializeField]
    public GridLayoutGroup gridLayout;
    [SerializeField]
    public ScrollRect scrollRect;
    [SerializeField]
    public Gradient colorGradientA;
    [SerializeField]
    public Gradient colorGradientB;
    [SerializeField]
    public Color colorYourEntry;

    /// <summary>
    /// Caps the query and also appears in the title text.
    /// </summary>
    const int maxLimit = 100;
    const int minutesBetweenRefresh = 60;

    /// <summary>
    /// Static so the cooldown outlasts this screen instance; holds DateTime.ToBinary, with 0
    /// meaning no successful read yet.
    /// </summary>
    static long lastReadDateTime;
    List<Pop_HighScoreItem> scoreDisplayItems;

    /// <summary>
    /// Static cache reused when the screen reopens within the cooldown; entries are in ascending
    /// score order as the query returns them.
    /// </summary>
    static List<HighScoreItem> scores;
    bool hasStarted;
    DateTime GetLastReadDateTime()
    {
        // Treating 0 as DateTime.MinValue makes the elapsed span huge, so the first open always
        // queries.
        if (lastReadDateTime == 0)
        {
            lastReadDateTime = DateTime.MinValue.ToBinary();
        }
        DateTime dt = DateTime.FromBinary(lastReadDateTime);
        Debug.Log("dt " + dt.ToString());
        return dt;
    }

    void SetLastReadDateTimeNow()
    {
        lastReadDateTime = DateTime.Now.ToBinary();
    }
    private void Awake()
    {
        hasStarted = false;
    }


    override public void InitScreen()
    {
        InitScreenBase();

        titleText.text = "Top " + maxLimit + " XP Ratings";

        // Hidden until ShowScores has data to fill it.
        yourScoreItem.gameObject.SetActive(false);


        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(this.name);

        // Example: last read at 10:00 and reopened at 10:30 gives 30 minutes, under 60, so the
        // cached list is redrawn; at 11:05 a new query runs.
        TimeSpan span = DateTime.Now - GetLastReadDateTime();
        if (span.TotalMinutes >= minutesBetweenRefresh)
        {
            scores = new List<HighScoreItem>();

            ReadScoresFromDatabase();

            // Stamped before the async read finishes; a failed read sets the value back to 0 so
            // the next open retries.
            SetLastReadDateTimeNow();

            Debug.Log("reading new scores");
        }
        else
        {
            Debug.Log("no new scores read");
            ShowScores();
        }

        DateTime dt = GetLastReadDateTime();
        dt = dt.AddMinutes(minutesBetweenRefresh);
        timeUntilRefresh.text = "Next Database Refresh at " + dt.ToShortTimeString();
        hasStarted = true;
    }

    void ShowScores()
    {
        // Clears rows from a previous display so rows are not duplicated.
        Pop_HighScoreItem[] oldScores = itemHolderGO.GetComponentsInChildren<Pop_HighScoreItem>();
        foreach (Pop_HighScoreItem oldScore in oldScores)
        {
            Destroy(oldScore.gameObject);
        }

        scoreDisplayItems = new List<Pop_HighScoreItem>();
        int numScores = scores.Count;
        int currPlace = 1;
        // Walks the ascending list from the end, so the highest score gets place 1.
        for (int i = scores.Count - 1; i >= 0; --i)
        {
            Pop_HighScoreItem currHighScoreItem = Instantiate(itemPrefab);
            scoreDisplayItems.Add(currHighScoreItem);
            currHighScoreItem.transform.SetParent(itemHolderGO.transform);
            currHighScoreItem.transform.localScale = new Vector3(1f, 1f, 1f);

            HighScoreItem item = scores[i];
            currHighScoreItem.hasAssignedTexture = false;
            currHighScoreItem.highScoreItem = item;
            currHighScoreItem.nameText.text = GameVars.SanitizeString(item.name);
            currHighScoreItem.scoreText.text = item.score.ToString();
            currHighScoreItem.positionText.text = currPlace.ToString();
            currHighScoreItem.SetColor(currPlace);

            // Maps the index over 0 to numScores-1 to pick a gradient position; even indices use
            // gradient B, so neighbouring rows alternate shades.
            float t = TNUtils.ScaleTo(1, 0, 0, numScores - 1, i);
            Color c = colorGradientA.Evaluate(t);
            if ((i & 1) == 0)
            {
                c = colorGradientB.Evaluate(t);
            }
            currHighScoreItem.colorImage.color = c;

            currPlace++;
        }

        yourScoreItem.gameObject.SetActive(true);

        yourScoreItem.nameText.text = FirebaseHelper.GetUserName(true);
        yourScoreItem.scoreText.text = GameVars.bingo.saveState.xp.ToString();
        yourScoreItem.positionText.text = string.Empty;
        yourScoreItem.hasAssignedTexture = false;
        yourScoreItem.SetColor(0);
        yourScoreItem.colorImage.color = colorYourEntry;
        // A fresh entry carrying the local user's ID and photo URL lets the normal per-frame image
        // loading fill this row too.
        yourScoreItem.highScoreItem = new HighScoreItem();
        yourScoreItem.highScoreItem.SetUserID(FirebaseHelper.GetUserID());
        yourScoreItem.highScoreItem.imageURL = FirebaseHelper.GetUserPhotoUrlString();

        // Sizes the grid for the scroll view; for example, cell height 80 plus spacing 10 with 100
        // scores gives 9000.
        int cellHeight = (int)gridLayout.cellSize.y + (int)gridLayout.spacing.y;
        RectTransform r = gridLayout.GetComponent<RectTransform>();
        r.SetHeight(cellHeight * numScores);
        // A normalized position of 1 scrolls to the top, where first place is.
        scrollRect.verticalNormalizedPosition = 1;
    }

    void Update()
    {
        // Waits for InitScreen so the cached list and rows exist before polling.
        if(hasStarted)
        {
            UpdateImages();
        }
    }
    /// <summary>
    /// Two passes each frame: first start any pending image downloads, then copy any finished
    /// textures into their rows.
    /// </summary>
    void UpdateImages()
    {
        bool loadImages = true;
        if(loadImages)
        {
            if (scores != null)
            {
                foreach (HighScoreItem hsi in scores)
                {
                    if (hsi != null)
                    {
                        hsi.UpdateLoadTexture();
                    }
                }
            }

            if (yourScoreItem != null && yourScoreItem.highScoreItem != null)
            {
                yourScoreItem.highScoreItem.UpdateLoadTexture();
            }
        }


        if (scoreDisplayItems != null)
        {
            foreach (Pop_HighScoreItem hsi in scoreDisplayItems)
            {
                if (hsi != null)
                {
                    TestSetTexture(hsi);
                }
            }
        }

        if (yourScoreItem != null && yourScoreItem.highScoreItem != null)
        {
            TestSetTexture(yourScoreItem);
        }
    }

    /// <summary>
    /// hasAssignedTexture makes each row take its texture once, then skip later frames.
    /// </summary>
    void TestSetTexture(Pop_HighScoreItem hsi)
    {
        if (hsi == null)
        {
            return;
        }
        if (hsi.highScoreItem != null && hsi.hasAssignedTexture == false)
        {
            if (hsi.highScoreItem.GetTexture() != null)
            {
                hsi.playerRawImage.texture = hsi.highScoreItem.GetTexture();
                hsi.hasAssignedTexture = true;
            }
        }
    }

    void ReadScoresFromDatabase()
    {
        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://your-database.example");

        scores = new List<HighScoreItem>();
        // Ordering by score with LimitToLast returns the highest maxLimit scores in ascending
        // order.
        var query = FirebaseDatabase.DefaultInstance.RootReference.Child("highscores_xp").OrderByChild("score").LimitToLast(maxLimit);
        // The continuation runs on the captured Unity synchronization context, so ShowScores can
        // touch UI objects.
        query.GetValueAsync().ContinueWith(task => {
            if (task.IsFaulted)
            {
                Debug.Log("ERROR");
                lastReadDateTime = 0;
            }
            else if (task.IsCompleted)
            {
                Debug.Log("ReadScoresFromDatabase 1");
                DataSnapshot snapshot = task.Result;

                foreach (DataSnapshot snap in snapshot.Children)
                {
                    string json = snap.GetRawJsonValue();
                    // JsonUtility fills the serialized public fields such as name, score and
                    // imageURL; the private userID is not serialized, so it comes from the
                    // snapshot key.
                    HighScoreItem item = JsonUtility.FromJson<HighScoreItem>(json);
                    Debug.Log("highscore image url " + item.imageURL);
                    item.SetUserID(snap.Key);
                    scores.Add(item);
                }
                ShowScores();

            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public void LoadImage(HighScoreItem highScoreItem, string userID, string url)
    {
        // The cache file name comes from the user ID, so each user's image is cached under one
        // name.
        string cachedName = GameVars.GetCachedFirebaseImageName(userID);
        StartCoroutine(WWWUtils.getCachedWWWAndLoadCR(url, cachedName, highScoreItem, LoadImageAction));
    }

    public void LoadImageAction(WWW www, WwwLoaderItemBase b)
    {
        // With no texture the item stays in state 1 and is not requested again.
        if (www.texture != null)
        {
            HighScoreItem h = (HighScoreItem)b;
            h.Loaded(www.texture);
        }
    }

   
}
