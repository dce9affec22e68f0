/*
 * Holds one player's bingo score row and fetches its avatar lazily. Pop_BingoHighScoreTable polls
 * UpdateLoadTexture every frame, which asks that table to download the image, and the table's
 * callback hands the texture back through Loaded. The load state is 0 when nothing has been
 * requested, 1 while a request is pending and 2 once a texture is stored.
 */
using UnityEngine;

public class BingoHighScoreItem : WwwLoaderItemBase
{
    public string name;
    public int score;
    public string imageURL = string.Empty;

    /// <summary>
    /// Private and unmarked, so JsonUtility leaves it out of the JSON; readers restore it from the
    /// database child key with SetUserID.
    /// </summary>
    private string userID;
    Texture loadedImageTexture;
    int loadedImageState;

    public BingoHighScoreItem()
    {
    }

    public int GetLoadState()
    {
        return loadedImageState;
    }

    public void UpdateLoadTexture()
    {
        // Only state 0 can start a request, so a pending or finished load is never repeated. If no
        // table is found, the state stays 0 and the next poll tries again.
        if (loadedImageState == 0)
        {
            if (userID == string.Empty)
            {
                return;
            }

            if (imageURL == string.Empty)
            {
                return;
            }

            if (loadedImageTexture != null)
            {
                return;
            }

            Pop_BingoHighScoreTable hst = UnityEngine.Object.FindObjectOfType<Pop_BingoHighScoreTable>();
            if (hst != null)
            {
                Debug.Log("Loading Image " + imageURL);
                loadedImageState = 1;
                hst.LoadImage(this, userID, imageURL);
            }
        }
    }

    public void Loaded(Texture texture)
    {
        loadedImageTexture = texture;
        loadedImageState = 2;
    }

    public Texture GetTexture()
    {
        return loadedImageTexture;
    }

    public string GetUserID()
    {
        return userID;
    }

    public void SetUserID(string id)
    {
        userID = id;
    }

    public override string ToString()
    {
        return name + " : " + score;
    }

    public static BingoHighScoreItem RandomItem()
    {
        BingoHighScoreItem hsi = new BingoHighScoreItem();
        hsi.name = "name_" + TNRandom.RandBetweenInt(100000, 999999); 
        hsi.score = TNRandom.RandBetweenInt(10, 300);
        hsi.userID = "name_" + TNRandom.RandBetweenInt(100000, 999999);
        return hsi;
    }
}
