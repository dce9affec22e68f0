/*
 * Shows a prompt to update the app only when the server reports a newer version than the running
 * one. In every other case the popup destroys itself in Start. The text comes from the server
 * item, the update button opens the store page, and close destroys the popup.
 */
using UnityEngine;

public class NewVersionAvailablePopup : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button updateButton;
    [SerializeField]
    private UnityEngine.UI.Button closeButton;

    [SerializeField]
    private TMPro.TextMeshProUGUI textFromServer;


    // Use this for initialization
    void Start()
    {
        if (!FirebaseHelper.IsLoggedIn())
        {
            CloseIt();
            return;
        }

        if (GameVars.serverAppVersionControlItem == null)
        {
            CloseIt();
            return;
        }

        textFromServer.text = GameVars.serverAppVersionControlItem.text;


        UIHelper.AddButton(updateButton, UpdatePressed, true);
        UIHelper.AddButton(closeButton, ClosePressed, true);

        System.Version serverAppVersion = null;
        System.Version appVersion = null;
        // System.Version compares numerically, component by component, so 1.10.0 counts as newer
        // than 1.9.0, unlike a string comparison. A value that cannot be parsed on either side
        // closes the popup.
        bool serverVersionParsed = System.Version.TryParse(GameVars.serverAppVersionControlItem.version, out serverAppVersion);
        bool appVersionParsed = System.Version.TryParse(Application.version, out appVersion);

        Debug.Log("Versions: this:" + appVersion + "  test:" + serverAppVersion);
        Debug.Log("VersionsOK: this:" + appVersionParsed + "  test:" + serverVersionParsed);


        if (serverVersionParsed == false || appVersionParsed == false)
        {
            CloseIt();
        }
        else
        {
            // Equal versions also close the popup, because only a strictly greater server version
            // keeps it open.
            if (serverAppVersion > appVersion)
            {
                //the server has a higher version number, we are out of date
                //show the popup

            }
            else
            {
                CloseIt();
            }
        }
    }

    void UpdatePressed()
    {
        //try and send them to the google play store to download an update to the app
        Application.OpenURL("market://details?id=com.example.bingogame");
    }

    void ClosePressed()
    {
        CloseIt();
    }

    
    void CloseIt()
    {
        GameObject.Destroy(gameObject);
    }
}
