/*
 * On start, additively loads the MegaBingo overlay scene or the scene for the current zone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pop_ZoneBackgroundLoader : MonoBehaviour
{
    [SerializeField]
    string zoneBaseName;
    [SerializeField]
    string zoneName_MegaBingo = "ZoneOverlay_MegaBingo";
    // Use this for initialization
    void Start()
    {
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            SceneManager.LoadScene(zoneName_MegaBingo, LoadSceneMode.Additive);
        }
        else
        {
            // zoneIndex is zero-based and scene names are one-based: index 0 loads zoneBaseName
            // followed by "1".
            int newIndex = GameVars.bingo.saveState.zoneIndex + 1;
            string newZoneName = zoneBaseName + newIndex;
            SceneManager.LoadScene(newZoneName, LoadSceneMode.Additive);
        }
    }
}
