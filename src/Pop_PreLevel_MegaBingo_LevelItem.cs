/*
 * Holds the UI references for one mega bingo level row. The mega pre-level screen clones one per
 * level, fills its texts, backgrounds and lock, and reads index back when play is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using TMPro;

public class Pop_PreLevel_MegaBingo_LevelItem : MonoBehaviour {

    [SerializeField][Group("Bonuses")] public TextMeshProUGUI text_levelName;
    [SerializeField][Group("Bonuses")] public TextMeshProUGUI text_bonus1;
    [SerializeField][Group("Bonuses")] public TextMeshProUGUI text_bonus2;
    [SerializeField][Group("Bonuses")] public TextMeshProUGUI text_bonus3;
    [SerializeField][Group("Bonuses")] public TextMeshProUGUI text_bonus4;

    [SerializeField][Group("Play")] public TextMeshProUGUI text_play_cost;
    [SerializeField][Group("Play")] public Button button_play;

    [SerializeField][Group("Lock")] public GameObject lockedGO;
    [SerializeField][Group("Lock")] public TextMeshProUGUI xpLevelText;

    [SerializeField][Group("Background")] public Image backgroundGradientImage;
    [SerializeField][Group("Background")] public RawImage backgroundPatternRawImage;

    /// <summary>
    /// Both are set by the screen when cloning; index selects the level, cost and win amounts, and
    /// xpLevelRequired drives the lock.
    /// </summary>
    public int xpLevelRequired;
    public int index;
}
