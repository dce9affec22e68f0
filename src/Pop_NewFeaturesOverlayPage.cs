/*
 * Tags a page with the NewFeatures value that Pop_NewFeaturesOverlay compares to decide which page
 * to keep.
 */
using UnityEngine;

public class Pop_NewFeaturesOverlayPage : MonoBehaviour 
{
	[SerializeField] public NewFeatures screenID;
}
