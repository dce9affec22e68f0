/*
 * Shows a yes/no popup asking the player to like the game on Facebook, logs the choice to
 * analytics, and destroys itself after either answer.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class Pop_FacebookLikeOverlay : MonoBehaviour
{
    [SerializeField]
    Button buttonYes;

    [SerializeField]
    Button buttonNo;

    UI_Screen_Base screenBase;

    public void InitFromController(UI_Screen_Base _screenBase, Transform parentTransform)
    {
        screenBase = _screenBase;

        // With a null parent the overlay stays where it is; otherwise it is placed last among its
        // siblings and reset to full scale at the parent's center.
        if (parentTransform != null)
        {
            this.transform.parent = parentTransform;
        }
        this.transform.SetAsLastSibling();
        this.transform.localScale = Vector3.one;
        this.transform.localPosition = Vector3.zero;

        UIHelper.AddButton(buttonYes, YesPressed, true);
        UIHelper.AddButton(buttonNo, NoPressed, true);
    }

    void Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    private void NoPressed(GameObject go)
    {
        TNAnalytics.LogEvent("Facebook", "LikePressed", "false");
        Close();
    }

    private void YesPressed(GameObject go)
    {
        TNAnalytics.LogEvent("Facebook", "LikePressed", "true");
        // Only the yes answer opens the like link before closing.
        TNLinks.DoFacebookLike();
        Close();
    }
}
