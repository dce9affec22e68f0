/*
 * Holds one leaderboard entry and tracks loading of its player image. Pop_XPHighScoreTable calls
 * UpdateLoadTexture every frame. The first call that finds a user ID, an image URL and an open
 * table asks that table to fetch the image. Loaded then stores the texture that the table copies
 * into its row.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighScoreItem : WwwLoaderItemBase
{
    public string name;
    public int score;
    public string imageURL = string.Empty;
    string userID;

    Texture loadedImageTexture;
    /// <summary>
    /// Load state: 0 means not yet requested, 1 means a request is in flight, 2 means a texture has
    /// arrived.
    /// </summary>
    int loadedImageState = 0;
    public HighScoreItem()
    {
    }

    public int GetLoadState()
    {
        return loadedImageState;
    }

    public void UpdateLoadTexture()
    {
        // Runs only from state 0, so each item requests its image at most once; while state is 1
        // the per-frame calls do nothing.
        if (loadedImageState == 0)
        {
            if (userID == string.Empty)
            {
                return;
            }


            if(imageURL == string.Empty)
            {
                return;
            }
            if (loadedImageTexture != null)
            {
                return;
            }

            Pop_XPHighScoreTable pop = UnityEngine.Object.FindObjectOfType<Pop_XPHighScoreTable>();
            // If no table is open, the state stays 0 and the request is tried again on the next
            // call.
            if (pop != null)
            {
                loadedImageState = 1;
                pop.LoadImage(this, userID, imageURL);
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

    /// <summary>
    /// Builds a filler entry with a random name and score; the name doubles as its user ID.
    /// </summary>
    public static HighScoreItem Random()
    {
        HighScoreItem h = new HighScoreItem();
        h.name = "RandomName" + TNRandom.RandBetweenInt(100000, 999999);
        h.score = TNRandom.RandBetweenInt(0, 999);
        h.userID = h.name;
        return h;
    }
}
