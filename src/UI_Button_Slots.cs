/*
 * A slot-machine style button. A coroutine keeps swapping three sticker images for random icons
 * from the current sticker group. Update shows the time left in the sticker event as
 * days:hours:minutes:seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
public class UI_Button_Slots: MonoBehaviour
{
    [SerializeField] TextMeshProUGUI timeText;
    [SerializeField] Image[] stickersImages;

    //------------------------------------------------------------------------------------------------------------------------
    void Start()
    {
        StartCoroutine(UpdateCR());
    }

    //------------------------------------------------------------------------------------------------------------------------
    IEnumerator UpdateCR()
    {
        while(true)
        {
            // One cycle sets the three images 0.1 seconds apart and then pauses 0.7 seconds, so
            // each cycle takes about one second.
            for(int i = 0; i < 3; i++)
            {
                int r = TNRandom.RandBetweenInt(0, 7);       
                StickersDatabaseItem item = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), r);
                stickersImages[i].sprite = item.iconSprite;
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.7f);
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    void Update()
    { 
        System.TimeSpan time = GameVars.bingo.GetTimeUntilStickersEventFinishes();

        // The "#00" format pads each field to at least two digits. Example: 1 day, 2 hours, 3
        // minutes and 4 seconds show as 01:02:03:04, while 120 days shows as 120.
        string s = time.Days.ToString("#00") + ":"
                    + time.Hours.ToString("#00") + ":"
                    + time.Minutes.ToString("#00") + ":"
                    + time.Seconds.ToString("#00");
        timeText.text = s;
    }
}
