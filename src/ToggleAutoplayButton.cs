/*
 * Button that flips the shared AutoPlayerBase.isActive flag and starts or stops AutoPlayer to
 * match; Start first stops any autoplay activity.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAutoplayButton : MonoBehaviour
{
  [SerializeField]
  private Button button;

  // Start is called before the first frame update
  void Start()
  {
    UIHelper.AddButton(button, ButtonPressed);
    AutoPlayer.StopActivity();
  }

  private void ButtonPressed(GameObject go)
  {
    AutoPlayerBase.isActive = !AutoPlayerBase.isActive;
    if (AutoPlayerBase.isActive)
    {
      AutoPlayer.Start();
    }
    else
    {
      AutoPlayer.Stop();
    }
  }
}
