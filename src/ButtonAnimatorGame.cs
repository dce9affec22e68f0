/*
 * Nudges a button's local y to -5 on press and to 5 on release over 0.1 s, moving
 * optionalLinkedTransform instead when it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonAnimatorGame : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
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

    public void OnPointerUp(PointerEventData eventData)
    {
        // Absolute targets, not offsets, so after the first release the rest position is y = 5
        // whatever it was before.
        t.DOLocalMoveY(5, 0.1f).SetEase(Ease.InOutBack);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        t.DOLocalMoveY(-5, 0.1f).SetEase(Ease.InOutBack);
    }
}
