/*
 * Every frame, shows the level-over sprite of the current sticker group's first item and a
 * countdown to the end of the sticker event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
public class UI_Button_Stickers: MonoBehaviour
{
    [SerializeField] Image stickersImage;
    [SerializeField] TextMeshProUGUI timeText;

    //------------------------------------------------------------------------------------------------------------------------
    void Update()
    {
        StickersDatabaseItem item = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), 0);
        stickersImage.sprite = item.levelOverSprite;

        System.TimeSpan time = GameVars.bingo.GetTimeUntilStickersEventFinishes();

        // Each field is padded to at least two digits. Example: 0 days, 5 hours, 7 minutes and 9
        // seconds give 00:05:07:09.
        string s = time.Days.ToString("#00") + ":"
                    + time.Hours.ToString("#00") + ":"
                    + time.Minutes.ToString("#00") + ":"
                    + time.Seconds.ToString("#00");
        timeText.text = s;
    }
}
