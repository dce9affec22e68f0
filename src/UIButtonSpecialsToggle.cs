/*
 * Button that moves a specials panel between its starting position and an on-screen anchor.
 * Meanwhile a coroutine keeps cycling the sprites on four button images. Every frame, Update sums
 * the counts from the Pop_UIItemAvailable components under the inner buttons and shows the total
 * on the main badge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// ========================================================
public class UIButtonSpecialsToggle : MonoBehaviour
{
  [SerializeField]
  private Button button;

  [SerializeField]
  private Button backgroundFillButton;

  [SerializeField]
  private GameObject specialsHolderGO;

  [SerializeField]
  GameObject specialsOnScreenPositionGO;

  [SerializeField]
  GameObject[] innerButtons;

  [SerializeField]
  Pop_UIItemAvailable itemAvailable;

  [SerializeField]
  Image[] buttonImages;

  [SerializeField]
  CanvasGroup[] buttonImageCanvasGroups;

  [SerializeField]
  List<Sprite> buttonImagesSprites;

  private bool isVisible;

  private Vector3 offScreenPos;

  // ========================================================
  void Start()
  {
    isVisible = false;
    UIHelper.AddButton(button, ButtonPressed);
    UIHelper.AddButton(backgroundFillButton, ButtonPressed);
    
    // The holder's scene position when Start runs is treated as its off-screen position.
    offScreenPos = specialsHolderGO.transform.position;

    StartCoroutine(UpdateInnerButtonsCR());
  }

  // ========================================================
  System.Collections.IEnumerator UpdateInnerButtonsCR()
  {
    {
      int imageIndex = 0;
      // Seeds the four images with the first four sprites, so buttonImages, the canvas groups and
      // buttonImagesSprites each need at least four entries.
      for (int i = 0; i < 4; i++)
      {
        buttonImageCanvasGroups[i].alpha = 1f;
        buttonImages[i].sprite = buttonImagesSprites[imageIndex];
        imageIndex++;
      }
      // The next sprite to show wraps around: with 6 sprites it is 4, and with 4 sprites it
      // returns to 0.
      imageIndex %= buttonImagesSprites.Count;

      float fadeTime = 0.1f;
      float inbetweenTime = 0.5f;

      yield return new WaitForSeconds(inbetweenTime);

      int index = 0;

      while (true)
      {
        // Fades one image out over 0.1 s, swaps its sprite, fades it back in, then waits 0.5 s
        // before moving to the next image.
        yield return StartCoroutine(TNUtils.FadeCanvasGroupCR(buttonImageCanvasGroups[index], false, fadeTime));
        buttonImages[index].sprite = buttonImagesSprites[imageIndex];
        yield return StartCoroutine(TNUtils.FadeCanvasGroupCR(buttonImageCanvasGroups[index], true, fadeTime));

        yield return new WaitForSeconds(inbetweenTime);

        index++;
        if (index >= buttonImageCanvasGroups.Length)
        {
          index = 0;
        }
        imageIndex++;
        if (imageIndex >= buttonImagesSprites.Count)
        {
          imageIndex = 0;
        }
      }
    }
  }

  // ========================================================
  private void ButtonPressed()
  {
    isVisible = !isVisible;
    if (!isVisible)
    {
      specialsHolderGO.transform.position = offScreenPos;
    }
    else
    {
      this.specialsHolderGO.transform.position = specialsOnScreenPositionGO.transform.position;
    }
  }

  // ========================================================
  private void Update()
  {
    int total = 0;
    foreach (GameObject innerButton in innerButtons)
    {
      // Inner buttons without a Pop_UIItemAvailable in their children add nothing to the total.
      Pop_UIItemAvailable avail = innerButton.GetComponentInChildren<Pop_UIItemAvailable>();
      if (avail != null)
      {
        total += avail.GetNumToShow();
      }
    }
    itemAvailable.ShowExternal(total);
  }
}
