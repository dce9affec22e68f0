/*
 * Shows an on/off state with one image, or with two images of which exactly one is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
  [SerializeField]
  public Button button;

  [SerializeField]
  Image toggleImage;

  [SerializeField]
  Image toggleImage2;

  public enum Method
  {
    SingleImage,
    TwoImages,
  }

  [SerializeField]
  Method method;

  // ========================================================
  public void Set(bool set)
  {
    if (method == Method.SingleImage)
    {
      toggleImage.enabled = set;
    }
    else if (method == Method.TwoImages)
    {
      toggleImage.enabled = set;
      toggleImage2.enabled = !set;
    }
  }

  // ========================================================
  public bool IsOn()
  {
    // The state lives only in toggleImage's enabled flag; no separate field holds it.
    return toggleImage.enabled;
  }
}
