/*
 * Sets one XP-gated lock badge: it shows the level number and hides or shows the lock overlay. It
 * also toggles the optional button from the player's current XP level.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Pop_XPLock : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI xpText;
    [SerializeField]
    private Button button;
    [SerializeField]
    private GameObject innerGO; 

   

    public void Init(int xpLevel)
    {
        // Shown one-based: xpLevel 4 displays "5".
        xpText.text = (xpLevel + 1).ToString();
        
        int xpLevelIndex = GameVars.bingo.GetXPLevel();

        // Example: player level index 4 unlocks levels 0 to 4; level 5 stays locked.
        if (xpLevelIndex >= xpLevel)
        {
            innerGO.SetActive(false);
            if(button != null)
            {
                button.interactable = true;
            }
        }
        else
        {
            innerGO.SetActive(true);
            if (button != null)
            {
                button.interactable = false;
            }
        }
    }
}
