/*
 * Pairs a button with its mask preview image and selector-assigned index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_ImageSelector_MaskButton : MonoBehaviour
{
    [SerializeField] public Button button;
    [SerializeField] public Image maskImage;
    public int index;
}
