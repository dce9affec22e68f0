/*
 * Each frame, enables a button only when its requirements are met, showing the matching overlay
 * otherwise. Internet reachability is required when connectionOverlayGO is assigned and a Firebase
 * login when loginOverlayGO is assigned. Which checks run depends on which overlays are set; with
 * neither set, Update changes nothing.
 */
using UnityEngine.UI;
using UnityEngine;

public class ButtonLoginRequired : MonoBehaviour 
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private GameObject loginOverlayGO;
    [SerializeField]
    private GameObject connectionOverlayGO;
    
	void Start ()
    {
	}

    /// <summary>
    /// LAN and carrier data count as reachable; NotReachable or anything else leaves false.
    /// </summary>
    bool IsInternetReachable()
    {
        var isReachable = false;
        var type = Application.internetReachability;
        switch(type)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                isReachable = true;
            break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:  
                isReachable = true;
            break;
            case NetworkReachability.NotReachable:
                isReachable = false;
            break;
        }

        return isReachable;
    }

	/// <summary>
	/// With both overlays set, a missing connection takes precedence: the login overlay is hidden
	/// and only the connection overlay shows, whatever the login state.
	/// </summary>
	void Update () 
    {
        if ( connectionOverlayGO != null && loginOverlayGO != null )
        {
            if ( IsInternetReachable() )
            {
                SetConnectionOverlay(false);
                if ( FirebaseHelper.IsLoggedIn() )
                {
                    SetButtonActive(true);
                    SetLoginOverlay(false);
                }
                else
                {
                    SetButtonActive(false); 
                    SetLoginOverlay(true); 
                }
            }
            else
            {
                SetLoginOverlay(false);
                SetConnectionOverlay(true);
                SetButtonActive(false); 
            }
        }
        else if ( connectionOverlayGO != null && loginOverlayGO == null )
        {
            if ( IsInternetReachable() )
            {
                SetLoginOverlay(false);
                SetConnectionOverlay(false);
                SetButtonActive(true); 
            }
            else
            {
                SetLoginOverlay(false);
                SetConnectionOverlay(true);
                SetButtonActive(false); 
            }
        }
        else if ( connectionOverlayGO == null && loginOverlayGO != null )
        {
            if ( FirebaseHelper.IsLoggedIn() )
            {
                SetButtonActive(true);
                SetLoginOverlay(false);
            }
            else
            {
                SetButtonActive(false); 
                SetLoginOverlay(true); 
            }
        }
	}

    void SetLoginOverlay(bool active)
    {
        if ( loginOverlayGO != null )
        {
            loginOverlayGO.SetActive(active);
        }
    }

    void SetConnectionOverlay(bool active)
    {
        if ( connectionOverlayGO != null )
        {
            connectionOverlayGO.SetActive(active);
        }
    }

    /// <summary>
    /// Only interactable changes; the button object stays active.
    /// </summary>
    void SetButtonActive(bool active)
    {
        button.interactable = active;
    }
}
