/*
 * Keeps a banner hidden until the level-over screen calls SetFromController. That call shows the
 * banner with one line listing the extra coins, XP and gems.
 */
using TMPro;
using UnityEngine;

public class UI_LevelOver_VIPExtras : MonoBehaviour {
   [SerializeField] public GameObject innerGO;
   [SerializeField] public TextMeshProUGUI extraText;

   public void InitFromController() {
      innerGO.SetActive(false);
   }

   public void SetFromController(int coins, int xp, int gems) {
      innerGO.SetActive(true);
      string str = "Extra Coins: " + coins;
      str += "   Extra XP: " + xp;
      str += "   Extra Gems: " + gems;
      extraText.text = str;
   }
}
