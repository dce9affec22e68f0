/*
 * One row of a slot payout table. It fills in three fruit icons, a payout icon and an amount from
 * SlotMachinePayout data, and plays a flash-and-pulse effect on a win.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class Slots_PayoutLineBox : MonoBehaviour
{
  [SerializeField]
  public Image[] questionMarkImages;

  [SerializeField]
  public Image[] fruitImages;

  [SerializeField]
  public Image payoutImage;

  [SerializeField]
  public Image flashOverlay;

  [SerializeField]
  public TextMeshProUGUI payoutAmt;

  public void InitFromData(int multiplier, Sprite[] fruitSprites, Sprite[] payoutSprites, SlotMachinePayout data)
  {
    fruitImages[0].sprite = fruitSprites[data.fruitIndices[0]];
    fruitImages[1].sprite = fruitSprites[data.fruitIndices[1]];
    fruitImages[2].sprite = fruitSprites[data.fruitIndices[2]];

    payoutImage.sprite = payoutSprites[data.type];
    // The shown amount is scaled by the multiplier: an amt of 50 with multiplier 3 shows 150.
    int amt = data.amt * multiplier;
    payoutAmt.text = amt.ToString();

    // Loops over fruitImages but indexes questionMarkImages, so there must be at least as many
    // question marks as fruits.
    for (int i = 0; i < fruitImages.Length; i++)
    {
      questionMarkImages[i].enabled = data.payPerItem;
    }
    // A zero-duration fade makes the overlay transparent at once.
    flashOverlay.DOFade(0f, 0f);

  }

  public void GotWin()
  {
    // The two sequences run together, each lasting one second.
    Sequence blinkSeq = DOTween.Sequence();
    Sequence scaleSeq = DOTween.Sequence();
    blinkSeq.Append(flashOverlay.DOFade(1f, 0.5f));
    blinkSeq.Append(flashOverlay.DOFade(0f, 0.5f));

    scaleSeq.Append(this.transform.DOScale(1.1f, 0.5f));
    scaleSeq.Append(this.transform.DOScale(1f, 0.5f));
  }
}
