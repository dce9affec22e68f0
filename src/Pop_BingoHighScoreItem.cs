/*
 * One row of the high-score list, exposing its text, image and ball fields publicly for the code
 * that fills them.
 */
using UnityEngine;

public class Pop_BingoHighScoreItem : MonoBehaviour
{
    [SerializeField]
    public TMPro.TextMeshProUGUI positionText;

    [SerializeField]
    public TMPro.TextMeshProUGUI nameText;

    [SerializeField]
    public TMPro.TextMeshProUGUI scoreText;

    [SerializeField]
    public UnityEngine.UI.RawImage playerRawImage;

    [SerializeField]
    public UnityEngine.UI.Image colorImage;

    [SerializeField]
    public UnityEngine.UI.Image ballColorImage;

    [SerializeField]
    public GameObject ballGO;

    public BingoHighScoreItem highScoreItem;

    public bool hasAssignedTexture;

    public void SetColor(int index)
    {
        int colorCount = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints.Length;
        // The index wraps over the tint table, so with 5 tints, row 7 gets tint 2 and rows 2, 7
        // and 12 share a colour.
        ballColorImage.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[index % colorCount];
    }
}
