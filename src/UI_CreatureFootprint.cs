/*
 * Switches a footprint slot among four display states by setting, all at once, the footprint
 * image's color and visibility, whether its button can be clicked, and whether the lock overlay
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CreatureFootprint : MonoBehaviour
{
    [SerializeField]
    public Button button;

    [SerializeField]
    public Image image;

    [SerializeField]
    public Image lockImage;
    public int index;
    public bool hasBeenPressed;

    /// <summary>
    /// This is the only state that leaves the button interactable; the image shows black and the
    /// lock is hidden.
    /// </summary>
    public void SetIsSelectable()
    {
        image.color = new Color(0.0f, 0.0f, 0.0f);
        image.enabled = true;
        button.interactable = true;
        lockImage.enabled = false;
    }

    public void SetSelected()
    {
        // White marks this slot, and the button is disabled so it cannot be pressed again while
        // selected.
        image.color = new Color(1.0f, 1.0f, 1.0f);
        image.enabled = true;
        button.interactable = false;
        lockImage.enabled = false;
    }

    public void SetIsNotClickableEmpty()
    {
        image.color = new Color(0.0f, 0.0f, 0.0f); ;
        image.enabled = false;
        button.interactable = false;
        lockImage.enabled = true;
    }

    public void SetIsNotClickableHasFootprint()
    {
        image.color = new Color(0.0f, 0.0f, 0.0f);
        image.enabled = true;
        button.interactable = false;
        lockImage.enabled = true;
    }
}
