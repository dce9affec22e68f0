/*
 * Keeps game-wide state in static fields so any script can reach it without a scene instance. Most
 * persistent values sit in the save state of the shared bingo object. Startup calls InitOnce,
 * which resets to defaults and then loads the local save. Each load re-applies the audio mixer
 * volumes, because those volumes come from that save state. Per-level code calls InitForLevel once
 * and UpdateForLevel every frame to track elapsed level time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;


public class GameVars : MonoBehaviour
{
    /// <summary>
    /// Ends with a slash so a file name can be appended directly.
    /// </summary>
    public const string bingoImagesFolder = "Bingo_images/";
    public static float timeScale_normal = 1f;
    public static float timeScale_autoplay = 20.0f;
    public static float fixedDeltaTime_normal = 0.02f;
    /// <summary>
    /// Static initializers run in textual order, so timeScale_autoplay is already set here: 0.02 *
    /// 20 gives 0.4.
    /// </summary>
    public static float fixedDeltaTime_autoplay = 0.02f*timeScale_autoplay;

    public static bool hasComeFromUI;
    public static float levelTime;

    public static string messageToken;


    public static AppVersionControlJson serverAppVersionControlItem = null;

    public static GameVars_Bingo bingo = new GameVars_Bingo();

    public static int numControlLayouts = 3;

    public static int initialCash = 10000;


    // notifications

    public static List<CloudNotification> cloudMessageQueue = new List<CloudNotification>();

    public static float GetTimeScale_Autoplay()
    {
        return timeScale_normal;
    }

    public static void SetTimeScale()
    {
        Time.timeScale = timeScale_normal;
        Time.fixedDeltaTime = fixedDeltaTime_normal;
    }


    public static Localization_Language GetCurrentLanguage() { return bingo.saveState.currentLanguage; }
    public static void SetCurrentLanguage(Localization_Language l) { bingo.saveState.currentLanguage = l; }

    /// <summary>
    /// Scans the database's IAP list in order and returns the first entry whose Id matches exactly,
    /// or null when none does.
    /// </summary>
    public static JsonImport_IAP GetIAPDataById(string id)
    {
        foreach (JsonImport_IAP j in GlobalDatabase.GetAsset().iapData)
        {
            if (j.Id == id) return j;
        }
		
		return null;
    }


    public static void SetCash(int amt) { bingo.saveState.cash = amt; }
    /// <summary>
    /// Replaces each character outside the kept ranges with a space, so the length never changes.
    /// Codes 32–255 and 1025–1105 survive; for example, a tab (9) becomes a space.
    /// </summary>
    public static string SanitizeString(string orig)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(orig);
        char space = ' ';

        for (int i = 0; i < sb.Length; i++)
        {
            char c = sb[i];
            
            if (c < (char)32)
            {
                c = space;
            }

            if (c > (char)255 && c < (char)1025) //chars between 256 and 1024
            {
                c = space;
            }

            if (c > (char)1105) //chars 1106 and above
            {
                c = space;
            }
            sb[i] = c;
        }
        string s = sb.ToString();

        return s;
    }
    /// <summary>
    /// Each of these three methods also records the amount under its own statistic. SetCash records
    /// nothing and just overwrites the balance.
    /// </summary>
    public static void SpendCash(int amt) { bingo.saveState.cash -= amt; bingo.AddStat(GlobalStat.CoinsSpent, amt); }
    public static void BuyCash(int amt) { bingo.saveState.cash += amt; bingo.AddStat(GlobalStat.CoinsBought, amt); }
    public static void AddCash(int amt) { bingo.saveState.cash += amt; bingo.AddStat(GlobalStat.CoinsWon, amt); }
    public static int GetCash() { return bingo.saveState.cash; }



    public static Texture2D GetMyDauberTexture(int index)
    {
        string tp = GetMyDauberFullPath(index);
        if (!File.Exists(tp))
            return null;

        byte[] bytes = System.IO.File.ReadAllBytes(tp);
        // The 1x1 size is only a starting point, because LoadImage resizes the texture to the
        // decoded image. Every call builds a new texture.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(bytes);
        return texture;
    }

    public static Sprite GetMyDauberSprite(int index)
    {
        string tp = GetMyDauberFullPath(index);
        if (!File.Exists(tp))
            return null;

        byte[] bytes = System.IO.File.ReadAllBytes(tp);
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(bytes);
        // The sprite covers the whole texture and has its pivot at the centre.
        Sprite s = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        return s;
    }


    public static string GetMyDauberFullPath(int index)
    {
        string tp = Application.persistentDataPath + "/" + "MyDauber_" + index + ".png";
        return tp;
    }

    public static string GetCachedFirebaseImageName(string userID)
    {
        string s = "FireBaseUserImage_" + userID;
        return s;
    }

    /// <summary>
    /// Turns each linear volume into decibels with 20·log10, so 0.5 gives about -6 dB. Values at or
    /// below 0.01 go straight to -80 dB instead of the -40 dB the formula gives at 0.01.
    /// </summary>
    public static void SetMixerVolumes()
    {
        float sfx = -80;
        if (bingo.saveState.sfxVolume > .01f)
            sfx = 20.0f * Mathf.Log10(bingo.saveState.sfxVolume);

        float music = -80;
        if (bingo.saveState.musicVolume > .01f)
            music = 20.0f * Mathf.Log10(bingo.saveState.musicVolume);

        float vo = -80;
        if (bingo.saveState.voVolume > .01f)
            vo = 20.0f * Mathf.Log10(bingo.saveState.voVolume);

        GlobalDatabase.GetAsset().audioMixer.SetFloat("Volume_VO", vo);
        GlobalDatabase.GetAsset().audioMixer.SetFloat("Volume_SFX", sfx);
        GlobalDatabase.GetAsset().audioMixer.SetFloat("Volume_Music", music);
    }


    public static void Reset()
    {
        bingo.InitForGame();
        SetMixerVolumes();
    }

    public static void InitOnce()
    {
        // Reset comes first so the defaults are in place before the local save overwrites them.
        Reset();
        LoadLocal();
    }

    public static void InitForLevel()
    {
        bingo.InitForLevel();

        levelTime = 0;
    }

    public static void UpdateForLevel()
    {
        // Time.deltaTime is scaled, so levelTime speeds up or slows down with Time.timeScale.
        levelTime += Time.deltaTime;
    }

    public static void CloudSave()
    {
        bingo.CloudSave();
    }

    public static void LocalSave()
    {
        bingo.SaveLocal();
    }

    public static void LoadLocal()
    {
        Debug.Log("GameVars_LoadLocal");
        bingo.LoadLocal();
        // The volumes live in the loaded save state, so the mixer must be updated after each load.
        SetMixerVolumes();
    }

    public static void LoadCloud()
    {
        Debug.Log("GameVars_LoadCloud");
        bingo.LoadCloud();
        SetMixerVolumes();
    }

  
}
