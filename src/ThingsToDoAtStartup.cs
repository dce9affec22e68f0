using UnityEngine;

public class ThingsToDoAtStartup : MonoBehaviour
{
  // Start is called before the first frame update
  void Start()
  {
    // Requests the special offer popup every time this object starts.
    GameVars.bingo.shouldShowPopupSpecialOffer = true;
  }
}
