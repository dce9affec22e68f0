/*
 * Drives the special-offer cycle kept in the save state. One persistent instance survives scene
 * loads. On first run it starts a 3-hour startup offer of type 0. Update then alternates a 7-hour
 * gap with a 5-hour offer, saving after each switch. The static helpers let other code ask whether
 * an offer is showing, how long is left and whether to pop it up automatically.
 */
using UnityEngine;

using DG.Tweening;

// ========================================================
public class SpecialOfferHandler : MonoBehaviour
{
  const float initialOfferOnTimeHours = 3f;
  const float normalOfferOffTimeHours = 7f;
  const float normalOfferOnTimeHours = 5f;

  static SpecialOfferHandler inst = null;

  // ========================================================
  void Awake()
  {
    // The first instance is kept across scenes and any later copy is destroyed, so only one Update
    // drives the cycle.
    if (inst == null)
    {
      inst = this;
      DontDestroyOnLoad(gameObject);
    }
    else if (inst != this)
    {
      Destroy(gameObject);
      return;
    }
  }

  // ========================================================
  void Start()
  {
    SaveState_GameVars ss = GameVars.bingo.saveState;
    // This flag is saved, so the startup offer is given once per save.
    if (ss.hasGivenStartupSpecialOffer == false)
    {
      Debug.Log("SPECIAL OFFER TIMER A");
      ss.currentSpecialOffer = new SingleSpecialOffer();
      ss.currentSpecialOffer.StartTimerHours(initialOfferOnTimeHours, true);
      ss.currentSpecialOffer.offerType = 0;
      ss.currentSpecialOffer.isActive = true;
      ss.hasGivenStartupSpecialOffer = true;

      SaveData.LocalSaveAll();
    }
    else
    {
      Debug.Log("SPECIAL OFFER TIMER B");
    }
  }

  // ========================================================
  public static bool IsOfferAvailable()
  {
    SaveState_GameVars ss = GameVars.bingo.saveState;
    if (ss.currentSpecialOffer.isBetweenOffers)
    {
      return false;
    }
    return GameVars.bingo.saveState.currentSpecialOffer.isActive;
  }

  // ========================================================
  void Update()
  {
    SaveState_GameVars ss = GameVars.bingo.saveState;
    // isActive stays true until this check sees the timer expire, and IsOfferAvailable reads that
    // flag.
    if (ss.currentSpecialOffer.isActive)
    {
      bool onDone = ss.currentSpecialOffer.UpdateFromController(Time.deltaTime);
      if (onDone)
      {

        ss.currentSpecialOffer.isActive = false;
        // A finished gap starts a real offer, and a finished offer starts a gap.
        if (ss.currentSpecialOffer.isBetweenOffers)
        {
          ss.currentSpecialOffer = new SingleSpecialOffer();
          ss.currentSpecialOffer.StartTimerHours(normalOfferOnTimeHours, true);
          // Later offers draw their type from TNRandom.RandBetweenInt(1, 3), while the startup
          // offer sets type 0.
          ss.currentSpecialOffer.offerType = TNRandom.RandBetweenInt(1, 3);
        }
        else
        {
          ss.currentSpecialOffer = new SingleSpecialOffer();
          ss.currentSpecialOffer.StartTimerHours(normalOfferOffTimeHours, false);
        }

        SaveData.LocalSaveAll();
      }
    }
  }

  // ========================================================
  public static System.TimeSpan GetTimeSpanRemaining()
  {
    SaveState_GameVars ss = GameVars.bingo.saveState;
    return ss.currentSpecialOffer.GetTimeSpanRemaining();
  }

  // ========================================================
  public static bool TestShowAutomatic()
  {
    SaveState_GameVars ss = GameVars.bingo.saveState;
    if (ss.currentSpecialOffer.isBetweenOffers)
    {
      return false;
    }
    // Each new SingleSpecialOffer starts with this flag false, so the automatic popup shows at
    // most once per offer.
    if (ss.currentSpecialOffer.hasShownAutomaticPopup)
    {
      return false;
    }
    if (ss.currentSpecialOffer.IsActive())
    {
      ss.currentSpecialOffer.hasShownAutomaticPopup = true;
      return true;
    }
    return false;
  }
}
