/*
 * One chat row. Init clears it, Set fills it with a message and starts downloading the sender's
 * avatar from a per-user cache path, and CopyFrom copies another row's displayed content.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Pop_ChatroomItem : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI nameText;
    [SerializeField] public TextMeshProUGUI messageText;    
    [SerializeField] public TextMeshProUGUI dateText;
    [SerializeField] public RawImage rawImage;
    public string userID;
    public string imageURL;

    Pop_Chatroom chatroom;
    int loadURLState;
    int index;

    public void Init(Pop_Chatroom _chatroom, int _index)
    {
        index = _index;
        chatroom = _chatroom;
        // nameText is optional, unlike the other text fields.
        if (nameText != null)
        {
            nameText.text = string.Empty;
        }
        messageText.text = string.Empty;
        dateText.text = string.Empty;
        rawImage.enabled = false;
        imageURL = string.Empty;
        userID = string.Empty;
        loadURLState = 0;
        messageText.gameObject.SetActive(true);
    }

    public void CopyFrom(Pop_ChatroomItem from)
    {
        nameText.text = from.nameText.text;
        messageText.text = from.messageText.text;
        dateText.text = from.dateText.text;
        rawImage.texture = from.rawImage.texture;
        rawImage.enabled = from.rawImage.enabled;
        imageURL = from.imageURL;
        userID = from.userID;
    }
    

    public void Set(string _userID, string userName, string message, string dateTime, string _imageURL)
    {        
        if (nameText != null)
        {
            nameText.text = userName;
        }
        messageText.text = message;
        dateText.text = dateTime;
        imageURL = _imageURL;
        userID = _userID;
        // The avatar stays hidden until its download finishes, so a recycled row never shows the
        // previous sender's picture.
        rawImage.enabled = false;
        // the earlier message's avatar, still loading, is not this one's
        StopAllCoroutines();
        // Nothing is downloaded without both a URL and an ID; the local-only messages have no URL
        // and so show no avatar.
        if (imageURL != string.Empty && userID != string.Empty)
        {
            loadURLState = 1;
            Debug.Log("start load chat image " + index + "  " + imageURL);
            LoadImage(userID, imageURL);
        }
    }

    public void LoadImage(string userID, string url)
    {
        string path = GameVars.GetCachedFirebaseImageName(userID);
        // No item is passed, because this row itself receives the texture in LoadImageAction.
        StartCoroutine(WWWUtils.getCachedWWWAndLoadCR(url, path, null, LoadImageAction));
    }

    public void LoadImageAction(WWW www, WwwLoaderItemBase b)
    {
        // A null texture leaves the avatar hidden.
        if (www.texture != null)
        {
            rawImage.texture = www.texture;
            rawImage.enabled = true;
            Debug.Log("loaded chat image " + index + "  " + imageURL);
        }
    }
}
