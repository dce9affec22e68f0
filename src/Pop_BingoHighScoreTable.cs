/*
 * Shows today's top bingo scores, the best score from each of the previous seven UTC days and a
 * row for the local player, all read from the Firebase database. The fetched lists and the last
 * read time are static, so reopening the screen within an hour redraws cached data instead of
 * querying again. Reads run asynchronously, and their continuations fill the lists and build rows
 * on the main thread. Once InitScreen has run, Update polls every score item each frame to start
 * avatar downloads and to copy finished textures onto their rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;
using Firebase.Database;

public class Pop_BingoHighScoreTable : UI_Screen_Base
{
    [SerializeField][Group("Links")] Pop_TaskController taskController;
    [SerializeField] [Group("Links")] TextMeshProUGUI titleText;
    [SerializeField] [Group("Links")] TextMeshProUGUI timeUntilRefresh;
    [SerializeField] [Group("Links")] private Pop_BingoHighScoreItem itemPrefab;
    [SerializeField] [Group("Links")] private Pop_BingoHighScoreItem yourScoreItem;
    [SerializeField][Group("Links")] private GameObject itemHolderGO;
    [SerializeField][Group("Links")] public GridLayoutGroup gridLayout;
    [SerializeField][Group("Links")] public ScrollRect scrollRect;
    [SerializeField][Group("Links")] private Button postScoreButton;

    [SerializeField][Group("PreviousWinners")] private Pop_BingoHighScoreItem previousWinners_itemPrefab;
    [SerializeField][Group("PreviousWinners")] private GameObject previousWinners_itemHolderGO;
    [SerializeField][Group("PreviousWinners")] public GridLayoutGroup previousWinners_gridLayout;
    [SerializeField][Group("PreviousWinners")] public ScrollRect previousWinners_scrollRect;

    [SerializeField][Group("Colors")] public Gradient colorGradientA;
    [SerializeField][Group("Colors")] public Gradient colorGradientB;
    [SerializeField][Group("Colors")] public Color colorYourEntry;

    /// <summary>
    /// Root node of the daily tables; each UTC day index is a child holding one entry per user ID.
    /// </summary>
    const string origTableName = "daily_bingo_table_utc";
    const int maxLimit = 20;
    const int minutesBetweenRefresh = 60;
    /// <summary>
    /// Binary DateTime of the last read, shared by all instances. 0 means the table has never been
    /// read or the last read failed, which forces a refresh on the next open.
    /// </summary>
    static long lastReadDateTime = 0;

    List<Pop_BingoHighScoreItem> scoreDisplayItems = new List<Pop_BingoHighScoreItem>();
    List<Pop_BingoHighScoreItem> previousBestsDisplayItems;
    /// <summary>
    /// Static so the cached results survive the screen being closed and reopened.
    /// </summary>
    private static List<BingoHighScoreItem> scores;
    private static List<BingoHighScoreItem> previousBestsScores;

    /// <summary>
    /// Keeps Update from polling images before InitScreen has created the lists it walks.
    /// </summary>
    private bool hasStarted = false;  

    private void Awake()
    {
        hasStarted = false;
    }    

    public override void InitScreen()
    {
        InitScreenBase();
        Debug.Log("stat count " + taskController.GetDailyBingos());
        titleText.text = "Today's Top " + maxLimit + " Bingos";        
        yourScoreItem.gameObject.SetActive(false);
        UIHelper.AddButton(postScoreButton, DebugPostScorePressed, true);
        postScoreButton.gameObject.SetActive(!SKUHelper.IsFinal());

        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(this.name);

        // Example: a last read at 14:10 and an open at 14:50 give 40 minutes, which is under 60,
        // so the cached rows are rebuilt; from 15:10 on, both reads run again. A time never read
        // maps to DateTime.MinValue, so the first open always reads.
        TimeSpan ts = System.DateTime.Now - GetLastReadDateTime();
        // Must run before either branch, because AddPreviousBest appends to the list created here.
        InitPreviousBests();
        if (ts.TotalMinutes >= minutesBetweenRefresh)
        {
            ReadTodayScores();            
            ReadDailyBests();            
        }
        else
        {
            Debug.Log("no new scores read");
            ShowScores();
            for (int i = 0; i < previousBestsScores.Count; i++)
            {
                AddPreviousBest(previousBestsScores[i], i);
            }
        }
        // After a fresh read this is an hour from now, since ReadTodayScores has already stamped
        // the time.
        DateTime nextRefreshTime = GetLastReadDateTime().AddMinutes(minutesBetweenRefresh);
        timeUntilRefresh.text = "Next Database Refresh at " + nextRefreshTime.ToShortTimeString();
        
        hasStarted = true;
    }    

    private void ReadDailyBests()
    {
        ReadDailyBestsFromDatabase();
    }

    private void ReadTodayScores()
    {
        scores = new List<BingoHighScoreItem>();
        ReadScoresFromDatabase();
        // The time is stamped when the query starts, not when it finishes; a failed query resets
        // it to 0 so the next open retries.
        SetLastReadDateTimeNow();
        Debug.Log("reading new scores");
    }

    void DebugPostScorePressed()
    {
        // Posts a random score for the current UTC day; the button is visible only when
        // SKUHelper.IsFinal is false.
        int day = GameVars.bingo.GetUTCDayIndex();
        int score = TNRandom.RandBetweenInt(10, 999);
        PostScore(score, day);
    }

    public static void PostScore(int score, int day)
    {
        Debug.Log("Posting Daily Bingo Score " + score);

        // Posting quietly does nothing without a signed-in user and a non-empty name.
        if (!FirebaseHelper.IsLoggedIn())
        {
            return;
        }

        if (FirebaseHelper.GetUserName(true) == string.Empty)
        {
            return;
        }

        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(
        Firebase.FirebaseApp.DefaultInstance,
        "https://scores-db.example");
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference;

        if (reference == null)
        {
            Debug.LogError("FirebaseScorePoster no db reference");
            return;
        }

        BingoHighScoreItem highScore = new BingoHighScoreItem();
        highScore.SetUserID(FirebaseHelper.GetUserID());
        highScore.name = GameVars.SanitizeString(FirebaseHelper.GetUserName(true));
        highScore.score = score;
        highScore.imageURL = FirebaseHelper.GetUserPhotoUrlString();
        // The JSON holds the public name, score and imageURL; the user ID becomes the child key
        // instead.
        string json = JsonUtility.ToJson(highScore);
        // Writes to daily_bingo_table_utc/<day>/<userID>, so each user keeps one entry per day and
        // a later post replaces the earlier one. The returned task is not awaited.
        reference.Child(GetTableName(day)).Child(highScore.GetUserID()).SetRawJsonValueAsync(json);
    }

    static string GetTableNameToday()
    {
        int day = GameVars.bingo.GetUTCDayIndex();
        return GetTableName(day);
    }

    static string GetTableName(int day)
    {
        return origTableName + "/" + day;
    }
    
    DateTime GetLastReadDateTime()
    {
        if (lastReadDateTime == 0)
        {
            lastReadDateTime = DateTime.MinValue.ToBinary();
        }
        DateTime saveDate = DateTime.FromBinary(lastReadDateTime);
        Debug.Log("dt "+saveDate.ToString());

        return saveDate;
    }    

    void SetLastReadDateTimeNow()
    {
        lastReadDateTime = System.DateTime.Now.ToBinary();
    }

    void ShowScores()
    {
        //remove old
        Pop_BingoHighScoreItem[] loadedScoreItems = itemHolderGO.GetComponentsInChildren<Pop_BingoHighScoreItem>();
        // Destroy is deferred to the end of the frame, so old rows linger briefly, but they are no
        // longer tracked once scoreDisplayItems is replaced below.
        foreach (Pop_BingoHighScoreItem oldItem in loadedScoreItems)
        {
            Destroy(oldItem.gameObject);
        }

        scoreDisplayItems = new List<Pop_BingoHighScoreItem>();

        int count = scores.Count;
        int place = 1;
        // The query returns scores in ascending order, so walking backwards puts the highest
        // first. Example: scores [50, 80, 120] give 120 place 1, 80 place 2 and 50 place 3.
        for (int i = count - 1; i >= 0; i--)
        {
            Pop_BingoHighScoreItem scoreItem = Instantiate<Pop_BingoHighScoreItem>(itemPrefab);
            scoreDisplayItems.Add(scoreItem);
            scoreItem.transform.SetParent(itemHolderGO.transform);
            scoreItem.transform.localScale = new Vector3(1, 1, 1);

            BingoHighScoreItem highScoreItem = scores[i];
            scoreItem.hasAssignedTexture = false;
            scoreItem.highScoreItem = highScoreItem;
            scoreItem.nameText.text = GameVars.SanitizeString(highScoreItem.name);
            scoreItem.scoreText.text = highScoreItem.score.ToString();
            scoreItem.positionText.text = place.ToString();
            scoreItem.SetColor(place);

            // i and count-1 go to TNUtils.ScaleTo to choose a point on the gradient. Even i use
            // gradient B and odd i use gradient A, so neighbouring rows alternate.
            float lerp = TNUtils.ScaleTo(1, 0, 0, count - 1, i);
            Color col = colorGradientA.Evaluate(lerp);

            if ((i & 1) == 0)
                col = colorGradientB.Evaluate(lerp);

            scoreItem.colorImage.color = col;
            place++;
        }

        // The player's row shows the local daily bingo count from the task controller rather than
        // a database value. It gets a fresh item, so its avatar loads through the same polling.
        yourScoreItem.gameObject.SetActive(true);
        yourScoreItem.nameText.text = FirebaseHelper.GetUserName(true);
        yourScoreItem.scoreText.text = taskController.GetDailyBingos().ToString();
        yourScoreItem.colorImage.color = colorYourEntry;
        yourScoreItem.positionText.text = string.Empty;
        yourScoreItem.ballGO.SetActive(false);
        yourScoreItem.hasAssignedTexture = false;
        yourScoreItem.highScoreItem = new BingoHighScoreItem();
        yourScoreItem.highScoreItem.SetUserID(FirebaseHelper.GetUserID());
        yourScoreItem.highScoreItem.imageURL = FirebaseHelper.GetUserPhotoUrlString();

        // The grid is sized to hold every row so the scroll view can reach them all. Example: a
        // cell height of 100 and spacing of 10 with 20 scores give 2200; zero scores give 0.
        int cellH = (int)gridLayout.cellSize.y + (int)gridLayout.spacing.y;
        RectTransform rt = gridLayout.GetComponent<RectTransform>();
        rt.SetHeight(cellH * count);
        scrollRect.verticalNormalizedPosition = 1;
    }    

    void InitPreviousBests()
    {
        previousBestsDisplayItems = new List<Pop_BingoHighScoreItem>();       
    }

    void AddPreviousBest(BingoHighScoreItem hs, int i)
    {
        Pop_BingoHighScoreItem scoreItem = Instantiate<Pop_BingoHighScoreItem>(previousWinners_itemPrefab);
        previousBestsDisplayItems.Add(scoreItem);
        scoreItem.transform.SetParent(previousWinners_itemHolderGO.transform);
        scoreItem.transform.localScale = new Vector3(1, 1, 1);

        scoreItem.highScoreItem = hs;
        scoreItem.hasAssignedTexture = false;        
        scoreItem.nameText.text = GameVars.SanitizeString(hs.name);
        scoreItem.scoreText.text = hs.score.ToString();        

        // Uses a fixed range of 0 to 6 for the seven previous days instead of the row count, and
        // alternates gradients by i as the main table does.
        float lerp = TNUtils.ScaleTo(1, 0, 0, 7 - 1, i);
        Color col = colorGradientA.Evaluate(lerp);

        if ((i & 1) == 0)
            col = colorGradientB.Evaluate(lerp);

        scoreItem.colorImage.color = col;        
    }

    void ReadDailyBestsFromDatabase()
    {
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(
        Firebase.FirebaseApp.DefaultInstance,
        "https://scores-db.example");

        previousBestsScores = new List<BingoHighScoreItem>();       

        // Issues one query for each of the seven days before today; for day 100 the keys run from
        // 99 down to 93. Each query completes on its own, so rows appear in completion order
        // rather than day order, and a day with no entries adds nothing.
        int day = GameVars.bingo.GetUTCDayIndex();
        int maxPrevious = 7;
        for (int i = 0; i < maxPrevious; i++)
        {
            int key = day - (i + 1);
            ReadDailyBestTableFromDatabase(key.ToString(), true);
        }
    }

    void ReadDailyBestTableFromDatabase(string key, bool isLast)
    {
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(
        Firebase.FirebaseApp.DefaultInstance,
        "https://scores-db.example");

        string dayString = "daily_bingo_table_utc/" + key;

        // OrderByChild with LimitToLast(1) returns only the highest-scoring entry of that day. The
        // continuation is scheduled on the captured main-thread context, which lets it create UI
        // objects.
        FirebaseDatabase.DefaultInstance
    .RootReference
    .Child(dayString)
    .OrderByChild("score")
    .LimitToLast(1)
    .GetValueAsync().ContinueWith(task => {
        if (task.IsFaulted)
        {
                    // Handle the error...
                    Debug.Log("ReadDailyBestTableFromDatabase ERROR");
                    // Clearing the stamp makes the next open query again.
                    lastReadDateTime = 0;
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("ReadDailyBestTableFromDatabase 1");

                    DataSnapshot snapshot = task.Result;
                    foreach (DataSnapshot childSnapshot in snapshot.Children)
                    {
                        string json = childSnapshot.GetRawJsonValue();
                        BingoHighScoreItem current = JsonUtility.FromJson<BingoHighScoreItem>(json);
                        current.SetUserID(childSnapshot.Key);

                        Debug.Log("Day " + key + " : " + current.ToString());

                        previousBestsScores.Add(current);
                        int last = previousBestsScores.Count - 1;
                        // Its index in previousBestsScores picks the row colour, so colours also
                        // follow arrival order.
                        AddPreviousBest(current, last);
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    void ReadScoresFromDatabase()
    {
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(
            Firebase.FirebaseApp.DefaultInstance,
            "https://scores-db.example");

        scores = new List<BingoHighScoreItem>();

        // Returns at most the 20 highest scores for today, in ascending score order, with the
        // continuation running on the main thread so it can rebuild rows.
        FirebaseDatabase.DefaultInstance
    .RootReference
    .Child(GetTableNameToday())
    .OrderByChild("score")
    .LimitToLast(maxLimit)
    .GetValueAsync().ContinueWith(task => {
        if (task.IsFaulted) {
            // Handle the error...
            Debug.Log("ERROR");
            // On failure ShowScores is not called, and the screen keeps whatever rows it had.
            lastReadDateTime = 0;
        }
        else if (task.IsCompleted) {
            Debug.Log("ReadScoresFromDatabase 1");

            DataSnapshot snapshot = task.Result;
            foreach (DataSnapshot childSnapshot in snapshot.Children)
            {
                string json = childSnapshot.GetRawJsonValue();
                BingoHighScoreItem current = JsonUtility.FromJson<BingoHighScoreItem>(json);
                current.SetUserID(childSnapshot.Key);
                scores.Add(current);
            }                
            ShowScores();
        }
    }, TaskScheduler.FromCurrentSynchronizationContext()); 
    }

    /// <summary>
    /// The cache path is derived from the user ID alone. The coroutine runs on this screen and
    /// stops if the screen object is destroyed or deactivated.
    /// </summary>
    public void LoadImage(BingoHighScoreItem highScoreItem, string userID, string url)
    {
        string path = GameVars.GetCachedFirebaseImageName(userID);
        StartCoroutine(WWWUtils.getCachedWWWAndLoadCR(url, path, highScoreItem, LoadImageAction));
    }

    public void LoadImageAction(WWW www, WwwLoaderItemBase b)
    {
        // A null texture leaves the item in state 1, so that item is not requested again.
        if (www.texture != null)
        {
            // b is the item handed to getCachedWWWAndLoadCR in LoadImage, which is always a
            // BingoHighScoreItem here.
            BingoHighScoreItem item = (BingoHighScoreItem)b;
            item.Loaded(www.texture);            
        }
    }

    void Update()
    {
        if (hasStarted)
        {
            UpdateImages();
        }
    }

    /// <summary>
    /// Runs in two passes. The first lets each data item start its download if it has not yet; the
    /// second copies any finished texture onto the row that shows it. Rows hold the same item
    /// objects as the lists, which is how a texture reaches its row.
    /// </summary>
    void UpdateImages()
    {
        bool doUpdate = true; ;
        if (doUpdate)
        {
            foreach (BingoHighScoreItem hs in scores)
            {
                if (hs != null)
                {
                    hs.UpdateLoadTexture();
                }
            }

            if (yourScoreItem.highScoreItem != null)
            {
                yourScoreItem.highScoreItem.UpdateLoadTexture();
            }

            foreach (BingoHighScoreItem hs in previousBestsScores)
            {
                if (hs != null)
                {
                    hs.UpdateLoadTexture();
                }
            }
        }

        foreach (Pop_BingoHighScoreItem hsi in scoreDisplayItems)
        {
            if (hsi != null)
            {
                TestSetTexture(hsi);
            }
        }

        if (yourScoreItem.highScoreItem != null)
        {
            TestSetTexture(yourScoreItem);
        }

        foreach (Pop_BingoHighScoreItem hsi in previousBestsDisplayItems)
        {
            if (hsi != null)
            {
                TestSetTexture(hsi);
            }
        }
    }

    /// <summary>
    /// Assigns a texture at most once per row, guarded by hasAssignedTexture, and only after the
    /// texture exists.
    /// </summary>
    void TestSetTexture(Pop_BingoHighScoreItem hsi)
        {
        if (hsi == null)
        {
            return;
        }
                if (hsi.highScoreItem != null && 
                !hsi.hasAssignedTexture && 
                hsi.highScoreItem.GetTexture() != null)
                {
                    hsi.playerRawImage.texture = hsi.highScoreItem.GetTexture();
                    hsi.hasAssignedTexture = true;
                }
        }
    } 
