/*
 * Shows one help page chosen by HelpScreen inside an overlay and closes by destroying itself.
 * InitFromButton keeps the matching page active and destroys every other page, so the overlay can
 * show only that one page afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class Pop_HelpOverlay : MonoBehaviour
{
    [SerializeField]
    Button closeButton;

    // boards
    [SerializeField]
    Pop_HelpOverlayPage[] pages;

    [SerializeField]
    [Group("Test")]
    HelpScreen screenToShow;

    /// <summary>
    /// Inspector test action: toggles pages to match screenToShow without destroying any, so it can
    /// be run again and again.
    /// </summary>
    [Inspect]
    [Group("Test")]
    void ShowScreen()
    {
        foreach (var screen in pages)
        {
            if (screen.screenID == screenToShow)
            {
                screen.gameObject.SetActive(true);
            }
            else
            {
                screen.gameObject.SetActive(false);
            }
        }
    }

    public void InitFromButton(HelpScreen screen, Transform parentTransform)
    {
        this.transform.parent = parentTransform;
        this.transform.SetAsLastSibling();
        this.transform.localScale = Vector3.one;
        this.transform.localPosition = Vector3.zero;

        UIHelper.AddButton(closeButton, ClosePressed, true);

        foreach (var page in pages)
        {
            if (page.screenID == screen)
            {
                page.gameObject.SetActive(true);
            }
            else
            {
                // Pages that don't match are destroyed rather than hidden.
                GameObject.Destroy(page.gameObject);
            }
        }
    }

    private void ClosePressed(GameObject go)
    {
        GameObject.Destroy(this.gameObject);
    }
}
