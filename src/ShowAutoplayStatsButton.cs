/*
 * Button that shows or hides a stats box, filling its text from AutoPlayer.ShowStats each time the
 * box opens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG;
using TMPro;

public class ShowAutoplayStatsButton : MonoBehaviour
{
  [SerializeField]
  private Button button;

  [SerializeField]
  private GameObject statsBox;

  [SerializeField]
  private TextMeshProUGUI statsText;

  private bool isShowing;

  // Start is called before the first frame update
  void Start()
  {
    UIHelper.AddButton(button, ButtonPressed);
    isShowing = false;
    statsBox.SetActive(false);
  }

  private void ButtonPressed(GameObject go)
  {
    if (isShowing == false)
    {
      isShowing = true;
      // Stats are fetched only when the box opens, so an open box keeps showing that snapshot.
      string t = AutoPlayer.ShowStats();
      this.statsText.text = t;
    }
    else
    {
      isShowing = false;
    }
    this.statsBox.SetActive(isShowing);
  }
}
