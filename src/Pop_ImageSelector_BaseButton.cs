/*
 * Pairs a button with its colour image and selector-assigned index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_ImageSelector_BaseButton : MonoBehaviour
{
    [SerializeField] public Button button;
    [SerializeField] public Image image;
    public int index;
}
