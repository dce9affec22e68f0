/*
 * Shared by the buy overlays to show a short-lived panel with the amount just credited. The panel
 * is hidden at init and closes itself two seconds after each StartBoughtOverlay.
 */
using UnityEngine;
using TMPro;
using AdvancedInspector;

public class UI_BuyOverlayBase : UI_Overlay_Base {
    [SerializeField]
    [Group("BoughtOverlay")]
    GameObject boughtOverlayGO;
    [SerializeField]
    [Group("BoughtOverlay")]
    TextMeshProUGUI boughtOverlayText;
    [SerializeField]
    [Group("BoughtOverlay")]
    TextMeshProUGUI boughtOverlayText1;

    public void InitBoughtOverlay() {
        boughtOverlayGO.SetActive(false);
    }

    public void StartBoughtOverlay(int coinsAmt, int gemsAmt) {
        boughtOverlayGO.SetActive(true);
        // When both amounts are non-zero, both texts are filled. A single non-zero amount, coins
        // or gems, goes into the first text. When both are zero, the texts are left unchanged, but
        // the panel still shows.
        if (coinsAmt != 0 && gemsAmt != 0) {
            boughtOverlayText.text = coinsAmt.ToString();
            boughtOverlayText1.text = gemsAmt.ToString();
        }
        else if(coinsAmt != 0) {
            boughtOverlayText.text = coinsAmt.ToString();
        }
        else if (gemsAmt != 0) {
            boughtOverlayText.text = gemsAmt.ToString();
        }
        
        // Invoke finds the method by its name string, so renaming CloseBoughtOverlay breaks the
        // auto-close without a compile error.
        Invoke("CloseBoughtOverlay", 2.0f);
    }

    public void CloseBoughtOverlay() {
        boughtOverlayGO.SetActive(false);
    }
}
