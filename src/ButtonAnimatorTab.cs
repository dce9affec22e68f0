/*
 * Scale feedback for tab buttons like ButtonAnimator's, but with fixed targets: 1.05 on press, 1
 * on release and a 1.1 pulse on click, whatever the starting scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonAnimatorTab : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    #region SerializeFields (private and inspector set)
    [SerializeField]
    private Transform optionalLinkedTransform;

    #endregion SerializeFields (private and inspector set)

    private Transform t;

    void Awake()
    {
        if (optionalLinkedTransform == null)
        {
            t = transform;
        }
        else
        {
            t = optionalLinkedTransform;
        }
    }

    /// <summary>
    /// Grows to 1.1 and returns to 1 over 0.2 s in total.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Sequence s = DOTween.Sequence();
        s.Append(t.DOScale(1.1f, 0.1f).SetEase(Ease.InOutQuint));
        s.Append(t.DOScale(1.0f, 0.1f).SetEase(Ease.InOutQuint));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        t.DOScale(1, 0.1f).SetEase(Ease.InOutBack);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        t.DOScale(1.05f, 0.1f).SetEase(Ease.InOutBack);
    }

}
