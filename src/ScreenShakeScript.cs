using UnityEngine;

// Shakes the in-game camera; the level links it but shakes nothing yet.
public class ScreenShakeScript : MonoBehaviour
{
}
