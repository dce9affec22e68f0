/*
 * Tags a help page with the ID the overlay uses to find it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class Pop_HelpOverlayPage : MonoBehaviour
{
    [SerializeField]
    public HelpScreen screenID;
}
