/*
 * Share overlay for an unlocked picture. The controller calls InitFromController once to hide the
 * overlay and wire its buttons. InitPicture then opens it for one picture of the current zone,
 * loading the image from bingoImagesFolder and writing a caption. The share button sends the zone
 * and picture index to the Facebook helper, and Back hides the overlay again.
 */
using UnityEngine;
using AdvancedInspector;

public class PictureRevealerSharer : MonoBehaviour
{
    //  SHARE OVERLAY
    [Group("ShareOverlay")]
    [SerializeField]
    private UnityEngine.UI.RawImage pictureImage;
    [Group("ShareOverlay")]
    [SerializeField]
    private UnityEngine.UI.Button buttonFacebookShare;
    [Group("ShareOverlay")]
    [SerializeField]
    private TMPro.TextMeshProUGUI shareOverlayText;
    [Group("ShareOverlay")]
    [SerializeField]
    private UnityEngine.UI.Button shareOverlayBackButton;

    private int facebookRevealPic;

    public void InitFromController()
    {
        gameObject.SetActive(false);
        UIHelper.AddButton(buttonFacebookShare, FacebookShareClicked, true);
        UIHelper.AddButton(shareOverlayBackButton, BackClicked, true);

        // When SKUHelper.isAmazonUnderground returns true, the share button is hidden.
        if (SKUHelper.isAmazonUnderground())
        {
            buttonFacebookShare.gameObject.SetActive(false);
        }
    }

    public void InitPicture(int picIndex)
    {
        facebookRevealPic = picIndex;
        this.gameObject.SetActive(true);
        string fileName = GameVars.bingoImagesFolder + GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].fileNames[picIndex];
        // The texture is assigned inside the callback, not when LoadJpeg returns.
        ImageLoader.Inst().LoadJpeg(fileName, (texture) =>
        {
            pictureImage.texture = texture;
        });

        string imageName = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].imageNames[picIndex];
        // An empty image name falls back to a generic caption.
        if (imageName != string.Empty)
        {
            shareOverlayText.text = "Whoo, you unlocked "
                + imageName;
        }
        else
        {
            shareOverlayText.text = "Whoo, you unlocked an image";
        }
    }

    void BackClicked(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    void FacebookShareClicked(GameObject go)
    {
        //send fb share with pic
        int z = GameVars.bingo.saveState.zoneIndex;
        int p = facebookRevealPic;

        //build the link
        string baseDomain = "https://bingo-game.example/";
        string subFolder = "LinkShares";
        string fullBase = baseDomain + subFolder;
        // For example, zone 2 and picture 1 give a name ending in PictureLinkShare2_1.html. This
        // string is only logged; the share call receives the two indices.
        string shareFilename = fullBase + "/PictureLinkShare" + z.ToString() + "_" + p.ToString() + ".html";
        

        Debug.Log("FeedShare_UnlockedImage: " + shareFilename);


        FacebookHelper.Inst().FeedShare_UnlockedImage(
            GameVars.bingo.saveState.zoneIndex,
            facebookRevealPic);
    }

    void UpdateFacebookButtonAfterPictureReveal(int index)
    {
        // Only indices 0 to 2 show the share button. Any other index hides it and leaves
        // facebookRevealPic unchanged.
        if (index < 0 || index > 2)
        {
            buttonFacebookShare.gameObject.SetActive(false);
            return;
        }

        this.facebookRevealPic = index;

        buttonFacebookShare.gameObject.SetActive(true);
    }
}
