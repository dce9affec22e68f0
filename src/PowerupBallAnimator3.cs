/*
 * Pulses the text to 1.2 scale and back over 0.2 s each step; SetLoops(-1) repeats forever.
 */
using DG.Tweening;
using UnityEngine;

public class PowerupBallAnimator3 : MonoBehaviour
{

    [SerializeField]
    private Transform textTransform;

    private void Start()
    {
        DG.Tweening.Sequence mySequence = DOTween.Sequence();
        mySequence.Append(textTransform.DOScale(1.2f, .2f));
        mySequence.Append(textTransform.DOScale(1f, .2f));
        mySequence.SetLoops(-1);
    }
}
