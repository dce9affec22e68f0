/*
 * Saved timer for one special-offer phase. StartTimer methods record the start time and duration,
 * and the other methods compare them with the local clock. SpecialOfferHandler polls
 * UpdateFromController and, once time runs out, replaces the whole object to begin the next phase.
 * isBetweenOffers marks a waiting gap rather than a real offer.
 */
using UnityEngine;

using System;

// ========================================================
[System.Serializable]
public class SingleSpecialOffer
{
  [SerializeField]
  private SerializableDateTime lastTime;

  [SerializeField]
  private float timeNeededInSeconds;

  [SerializeField]
  public bool hasShownAutomaticPopup;

  [SerializeField]
  public bool isActive;

  [SerializeField]
  public bool isBetweenOffers;

  [SerializeField]
  public int offerType;

  // ========================================================
  public bool UpdateFromController(float dt)
  {
    // Returns true once the clock shows the timer has run out.
    if (IsActive())
    {
    }
    else
    {
      Debug.Log("SPECIAL OFFER TIMER Timed Out");
      return true;
    }
    return false;
  }

  // ========================================================
  public System.TimeSpan GetTimeSpanRemaining()
  {
    DateTime time = lastTime;
    time = time.AddSeconds(timeNeededInSeconds);
    System.TimeSpan timeSinceStart = time - DateTime.Now;
    // Clamps to zero once the end time has passed.
    if (timeSinceStart.Ticks < 0)
    {
      timeSinceStart = new System.TimeSpan(0);
    }
    return timeSinceStart;
  }

  // ========================================================
  public float GetTimeRemainingSeconds()
  {
    System.TimeSpan timeSinceLastPlayed = (DateTime.Now - lastTime);
    // A start time later than now gives 0 here, and IsActive reports inactive in the same case.
    if (timeSinceLastPlayed.Ticks < 0)
    {
      return 0;
    }
    return timeNeededInSeconds - (float)timeSinceLastPlayed.TotalSeconds;
  }

  // ========================================================
  public bool IsActive()
  {
    System.TimeSpan timeSinceLastPlayed = (DateTime.Now - lastTime);
    if (timeSinceLastPlayed.Ticks < 0)
    {
      return false;
    }
    return timeSinceLastPlayed.TotalSeconds < timeNeededInSeconds;
  }

  // ========================================================
  public void StartTimerSeconds(float t, bool _isActualOffer)
  {
    isActive = true;
    timeNeededInSeconds = t;
    lastTime = DateTime.Now;
    isBetweenOffers = !_isActualOffer;
  }

  // ========================================================
  public void StartTimerMinutes(float t, bool _isActualOffer)
  {
    StartTimerSeconds(t * 60f, _isActualOffer);
  }

  // ========================================================
  public void StartTimerHours(float t, bool _isActualOffer)
  {
    // Hours pass through minutes to seconds: 3 hours become 180 minutes, then 10800 seconds.
    StartTimerMinutes(t * 60f, _isActualOffer);
  }
}
