/*
 * Holds the UI references for one high-score row and tints its ball image from the global bingo
 * tint list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Pop_HighScoreItem : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI positionText;

    [SerializeField]
    public TextMeshProUGUI nameText;

    [SerializeField]
    public TextMeshProUGUI scoreText;

    [SerializeField]
    public RawImage playerRawImage;

    [SerializeField]
    public Image colorImage;

    [SerializeField]
    public Image ballColorImage;

    public HighScoreItem highScoreItem;
    public bool hasAssignedTexture;

    public void SetColor(int index)
    {
        int colorCount = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints.Length;
        // The index wraps by the tint count, e.g. index 9 with 7 tints uses tint 2.
        ballColorImage.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[index % colorCount];
    }
}
