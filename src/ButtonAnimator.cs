/*
 * Gives a UI button tweened feedback with DOTween: press, release and click pulse its scale around
 * the scale recorded in Awake, and an optional looping highlight wiggles or breathes it. The
 * animated transform is optionalLinkedTransform when set, otherwise the button's own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using DG.Tweening;


public class ButtonAnimator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    #region SerializeFields (private and inspector set)
    [SerializeField]
    private Transform optionalLinkedTransform;

    [SerializeField]
    public HighlightMode highlightMode;
    
    #endregion SerializeFields (private and inspector set)

    private Transform t;
    float originalScale = 1;
    /// <summary>
    /// Keeps the looping highlight so SetHighlightMode can kill it before starting another.
    /// </summary>
    private Sequence s1;

    public enum HighlightMode
    {
        None,
        WiggleFast,
        WiggleSlow,
        ScaleSlow
    }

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
        

        // Only x is recorded; DOScale with a float sets all three axes to multiples of it.
        originalScale = t.localScale.x;

        SetHighlightMode();
    }

    /// <summary>
    /// Public so the mode can be changed and reapplied at runtime. Each wiggle rotates +10° then
    /// -10° relative, so a loop ends where it began, and SetLoops(-1) repeats it forever.
    /// </summary>
    public void SetHighlightMode()
    {
        if (s1 != null)
        {
            s1.Kill();
        }
        if (highlightMode == HighlightMode.WiggleFast)
        {
            s1 = DOTween.Sequence();
            s1.Append(t.DORotate(new Vector3(0, 0, 10), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            s1.Append(t.DORotate(new Vector3(0, 0, -10), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            s1.SetLoops(-1);
        }
        else if (highlightMode == HighlightMode.WiggleSlow)
        {
            s1 = DOTween.Sequence();
            s1.Append(t.DORotate(new Vector3(0, 0, 10), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            s1.Append(t.DORotate(new Vector3(0, 0, -10), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            s1.SetLoops(-1);
        }
        else if (highlightMode == HighlightMode.ScaleSlow)
        {
            s1 = DOTween.Sequence();
            s1.Append(t.DOScale(originalScale * 1.05f, 0.5f).SetEase(Ease.Linear));
            s1.Append(t.DOScale(originalScale * 1f, 0.5f).SetEase(Ease.Linear));
            s1.SetLoops(-1);
        }
        else if (highlightMode == HighlightMode.None)
        {
            // Zero duration snaps the rotation back to zero at once.
            t.DORotate(new Vector3(0, 0, 0), 0);
            if (s1 != null)
            {
                s1.Kill();
            }
            s1 = null;
        }
    }

    /// <summary>
    /// Quick press: down to 80% and back to the original over 0.2 s in total.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Sequence s = DOTween.Sequence();
        s.Append(t.DOScale(originalScale * 0.8f, 0.1f).SetEase(Ease.InOutQuint));
        s.Append(t.DOScale(originalScale * 1.0f, 0.1f).SetEase(Ease.InOutQuint));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        t.DOScale(originalScale * 1, 0.1f).SetEase(Ease.InOutBack);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        t.DOScale(originalScale * 1.05f, 0.1f).SetEase(Ease.InOutBack);
    }

}
